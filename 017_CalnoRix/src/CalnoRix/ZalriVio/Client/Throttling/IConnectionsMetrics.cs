/*
 * Declares two performance counters, Sources and ActiveConnectionCycleSec, in the category given
 * by the attribute, each a PerformanceCounterAdapter.
 */
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    [PerformanceCounterCategory("ZalriVio Connections", "Provides information on ZalriVio connections")]
    public interface IConnectionsMetrics
    {
        [PerformanceCounter]
        PerformanceCounterAdapter Sources { get; }

        [PerformanceCounter]
        PerformanceCounterAdapter ActiveConnectionCycleSec { get; }
    }
}
