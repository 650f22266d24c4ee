/*
 * Supplies the proxy UI with the current organization name and a map from each cluster site to
 * wrappers of its monitors. The map is built by matching each monitor's configured ClusterSite
 * against the site ids returned by the monitor manager.
 */
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client;
using System.Collections.Generic;
using paConsole.UI.ElvaVelMonitor.ManagementDilaog;
using System.Windows.Forms;


namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterProxyUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterProxyUIBLLHelper
    {
        public CUClusterProxyUIBLLHelper(paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }

        string ICUClusterProxyUIBLLHelper.GetOrganizationName()
        {
            return this.ConsoleEngine.CurrentOrganization.OrganizationName;
        }

        /// <summary>
        /// Get Monitors In Sites
        /// </summary>
        /// <returns></returns>
        Dictionary<ClusterSiteManager, List<MonitorBindedObject>> ICUClusterProxyUIBLLHelper.GetMonitorsOfSites()
        {
            // Any exception while building is swallowed, so callers may get an empty or partly
            // filled map instead of an error.
            Dictionary<ClusterSiteManager, List<MonitorBindedObject>> dicMonitors = new Dictionary<ClusterSiteManager, List<MonitorBindedObject>>();
            try
            {
                ClusterSiteManager[] sites = this.MonitorManager.GetSites();
                WcfDorveTiaClientManager[] monitors = this.MonitorManager.GetMonitors();

                if (sites != null)
                {
                    foreach (ClusterSiteManager site in sites)
                    {
                        // GetMonitors always returns a list, so every site gets an entry, which is
                        // empty when no monitor matches. A null monitors array throws inside it
                        // and ends the build through the catch.
                        var monitorsincluster = this.GetMonitors(site.Id, monitors);
                        if (monitorsincluster != null)
                        {
                            dicMonitors[site] = new List<MonitorBindedObject>();
                            if (monitorsincluster.Count > 0)
                            {
                                foreach (WcfDorveTiaClientManager monitor in monitorsincluster)
                                {
                                    dicMonitors[site].Add(new MonitorBindedObject(monitor));
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return dicMonitors;
        }

        private List<WcfDorveTiaClientManager> GetMonitors(string siteId, WcfDorveTiaClientManager[] monitors)
        {
            List<WcfDorveTiaClientManager> res = new List<WcfDorveTiaClientManager>();
            foreach (var monitor in monitors)
            {
                // The match ignores case: a monitor configured for "Site1" lands under a site
                // whose Id is "SITE1".
                if (string.Compare(monitor.ClientConfig.ClusterSite, siteId, true) == 0)
                {
                    res.Add(monitor);
                }
            }
            return res;
        }
    }
}
