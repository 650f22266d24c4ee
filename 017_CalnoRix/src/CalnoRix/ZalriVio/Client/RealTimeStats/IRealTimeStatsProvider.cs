using CalnoRix.ZalriVio.RealTimeStats;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
    /// <summary>
    /// The real-time stats service as the session's servers provide it: the configurations to
    /// report and the upload of the values.
    /// </summary>
    public interface IRealTimeStatsProvider : IRealTimeStatsService
    {
    }
}
