using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Provides startup/shutdown capabilities to the cluster controller.
    /// </summary>
    public abstract class ClusterComponent : IClusterComponent
    {
        /// <summary>
        /// Base for components the cluster controller starts and stops. Every lifecycle hook does
        /// nothing unless it is overridden.
        /// </summary>
        protected ClusterComponent()
        {
        }

        public void Dispose()
        {
            OnDisposing();
        }

        protected virtual void OnDisposing()
        {
        }

        /// <summary>
        /// Start the component. Executes independantly of leadership, any membership participation is associated with the cluster.
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// Stop the component. Executes independantly of leadership, any membership participation is associated with the cluster.
        /// </summary>
        public virtual void Stop()
        {
        }

        public virtual void ValidateCoordinatorSchema()
        {
        }

        /// <summary>
        /// A state that is neither leader nor worker calls neither hook. A state that is both goes
        /// to the coordinator branch only.
        /// </summary>
        public virtual void ChangeMembershipState(MembershipState state)
        {
            if (state.IsLeader())
            {
                EnterCoordinatorState(state);
            }
            else if (state.IsWorker())
            {
                EnterWorkerState(state);
            }
        }

        public virtual void EnterWorkerState(MembershipState state)
        {
        }

        public virtual void EnterCoordinatorState(MembershipState state)
        {
        }
    }
}
