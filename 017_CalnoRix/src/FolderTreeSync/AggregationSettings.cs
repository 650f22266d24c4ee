/*
 * A plain settings holder with an on/off flag and three whole-number intervals, each named as a
 * count of seconds.
 */
namespace FolderTreeSync
{
    internal class AggregationSettings
    {
        public bool IsEnabled { get; set; }
        public int LocalAggregatorIntervalInSec { get; set; }
        public int CentralAggregatorIntervalInSec { get; set; }
        public int AggregatorRequesterIntervalInSec { get; set; }
    }
}
