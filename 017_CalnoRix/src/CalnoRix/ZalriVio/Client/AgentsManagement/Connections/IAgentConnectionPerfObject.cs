/*
 * Declares Windows performance counters for information event handling: the interface attribute
 * sets the counter category, and each property exposes the adapter for one counter. All three use
 * RateOfCountsPerSecond64, which reports how much the raw count grew per second between two
 * samples, not a running total.
 */
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    [PerformanceCounterCategory("ZalriVio Information Events", "Provides information on ZalriVio activity handeling from the channels.")]

    public interface IAgentConnectionPerfObject
    {
        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter ExecutionTime { get; }

        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter Time { get; }

        [PerformanceCounter(PerformanceCounterType.RateOfCountsPerSecond64)]
        PerformanceCounterAdapter WaitingTime { get; }

    }
}
