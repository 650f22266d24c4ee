/*
 * Lets a rebalancer check coordinator status and move a partition between nodes.
 */
namespace ZalriVio.ClusterMonitor
{
    public interface IRebalanceHost
    {
        bool IsCoordinator();
        bool TryMovePartition(int partitionId, string expectedSourceNodeId, string targetNodeId, out string error);
    }
}
