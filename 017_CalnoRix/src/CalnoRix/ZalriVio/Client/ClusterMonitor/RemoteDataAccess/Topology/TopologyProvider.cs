/*
 * Wires up the drilldown path. One RecordsFilters instance is created and shared with
 * TopologyDrillDownProviders, so drilldown queries and the cleanup timer act on the same filters.
 * GetDrilldown passes its parameters straight to DescribeTopology2.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryHelpers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        private enum DrilldownEventNames
        {
            None = 0,
            Pending = 1,
            Active = 2,
            Done = 3
        }
    }

    public class TopologyProvider
    {
        private TopologyDrillDownProviders _drillDownProviders;
        private RecordsFilters _filters;

        public TopologyProvider(MonitorCluster cluster, IRecordsDB db, IRepositoryTree repositoryTree)
        {
            // Created first because the providers constructor below needs this same instance.
            _filters = new RecordsFilters();
            _drillDownProviders = new TopologyDrillDownProviders(cluster, db, _filters, repositoryTree);
        }

        internal DrilldownResult GetDrilldown(DrilldownParams parameters)
        {
            return _drillDownProviders.DescribeTopology2(parameters);
        }

        public IDisposable StartCleanupTimers()
        {
            var container = new DisposableContainer();
            _filters.StartCacheRetentionTimer();
            // Disposing the returned container runs this stop call, so the caller owns the timer's
            // lifetime.
            container.Add(() => _filters.StopRetentionTimer());
            return container;
        }
    }
}
