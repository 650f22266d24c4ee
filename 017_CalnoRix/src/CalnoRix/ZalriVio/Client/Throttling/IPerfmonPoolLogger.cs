/*
 * Declares seven performance counters for the partitioned thread pool under the category given by
 * the attribute, each exposed as a PerformanceCounterAdapter.
 */
using System.Diagnostics;
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    [PerformanceCounterCategory("ZalriVio Thread Pool", "Provides information on ZalriVio partitioned thread pool state.")]
    public interface IPerfmonPoolLogger 
    {

        [PerformanceCounter]
        PerformanceCounterAdapter Partitions { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter WaitingList { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ExecutionQueueSize { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter RunningThreads { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter TimedThreads { get; }

        /// <summary>
        /// RateOfCountsPerSecond64 displays how many increments happen per second over a 64-bit
        /// count instead of a raw current value; QueueRate below uses it too.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter ExecutionRate { get; }

        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter QueueRate { get; }

    }
}
