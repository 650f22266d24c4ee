/*
 * Shared error counters and limits for one data collection run; the counters are public fields so
 * that callers can update them with Interlocked.
 */
namespace XenDesktopMonitor.Internal.RestApi
{
    internal class DataCollectionFaultsState
    {
        public int ConsecutiveErrors;

        public int TotalErrors;

        public int ThrottlingErrors;

        public int CollectionModifiedErrors;

        public int MaxConsecutiveErrors { get; set; } = 10;

        public double MaxDelayInSec { get; set; } = 5;

        public double LongestModelQuery { get; set; }
    }
}
