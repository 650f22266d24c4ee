/*
 * Counters and timestamps that describe the health of data collection: error totals by kind, the
 * run of consecutive errors, query and collection durations, and when the last full, incremental,
 * successful and failed collections happened.
 */
using ObviNex.API.Model;

namespace ObviNex.API.Services
{
    using System;

    public interface IObviNexCollectionTracker
    {
        int TotalErrors { get; }

        int ThrottlingErrors { get; }

        int ThrottlingErrorsForLastSnapshot { get; }

        int ThrottlingErrorsForLastHour { get; }

        int CollectionModifiedErrors { get; }

        int ConcecutiveErrors { get; }

        double LongestModelQueryInMs { get; }

        TimeSpan LastCollectionDuration { get; }

        DateTimeOffset? LastSuccessfulDataCollectionTimestamp { get; }

        DateTimeOffset? LastFullCollectionTimestamp { get; }

        DateTimeOffset? LastIncrementalCollectionTimestamp { get; }

        DateTimeOffset? LastErrorCollectionTimestamp { get; }

        bool IsLastDataCollectionSuccessful { get; }

        /// <summary>
        /// These two limits are the only writable members; everything else is read-only.
        /// </summary>
        int MaxConcecutiveErrors { get; set; }

        double MaxDelayInSecondsAfterError { get; set; }

		string DataCollectorName { get; }
    }
}
