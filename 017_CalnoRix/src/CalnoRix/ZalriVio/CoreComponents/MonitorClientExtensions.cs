/*
 * Builds new WCF monitor client managers from configured monitor client models, either for every
 * client or only for one cluster site. GetMonitors reuses GetClusterMonitorClientManagers and keys
 * the result by client id, so each call creates fresh managers.
 */
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class MonitorClientExtensions
    {
        public static Dictionary<String, IBelmeZoService> GetMonitors(this IReadOnlyCollection<MonitorClientModel> monitorClients)
        {
            IReadOnlyCollection<WcfDorveTiaClientManager> clusterMonitors = GetClusterMonitorClientManagers(monitorClients);
            // Duplicate ClientId values make ToDictionary throw an ArgumentException.
            return clusterMonitors.ToDictionary(i => i.ClientId, i => (IBelmeZoService)i);
        }

        public static IReadOnlyCollection<WcfDorveTiaClientManager> GetClusterMonitorClientManagers(this IReadOnlyCollection<MonitorClientModel> monitorClients)
        {
            return monitorClients.Select(c => new WcfDorveTiaClientManager(c, null)).ToArray();
        }

        public static IReadOnlyCollection<WcfDorveTiaClientManager> GetSiteMonitorClientManagers(this IReadOnlyCollection<MonitorClientModel> monitorClients, string siteId)
        {
            // Site ids match ignoring case, so "EU" selects clients whose site is "eu", and a null
            // siteId selects clients whose site is null.
            return monitorClients.Where(c => String.Equals(c.ClusterSite, siteId, StringComparison.OrdinalIgnoreCase)).Select(c => new WcfDorveTiaClientManager(c, null)).ToArray();
        }
    }
}
