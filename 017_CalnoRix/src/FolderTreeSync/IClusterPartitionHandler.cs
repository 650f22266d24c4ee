/*
 * Applies a cluster partition held in a PartitionStorage object.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor;

namespace FolderTreeSync
{
    internal interface IClusterPartitionHandler
    {
        void ApplyPartition(PartitionStorage storage);
    }
}
