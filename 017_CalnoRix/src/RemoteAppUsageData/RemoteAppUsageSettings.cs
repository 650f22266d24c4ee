/*
 * Holds the enable flag and three aggregation intervals in seconds, filled from the registry by
 * RemoteAppUsageSettingsProvider.
 */
namespace RemoteAppUsageData
{
    internal class RemoteAppUsageSettings
    {
        public bool IsEnabled { get; set; }

        public int LocalAggregatorIntervalInSec { get; set; }

        public int CentralAggregatorIntervalInSec { get; set; }

        public int AggregatorRequesterIntervalInSec { get; set; }
    }
}
