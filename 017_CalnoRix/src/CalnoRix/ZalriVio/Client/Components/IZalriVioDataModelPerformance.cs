/*
 * Declares a performance counter category for data set operations, with the category name and help
 * text given on the interface attribute. Every property is a read-only PerformanceCounterAdapter
 * tagged with PerformanceCounter. Properties with a bare attribute leave the counter name, help
 * and type to the attribute's defaults. The others set some of these themselves, so a counter's
 * published name can differ from its property name. Anything that finds counters by name must use
 * the attribute text where one is given, such as "Thread CPU" or "BucketUpdateTime".
 */
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.Components
{
    [PerformanceCounterCategory("CalnoRix ZalriVio Data Model", "Provides information on ZalriVio DataSet operations.")]
    public interface IZalriVioDataModelPerformance
    {
        [PerformanceCounter]
        PerformanceCounterAdapter DataSetQueueSize { get; }

        /// <summary>
        /// Published as "Thread CPU". NumberOfItems32 shows the last raw 32-bit value set, not a
        /// rate.
        /// </summary>
        [PerformanceCounter("Thread CPU", "The main STA thread CPU.", PerformanceCounterType.NumberOfItems32)]
        PerformanceCounterAdapter ThreadCPU { get; }

        /// <summary>
        /// Published as "Thread Load" rather than under the property name. It is also a raw 32-bit
        /// value.
        /// </summary>
        [PerformanceCounter("Thread Load", "The CPU load on the executing thread caused by the update.", PerformanceCounterType.NumberOfItems32)]
        PerformanceCounterAdapter DataSetUpdateCPU { get; }

        /// <summary>
        /// RateOfCountsPerSecond32 shows the change in the raw count between two samples divided by
        /// the time between them. For example, a count that goes from 100 to 160 over two seconds
        /// reads 30.
        /// </summary>
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond32)]
        PerformanceCounterAdapter DataSetUpdateRate { get; }

        /// <summary>
        /// Same rate calculation as above, but on a 64-bit raw value, published as "Updates / sec".
        /// </summary>
        [PerformanceCounter("Updates / sec","Total record updates per second", PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter TotalUpdatesPerSec { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ProcessUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter SessionUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ComputerUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter FolderUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter AccountUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ApplicationUpdates { get; }

        /// <summary>
        /// Published as "BucketUpdateTime" with name and help only, so its counter type is the
        /// attribute's default.
        /// </summary>
        [PerformanceCounter("BucketUpdateTime","Batch update execution time")]
        PerformanceCounterAdapter LastUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastProcessUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastSessionUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastComputerUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastFolderUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastAccountUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastApplicationUpdateTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ActivityQueueSize { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedComputers { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter AgentUpdates { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter LastAgentUpdatesTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter FolderAggregationTime { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ExeAndAccountsAggregationTime { get; }
    }
}
