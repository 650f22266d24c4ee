/*
 * Declares one selection method that returns a single default global site chosen from the given
 * cluster sites and monitor clients, guided by a default site id.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    public interface IDefaultGlobalSitePicker
    {
        ClusterSiteModel PickDefaultGlobalSite(
            IReadOnlyCollection<ClusterSiteModel> clusterSites,
            IReadOnlyCollection<MonitorClientModel> clusterMonitors,
            string defaultSiteId);
    }
}
