using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    /// <summary>
    /// Catalog to manages requests and answers for nodes attempting to join active cluster
    /// </summary>
    public interface IClusterJoinProvider : IClusterComponent, IClusterControllerComponent, IDisposable
    {
        /// <summary>
        /// The node passes its current membership state together with the transition it is making.
        /// </summary>
        void AttachToCluster(MembershipState state, TransitionState transition);
        
        void ChallengeClusterWithMasterClaim(MasterClaim claim);
    }
}
