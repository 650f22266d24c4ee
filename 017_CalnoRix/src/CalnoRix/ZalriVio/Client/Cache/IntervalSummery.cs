using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// Snapshot of one cache interval: which records changed, their counter samples and the history
    /// updates; the fields are public and may be left null.
    /// </summary>
    public class IntervalSummery
    {
        /// <summary>
        /// List of dirty records.
        /// </summary>
        public Dictionary<RecordIdentifier, RecordDirtyState> DirtyRecords;

        /// <summary>
        /// Counters per instance
        /// </summary>
        public Dictionary<RecordIdentifier, List<CounterSample>> Counters;

        /// <summary>
        /// Updates that occurred in the counters history
        /// </summary>
        public List<ActivityUpdateContext> Updates;
    }
}
