/*
 * Helpers for records: setting an ID fluently, testing bit masks, and querying a records database
 * table by name.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public static class RecordExtensions
    {
        public static ZalriVioRecordData WriteId(this ZalriVioRecordData data, string id)
        {
            data.RecordId = id;

            return data;
        }

        /// <summary>
        /// True only when every bit of mask is set; 6 with mask 2 is true, with mask 5 false.
        /// </summary>
        public static bool MaskAND(this int i, int mask)
        {
            return (i & mask) == mask;
        }

        public static bool MaskNOT(this int i, int mask)
        {
            return (i & mask) == 0;
        }


        /// <summary>
        /// OfType skips rows of other types, whereas Query below uses Cast, which throws on a
        /// non-paRecord row.
        /// </summary>
        public static IEnumerable<T> QueryTable<T>(this IRecordsDB db, string tableName) where T : paRecord
        {
            return db.Query(new ResourceDescriptor(tableName, RecordsDBQueryType.Records)).OfType<T>();

        }



        public static IEnumerable<paRecord> Query(this IRecordsDB db, string tableName)
        {
            return db.Query(new ResourceDescriptor(tableName, RecordsDBQueryType.Records)).Cast<paRecord>();
        }

    }

}
