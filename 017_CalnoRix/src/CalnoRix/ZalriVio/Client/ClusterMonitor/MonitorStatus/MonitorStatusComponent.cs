/*
 * Cluster component that hosts the monitor status service on the local node. Start builds the
 * service from the repository tree and cluster and registers it under the service class name. Stop
 * closes it by that same name, so Start must run first.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    using global::ZalriVio.ClusterMonitor.Shared.DataStructure;
    using NodesManager;
    using Records;

    public class MonitorStatusComponent : ClusterComponent
    {
        private readonly IRepositoryTree _tree;
        private readonly MonitorCluster _cluster;
        private IMonitorStatusService _monitorStatusService;

        public MonitorStatusComponent(IRepositoryTree tree, MonitorCluster cluster)
        {
            this._tree = tree;
            this._cluster = cluster;
        }

        public override void Start()
        {
            _monitorStatusService = new MonitorStatusService(_tree, _cluster);
            _cluster.LocalNode.CreateService(_monitorStatusService, nameof(MonitorStatusService));
        }

        public override void Stop()
        {
            _cluster.LocalNode.CloseService(nameof(MonitorStatusService));
        }
    }
}
