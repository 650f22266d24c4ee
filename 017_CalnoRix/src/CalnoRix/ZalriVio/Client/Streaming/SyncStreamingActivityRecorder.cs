/*
 * Wraps another IStreamingActivityStateElapsed. It forwards settings, cycle count and elapsed time
 * straight to it, and serializes GetAndResetAggregatedData under a lock, logging how long each
 * call took. An exception from the inner get-and-reset is logged and turned into a null result, so
 * callers must handle null. NextFireTimeUtc is kept in this wrapper and never passed to the inner
 * instance.
 */
using System;
using System.Diagnostics;
using System.Linq;

using log4net;

using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;

namespace CalnoRix.ZalriVio.Client.Streaming
{
    public class SyncStreamingActivityRecorder : IStreamingActivityStateElapsed
    {
        private readonly IStreamingActivityStateElapsed m_streamingActivityStateElapsed;
        private DateTimeOffset m_nextFireTimeUtc;
        /// <summary>
        /// Only GetAndResetAggregatedData takes this lock. The forwarded members and
        /// NextFireTimeUtc are read and written without it.
        /// </summary>
        private readonly object LockObject = new object();

        public SyncStreamingActivityRecorder(IStreamingActivityStateElapsed activityStateElapsed)
        {
            m_streamingActivityStateElapsed = activityStateElapsed;
        }

        private static readonly ILog s_logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.SyncStreamingActivityRecorder");

        /// <summary>
        /// Stored only in this wrapper, with no locking, so a concurrent reader may see a value
        /// from before or after a write.
        /// </summary>
        public DateTimeOffset NextFireTimeUtc
        {
            get
            {
                return m_nextFireTimeUtc;
            }
            set
            {
                m_nextFireTimeUtc = value;
            }
        }

        public void ApplySettings(ICacheActivitySettings activitySettings)
        {
            m_streamingActivityStateElapsed.ApplySettings(activitySettings);
        }

        public uint CycleCount => m_streamingActivityStateElapsed.CycleCount;

        public long Elapsed => m_streamingActivityStateElapsed.Elapsed;

        public RawIntervalSummary GetAndResetAggregatedData(DateTime endOfInterval)
        {
            s_logger.Debug($"{nameof(GetAndResetAggregatedData)}(endOfInterval={endOfInterval}) called.. ");
            // Lets only one get-and-reset run at a time, so two callers cannot both read the same
            // interval before it is reset.
            lock (LockObject)
            {
                RawIntervalSummary summarizedData;
                var stopWatch = Stopwatch.StartNew();

                try
                {
                    summarizedData = m_streamingActivityStateElapsed.GetAndResetAggregatedData(endOfInterval);
                }
                catch (Exception e)
                {
                    s_logger.Error($"{nameof(GetAndResetAggregatedData)} (endOfInterval={endOfInterval}) failed", e);
                    // A failed call returns null instead of throwing. The error is only visible in
                    // the log.
                    return null;
                }

                s_logger.Debug($"{nameof(GetAndResetAggregatedData)} (endOfInterval={endOfInterval}) finished" +
                               $" {nameof(summarizedData.RecordsSummaries)}.Count={summarizedData?.RecordsSummaries.Count()}" +
                               $" took {stopWatch.ElapsedMilliseconds} milliseconds");

                return summarizedData;
            }
        }
    }
}
