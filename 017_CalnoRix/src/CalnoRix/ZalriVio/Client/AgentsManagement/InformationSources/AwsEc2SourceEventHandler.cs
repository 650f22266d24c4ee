/*
 * Builds AWS computer records under an AWS connection and handles settings-change requests by
 * pulling catalog changes from the CU catalog provider. CreateRecord fills the record data, asks
 * the records DB for creation parameters, wires in the connection, and then creates the record.
 * OnSettingsChangedRequest syncs catalogs only when the provider reports a nonzero version, saves
 * the result to disk, and then asks the engine to re-apply the channel's settings.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AWS;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using System.Runtime.ExceptionServices;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.ValvaRex.Contracts;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class AwsEc2SourceEventHandler : AwsSourceEventHandlerBase
    {
        private readonly IInformationSourceEngine _engine;
        private readonly ICUCatalogProvider _cuCatalogProvider;

        public AwsEc2SourceEventHandler(IRecordsDB recordsDB, ICUCatalogProvider cuCatalogProvider, IInformationSourceEngine engine, ILocationChangesDispatcher locationDispatcher, IExtensionConnectionRecord channel, BaseWeightCalculator weightCalculator, IMonitorWeightServiceManager monitorWeightServiceManager) : base(recordsDB, locationDispatcher, channel, weightCalculator, monitorWeightServiceManager)
        {
            // Either dependency may be null; OnSettingsChangedRequest checks the catalog provider
            // before using it.
            _engine = engine;
            _cuCatalogProvider = cuCatalogProvider;
        }

        protected override string ZalriVioSchemaTableName => "AwsComputer";

        protected override paRecord CreateRecord(paAwsConnection connection, ZalriVioRecordData data)
        {
            // These properties are written into data before CreateCreationParams so the creation
            // parameters are built from them; RegionId takes the connection's ID.
            data.AddOrUpdateProperty("awsParentFolder", connection.AwsConfiguration.Path);
            data.AddOrUpdateProperty("RegionId", connection.ID);
            var creationParams = _recordsDB.CreateCreationParams(data) as AwsResourceCreationParam;
            // Fails here if the records DB returned no AwsResourceCreationParam, because the
            // assignments below need it.
            global::System.Extensions.EnsureNotNull(creationParams, "Aws resource creation param was not initialized correctly.");
            creationParams.Connection = connection;
            creationParams.AwsParent = connection;// instances are parented directly to connection
            creationParams.InformationSourceId = connection.oGuid;
            // If the created record is not a paAwsComputerResourceRecord, the cast yields null,
            // association is skipped and null is returned.
            var computerRecord = _recordsDB.CreateRecord(creationParams) as paAwsComputerResourceRecord;
            computerRecord?.AssociateToParent(connection);
            return computerRecord;
        }

        protected override async Task OnSettingsChangedRequest(ExtensionInformationSource source, VMConnectionSettings connectionId)
        {
            if (_cuCatalogProvider != null)
            {
                CUExternalCatalogs externalCatalogs = await _cuCatalogProvider.GetChanges(connectionId.CatalogVersion);
                // A version of 0 is treated as "no changes", so nothing is synced or saved.
                if (externalCatalogs != null && externalCatalogs.Version != 0)
                {
                    source.Settings.Catalogs = await _cuCatalogProvider.SyncCatalogs(connectionId.Catalogs, externalCatalogs);

                    // The sync result is checked again, so a merge reporting version 0 is neither
                    // saved nor pushed to the engine.
                    if (source.Settings.Catalogs.Version != 0)
                    {
                        CatalogToDiskManagment.SaveCatalogToDisk(source.Settings.Catalogs);

                        // InvalidateSettingsRequired makes the engine rebuild this channel's
                        // settings; IsResponse false marks the change as one this side started.
                        var changes = new ExtensionConnectionSettingsChangedEventArgs
                        {
                            InvalidateSettingsRequired = true,
                            IsResponse = false
                        };
                        _engine.ApplyExtensionConnectionSettings(Channel, changes);
                    }
                }
            }
        }

    }
}
