using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Chooses the node a partition goes to, and fills a node with partitions.
    /// </summary>
    public interface IPartitionAssigner
    {
        void Assign(IEnumerable<string> availableNode, paRecord partition, IPartitionManager partitionManager);

        void Assign(string nodeId, IPartitionManager partitionManager, float nodeCapacityFraction = 1);
    }
}
