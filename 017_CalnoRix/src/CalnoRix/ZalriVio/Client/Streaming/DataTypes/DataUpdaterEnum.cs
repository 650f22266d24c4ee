namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Data updater - updates the aggregated value each time the collector receives an update event for the Observed Data.
    /// Example: CPU, Memory, Bandwidth
    /// </summary>
    public enum DataUpdaterEnum
    {
        /// <summary>
        /// No explicit numbers, so members count from 0 in order. Inserting a member shifts every
        /// later value.
        /// </summary>
        Simple,
        AverageAggregated,
        SimpleAggregated, // for example: Incoming_Bandwidth_bps -> aggregate avg and then convert to bytes
        DurationInSec, // for example: Actual_Bandwidth, Licensed_Bandwidth
        WeightedSummary
    }
}
