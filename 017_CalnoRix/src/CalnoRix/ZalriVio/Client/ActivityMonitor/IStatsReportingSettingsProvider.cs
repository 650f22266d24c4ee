using CalnoRix.ZalriVio.AgentConfiguration;

namespace CalnoRix.ZalriVio.Client.ActivityMonitor
{
    /// <summary>
    /// Provides agent stats collectiong configuration
    /// </summary>
    public interface IStatsReportingSettingsProvider 
    {
        /// <summary>
        /// Gets if stats collection uses only full data or incremental changes as well
        /// </summary>
        bool ReportOnlyFullStats { get; }

        /// <summary>
        /// Gets if stats collection interval in minutes or periodic full snapshot interval if ReportOnlyFullStats = false
        /// </summary>
        int FullSnapshotIntervalMinutes { get; }
    }
}
