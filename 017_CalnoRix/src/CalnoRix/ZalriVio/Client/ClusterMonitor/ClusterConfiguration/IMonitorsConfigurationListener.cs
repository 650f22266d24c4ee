using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration
{
    /// <summary>
    /// The monitors and sites configured for the cluster, and the changes made to them.
    /// </summary>
    public interface IMonitorsConfigurationListener : IClusterComponent, IClusterControllerComponent
    {
        IEnumerable<MonitorClientModel> GetMonitors();

        IEnumerable<ClusterSiteModel> GetSites();

        /// <summary>
        /// "fqdn:port" of the monitor, or null when it is not configured.
        /// </summary>
        string ReadMonitorBaseAddress(string monitorId);

        MonitorClientModel GetMonitorConfig(string id);

        ClusterSiteModel GetSiteConfig(string id);

        int GetMonitorCount();

        event EventHandler<ClusterLayoutChangedEventArgs> ConfigurationChanged;
    }
}
