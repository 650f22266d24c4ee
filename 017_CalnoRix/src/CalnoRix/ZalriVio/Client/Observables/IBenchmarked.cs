/*
 * Exposes average execution time, average events per call and a settable last raise time.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Observables
{
    public interface IBenchmarked
    {
        float AverageExecutionTime { get; }
        float AverageEventsPerCall { get; }
        DateTime LastRaiseTime { get; set; }
    }
}
