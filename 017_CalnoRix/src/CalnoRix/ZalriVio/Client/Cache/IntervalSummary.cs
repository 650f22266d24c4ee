using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// What one activity interval gathered: the records marked dirty in it, each tracked record's
    /// counter samples, and the updates queued for upload.
    /// </summary>
    public class IntervalSummary
    {
        public Dictionary<RecordIdentifier, RecordDirtyState> DirtyRecords = new Dictionary<RecordIdentifier, RecordDirtyState>();

        public Dictionary<RecordIdentifier, RecordSummary> RecordsSummeriesByIds = new Dictionary<RecordIdentifier, RecordSummary>();

        public List<ActivityUpdateContext> Updates = new List<ActivityUpdateContext>();
    }
}
