/*
 * Tracks a cycle count and an elapsed value for activity state, accepts cache activity settings,
 * and returns the aggregated data up to an interval end while resetting it.
 */
using System;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;



namespace CalnoRix.ZalriVio.Client.Streaming
{
    public interface IStreamingActivityStateElapsed
    {
        uint CycleCount { get; }
        long Elapsed { get; }

        void ApplySettings(ICacheActivitySettings activitySettings);
        Client.Cache.RawIntervalSummary GetAndResetAggregatedData(DateTime endOfInterval);
    }
}
