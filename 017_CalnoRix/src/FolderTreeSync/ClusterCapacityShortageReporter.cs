/*
 * Checks each configured cluster site for a monitor capacity shortage and, where one is found,
 * reports a statistics event describing it. `ApplyPartition` builds the list of monitoring-role
 * clients once, splits it by site and hands each site to `ReportIfNeeded`. That method adds up the
 * capacity and usage of the site's running monitors from the cluster, collects the site's pending
 * partitions from the given storage, and compares the totals. A shortage produces an info log and
 * a "SiteCapacityShortage" event with per-type counts of unassigned items; otherwise only a debug
 * line is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;

namespace FolderTreeSync
{
    /// <summary>
    /// Acts as a partition handler; it only reads the given partition storage and cluster state and
    /// does not change them.
    /// </summary>
    internal class ClusterCapacityShortageReporter : IClusterPartitionHandler
    {
        private readonly MonitorCluster monitorCluster;
        private readonly ITemplateActivator templateActivator;
        private readonly IRecordsDB db;
        private readonly IClusterSitesComponent clusterSitesComponent;
        private readonly IMonitorClientsComponent monitorClientsComponent;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ClusterCapacityShortageReporter");
        /// <summary>
        /// Takes the cluster, template activator and the "Coordinator" records database from the
        /// controller. The controller is null-checked before it is dereferenced; either component
        /// argument being null also throws `ArgumentNullException`.
        /// </summary>
        public ClusterCapacityShortageReporter(IClusterController clusterController, IClusterSitesComponent clusterSitesComponent, IMonitorClientsComponent monitorClientsComponent)
        {
            if (clusterController == null)
            {
                throw new ArgumentNullException(nameof(clusterController));
            }

            this.monitorCluster = clusterController.Cluster;
            this.templateActivator = clusterController.RoleManager.TemplateActivator;
            this.db = clusterController.Cluster.DBCatalog["Coordinator"];
            this.clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
            this.monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failure on one site also skips every site
        /// after it in this pass.
        /// </summary>
        public void ApplyPartition(PartitionStorage partitionStorage)
        {
            try
            {
                var sites = this.clusterSitesComponent.ClusterSites;
                // The role filter runs once here rather than once per site; `ToList` fixes the
                // result for all iterations.
                var monitorsClients = this.monitorClientsComponent.Model.Where((client) => this.templateActivator.HasRole(client.ClusterTemplate, eRole.Monitoring)).ToList();

                foreach (var site in sites)
                {
                    // Site ids match case-insensitively, so a client whose `ClusterSite` is "EU1"
                    // belongs to site "eu1".
                    var monitors = monitorsClients.Where((client) => string.Equals(client.ClusterSite , site.SiteId, StringComparison.OrdinalIgnoreCase)).ToList();
                    this.ReportIfNeeded(site, monitors, partitionStorage);
                }
            }
            catch (Exception e)
            {
                log.Error("event_name=failedToReportClusterCapacityShortage", e);
            }
        }

        /// <summary>
        /// Usage figures are floats starting at zero. A site with no running monitors has capacity
        /// 0, so any positive assigned or actual usage triggers a report.
        /// </summary>
        private void ReportIfNeeded(ClusterSiteModel site, IReadOnlyCollection<MonitorClientModel> monitorClients, PartitionStorage partitionStorage)
        {
            var registeredMonitorCount = 0;
            var runningMonitorCapacity = 0f;
            var assignedUsage = 0f;
            var actualUsage = 0f;
            // Node ids from storage are compared case-insensitively against client ids.
            var registeredNodes = partitionStorage.GetRegisteredNodes().ToHashSet(StringComparer.OrdinalIgnoreCase);

            foreach (var monitorClient in monitorClients)
            {
                // A monitor counts as running only if storage lists it as registered and the
                // cluster returns a node for it; otherwise it adds nothing to the totals.
                if (registeredNodes.Contains(monitorClient.ClientId))
                {
                    var node = this.monitorCluster.GetNode(monitorClient.ClientId);
                    if (node != null)
                    {
                        registeredMonitorCount++;
                        runningMonitorCapacity += ClusterNodeExtensions2.GetCapacity(node);
                        assignedUsage += ClusterNodeExtensions2.GetCurrentUsage(node, this.db);
                        actualUsage += node.ActualUsage;
                    }
                }
            }

            // Only pending partitions whose `SiteId` matches this site, ignoring case, are kept;
            // the list is reused for the weight, the count and the item lookup.
            var pendingPartitionAccessors = partitionStorage
                .GetPendingPartition().Select((partitionRecord) => new PartitionDataAccessor(partitionRecord))
                .Where((partition) => string.Equals(partition.SiteId, site.SiteId, StringComparison.OrdinalIgnoreCase))
                .ToList();

            var pendingPartitionWeight = pendingPartitionAccessors.Sum((partition) => partition.Weight);

            // Reports on any pending weight, on assigned plus pending usage above capacity, or on
            // actual usage above capacity. Example: capacity 10, assigned 8, pending 0, actual 11
            // reports because actual exceeds capacity. With actual 9 instead, no report is made.
            if (pendingPartitionWeight > 0 || assignedUsage + pendingPartitionWeight > runningMonitorCapacity || actualUsage > runningMonitorCapacity)
            {
                log.Info($"event_name=reportingSiteCapacityShortage siteId={site.SiteId} assignedUsage={assignedUsage} pendingPartitionsWeight={pendingPartitionWeight} actualUsage={actualUsage} runningMonitorCapacity={runningMonitorCapacity}");

                // Flattens every pending partition's content into (item type, name) pairs, with
                // one storage lookup per partition.
                var pendingPartitionItemTypesAndItemNames = pendingPartitionAccessors.SelectMany(
                    (partitionAccessor) => partitionStorage.GetPartitionContent(partitionAccessor.PartitionId))
                    .Select((paRecord) => new PartitionToRecordAccessor(paRecord))
                    .Select((recordAccessor) => new Tuple<eItemType, string>(recordAccessor.ItemType, recordAccessor.Name))
                    .ToList();

                // Example: two Hypervisor items and one AwsConnection item give {"Hypervisor": 2,
                // "AwsConnection": 1}, keyed by the enum name.
                var pendingItemTypesAndCounts = pendingPartitionItemTypesAndItemNames.GroupBy(
                    (tuple) => tuple.Item1).Select(
                    (group) => new Tuple<eItemType, int>(group.Key, group.Count()))
                    .ToDictionary((tuple) =>
                        tuple.Item1.ToString(), (tuple) => tuple.Item2);

                // Names of extension-type items sorted ordinally by default comparer; a name
                // occurring in several partitions appears more than once.
                var pendingExtensionsNames = pendingPartitionItemTypesAndItemNames.Where((tuple) =>
                        IsExtensionInstallationItemType(tuple.Item1))
                    .Select((tuple) => tuple.Item2)
                    .OrderBy(name => name).ToList();

                var customProperties = new Tuple<string, object>[]{
                    new Tuple<string, object>("siteId", site.SiteId),
                    new Tuple<string, object>("siteName", site.SiteName),
                    new Tuple<string, object>("configuredMonitorCount", monitorClients.Count),
                    new Tuple<string, object>("runningMonitorCount", registeredMonitorCount),
                    new Tuple<string, object>("configuredMonitorCapacity", monitorClients.Sum((client) => client.ClusterNodeCapacity)),
                    new Tuple<string, object>("runningMonitorCapacity", runningMonitorCapacity),
                    new Tuple<string, object>("assignedUsage", assignedUsage),
                    new Tuple<string, object>("pendingPartitionWeight", pendingPartitionWeight),
                    new Tuple<string, object>("pendingPartitionCount", pendingPartitionAccessors.Count),
                    new Tuple<string, object>("actualUsage", actualUsage),
                    new Tuple<string, object>("unassignedSourcesSummary", pendingItemTypesAndCounts),
                    new Tuple<string, object>("unassignedExtensions", pendingExtensionsNames),
                };

                // The null-conditional call skips reporting when no stats controller is available.
                StatsController.GetController()?.ReportEvent("SiteCapacityShortage", "PartitionManager", null, customProperties);
            }
            else
            {
                log.Debug($"event_name=notReportingSiteCapacityShortage siteId={site.SiteId} assignedUsage={assignedUsage} pendingPartitionsWeight={pendingPartitionWeight} actualUsage={actualUsage} runningMonitorCapacity={runningMonitorCapacity}");
            }
            
        }

        /// <summary>
        /// Returns true for exactly the six listed types; every other item type is excluded from
        /// "unassignedExtensions".
        /// </summary>
        private static bool IsExtensionInstallationItemType(eItemType eItemType)
        {
            switch (eItemType)
            {
                case eItemType.Hypervisor:
                case eItemType.XDSite:
                case eItemType.AwsConnection:
                case eItemType.AzureConnection:
                case eItemType.NetScalerConnection:
                case eItemType.GpuConnection:
                    return true;
                default:
                    return false;
            }
        }
    }
}
