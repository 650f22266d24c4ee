/*
 * Extends the base helper with site listing, a domain display flag and a site name and id lookup.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System.Collections.Generic;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface ICUClusterDataSourcesUIBLLHelper : ICUClusterBaseUIBLLHelper
    {
        IReadOnlyCollection<ClusterSiteModel> GetPublicConfigSites();
        bool ShowDomainForComputers();
        /// <summary>
        /// Both ref strings must be assigned before the call.
        /// </summary>
        bool GetSiteNameAndId(string siteId, ref string retSiteName, ref string retSiteId);
    }
}
