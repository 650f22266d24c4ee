/*
 * Declares a performance counter category for incident activity, with attributes giving each
 * counter its name, help text and PerformanceCounterType. Four counters are NumberOfItems64 raw
 * counts, while IncidentsRate is RateOfCountsPerSecond32, which Windows shows as the change in
 * value divided by the seconds between two samples.
 */
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    [PerformanceCounterCategory("CalnoRix ZalriVio Incidents Activity", "Provides information on ZalriVio Incidents activity.")]
    public interface IZalriVioIncidentsActivity
    {
        [PerformanceCounter("Discoverd Incidents", "The number of discovered incidents.", PerformanceCounterType.NumberOfItems64)]
        PerformanceCounterAdapter DiscoverdIncidents { get; }

        [PerformanceCounter("Closed Incidents", "The number of closed incidents.", PerformanceCounterType.NumberOfItems64)]
        PerformanceCounterAdapter ClosedIncidents { get; }

        [PerformanceCounter("Reported Incidents", "The number of reported incidents.", PerformanceCounterType.NumberOfItems64)]
        PerformanceCounterAdapter ReportedIncidents { get; }

        /// <summary>
        /// Example: if the count goes from 100 to 160 between samples taken 2 seconds apart, the
        /// shown rate is 30 per second.
        /// </summary>
        [PerformanceCounter("Incidents / sec", "Total incidents per second.", PerformanceCounterType.RateOfCountsPerSecond32)]
        PerformanceCounterAdapter IncidentsRate { get; }

        [PerformanceCounter("Last Reported Batch", "The size of the last reported batch.", PerformanceCounterType.NumberOfItems64)]
        PerformanceCounterAdapter LastReportedBatch { get; }
    }
}
