/*
 * Builds one folder statistics record from a list of records, aggregating LogonDuration with
 * SumAndCounts over every record and over the operating-system subset, then tags it with the given
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class FolderStatsDataCollector
    {
        public const string STATS = "FolderStats";

        private ZalriVioRecordData BuildFolderStatsRecord(string id, List<paRecord> allRecords)
        {
            var statsRecord = new ZalriVioRecordData(STATS, string.Empty);
            // The comparison is exact and case-sensitive, so any other ComponentType value is left
            // out of the second aggregate.
            List<paRecord> avdRecords = allRecords.Where(r=>(r.ComponentType == "Server OS" || r.ComponentType == "Windows Desktop OS")).ToList();

            statsRecord.AddOrUpdateProperty("LogonDurationAvg", allRecords.SumAndCounts(y=>y.LogonDuration));
            statsRecord.AddOrUpdateProperty("AvdAverageLogonDuration", avdRecords.SumAndCounts(y => y.LogonDuration));
            statsRecord.WriteId(id);
            return statsRecord;
        }

    }
}
