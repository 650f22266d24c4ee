using System.Diagnostics;
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// This class exposes performance counters read by PLA for monitoring
    /// </summary>
    [PerformanceCounterCategory("ZalriVio Observables", "Provides information on ZalriVio reactive activities on the information flow.")]
    public interface IObservablePerformanceLog
    {
        // Execution time in T1 : the whole execution of the query activation process
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter ExecutionTime { get; }

        // Last execution time at T1
        [PerformanceCounter(PerformanceCounterType.NumberOfItems64)]
        PerformanceCounterAdapter LastExecutionTime { get; }

        /// <summary>
        /// Counted per second by the performance counter.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter ExecutionRate { get; }

        /// <summary>
        /// Rate at which items are queued, per second.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter QueueRate { get; }

        /// <summary>
        /// Time measured as a rate, per second.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter Time { get; }

        /// <summary>
        /// Waiting time as a rate, per second.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter WaitingTime { get; }
    }
}
