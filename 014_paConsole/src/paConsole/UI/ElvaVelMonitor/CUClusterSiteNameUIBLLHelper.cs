/*
 * Lets the site-name UI check whether a proposed cluster site name is already taken among the
 * engine's configured sites.
 */
using paConsole.UI.ElvaVelMonitor;

using System;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterSiteNameUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterSiteNameUIBLLHelper
    {
        public CUClusterSiteNameUIBLLHelper(CalnoRix.ZalriVio.Client.paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }

        /// <summary>
        /// The comparison ignores case, so "Main" matches an existing "MAIN". With no site list,
        /// the name is reported as free.
        /// </summary>
        bool ICUClusterSiteNameUIBLLHelper.DoesSiteNameExists(string clusterSiteName)
        {
            var clusterSiteList = this.ConsoleEngine.ClusterSitesComponent.ClusterSites;
            if (clusterSiteList != null)
                return clusterSiteList.Any(clusterSiteObject => String.Equals(clusterSiteObject.SiteName, clusterSiteName, System.StringComparison.OrdinalIgnoreCase));
            else
                return false;
        }
    }
}
