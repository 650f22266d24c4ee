/*
 * Turns AWS connection data into AwsWorkspace records. The base handler passes in the connection
 * and the raw record data. CreateRecord adds properties taken from the connection, builds creation
 * parameters through the records database, creates the record and links it under the connection.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace A
{
    internal class AwsWorkspaceSourceEventHandler : AwsSourceEventHandlerBase
    {
        public AwsWorkspaceSourceEventHandler(CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB recordsDB, CalnoRix.ZalriVio.Client.Records.ILocationChangesDispatcher locationDispatcher, IExtensionConnectionRecord extensionConnection, CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.BaseWeightCalculator weightCalculator, IMonitorWeightServiceManager monitorWeightServiceManager) : base(recordsDB, locationDispatcher, extensionConnection, weightCalculator, monitorWeightServiceManager)
        {
        }

        protected override string ZalriVioSchemaTableName
        {
            get
            {
                return "AwsWorkspace";
            }
        }

        protected override CalnoRix.ZalriVio.Client.Records.paRecord CreateRecord(CalnoRix.ZalriVio.Client.Records.AWS.paAwsConnection connection, CalnoRix.ZalriVio.Schema.ZalriVioRecordData data)
        {
            // Both properties are written into the data before the creation parameters are built
            // from it, so they go into the new record. RegionId takes the connection's ID.
            data.AddOrUpdateProperty("AwsParentFolderPath", connection.AwsConfiguration.Path);
            data.AddOrUpdateProperty("RegionId", connection.ID);
            // The cast yields null if the database returns a different parameter type, and
            // EnsureNotNull is given the message for that case.
            AwsWorkspaceCreationParam awsWorkspaceCreationParam = _recordsDB.CreateCreationParams(data) as AwsWorkspaceCreationParam;
            awsWorkspaceCreationParam.EnsureNotNull("Aws resource creation param was not initialized correctly.");
            // The same connection serves as both the connection and the AWS parent, and its oGuid
            // identifies the information source.
            awsWorkspaceCreationParam.Connection = connection;
            awsWorkspaceCreationParam.AwsParent = connection;
            awsWorkspaceCreationParam.InformationSourceId = connection.oGuid;
            paAwsWorkspaceRecord record = _recordsDB.CreateRecord(awsWorkspaceCreationParam) as paAwsWorkspaceRecord;
            paAwsWorkspaceRecord workspaceRecord = record;
            // record and workspaceRecord hold the same cast result. A null here is returned as it
            // is, and no parent link is made.
            if (workspaceRecord == null)
            {
                return record;
            }
            workspaceRecord.AssociateToParent(connection);
            return record;
        }
    }
}
