using CalnoRix.ZalriVio.RealTimeStats.Contracts;

namespace CalnoRix.ZalriVio.RealTimeStats
{
    /// <summary>
    /// The real-time stats service: which records' values to send and how, and the upload of
    /// those values.
    /// </summary>
    public interface IRealTimeStatsService
    {
        RealTimeStatsConfigurationsResponse GetRealTimeStatsConfigurations(RealTimeStatsConfigurationsRequest request);

        RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request);
    }
}
