/*
 * Creates AWS workspace records for folder-tree sync from incoming record data. It first adds the
 * connection's folder path and ID to the data. It then builds creation parameters through the
 * records database, links them to the AWS connection and creates the record, which it attaches to
 * the connection as its parent. The table name "AwsWorkspace" is supplied to the base handler.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal class AwsWorkspaceEventHandler : AwsSourceEventHandlerBase
    {
        public AwsWorkspaceEventHandler(IRecordsDB recordsDB, ILocationChangesDispatcher locationDispatcher, IExtensionConnectionRecord extensionConnection, BaseWeightCalculator weightCalculator, IMonitorWeightServiceManager monitorWeightServiceManager) : base(recordsDB, locationDispatcher, extensionConnection, weightCalculator, monitorWeightServiceManager)
        {
        }

        protected override string ZalriVioSchemaTableName => "AwsWorkspace";

        protected override paRecord CreateRecord(paAwsConnection connection, ZalriVioRecordData data)
        {
            data.AddOrUpdateProperty("AwsParentFolderPath", connection.AwsConfiguration.Path);
            // RegionId takes the connection's ID, so the region value is the connection
            // identifier.
            data.AddOrUpdateProperty("RegionId", connection.ID);
            // The as-cast yields null when the records database returns another parameter type,
            // and the check below reports that with its message.
            AwsWorkspaceCreationParam obj = _recordsDB.CreateCreationParams(data) as AwsWorkspaceCreationParam;
            global::System.Extensions.EnsureNotNull(obj, "Aws resource creation param was not initialized correctly.");
            obj.Connection = connection;
            obj.AwsParent = connection;
            obj.InformationSourceId = connection.oGuid;
            // A result that is not a workspace record is not attached, and the method returns
            // null, so callers must handle a null record.
            if (_recordsDB.CreateRecord(obj) is paAwsWorkspaceRecord result)
            {
                result.AssociateToParent(connection);
                return result;
            }

            return null;
        }
    }
}
