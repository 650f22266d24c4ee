/*
 * Declares a behavior for worker and active coordinator nodes that does no work of its own;
 * leaving the cluster simply runs OnStop.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class MirroringDBBehavior : ClusterBehavior
    {
        public MirroringDBBehavior()
        {
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator;
        }

        protected override void OnExitCluster()
        {
            OnStop();

        }
        
    }
}
