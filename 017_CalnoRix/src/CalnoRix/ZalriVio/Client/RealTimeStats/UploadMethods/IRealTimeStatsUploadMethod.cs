/*
 * Upload contract for real-time statistics: it takes one RealTimeStatsUploadRequest and returns
 * one RealTimeStatsUploadResponse.
 */
using CalnoRix.ZalriVio.RealTimeStats.Contracts;

namespace CalnoRix.ZalriVio.Client.RealTimeStats.UploadMethods
{
    public interface IRealTimeStatsUploadMethod
    {
        RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request);
    }
}
