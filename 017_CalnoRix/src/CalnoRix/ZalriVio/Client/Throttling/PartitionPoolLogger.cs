using CalnoRix.Perf.Reporting;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Writes a pool's counts to the "ZalriVio Thread Pool" performance counters, one instance
    /// per pool name.
    /// </summary>
    public class PartitionPoolLogger : IPartitionedPoolLogger
    {
        private readonly IPerfmonPoolLogger _counters;

        public PartitionPoolLogger(string name)
        {
            _counters = PerformanceCountersFactory.CreateInstanceProxy<IPerfmonPoolLogger>(InstanceNameOptions.AutoAppendMachineInstance, name);
        }

        public void IncrementPartitions(int count)
        {
            _counters.Partitions.IncrementBy(count);
        }

        public void IncrementWaitingCount(int count)
        {
            _counters.WaitingList.IncrementBy(count);
            if (count > 0)
                _counters.QueueRate.IncrementBy(count);
        }

        public void IncrementQueueOrRunning(int count)
        {
            // No counter of the category counts this.
        }

        public void IncrementRunning(int count)
        {
            _counters.RunningThreads.IncrementBy(count);
        }

        public void IncrementExecutionWaitingList(int count)
        {
            _counters.ExecutionQueueSize.IncrementBy(count);
        }

        public void IncrementExecutedItems(int v)
        {
            _counters.ExecutionRate.IncrementBy(v);
        }
    }
}
