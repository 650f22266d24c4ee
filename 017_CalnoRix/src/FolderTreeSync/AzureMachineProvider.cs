/*
 * Reads Azure machine and AVD host pool records from the records database and turns the AVD
 * machines that belong to the configured extension connection into machine details for syncing.
 * GetResult drives the work: it calls GetAzureMachines, builds a search path and a display path
 * for each machine, drops machines whose search path falls under any configured exclusion, and
 * reports whether exclusion removed every machine. The logger, records database, sync context and
 * path provider are set in the constructor and only read afterwards.
 */
using CalnoRix.ZalriVio.Client.Records.Azure;

using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    class AzureMachineProvider : IResultSource<MachineFilterResult>
    {
        #region Private fields

        private readonly IComponentLogger _logger;
        private readonly CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB _recordsDB;
        private readonly SyncContext _extensionConfig;
        private readonly AzureMachinePathProvider _azureRecordHelpers;

        #endregion Private fields

        #region Constructor

        public AzureMachineProvider(SyncContext extensionConfig, CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB recordDB)
        {
            this._logger = new CommandLogger(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.Namespace, CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.SyncOperations.GetAzureMachineRecordsOperation, new Func<KeyValuePair<string, string>>[] { GetExtensionNameTag });
            this._recordsDB = recordDB;
            this._extensionConfig = extensionConfig;
            // Reads OrgName from _extensionConfig, so it must stay after the assignment on the
            // line above.
            _azureRecordHelpers = new AzureMachinePathProvider(_extensionConfig.OrgName);
        }

        #endregion Constructor

        #region Public methods

        public MachineFilterResult GetResult()
        {
            List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails> machines = GetAzureMachines();

            // The count is taken before filtering so the result can tell "nothing was found" apart
            // from "everything found was excluded".
            var machinesBeforeExclusion = machines.Count;
            _logger.LogTrace($"Machines before exclusion : {machines.Count}");

            // Each machine's search path is tested against the exclusions, while its display path
            // is carried along for ToMachineDetails. The query is deferred and runs only when
            // ToList is called below.
            var filteredAzureMachinesData = from machine in machines
                                            let search = _azureRecordHelpers.BuildPath(machine, machine.IsAvdMachine)
                                            let displayPath = _azureRecordHelpers.BuildRelativePath(machine, machine.IsAvdMachine)
                                            select (machine, search, displayPath) into x
                                            where IsMachineNotExcluded(x.search)
                                            select x;

            var azureMachinesDetails = filteredAzureMachinesData
                                       .Select(x => MachineDetailsExtensions.ToMachineDetails(
                                                   x.machine,
                                                   x.search,
                                                   x.displayPath))
                                       .ToList();

            _logger.LogTrace($"Machines after exclusion : {azureMachinesDetails.Count}");

            // Example: three machines found and all three excluded gives AllMachinesExcluded true;
            // zero machines found gives false, even though the list is empty in both cases.
            return new MachineFilterResult
            {
                MachineDetailsRecords = azureMachinesDetails,
                AllMachinesExcluded = machinesBeforeExclusion > 0 && azureMachinesDetails.Count == 0
            };
        }

        #endregion Public methods

        #region Private methods

        private List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails> GetAzureMachines()
        {
            // Host pools are keyed by ID for lookup by each machine's AvdHostPoolGuid;
            // ToDictionary throws if two records share an ID.
            var avdHostPools = _recordsDB
                       .Query(new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor
                       {
                           ResourceName = "AvdHostPools",
                           QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records,
                       })
                       .OfType<CalnoRix.ZalriVio.Client.Records.Azure.paAvdHostPoolRecord>()
                       .ToDictionary(x => x.ID);

            var allazureMachines = _recordsDB
                                 .Query(new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor
                                 {
                                     ResourceName = "AzureComputer",
                                     QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records
                                 })
                                 .OfType<CalnoRix.ZalriVio.Client.Records.Azure.paAzureMachineRecord>();

            // Only AVD machines go on, so every detail built below has IsAvdMachine set to true.
            var azureMachines = allazureMachines.Where(x => x.IsAvdMachine).ToList();

            var azureMachinesDetails = new List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails>();

            foreach (var machine in azureMachines)
            {
                var avdHostPoolName = string.Empty;

                // A machine with no host pool GUID is kept with an empty pool name. A machine
                // whose GUID is not among the loaded pools is skipped.
                if (!machine.AvdHostPoolGuid.IsNullOrEmpty())
                {
                    if (avdHostPools.TryGetValue(machine.AvdHostPoolGuid, out var avdHostPool))
                    {
                        avdHostPoolName = Convert.ToString(avdHostPool.Properties["Name"].Value);
                    }
                    else
                    {
                        _logger.LogInfo($"Skipping machine '{machine.NameColumn}': AVD Host Pool with GUID '{machine.AvdHostPoolGuid}' was not found. The machine will not be synced until the host pool data is available.");
                        continue;
                    }
                }

                // The location is read from the machine's parent record, the same record that
                // supplies ResourceGroupName below.
                var azureLocation = Convert.ToString(machine.Parent.Properties["AzureLocation"].Value);

                azureMachinesDetails.Add(
                    new CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails
                    {
                        MachineName = machine.NameColumn,
                        SessionHostFullId = machine.AvdSessionHostFullId,
                        SubscriptionName = machine.Connection.FolderKey,
                        ResourceGroupName = machine.Parent.FolderKey,
                        FolderPath = machine.sFolderPath,
                        ResourceGroupLocation = azureLocation,
                        IsAvdMachine = machine.IsAvdMachine,
                        AvdHostPoolGuid = machine.AvdHostPoolGuid,
                        AvdHostPoolName = avdHostPoolName,
                        ConnectionName = machine.Connection.sName,
                        InternalDomainNameSuffix = machine.AZVMInternalDomainNameSuffix,
                        ParentConnectionId = machine.Connection.ID
                    });
            }

            // Logging happens before the connection filter, so the log also lists machines that
            // belong to other connections.
            LogMachineDetails(azureMachinesDetails);

            // Keeps only machines whose connection ID exactly matches the extension's object ID,
            // using ordinal comparison.
            return azureMachinesDetails
                .Where(x => string.Equals(x.ParentConnectionId, _extensionConfig.ExtensionConfig.ExtensionObjectId))
                .ToList();
        }

        /// <summary>
        /// Returns true when no exclusion path contains the search path; with an empty exclusion
        /// list every machine is kept.
        /// </summary>
        private bool IsMachineNotExcluded(string search) => !_extensionConfig.ExtensionConfig.Exclusions.Any(x => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(search, x));

        private void LogMachineDetails(IEnumerable<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails> azureMachinesDetails)
        {
            _logger.LogDebug($"Pulled {azureMachinesDetails.Count()} machine records from Azure environments");
            // Writes one trace line per machine after the summary count.
            azureMachinesDetails.Select(x => $"Machine name: {x.MachineName}, Machine path: '{x.FolderPath}', Subscription name: {x.SubscriptionName}").ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Supplies the extension-name key/value tag that the constructor hands to the logger.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionNameTag() => new KeyValuePair<string, string>(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _extensionConfig.ExtensionConfig.ExtensionName);

        #endregion Private methods
    }
}
