using System;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// One record to report: its table, its guid, how the records store looks it up, and its
    /// columns ("*" for all, otherwise names separated by commas).
    /// </summary>
    public class RealTimeStatsConfiguration
    {
        public string TableName { get; set; }

        public Guid RecordGuid { get; set; }

        public int RecordsDBQueryType { get; set; }

        public string Columns { get; set; }
    }
}
