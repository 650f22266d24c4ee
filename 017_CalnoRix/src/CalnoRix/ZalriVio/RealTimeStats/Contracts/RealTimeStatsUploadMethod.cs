namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// How real-time stats are sent: not at all, or to the stats web service.
    /// </summary>
    public enum RealTimeStatsUploadMethod
    {
        Disable,
        WebService
    }
}
