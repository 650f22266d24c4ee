using System.Collections.Generic;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// Asks for the records to report, offering the upload methods this side knows.
    /// </summary>
    public class RealTimeStatsConfigurationsRequest
    {
        public List<int> UploadMethods { get; set; }
    }
}
