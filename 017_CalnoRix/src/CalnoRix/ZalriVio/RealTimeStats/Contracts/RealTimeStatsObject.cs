using System.Collections.Generic;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// The records of one upload.
    /// </summary>
    public class RealTimeStatsObject
    {
        public List<RealTimeStatsEntity> Entities { get; set; }
    }
}
