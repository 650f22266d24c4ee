using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Keeps this member's copy of the coordinator's state (nodes, partitions, role assignments)
    /// while it is attached to a coordinator.
    /// </summary>
    public interface IStateReplicationManager : IClusterComponent, IClusterControllerComponent
    {
        void AttachToCoordinator(MembershipState state, IRemoteObservableFactory factory);

        void DetachFromCoordinator();

        void ApplyNodesSnapshot(IEnumerable<ZalriVioRecordData> nodesData);

        ReplicationStatus GetReplicationStatus(ResourceDescriptor resource);

        ResourceDescriptor CreateAssignedRolesResourceDesc();

        void RemoveNodeFromBackupReplica(ZalriVioRecordData node);

        void EnableFullReplication();

        void DisableFullReplication();

        /// <summary>
        /// Moves every table of the cluster layout from one catalog database to another.
        /// </summary>
        void MoveClusterModel(string sourceSchema, string targetSchema);
    }
}
