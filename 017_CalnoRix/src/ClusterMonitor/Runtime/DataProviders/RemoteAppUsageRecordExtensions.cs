/*
 * Converts between RemoteAppUsageRecord and the schema's ZalriVioRecordData in both directions.
 * Each property is keyed by its nameof, so a record written by one method reads back through the
 * other. The central aggregator reads node records with the second method and writes merged totals
 * with the first.
 */
using CalnoRix.ZalriVio.Schema;

namespace ClusterMonitor.Runtime.DataProviders
{
    internal static class RemoteAppUsageRecordExtensions
    {
        public static ZalriVioRecordData ToRemoteAppUsageRecord(
            this RemoteAppUsageRecord remoteApp, 
            string resourceName)
        {
            // RemoteAppId is passed as the record's identifier as well as being stored as a
            // property below.
            var result = new ZalriVioRecordData(resourceName, remoteApp.RemoteAppId);

            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.RemoteAppId), remoteApp.RemoteAppId);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.WorkspaceGuid), remoteApp.WorkspaceGuid);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.TotalMachinesCount), remoteApp.TotalMachinesCount);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.TotalSessionCount), remoteApp.TotalSessionCount);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.ActiveSessionsCount), remoteApp.ActiveSessionsCount);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.DisconnectedSessionCount), remoteApp.DisconnectedSessionCount);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.KnownLogonDurationsCount), remoteApp.KnownLogonDurationsCount);
            result.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.AverageLogonDuration), remoteApp.AverageLogonDuration);

            return result;
        }

        /// <summary>
        /// Each property must be present and hold a value these casts accept. Counts are read as
        /// int and the average as float, matching what the first method stores.
        /// </summary>
        public static RemoteAppUsageRecord ToRemoteAppUsageRecord(this ZalriVioRecordData record)
        {
            return new RemoteAppUsageRecord
            {
                RemoteAppId = record.Properties[nameof(RemoteAppUsageRecord.RemoteAppId)].GetStringValue(),
                WorkspaceGuid = record.Properties[nameof(RemoteAppUsageRecord.WorkspaceGuid)].GetStringValue(),
                TotalMachinesCount = (int)record.Properties[nameof(RemoteAppUsageRecord.TotalMachinesCount)].Value,
                TotalSessionCount = (int)record.Properties[nameof(RemoteAppUsageRecord.TotalSessionCount)].Value,
                ActiveSessionsCount = (int)record.Properties[nameof(RemoteAppUsageRecord.ActiveSessionsCount)].Value,
                DisconnectedSessionCount =(int)record.Properties[nameof(RemoteAppUsageRecord.DisconnectedSessionCount)].Value,
                KnownLogonDurationsCount = (int)record.Properties[nameof(RemoteAppUsageRecord.KnownLogonDurationsCount)].Value,
                AverageLogonDuration = (float)record.Properties[nameof(RemoteAppUsageRecord.AverageLogonDuration)].Value,
            };
        }
    }
}
