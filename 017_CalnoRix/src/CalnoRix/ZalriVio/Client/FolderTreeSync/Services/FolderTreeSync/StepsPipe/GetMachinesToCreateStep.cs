/*
 * Reads AVD host pool records and Azure computer records from the records DB. It keeps the
 * computers flagged as AVD machines and turns each into AzureMachineDetails, filling in its host
 * pool name and resource group location. Only machines whose connection ID equals the configured
 * extension object ID are kept. FolderPathResolver then gives each machine an original and a
 * projected folder path. Machines whose original path lies under a configured exclusion are
 * dropped, and the rest become MachineDetails. The result also flags when machines existed but
 * exclusions removed all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.FolderTreeSync.StepsPipe
{
    /// <summary>
    ///     Getting machines required for creation from Azure Environment
    /// </summary>
    internal class GetMachinesToCreateStep : IStep<GetMachinesToCreateStepResult>
    {
        private readonly ISdkLogger _logger;
        private readonly IRecordsDB _db;
        private readonly OrgConnectionInfo _request;
        private readonly FolderPathResolver _folderPathResolver;

        public GetMachinesToCreateStep(OrgConnectionInfo request, IRecordsDB db)
        {
            _logger = new SdkLogger(LoggingConst.SourceName, StepNames.GetMachinesToCreateStep,
                new Func<KeyValuePair<string, string>>[] { GetExtensionNameLogProperty });
            _db = db;
            _request = request;
            // Built once from the org name and used for both the original and the projected path
            // of every machine.
            _folderPathResolver = new FolderPathResolver(_request.OrgName);
        }

        /// <summary>
        ///     The step returns pipeline of records will be pulled from pipeline, step does transformation for them to be compatible with ZalriVio
        /// </summary>
        /// <returns></returns>
        public GetMachinesToCreateStepResult GetResult()
        {
            // Already limited to AVD machines of the configured connection, so the "before
            // exclusion" count refers to these.
            var totalMachines = GetMachineRecords();

            _logger.PublishInformation($"Machines before exclusion : {totalMachines.Count}");
            // The Where keeps a machine when ShouldMachineBeExcluded returns true, which happens
            // when its original path is under none of the exclusions.
            var machineDetails = totalMachines
                .Select(GetFolderPaths)
                .Where(_ => ShouldMachineBeExcluded(_.OriginalFolderPath))
                .Select(_ => MachineDetailsFactory.Create(_.Machine, _.OriginalFolderPath, _.ProjectedFolderPath))
                .ToList();

            _logger.PublishInformation($"Machines after exclusion : {machineDetails.Count}");
            // True only when at least one machine passed the connection filter and none survived
            // exclusion. For example, 3 before and 0 after gives true, while 0 before and 0 after
            // gives false.
            return new GetMachinesToCreateStepResult
            {
                MachineDetailsRecords = machineDetails,
                AllMachinesExcluded = totalMachines.Count > 0 && machineDetails.Count == 0
            };
        }

        private List<Models.AzureMachineDetails> GetMachineRecords()
        {
            var avdHostPoolRecords = _db
                .Query(new ResourceDescriptor { ResourceName = "AvdHostPools", QueryType = RecordsDBQueryType.Records })
                .OfType<paAvdHostPoolRecord>();

            // ToDictionary throws ArgumentException if two host pool records share an ID.
            var avdHostPoolsDict = avdHostPoolRecords.ToDictionary(_ => _.ID);

            var azureAvdHostRecords = _db
                .Query(new ResourceDescriptor
                {
                    ResourceName = "AzureComputer", QueryType = RecordsDBQueryType.Records
                })
                .OfType<paAzureMachineRecord>()
                .Where(ShouldAzureAvdHostRecordBeParsed);

            // This is a lazy query. The Count and the Select in LogDiscoveredMachines, and then
            // the final Where, each enumerate it again, so CreateAzureMachineDetails runs again on
            // each pass.
            var machineDetails = azureAvdHostRecords
                .Select(azureAvdHostRecord => CreateAzureMachineDetails(azureAvdHostRecord, avdHostPoolsDict));

            // Logged before the connection filter, so the count includes AVD machines from other
            // connections.
            LogDiscoveredMachines(machineDetails);

            return machineDetails.Where(ShouldMachineBeCreated).ToList();
        }

        private bool ShouldAzureAvdHostRecordBeParsed(paAzureMachineRecord azureAvdHostRecord)
        {
            return azureAvdHostRecord.IsAvdMachine;
        }

        private static Models.AzureMachineDetails CreateAzureMachineDetails(paAzureMachineRecord record,
            Dictionary<string, paAvdHostPoolRecord> avdHostPoolsDict)
        {
            var avdHostPoolName = string.Empty;
            // The host pool name is looked up only when a GUID is set. A GUID missing from the
            // dictionary throws KeyNotFoundException.
            if (!string.IsNullOrEmpty(record.AvdHostPoolGuid))
            {
                avdHostPoolName = Convert.ToString(avdHostPoolsDict[record.AvdHostPoolGuid].Properties["Name"].Value);
            }

            // The location comes from the AzureLocation property of the record's parent, which
            // also supplies ResourceGroupName.
            var resourceGroupLocation = Convert.ToString(record.Parent.Properties["AzureLocation"].Value);

            return new Models.AzureMachineDetails
            {
                MachineName = record.NameColumn,
                SessionHostFullId = record.AvdSessionHostFullId,
                SubscriptionName = record.Connection.FolderKey,
                ResourceGroupName = record.Parent.FolderKey,
                FolderPath = record.sFolderPath,
                ResourceGroupLocation = resourceGroupLocation,
                IsAvdMachine = record.IsAvdMachine,
                AvdHostPoolGuid = record.AvdHostPoolGuid,
                AvdHostPoolName = avdHostPoolName,
                ConnectionName = record.Connection.sName,
                InternalDomainNameSuffix = record.AZVMInternalDomainNameSuffix,
                ParentConnectionId = record.Connection.ID
            };
        }

        /// <summary>
        /// Checks that the machine path does not belong to any of the configured exclusions
        /// </summary>
        /// <param name="machineOriginalPath"></param>
        /// <returns></returns>
        private bool ShouldMachineBeExcluded(string machineOriginalPath)
        {
            // With an empty Exclusions list, Any is false, so every machine is kept.
            return !_request.ExtensionConfig.Exclusions.Any(_ => Utils.RecordBelongsToPath(machineOriginalPath, _));
        }

        /// <summary>
        /// Checks if the record machine belongs to the configured extension connection
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private bool ShouldMachineBeCreated(Models.AzureMachineDetails record)
        {
            // Ordinal, case-sensitive comparison, under which two null IDs are equal.
            return string.Equals(record.ParentConnectionId, _request.ExtensionConfig.ExtensionObjectId);
        }

        private void LogDiscoveredMachines(IEnumerable<Models.AzureMachineDetails> machines)
        {
            // The total is published at warning level, followed by one information entry per
            // machine.
            _logger.PublishWarning($"Pulled {machines.Count()} machine records from Azure environments");
            machines.Select(_ => $"Machine name: {_.MachineName}, Machine path: '{_.FolderPath}', Subscription name: {_.SubscriptionName}").ToList()
                .ForEach((m) => _logger.PublishInformation(m));
        }

        /// <summary>
        /// Keeps the machine with both paths so that the exclusion test can use the original path
        /// and the factory can receive both.
        /// </summary>
        private (Models.AzureMachineDetails Machine, string OriginalFolderPath, string ProjectedFolderPath) GetFolderPaths(Models.AzureMachineDetails machineDetails)
        {
            var originalFolderPath = _folderPathResolver.GetOriginalFolderPath(machineDetails, machineDetails.IsAvdMachine);
            var projectedFolderPath = _folderPathResolver.GetProjectedFolderPath(machineDetails, machineDetails.IsAvdMachine);
            return (machineDetails, originalFolderPath, projectedFolderPath);
        }

        private KeyValuePair<string, string> GetExtensionNameLogProperty()
        {
            return new KeyValuePair<string, string>(LoggingConst.PropertyKeys.ExtensionName, _request.ExtensionConfig.ExtensionName);
        }
    }

    internal class GetMachinesToCreateStepResult
    {
        /// <summary>
        /// Machines that passed the connection and exclusion filters, ready for DNS resolution.
        /// </summary>
        public IEnumerable<MachineDetails> MachineDetailsRecords { get; set; }
        public bool AllMachinesExcluded { get; set; }
    }
}
