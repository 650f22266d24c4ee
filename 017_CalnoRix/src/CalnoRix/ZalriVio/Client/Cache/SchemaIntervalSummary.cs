/*
 * Groups one interval's schema record summaries by table name, each table holding a linked list,
 * alongside a schema version and id fixed at construction and a caller-set timestamp.
 */
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Equality;


namespace CalnoRix.ZalriVio.Client.Cache
{
    public class SchemaIntervalSummary
    {
        private readonly Version schemaVersion;
        private readonly Guid recordSummaryID;
        private int recordsCount;

        public DateTime TimeStamp;
        
        public readonly IDictionary<string, LinkedList<SchemaRecordSummary>> RecordsSummariesByTable = new Dictionary<string, LinkedList<SchemaRecordSummary>>();

        public SchemaIntervalSummary(Version schemaVersion, Guid id)
        {
            this.schemaVersion = schemaVersion;
            recordSummaryID = id;
        }

        public Version SchemaVersion => schemaVersion;
        public Guid ID => recordSummaryID;
         
        /// <summary>
        /// Summed over all tables on every read, so it always matches the current lists;
        /// FilteredRecordsCount is a separate stored value that nothing here derives from them.
        /// </summary>
        public int RecordsCount => this.RecordsSummariesByTable.Values.Sum(r => r.Count);

        public int FilteredRecordsCount { get => recordsCount; set => recordsCount = value; }
    }
}
