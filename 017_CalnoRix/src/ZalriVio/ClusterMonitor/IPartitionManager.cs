using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Divides the repository into weighted partitions and keeps each one assigned to a
    /// monitoring node.
    /// </summary>
    public interface IPartitionManager : IClusterComponent, IClusterControllerComponent, IHealthCheckReporter
    {
        PartitionStorage PartitionStorage { get; }

        /// <summary>
        /// Makes the node a target for partitions.
        /// </summary>
        bool RegisterNode(string nodeid);

        bool AssignPartition(int partitionId, string nodeName);

        bool AssignPartition(int partitionId, out string errMsg, string nodeId = null);

        bool MovePartition(int partitionId, out string errMsg, string nodeId = null);

        void LoadRepository(cuFolderTreeConfiguration tree);

        void AddItem(cuTreeItem item, string nodeId = null);

        void RemoveItem(cuTreeItem item);

        void UpdateItem(cuTreeItem item, bool siteIdChanged = true, string nodeId = null);

        void HandleUpdateOfOutboundReady(cuComputerTreeItem computerTreeItem);

        /// <summary>
        /// Takes the node out of the targets and reassigns its partitions.
        /// </summary>
        void DeAllocateLoad(string nodeId);

        bool DeallocatePartition(int partitionId, out string err);

        void SyncPartitions();

        void StopSyncing();

        PartitionToRecordAccessor GetPartitionForItem(string item);
    }
}
