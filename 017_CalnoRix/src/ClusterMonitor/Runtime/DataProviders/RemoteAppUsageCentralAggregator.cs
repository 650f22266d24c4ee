/*
 * Rolls up per-node remote app usage into the cluster's "Main" records database, but only on a
 * node whose active role mask includes folder aggregation. Execute checks that role first. It then
 * queries every node in parallel for its "Local Aggregation" RemoteAppUsageStats records and
 * converts each one to a RemoteAppUsageRecord. Finally it groups them by RemoteAppId and merges
 * one summed record per app into the "Main" RemoteAppUsage resource, then commits. No state is
 * kept between runs: the target database and both descriptors are rebuilt on every access, and
 * ExecutionInterval exposes the run period from the settings provider.
 */
using ClusterMonitor.Runtime.Handlers;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ClusterMonitor.Runtime.DataProviders
{
    internal class RemoteAppUsageCentralAggregator : IAggregator
    {
        private readonly IClusterController _cluster;
        private readonly ILog _logger = LogManager.GetLogger(nameof(RemoteAppUsageCentralAggregator));

        public RemoteAppUsageCentralAggregator(IClusterController cluster)
        {
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
        }

        /// <summary>
        /// Looked up from the catalog on each access rather than captured in the constructor.
        /// </summary>
        private IRecordsDB _target => _cluster.Cluster.DBCatalog["Main"];

        /// <summary>
        /// Each access builds a new descriptor; this one names the per-node pre-aggregated stats
        /// that every node is asked for.
        /// </summary>
        private static ResourceDescriptor _aggregatedResource => new ResourceDescriptor
        {
            Scheme = "Local Aggregation",
            ResourceName = "RemoteAppUsageStats",
            QueryType = RecordsDBQueryType.Records,
        };

        private static ResourceDescriptor _remoteAppUsageResource => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "RemoteAppUsage",
            QueryType = RecordsDBQueryType.Records,
        };

        private bool _isFolderAggregationMode
        {
            get
            {
                try
                {
                    // Any failure reading the role mask, including a null anywhere along this
                    // chain, counts as not being the folder aggregator, so Execute then does
                    // nothing.
                    var currentRoleMask = (eRole)_cluster.RoleManager.GetRoleActivator().GetActiveRoleMask();

                    return currentRoleMask.HasFlag(eRole.FolderAggregation);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Comes from the cached settings, which fall back to 30 seconds when the registry value is
        /// missing or not positive.
        /// </summary>
        public TimeSpan ExecutionInterval =>
            TimeSpan.FromSeconds(RemoteAppUsageSettingsProvider.Instance.CentralAggregatorIntervalInSec);

        public void Execute()
        {
            try
            {
                if (!_isFolderAggregationMode)
                {
                    return;
                }

                var remoteAppUsageFromNodesInThisFolder = QueryRemoteAppUsageFromAllNodes();

                UpdateRemoteAppUsageStatsData(remoteAppUsageFromNodesInThisFolder);
            }
            catch (Exception e)
            {
                // Faults from grouping, merging or committing are logged here, so a failed run
                // does not escape to the caller.
                _logger.Warn("event_name=ExecuteFault", e);
            }
        }

        private IReadOnlyCollection<RemoteAppUsageRecord> QueryRemoteAppUsageFromAllNodes()
        {
            var nodes = _cluster.Cluster.Nodes.ToArray();
            var concurrentResultBag = new ConcurrentBag<RemoteAppUsageRecord>();

            Parallel.ForEach(nodes, node =>
            {
                try
                {
                    // If a node throws partway through, the records it already added stay in the
                    // bag; other nodes are unaffected because each runs in its own try.
                    var resourceFromNode = node.Query(_aggregatedResource);

                    (resourceFromNode ?? Enumerable.Empty<ZalriVioRecordData>()).ForEach(
                        record => concurrentResultBag.Add(record.ToRemoteAppUsageRecord()));
                }
                catch
                {
                    // ignored
                }
            });

            // Order across nodes is arbitrary, but the grouping that follows does not depend on
            // it.
            return concurrentResultBag.ToList();
        }

        private void UpdateRemoteAppUsageStatsData(IReadOnlyCollection<RemoteAppUsageRecord> records)
        {
            var updates =
                from remoteApp in records.GroupBy(record => record.RemoteAppId)
                select new RemoteAppUsageRecord
                {
                    // Single requires all node records for one app to carry the same
                    // WorkspaceGuid; otherwise it throws and Execute logs the fault. Counts are
                    // summed, and the average is reweighted by each node's known-duration count:
                    // averages 2.0 over 3 and 4.0 over 1 give (6 + 4) / 4 = 2.5.
                    RemoteAppId = remoteApp.Key,
                    WorkspaceGuid = remoteApp.Select(s => s.WorkspaceGuid).Distinct().Single(),
                    TotalMachinesCount = remoteApp.Sum(s => s.TotalMachinesCount),
                    TotalSessionCount = remoteApp.Sum(s => s.TotalSessionCount),
                    ActiveSessionsCount = remoteApp.Sum(s => s.ActiveSessionsCount),
                    DisconnectedSessionCount = remoteApp.Sum(s => s.DisconnectedSessionCount),
                    KnownLogonDurationsCount = remoteApp.Sum(s => s.KnownLogonDurationsCount),
                    AverageLogonDuration = remoteApp.Sum(s => s.AverageLogonDuration * s.KnownLogonDurationsCount) /
                                           remoteApp.Sum(s => s.KnownLogonDurationsCount)
                };

            // The query is lazy, so grouping and summing only run when recordToMerge is
            // enumerated.
            var recordToMerge = updates.Select(x => x.ToRemoteAppUsageRecord(_remoteAppUsageResource.ResourceName));
            _target.Merge(_remoteAppUsageResource, recordToMerge).Commit();
        }
    }
}
