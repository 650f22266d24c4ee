using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// The member's place in the cluster: which master it believes in (its claim) and the
    /// position it holds under that master. Claims from the master service and from peers move it
    /// between positions.
    /// </summary>
    public interface IMonitorStateMachine : IClusterComponent
    {
        MembershipState MembershipState { get; }

        bool AssertPosition(MembershipType position);

        /// <summary>
        /// stateId is the id of the state held, for a later DetachFromCluster of that state only.
        /// </summary>
        bool AssertPosition(MembershipType position, out int stateId);

        MasterClaim GetMasterPerception();

        /// <summary>
        /// A claim the master service announced.
        /// </summary>
        void AcceptMasterClaim(MasterClaim claim);

        /// <summary>
        /// A claim a peer holds; the better of it and ours wins.
        /// </summary>
        void ChallengeMasterPerception(MasterClaim claim);

        void VerifyMaster(MasterClaim claim);

        /// <summary>
        /// The master service is unreachable; after the period the members settle the master
        /// among themselves.
        /// </summary>
        void EnterOfflineMode(TimeSpan period);

        /// <summary>
        /// Leaves the position held; with a stateId, only if that state is still the one held.
        /// </summary>
        void DetachFromCluster(DetachReason reason, int stateId = -1);

        Task ValidateIndependentSiteSettingsAsync(MasterClaim claim);

        /// <summary>
        /// True when this member holds the position under a claim that agrees with the given one;
        /// otherwise mismatch says why. A better given claim moves this member to it.
        /// </summary>
        bool InvalidateStateAndClaim(MasterClaim claim, MembershipType position, out StateMismatchReason mismatch);

        bool AllowRoleActivation(MasterClaim claim, out StateMismatchReason dispute, out MembershipState membership);

        /// <summary>
        /// True when the resource was pulled since the member took its current position.
        /// </summary>
        bool IsReplicationValid(ReplicationStatus status);
    }
}
