/*
 * Gives the data-sources UI three reads of console state: the configured cluster sites, whether
 * the computers' domain should be shown, and a site's name and id looked up by id through the
 * monitor manager.
 */
using paConsole.UI.ElvaVelMonitor;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterDataSourcesUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterDataSourcesUIBLLHelper
    {
        public CUClusterDataSourcesUIBLLHelper(CalnoRix.ZalriVio.Client.paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }

        IReadOnlyCollection<ClusterSiteModel> ICUClusterDataSourcesUIBLLHelper.GetPublicConfigSites()
        {
            return this.ConsoleEngine.ClusterSitesComponent.ClusterSites;
        }

        /// <summary>
        /// Defaults to showing the domain. It returns true whenever the engine, configuration
        /// manager or private config is missing, and false only when HideComputersDomain is set.
        /// </summary>
        bool ICUClusterDataSourcesUIBLLHelper.ShowDomainForComputers()
        {
            return (this.ConsoleEngine == null || 
                this.ConsoleEngine.ConfigurationManager == null || 
                this.ConsoleEngine.ConfigurationManager.PrivateConfig == null ||
                !this.ConsoleEngine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideComputersDomain);
        }

        /// <summary>
        /// Returns false and leaves both ref values untouched when siteId fails the IsNullOrEmpty
        /// check or the manager has no such site. Otherwise it copies the site's own Name and Id.
        /// </summary>
        bool ICUClusterDataSourcesUIBLLHelper.GetSiteNameAndId(string siteId, ref string siteName, ref string ssiteId)
        {
            paConsole.UI.ElvaVelMonitor.ClusterSiteManager site;
            if (!System.Extensions.IsNullOrEmpty(siteId) && MonitorManager.TryGetSiteManager(siteId, out site))
            {
                siteName = site.Name;
                ssiteId = site.Id;
                return true;
            }
            else return false;
        }
    }
}
