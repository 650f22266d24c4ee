/*
 * Each tick first checks that this node holds the folder-aggregation role. If it does, it queries
 * every cluster node in parallel for its local remote-app usage records and groups them by remote
 * app id. For each app it sums the counts and weights the average logon duration by the
 * known-duration counts. The result is merged into the central usage table of the "Main" database
 * and committed. A failure on one node is dropped so the other nodes still count, while any other
 * failure ends the tick with a logged warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace FolderTreeSync
{
    internal class RemoteAppUsageAggregator2 : IPeriodicTask
    {
        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController cluster;
        private readonly ILog m_oLogger = LogManager.GetLogger("RemoteAppUsageCentralAggregator");

        public RemoteAppUsageAggregator2(CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController cluster)
        {
            if (cluster == null)
                throw new ArgumentNullException(nameof(cluster));
            this.cluster = cluster;
        }

        /// <summary>
        /// The catalog is looked up again on every access rather than cached.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB MainDB => cluster.Cluster.DBCatalog["Main"];

        /// <summary>
        /// A new descriptor is built on each read. Every node is queried with this one.
        /// </summary>
        private static CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor LocalResource =>
            new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor { Scheme = "Local Aggregation", ResourceName = "RemoteAppUsageStats", QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records };

        /// <summary>
        /// This is the merge target, and its ResourceName is also the record name handed to
        /// ToRecordData.
        /// </summary>
        private static CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor CentralResource =>
            new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor { Scheme = "Main", ResourceName = "RemoteAppUsage", QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records };

        private bool IsActiveNode
        {
            get
            {
                try
                {
                    // The active role mask is cast to eRole so its FolderAggregation flag can be
                    // tested. Any exception during the lookup counts as not active, so the tick
                    // does nothing.
                    var role = (ZalriVio.ClusterMonitor.Shared.Interfaces.eRole)cluster.RoleManager.GetRoleActivator().GetActiveRoleMask();
                    return role.HasFlag(ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This is recomputed from the setting on each read, so a value of 300 gives five minutes.
        /// </summary>
        public TimeSpan RefreshInterval =>
            TimeSpan.FromSeconds(AppUsageSettingsProvider.Settings.CentralAggregatorIntervalInSec);

        public void Tick()
        {
            try
            {
                if (!IsActiveNode)
                    return;

                var remoteAppUsageStatsByRemoteAppId = GetRemoteAppUsageStatsFromAllNodes();
                PersistRemoteAppUsageStats(remoteAppUsageStatsByRemoteAppId);
            }
            catch (Exception ex)
            {
                // An exception from gathering, grouping or merging ends this tick with a warning
                // instead of propagating.
                m_oLogger.Warn("event_name=ExecuteFault", ex);
            }
        }

        private IReadOnlyCollection<RemoteAppUsageRecord> GetRemoteAppUsageStatsFromAllNodes()
        {
            // The node list is copied to an array once, before the parallel loop.
            var nodes = cluster.Cluster.Nodes.ToArray();
            
            // A ConcurrentBag is used because the lambda adds from several threads at once, and it
            // keeps no order between nodes.
            var remoteAppStatsCollection = new ConcurrentBag<RemoteAppUsageRecord>();

            Parallel.ForEach(nodes, node =>
            {
                // If a query or conversion throws partway through, the records already added from
                // that node stay in the bag and the rest of that node's records are lost.
                try
                {
                    // Get the remote app usage stats from this node
                    var queryResult = (node.Query(LocalResource) ?? Enumerable.Empty<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>()).ForEach(record =>
                    {
                        // A null query result is treated as empty.
                        remoteAppStatsCollection.Add(record.ToUsageRecord());
                    });
                }
                catch
                {
                    // Ignore sync exceptions.
                }
            });

            // The bag is copied to a list so the caller gets a fixed snapshot.
            return remoteAppStatsCollection.ToList();
        }

        private void PersistRemoteAppUsageStats(IReadOnlyCollection<RemoteAppUsageRecord> remoteAppUsageStatsCollection)
        {
            // Select is deferred, so the grouping and averaging only run when Merge enumerates the
            // sequence.
            IEnumerable<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> ConvertToRecordData(IEnumerable<RemoteAppUsageRecord> remoteAppUsageStats) =>
                remoteAppUsageStats.Select(q => q.ToRecordData(CentralResource.ResourceName));

            // Single throws if an app id arrives with more than one distinct WorkspaceGuid, and
            // the outer catch then persists nothing. As an example, averages of 10 over 2 and 20
            // over 3 give (20+60)/5 = 16. Because the sum is a float, a zero total count gives NaN
            // rather than an exception.
            var remoteAppUsageStatsByAppId = remoteAppUsageStatsCollection.GroupBy(q => q.RemoteAppId)
                .Select(u => new RemoteAppUsageRecord
                {
                    RemoteAppId = u.Key,
                    WorkspaceGuid = u.Select(q => q.WorkspaceGuid).Distinct().Single(),
                    TotalMachinesCount = u.Sum(q => q.TotalMachinesCount),
                    TotalSessionCount = u.Sum(q => q.TotalSessionCount),
                    ActiveSessionsCount = u.Sum(q => q.ActiveSessionsCount),
                    DisconnectedSessionCount = u.Sum(q => q.DisconnectedSessionCount),
                    KnownLogonDurationsCount = u.Sum(q => q.KnownLogonDurationsCount),
                    AverageLogonDuration = u.Sum(q => q.AverageLogonDuration * q.KnownLogonDurationsCount) / u.Sum(q => q.KnownLogonDurationsCount)
                });

            // Persist remote app usage in the database by remoteAppId
            MainDB.Merge(CentralResource, ConvertToRecordData(remoteAppUsageStatsByAppId)).Commit();
        }
    }
}
