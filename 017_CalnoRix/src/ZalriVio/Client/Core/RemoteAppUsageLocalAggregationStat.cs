namespace ZalriVio.Client.Core
{
    /// <summary>
    /// Usage of one remote application on this node: its sessions by state, the machines that run
    /// it, and the average logon duration over the sessions whose duration is known.
    /// </summary>
    public class RemoteAppUsageLocalAggregationStat
    {
        public string RemoteAppId { get; set; }

        public string WorkspaceGuid { get; set; }

        public int TotalMachinesCount { get; set; }

        public int ActiveSessionsCount { get; set; }

        public int DisconnectedSessionCount { get; set; }

        public int TotalSessionCount { get; set; }

        public float AverageLogonDuration { get; set; }

        public int KnownLogonDurationsCount { get; set; }
    }
}
