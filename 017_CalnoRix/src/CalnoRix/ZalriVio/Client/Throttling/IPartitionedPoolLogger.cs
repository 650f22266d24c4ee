/*
 * Extends IPoolLogger with increments for partition and waiting counts.
 */
namespace CalnoRix.ZalriVio.Client.Throttling
{
    public interface IPartitionedPoolLogger : IPoolLogger
    { 
        void IncrementPartitions(int count);

        void IncrementWaitingCount(int count);
    }
}
