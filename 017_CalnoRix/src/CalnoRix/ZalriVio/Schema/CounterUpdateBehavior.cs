namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Field setting ("CounterUpdateBehavior") that tells a counter how its updates are rated.
    /// </summary>
    public class CounterUpdateBehavior
    {
        /// <summary>
        /// The counter feeds the configurable stress column rather than the general stress.
        /// </summary>
        public bool IsCounfigurableStressCounter { get; set; }

        /// <summary>
        /// The least change of the value that counts as an update of the historical data.
        /// </summary>
        public float HistoricalDataMinMarginalUpdate { get; set; }
    }
}
