using System;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The metadata that starts a cached event row: when the event happened, the table and the
    /// record, and where the row ends in its file.
    /// </summary>
    public class RecordEventMetaData
    {
        public DateTime TimeStamp { get; set; }

        public string TableName { get; set; }

        public string RecordId { get; set; }

        public long FileOffsetOnRowEnd { get; set; }
    }
}
