/*
 * Collects per-node remote app usage records from every cluster node in parallel, combines them
 * per RemoteAppId and merges the totals into the "Main" records database. Execute is the entry
 * point, and the caller runs it at the rate given by Interval. It goes on only when this node's
 * active role mask includes FolderAggregation. It then gathers from all nodes and passes the
 * result to Merge. Counts are summed and the average logon duration is weighted by each node's
 * known duration count. Any failure in gathering or merging is logged as a warning rather than
 * thrown.
 */
namespace RemoteAppUsageData
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using ZalriVio.ClusterMonitor.Server.DataAggregation;
    using ZalriVio.ClusterMonitor.Shared.DataStructure;

    using log4net;

    using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Schema.Extensions;

    internal class RemoteAppUsageCentralAggregator : RemoteAppUsageAggregator
    {
        private readonly ILog _logger = LogManager.GetLogger("RemoteAppUsageCentralAggregator");
        /// <summary>
        /// Supplies the role manager, the node list and the database catalog; the constructor
        /// rejects null, so it is always set.
        /// </summary>
        private readonly IClusterController _cluster;

        public RemoteAppUsageCentralAggregator(IClusterController cluster)
        {
            this._cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
        }

        /// <summary>
        /// Looked up on every access under the same "Main" name used as the destination scheme.
        /// </summary>
        private IRecordsDB Database
        {
            get { return this._cluster.Cluster.DBCatalog["Main"]; }
        }

        /// <summary>
        /// A new descriptor is built on each access; it names the table each node is queried for.
        /// </summary>
        private static ResourceDescriptor SourceDescriptor
        {
            get
            {
                return new ResourceDescriptor
                {
                    Scheme = "Local Aggregation",
                    ResourceName = "RemoteAppUsageStats",
                    QueryType = RecordsDBQueryType.Records,
                };
            }
        }

        private static ResourceDescriptor DestinationDescriptor
        {
            get
            {
                return new ResourceDescriptor
                {
                    Scheme = "Main",
                    ResourceName = "RemoteAppUsage",
                    QueryType = RecordsDBQueryType.Records,
                };
            }
        }

        /// <summary>
        /// Only a node whose active role includes FolderAggregation runs the central merge, so
        /// other nodes do no work in Execute.
        /// </summary>
        private bool IsAggregationRoleActive
        {
            get
            {
                try
                {
                    var activeRoleMask = (ZalriVio.ClusterMonitor.Shared.Interfaces.eRole)this._cluster.RoleManager.GetRoleActivator().GetActiveRoleMask();
                    return activeRoleMask.HasFlag(ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation);
                }
                catch
                {
                    return false; // if can't determine the active role, assume it is not active
                }
            }
        }

        /// <summary>
        /// With no valid registry value, settings fall back to 30, giving a 30 second interval.
        /// </summary>
        public TimeSpan Interval => TimeSpan.FromSeconds(RemoteAppUsageSettingsProvider.Settings.CentralAggregatorIntervalInSec);

        public void Execute()
        {
            try
            {
                // Returning here means no node is queried and nothing is written.
                if (!this.IsAggregationRoleActive)
                {
                    return;
                }

                var remoteAppUsageStats = this.GetRemoteAppUsageStatsFromAllNodes();
                this.Merge(remoteAppUsageStats);
            }
            catch (Exception e)
            {
                // This also catches Merge failures, such as a RemoteAppId reported with two
                // different WorkspaceGuid values; nothing is committed then.
                this._logger.Warn("event_name=ExecuteFault", exception: e);
            }
        }

        private IReadOnlyCollection<RemoteAppUsageStats> GetRemoteAppUsageStatsFromAllNodes()
        {
            // Taking a snapshot keeps later changes to the node list out of the parallel loop.
            var nodes = this._cluster.Cluster.Nodes.ToArray();

            // A concurrent bag is needed because the parallel loop adds from several threads at
            // once; arrival order is not kept, and grouping in Merge makes it irrelevant.
            var remoteAppUsageStats = new ConcurrentBag<RemoteAppUsageStats>();
            Parallel.ForEach(
                nodes,
                node =>
                {
                    // A node that throws is skipped without logging, while records converted
                    // before the failure stay in the bag; a null result adds nothing.
                    try
                    {
                        var records = node.Query(SourceDescriptor);
                        records?.ForEach(record => remoteAppUsageStats.Add(record.ToRemoteAppUsageStats()));
                    }
                    catch
                    {
                    }
                });

            return remoteAppUsageStats.ToList();
        }

        private void Merge(IReadOnlyCollection<RemoteAppUsageStats> remoteAppUsageStats)
        {
            // Groups by RemoteAppId and sums each count. WorkspaceGuid must be identical within a
            // group, or Single throws. For the weighted average, node A with average 10 over 2
            // known durations and node B with average 4 over 1 give (20 + 4) / 3 = 8.
            IEnumerable<ZalriVioRecordData> remoteAppUsageStatsRecords = remoteAppUsageStats
                .GroupBy(stats => stats.RemoteAppId)
                .Select(
                    grouping => new RemoteAppUsageStats
                    {
                        RemoteAppId = grouping.Key,
                        WorkspaceGuid = grouping.Select(stats => stats.WorkspaceGuid).Distinct().Single(),
                        TotalMachinesCount = grouping.Sum(stats => stats.TotalMachinesCount),
                        TotalSessionCount = grouping.Sum(stats => stats.TotalSessionCount),
                        ActiveSessionsCount = grouping.Sum(stats => stats.ActiveSessionsCount),
                        DisconnectedSessionCount = grouping.Sum(stats => stats.DisconnectedSessionCount),
                        KnownLogonDurationsCount = grouping.Sum(stats => stats.KnownLogonDurationsCount),
                        AverageLogonDuration = grouping.Sum(stats => stats.AverageLogonDuration * stats.KnownLogonDurationsCount) /
                                               grouping.Sum(stats => stats.KnownLogonDurationsCount),
                    })
                .Select(
                    stats => stats.ToRecord(
                        DestinationDescriptor.ResourceName));

            // The merged records are written under the "RemoteAppUsage" destination and then
            // committed in one step.
            this.Database.Merge(DestinationDescriptor, remoteAppUsageStatsRecords).Commit();
        }
    }
}
