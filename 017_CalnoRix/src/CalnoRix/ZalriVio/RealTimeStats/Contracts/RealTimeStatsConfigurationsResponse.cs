using System.Collections.Generic;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// The records to report, the upload method chosen and the seconds between uploads.
    /// </summary>
    public class RealTimeStatsConfigurationsResponse
    {
        public int UploadMethod { get; set; }

        public int UploadSecondsInterval { get; set; }

        public List<RealTimeStatsConfiguration> RealTimeStatsConfigarations { get; set; }
    }
}
