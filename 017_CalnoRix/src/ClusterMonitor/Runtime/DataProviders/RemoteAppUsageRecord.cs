/*
 * Carries one remote app's usage counts and average logon duration, whether read from a single
 * node or summed across nodes.
 */
namespace ClusterMonitor.Runtime.DataProviders
{
    internal class RemoteAppUsageRecord
    {
        public string RemoteAppId { get; set; }
        public string WorkspaceGuid { get; set; }
        public int TotalMachinesCount { get; set; }
        public int TotalSessionCount { get; set; }
        public int ActiveSessionsCount { get; set; }
        public int DisconnectedSessionCount { get; set; }
        public int KnownLogonDurationsCount { get; set; }
        /// <summary>
        /// Averaged over KnownLogonDurationsCount samples; the central aggregator uses that count
        /// as the weight.
        /// </summary>
        public float AverageLogonDuration { get; set; }
    }
}
