/*
 * While this node is the active coordinator, listens for monitor configuration changes. For each
 * removed monitor it deletes that monitor's Nodes entry, keyed by its ClientId, from the
 * Coordinator catalog. The handler is attached on entering the cluster and detached on stop or
 * exit, so each enter must be paired with a stop or a second subscription is added.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Network.Controllers;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class TrackClusterConfigurationUpdatesBehaviour : ClusterBehavior
    {
        private IMonitorsConfigurationListener mListener;

        /// <summary> Tracks configuration changes on the local - active coordinator host, and if needed writes them to cluster </summary>
        public TrackClusterConfigurationUpdatesBehaviour(MonitorCluster cluster, IMonitorsConfigurationListener listener)
        {
            mListener = listener;
            this.cluster = cluster;
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.ActiveCoordinator;
        }

        protected override void OnEnterCluster()
        {
            mListener.ConfigurationChanged += OnConfigurationChanged;
        }

        private void OnConfigurationChanged(object sender, ClusterLayoutChangedEventArgs e)
        {
            foreach (var removedMonitor in e.RemovedMonitors)
            {
                // Only removed monitors are handled; any other change carried in the event args is
                // ignored here.
                cluster.DBCatalog["Coordinator"].Delete("Nodes", removedMonitor.ClientId);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            mListener.ConfigurationChanged -= OnConfigurationChanged;
        }

        protected override void OnExitCluster()
        {
            OnStop();
        }
    }
}
