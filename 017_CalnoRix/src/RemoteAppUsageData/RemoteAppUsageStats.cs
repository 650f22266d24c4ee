/*
 * Per-app usage counts and their conversion to and from schema records. ToRecord writes each
 * member under a property name equal to the member name, and ToRemoteAppUsageStats reads the same
 * names back, so values round-trip. The central aggregator uses ToRemoteAppUsageStats on records
 * read from nodes and ToRecord on its merged totals.
 */
namespace RemoteAppUsageData
{
    using CalnoRix.ZalriVio.Schema;

    internal class RemoteAppUsageStats
    {
        public string RemoteAppId { get; set; }

        public string WorkspaceGuid { get; set; }

        public int TotalMachinesCount { get; set; }

        public int TotalSessionCount { get; set; }

        public int ActiveSessionsCount { get; set; }

        public int DisconnectedSessionCount { get; set; }

        /// <summary>
        /// The central aggregator uses this as the weight for AverageLogonDuration when combining
        /// nodes.
        /// </summary>
        public int KnownLogonDurationsCount { get; set; }

        public float AverageLogonDuration { get; set; }
    }

    internal static class RemoteAppUsageStatsExtensions
    {
        /// <summary>
        /// The record is built from the table name and the RemoteAppId, and then every member is
        /// stored as a property.
        /// </summary>
        public static ZalriVioRecordData ToRecord(this RemoteAppUsageStats remoteAppUsageStats, string tableName)
        {
            var remoteAppUsageStatsRecord = new ZalriVioRecordData(
                tableName,
                remoteAppUsageStats.RemoteAppId);

            remoteAppUsageStatsRecord.AddOrUpdateProperty("RemoteAppId", remoteAppUsageStats.RemoteAppId);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("WorkspaceGuid", remoteAppUsageStats.WorkspaceGuid);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("TotalMachinesCount", remoteAppUsageStats.TotalMachinesCount);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("TotalSessionCount", remoteAppUsageStats.TotalSessionCount);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("ActiveSessionsCount", remoteAppUsageStats.ActiveSessionsCount);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("DisconnectedSessionCount", remoteAppUsageStats.DisconnectedSessionCount);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("KnownLogonDurationsCount", remoteAppUsageStats.KnownLogonDurationsCount);
            remoteAppUsageStatsRecord.AddOrUpdateProperty("AverageLogonDuration", remoteAppUsageStats.AverageLogonDuration);

            return remoteAppUsageStatsRecord;
        }

        /// <summary>
        /// The direct casts require each stored value to convert to int or float. A failing cast
        /// throws, and in the aggregator that ends reading the current node's records.
        /// </summary>
        public static RemoteAppUsageStats ToRemoteAppUsageStats(this ZalriVioRecordData record)
        {
            return new RemoteAppUsageStats
            {
                RemoteAppId = record.Properties["RemoteAppId"].GetStringValue(),
                WorkspaceGuid = record.Properties["WorkspaceGuid"].GetStringValue(),
                TotalMachinesCount = (int)record.Properties["TotalMachinesCount"].Value,
                TotalSessionCount = (int)record.Properties["TotalSessionCount"].Value,
                ActiveSessionsCount = (int)record.Properties["ActiveSessionsCount"].Value,
                DisconnectedSessionCount = (int)record.Properties["DisconnectedSessionCount"].Value,
                KnownLogonDurationsCount = (int)record.Properties["KnownLogonDurationsCount"].Value,
                AverageLogonDuration = (float)record.Properties["AverageLogonDuration"].Value,
            };
        }
    }
}
