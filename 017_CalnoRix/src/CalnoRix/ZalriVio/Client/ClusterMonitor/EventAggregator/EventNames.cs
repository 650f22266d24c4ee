namespace CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator
{
    /// <summary>
    /// Names for Event Aggregator Events
    /// </summary>
    public class EventNames
    {
        /// <summary>
        /// Suffix that is added to event aggregator event names.
        /// </summary>
        public const string ApplyFixSuffix = "ApplyFix";
    }
}
