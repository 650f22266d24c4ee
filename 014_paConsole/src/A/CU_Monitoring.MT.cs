/*
 * Provides small helper objects that answer cluster monitoring UI questions. Each is built from
 * the console engine and the monitor manager, passes both to the shared base class, and then reads
 * them through ConsoleEngine and MonitorManager. The site name and data source helpers read the
 * ClusterSites of the current public configuration. The proxy helper groups monitor client
 * managers under their site by comparing site ids case-insensitively. The credentials helper turns
 * every validation failure into an error message instead of an exception, and the grid subclass
 * drops mouse-down events while Ctrl is held.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WCFServices;
using CalnoRix.Collections;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using CalnoRix.Security;
using paConsole.UI.ElvaVelMonitor;
using paConsole.UI.Utils;

using xCommon;
using paConsole.UI.ElvaVelMonitor.ManagementDilaog;
using System.Windows.Forms;
using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using System.Security.Principal;

namespace A
{
    /// <summary>
    /// Answers whether a site name is already used in the current public configuration.
    /// </summary>
    internal class OMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterSiteNameUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public OMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }
        /// <summary>
        /// The comparison ignores case, so "Main" matches an existing "MAIN". Returns false when
        /// the configuration has no site collection, so an empty configuration accepts any name. A
        /// null siteName matches only a site whose SiteName is also null, because String.Compare
        /// treats two nulls as equal.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.ICUClusterSiteNameUIBLLHelper.DoesSiteNameExists(string siteName)
        {
            CalnoRix.ZalriVio.Client.ClusterSitesConfig clusterSites = ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites;

            if (clusterSites != null && clusterSites.ClusterSites != null)
            {
                foreach (CalnoRix.ZalriVio.Client.ClusterSiteConfigElement clusterSite in clusterSites.ClusterSites.Values)
                {
                    if (String.Compare(clusterSite.SiteName, siteName, true) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Supplies cluster data source views with the configured sites, the domain display preference
    /// and site name and id lookups.
    /// </summary>
    internal class ZMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterDataSourcesUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public ZMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }

        CalnoRix.ZalriVio.Client.ClusterSitesConfig paConsole.UI.ElvaVelMonitor.ICUClusterDataSourcesUIBLLHelper.GetPublicConfigSites()
        {
            return ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites;
        }

        /// <summary>
        /// Defaults to showing the domain whenever the engine, its configuration manager or the
        /// private configuration is absent; only an explicit HideComputersDomain preference turns
        /// it off.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.ICUClusterDataSourcesUIBLLHelper.ShowDomainForComputers()
        {
            return (ConsoleEngine == null || ConsoleEngine.ConfigurationManager == null || ConsoleEngine.ConfigurationManager.PrivateConfig == null || !ConsoleEngine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideComputersDomain);
        }

        /// <summary>
        /// On success fills both ref values from the site manager and returns true. On an empty id
        /// or an unknown site it returns false and leaves siteName and Id as the caller passed
        /// them. The empty check runs first, so the manager is never asked about an empty id.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.ICUClusterDataSourcesUIBLLHelper.GetSiteNameAndId(string siteId, ref string siteName, ref string Id)
        {
            ClusterSiteManager csi = null;
            if (!siteId.IsNullOrEmpty() && MonitorManager.TryGetSiteManager(siteId, out csi))
            {
                siteName = csi.Name;
                Id = csi.Id;

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Supplies the proxy UI with the organization name and the monitors grouped by site.
    /// </summary>
    internal class VMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterProxyUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public VMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }
        string paConsole.UI.ElvaVelMonitor.ICUClusterProxyUIBLLHelper.GetOrganizationName()
        {
            return ConsoleEngine.CurrentOrganization.OrganizationName;
        }

        /// <summary>
        /// Builds one entry per site, holding a MonitorBindedObject for each monitor whose
        /// configured cluster site matches that site's id. A site with no monitors still gets an
        /// empty list. For example, sites A and B with monitors configured for a, a and c give A
        /// two wrappers and B none. Any exception is swallowed and whatever was collected so far is
        /// returned, so a partial or empty dictionary is a normal result.
        /// </summary>
        Dictionary<paConsole.UI.ElvaVelMonitor.ClusterSiteManager, List<MonitorBindedObject>> paConsole.UI.ElvaVelMonitor.ICUClusterProxyUIBLLHelper.GetMonitorsOfSites()
        {
            Dictionary<paConsole.UI.ElvaVelMonitor.ClusterSiteManager, List<MonitorBindedObject>> monitorObjects = new Dictionary<ClusterSiteManager, List<MonitorBindedObject>>();

            try
            {
                ClusterSiteManager[] siteManagers = MonitorManager.GetSites();
                // Fetched once before the loop, so every site is matched against the same array.
                // If it is null, the first site lookup throws and the catch returns the empty
                // dictionary.
                WcfDorveTiaClientManager[] monitorManagers = MonitorManager.GetMonitors();

                if (siteManagers != null)
                {
                    foreach (ClusterSiteManager siteManager in siteManagers)
                    {
                        List<WcfDorveTiaClientManager> managers = findMonitorForSite(siteManager.Id, monitorManagers);

                        if (managers != null)
                        {
                            monitorObjects[siteManager] = new List<MonitorBindedObject>();

                            if (managers.Count > 0)
                            {
                                foreach (WcfDorveTiaClientManager manager in managers)
                                {
                                    monitorObjects[siteManager].Add(new MonitorBindedObject(manager));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return monitorObjects;
        }

        /// <summary>
        /// Linear scan that returns a new, possibly empty, list of the managers whose
        /// ClientConfig.ClusterSite equals siteId ignoring case, in the order of monitorManagers.
        /// </summary>
        private List<WcfDorveTiaClientManager> findMonitorForSite(string siteId, WcfDorveTiaClientManager[] monitorManagers)
        {
            List<WcfDorveTiaClientManager> bucket = new List<WcfDorveTiaClientManager>();
            foreach (WcfDorveTiaClientManager manager in monitorManagers)
            {
                if (String.Compare(manager.ClientConfig.ClusterSite, siteId, true) == 0)
                {
                    bucket.Add(manager);
                }
            }

            return bucket;
        }


    }

    /// <summary>
    /// Adds only a constructor and carries the SMTP helper interface on top of the base class.
    /// </summary>
    internal class HMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterSMTPUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public HMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }
    }

    /// <summary>
    /// Adds only a constructor and carries the add/edit SMTP server helper interface on top of the
    /// base class.
    /// </summary>
    internal class NMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterAddEditSMTPServerUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public NMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }
    }

    /// <summary>
    /// Checks domain credentials for the cluster UI and reports whether extension connections are
    /// configured.
    /// </summary>
    internal class PMT : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterDomainCrdentialsUIBLLHelper, paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper
    {
        public PMT(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager)
            : base(consoleEngine, monitorManager)
        {
        }
        /// <summary>
        /// Runs the identity's own validation, then blocks the calling thread for one second. An
        /// exception from the validation propagates to the caller and skips the pause.
        /// </summary>
        void paConsole.UI.ElvaVelMonitor.ICUClusterDomainCrdentialsUIBLLHelper.ValidatePrimaryDomainIdentity(MonitorDomainIdentity domainIdentity)
        {
            domainIdentity.ValidateDomainIdentity();
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Does not throw: returns true only when validation passes, otherwise false with ErrorMsg
        /// holding the recursive exception text. Credentials whose UserDomain is "." are accepted
        /// without calling CredentialsCache.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.ICUClusterDomainCrdentialsUIBLLHelper.ValidateMonitorCreds(KeyChainItem monitorCreds, out string ErrorMsg)
        {
            bool ret = false; ErrorMsg = string.Empty;
            try
            {
                try
                {
                    // A null item goes through the same failure path as a rejected one, so the
                    // caller gets "Creds are missing" inside ErrorMsg.
                    if (monitorCreds == null) { throw new Exception("Creds are missing"); }

                    if (monitorCreds.UserDomain != "." && !CredentialsCache.ValidateNow(monitorCreds.Creds))
                    {
                        throw new Exception("Credential validation failed");
                    }
                }
                catch (Exception ex)
                {

                    // Wraps the failure in a new exception whose message combines a heading and
                    // the inner exception chain. For a domain-not-found credential failure it also
                    // adds a note about local users. The outer catch then flattens that message
                    // into ErrorMsg.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Validate Credentials failed.");
                    sb.AppendLine(sxDebug.GetRecursiveException(ex));

                    if (ex is CredentialValidationException)
                    {
                        CredentialValidationException cc = (CredentialValidationException)ex;
                        if (cc.DomainNotFountError)
                        {
                            sb.AppendLine("Local users can not be validated.");
                            sb.AppendLine("DomainNotFountError exception was thrown");
                        }
                    }


                    throw new Exception(sb.ToString());


                }

                // Reached only when the inner block raised nothing.
                ret = true;
            }
            catch (Exception ex)
            {
                ErrorMsg = sxDebug.GetRecursiveException(ex);
            }

            return ret;
        }

        /// <summary>
        /// True when any of the four connection counters in the public folder tree is above zero. A
        /// null engine, or any exception while reading the configuration chain, yields false.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.ICUClusterDomainCrdentialsUIBLLHelper.HasExtensionConnections
        {
            get
            {
                try
                {
                    if (ConsoleEngine == null)
                    {
                        return false;
                    }

                    return
                        ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.HypervisorsCount > 0 ||
                        ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.XDSitesCount > 0 ||
                        ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.NetScalerConnectionCount > 0 ||
                        ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.AwsConnectionCount > 0;
                }
                catch
                {
                    return false;
                }

            }
        }
    }


    /// <summary>
    /// DataGridView that ignores mouse-down while Ctrl is held.
    /// </summary>
    internal class CCT : DataGridView
    {
        public CCT()
        {

        }

        /// <summary>
        /// Skipping the base call for a Ctrl+click means the grid does not run its normal
        /// mouse-down handling, such as moving the current cell or changing the selection. Without
        /// Ctrl the event goes through unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                base.OnMouseDown(e);
            }
        }
    }
}
