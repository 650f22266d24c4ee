using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    /// <summary>
    /// Interface required to be respected by the different catalogs / managers
    /// controlling operationality in a cluster environment
    /// </summary>
    public interface IClusterComponent : IDisposable
    {
        void Start();

        void Stop();

        void ValidateCoordinatorSchema();

        /// <summary>
        /// Called on every membership change so each component can react to the new state of the
        /// node.
        /// </summary>
        void ChangeMembershipState(MembershipState state);
    }
}
