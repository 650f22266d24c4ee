/*
 * Carries one interval's raw record data: a schema version and id fixed by the constructor, a
 * caller-set timestamp, and RecordDataSummary items that start as an empty list and may be
 * replaced.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Cache
{
    public class RawIntervalSummary
    {

        private readonly Guid recordSummaryID;
        private readonly Version schemaVersion;

        public DateTime TimeStamp;

        public IEnumerable<RecordDataSummary> RecordsSummaries = new List<RecordDataSummary>();

        public RawIntervalSummary(Version schemaVersion, Guid id)
        {
            this.schemaVersion = schemaVersion;
            recordSummaryID = id;
        }

        public Guid ID => recordSummaryID;
        public Version SchemaVersion => schemaVersion;
    }

   
}
