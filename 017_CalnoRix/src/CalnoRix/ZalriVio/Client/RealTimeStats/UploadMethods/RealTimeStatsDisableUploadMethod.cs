using CalnoRix.ZalriVio.RealTimeStats.Contracts;

namespace CalnoRix.ZalriVio.Client.RealTimeStats.UploadMethods
{
  /// <summary>
  /// Chosen when the configuration turns uploads off. No request is sent.
  /// </summary>
  public class RealTimeStatsDisableUploadMethod : IRealTimeStatsUploadMethod
  {
    public RealTimeStatsUploadResponse UploadRealTimeStats(CalnoRix.ZalriVio.RealTimeStats.Contracts.RealTimeStatsUploadRequest request)
    {
      // When the method is disable, we expect the response to be null
      return null;
    }
  }
}
