/*
 * Resolves the address at which a cluster node can be reached from its monitor client
 * configuration. The public DNS name is preferred, and the server FQDN is used when that name is
 * null or empty.
 */
using System;

using ZalriVio.ClusterMonitor.Shared.DataStructure;

using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal static class ClusterNodeExtensions
    {
        public static string GetNodeAddress(this ClusterNode node, IMonitorClientsComponent monitorClientsComponent)
        {
            var monitorClientModel = monitorClientsComponent.GetMonitorClient(node.ID);
            // A node with no monitor client entry throws rather than yielding an empty address.
            if (monitorClientModel == null)
            {
                throw new InvalidOperationException($"Monitor client configuration for node {node.ID} is missing");
            }
            if (string.IsNullOrEmpty(monitorClientModel.PublicDNSName))
                return monitorClientModel.ServrFQDN;

            return monitorClientModel.PublicDNSName;
        }
    }
}
