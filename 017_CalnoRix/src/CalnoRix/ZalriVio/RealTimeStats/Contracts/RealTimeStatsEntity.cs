using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// The reported values of one record.
    /// </summary>
    public class RealTimeStatsEntity
    {
        public string TableName { get; set; }

        public Guid RecordGuid { get; set; }

        public List<RealTimeStatsColumn> Columns { get; set; }
    }
}
