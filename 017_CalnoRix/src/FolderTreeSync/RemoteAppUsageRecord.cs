/*
 * Holds per-app usage figures: machine and session counts, plus an average logon duration that is
 * weighted by KnownLogonDurationsCount when nodes are combined.
 */
namespace FolderTreeSync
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
        public float AverageLogonDuration { get; set; }
    }
}
