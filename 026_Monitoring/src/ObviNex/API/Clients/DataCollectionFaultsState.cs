/*
 * Tracks counts of data collection faults in public fields next to limits that start at 10
 * consecutive errors and a 5 second delay; callers must update and compare them.
 */
namespace ObviNex.API.Clients
{
    public class DataCollectionFaultsState
    {
        public int ConsecutiveErrors;

        public int TotalErrors;

        public int ThrottlingErrors;

        public int CollectionModifiedErrors;

        private double _longestModelQuery;

        private int _maxConsecutiveErrors = 10;

        private double _maxDelayInSec = 5;

        public double LongestModelQuery
        {
            get => _longestModelQuery;
            set => _longestModelQuery = value;
        }

        /// <summary>
        /// The setter takes any value, so zero or negative limits are not rejected.
        /// </summary>
        public int MaxConsecutiveErrors
        {
            get => _maxConsecutiveErrors;
            set => _maxConsecutiveErrors = value;
        }

        public double MaxDelayInSec
        {
            get => _maxDelayInSec;
            set => _maxDelayInSec = value;
        }
    }
}
