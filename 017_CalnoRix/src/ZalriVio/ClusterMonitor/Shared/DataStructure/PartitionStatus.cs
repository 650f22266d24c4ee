/*
 * Partition allocation state. Pending is 0, so an unset value reads as Pending.
 */
namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    public enum PartitionStatus
    {
        Pending, Allocated
    }
}
