namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    /// <summary>
    /// The JSON cache file's envelope: the object's JSON text and its checksum.
    /// </summary>
    public class HistoricalReportingCacheData
    {
        public string Content { get; set; }

        public string CheckSum { get; set; }
    }
}
