/*
 * These two extension methods convert between the typed usage record and the generic record data
 * in both directions. They use the record's own property names as keys, so whatever ToRecordData
 * writes, ToUsageRecord can read back. The aggregator uses ToUsageRecord on records fetched from
 * each node, and ToRecordData on the combined results before merging them centrally.
 */
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal static class RemoteAppUsageMapping
    {
        public static ZalriVioRecordData ToRecordData(this RemoteAppUsageRecord stats, string recordName)
        {
            // The app id is passed to the constructor along with the caller's record name and is
            // also stored below as an ordinary property.
            var recordData = new ZalriVioRecordData(recordName, stats.RemoteAppId);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.RemoteAppId), stats.RemoteAppId);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.WorkspaceGuid), stats.WorkspaceGuid);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.TotalMachinesCount), stats.TotalMachinesCount);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.TotalSessionCount), stats.TotalSessionCount);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.ActiveSessionsCount), stats.ActiveSessionsCount);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.DisconnectedSessionCount), stats.DisconnectedSessionCount);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.KnownLogonDurationsCount), stats.KnownLogonDurationsCount);
            recordData.AddOrUpdateProperty(nameof(RemoteAppUsageRecord.AverageLogonDuration), stats.AverageLogonDuration);
            return recordData;
        }

        /// <summary>
        /// Each property is looked up by name, and no default is supplied when one is absent. The
        /// casts expect the counts to be held as int and the average as float, which are the same
        /// types ToRecordData writes. A value stored as any other type makes the cast throw, and in
        /// the aggregator that drops the rest of that node's records.
        /// </summary>
        public static RemoteAppUsageRecord ToUsageRecord(this ZalriVioRecordData record) =>
            new RemoteAppUsageRecord
            {
                RemoteAppId = record.Properties[nameof(RemoteAppUsageRecord.RemoteAppId)].GetStringValue(),
                WorkspaceGuid = record.Properties[nameof(RemoteAppUsageRecord.WorkspaceGuid)].GetStringValue(),
                TotalMachinesCount = (int)record.Properties[nameof(RemoteAppUsageRecord.TotalMachinesCount)].Value,
                TotalSessionCount = (int)record.Properties[nameof(RemoteAppUsageRecord.TotalSessionCount)].Value,
                ActiveSessionsCount = (int)record.Properties[nameof(RemoteAppUsageRecord.ActiveSessionsCount)].Value,
                DisconnectedSessionCount = (int)record.Properties[nameof(RemoteAppUsageRecord.DisconnectedSessionCount)].Value,
                KnownLogonDurationsCount = (int)record.Properties[nameof(RemoteAppUsageRecord.KnownLogonDurationsCount)].Value,
                AverageLogonDuration = (float)record.Properties[nameof(RemoteAppUsageRecord.AverageLogonDuration)].Value,
            };
    }
}
