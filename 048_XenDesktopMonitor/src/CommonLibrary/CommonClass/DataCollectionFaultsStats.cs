namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// The error counters of the data collection at the time a snapshot was taken.
    /// </summary>
    public class DataCollectionFaultsStats
    {
        public int ConsecutiveErrors { get; set; }

        public int TotalErrors { get; set; }

        public int ThrottlingErrors { get; set; }

        public int CollectionModifiedErrors { get; set; }

        public int MaxConsecutiveErrors { get; set; }

        public double MaxDelayInSec { get; set; }

        public double LongestModelQueryInMs { get; set; }
    }
}
