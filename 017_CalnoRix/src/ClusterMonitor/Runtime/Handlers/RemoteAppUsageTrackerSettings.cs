/*
 * Plain holder of the tracker switch and the three aggregation periods in seconds, filled by the
 * settings provider.
 */
namespace ClusterMonitor.Runtime.Handlers
{
    internal class RemoteAppUsageTrackerSettings
    {
        public bool IsEnabled { get; set; }
        public int LocalAggregatorIntervalInSec { get; set; }
        public int CentralAggregatorIntervalInSec { get; set; }
        public int AggregatorRequesterIntervalInSec { get; set; }
    }
}
