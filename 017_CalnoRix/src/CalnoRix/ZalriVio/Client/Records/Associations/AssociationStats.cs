/*
 * Holds the statistics for one association as public mutable fields: counters, rate trackers,
 * error distributions and recent-error buffers, all created by the constructor.
 */
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class AssociationStats
    {
        public string Name;
        public int QueueSize;
        public RateTracker EnqueueRate;
        public RateTracker ProcessingRate;
        public RateTracker errorRate;
        public RateTracker feedErrorRate;
        public int recoveredErrors;
        public int completedRate,abandonedRate,faultedAtleastOnceRate,distinctRate;
        public int Owners;
        public int RemoteMembers;
        public int LocalMembers;
        public int InNodes,OutNodes;
        public int InFeeds,OutFeeds;
        public int InDelay;
        public ErrorDistribution ErrorDist,AbandonedErrDist;
        public LastErrorBuffer LastFeedErrors,LastMatchErrors;
        public int deadRecords;
        public int MissingMemberErrors;

        /// <summary>
        /// Creates every tracker, distribution and buffer field, so none of them starts out null.
        /// Name stays null and the int counters start at zero.
        /// </summary>
        public AssociationStats()
        {
            // A single stopwatch, started here, is passed to all four rate trackers, so they all
            // share the same running clock.
            var stopwatch = Stopwatch.StartNew();
            EnqueueRate = new RateTracker(stopwatch);
            ProcessingRate = new RateTracker(stopwatch);
            errorRate = new RateTracker(stopwatch);
            feedErrorRate = new RateTracker(stopwatch);
            ErrorDist = new ErrorDistribution();
            AbandonedErrDist = new ErrorDistribution();
            LastFeedErrors = new LastErrorBuffer();
            LastMatchErrors = new LastErrorBuffer();
        }
    }
}
