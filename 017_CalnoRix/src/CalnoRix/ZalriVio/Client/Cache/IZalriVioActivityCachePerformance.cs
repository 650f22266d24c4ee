/*
 * Declares a performance counter category for activity cache metrics through attribute-tagged
 * properties. It defines a bytes-per-second rate plus bytes, entries, disk time and RAM time
 * counters, each exposed as a PerformanceCounterAdapter.
 */
using System.Diagnostics;
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.ZalriVio.Client.Cache
{
    [PerformanceCounterCategory("CalnoRix ZalriVio Activity Cache Performance", "Provides information on ZalriVio activity cache performance.")]
    public interface IZalriVioActivityCachePerformance
    {
        /// <summary>
        /// RateOfCountsPerSecond64 makes the counter show how many counts were added per second,
        /// held in 64 bits, rather than a running total.
        /// </summary>
        [PerformanceCounter("Bytes / sec", "Written bytes rate", PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter BytesPerSec { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter Bytes { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter Entries { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter DiskTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter RAMTime { get; }


    }
}
