using System;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    /// <summary>
    /// When the configuration was last read from the configuration service, and at what version.
    /// </summary>
    public class CoreConfigurationSyncStatus
    {
        public CoreConfigurationSyncStatus(DateTime lastSuccessfulConnectionTimestamp, long version, bool isLoadedFromService = true)
        {
            LastSuccessfulConnectionTimestamp = lastSuccessfulConnectionTimestamp;
            Version = version;
            IsLoadedFromService = isLoadedFromService;
        }

        public DateTime LastSuccessfulConnectionTimestamp { get; }

        public long Version { get; }

        /// <summary>
        /// False when the configuration was read from the cache.
        /// </summary>
        public bool IsLoadedFromService { get; }

        /// <summary>
        /// True when the last successful read is longer ago than the allowed offline time.
        /// </summary>
        public bool IsConfigurationOutdated(TimeSpan allowedOfflineTime)
        {
            return DateTime.UtcNow - LastSuccessfulConnectionTimestamp > allowedOfflineTime;
        }
    }
}
