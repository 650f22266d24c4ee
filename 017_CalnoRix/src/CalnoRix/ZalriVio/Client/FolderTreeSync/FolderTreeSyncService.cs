/*
 * Runs one folder tree sync for an organization as a fixed pipeline of commands, each executed
 * through the injected SmartRunner so that its result feeds the next step. It checks that the
 * extension's environment is connected and pulls machine records from the Citrix or Azure source
 * chosen by the connection type. It applies the folder mapping rules and filter, turns the records
 * into candidate computers and folder paths, and compares them with what is already synced. That
 * comparison yields the folders and machines to add, move, update and remove. Removal lists are
 * refined before counts are built, an approver must accept those counts, and only then are changes
 * applied, the extension config saved, and audit and telemetry written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Auditing;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Commands;
using CalnoRix.ZalriVio.Client.FolderTreeSync.MappingRules;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Workflows;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class FolderTreeSyncService
    {
        /// <summary>
        /// Created in the constructor with a property callback that reads the extension name from
        /// _extensionConfig on every log line.
        /// </summary>
        private readonly Interfaces.ILogger _log;
        private readonly ExtensionConfigurationManager _extensionConfigurationManager;
        private readonly PathsClassifier _pathsClassifier;
        private IConfigurationService _psConfigService;

        public FolderTreeSyncService(IRecordsDB schemaDb, IServiceProvider serviceProvider, IConfigurationService psConfigService, ExtensionConfigurationManager extensionConfigurationManager, PathsClassifier pathsClassifier, SmartRunner commandRunner, FolderTreeExtensionConfig extensionConfig, TriggeredByEnum triggeredBy, CalnoRix.ZalriVio.Client.Interfaces.ISiteMap siteMap, Interfaces.IFolderSyncApprover approver, Telemetry telemetry)
        {
            _mainSchemaDb = schemaDb;
            _psConfigService = psConfigService;
            _extensionConfigurationManager = extensionConfigurationManager;
            _pathsClassifier = pathsClassifier;
            // The as-cast leaves this null when the provider is another type; the audit writer
            // guards against that with null-conditional access.
            _paConsoleEngine = serviceProvider as paConsoleEngine;
            _commandRunner = commandRunner;
            _siteMap = siteMap;
            _approver = approver;
            _telemetry = telemetry;
            _extensionConfig = extensionConfig;
            _triggeredBy = triggeredBy;
            _log = new Logger(LogEventTags.LogName, MethodNames.SyncFolderTree, GetExtensionConfigLogEntry);
        }

        private IRecordsDB _mainSchemaDb { get; set; }
        private paConsoleEngine _paConsoleEngine { get; set; }
        private SmartRunner _commandRunner { get; set; }
        private FolderTreeExtensionConfig _extensionConfig { get; set; }
        private TriggeredByEnum _triggeredBy { get; set; }
        private CalnoRix.ZalriVio.Client.Interfaces.ISiteMap _siteMap { get; set; }
        private Interfaces.IFolderSyncApprover _approver { get; set; }
        private Telemetry _telemetry { get; set; }


        /// <summary>
        /// Three cases return early without applying changes or saving the config: a disconnected
        /// environment, no records when not all machines were excluded, and a rejected approval.
        /// </summary>
        public void SyncFolderTree(string org)
        {
            _log.Info($"Running sync (for organization \"{org}\")...");
            bool isConnected = IsEnvironmentNameConnected(_extensionConfig.ExtensionObjectId);

            if (!isConnected)
            {
                _log.Info($"Environment '{_extensionConfig.ExtensionName}' is not connected. Finish operation.");
                _telemetry.TrackSyncConnectionDown(_extensionConfig.ExtensionName, "NotConnected");
                return;
            }

            (List<MachineDetails> externalEnvironmentMachineRecords, bool allMachinesExcluded) = GetMachineDetailsFromExternalEnvironment(org, _extensionConfig);

            // When the source reports that every machine was excluded, an empty list is not a
            // reason to stop, and the pipeline runs with zero records. Only an empty result
            // without that flag ends the sync here.
            if (!allMachinesExcluded && externalEnvironmentMachineRecords.Count == 0)
            {
                _log.Info("No machine records from external environments have been found. Finish operation.");
                _telemetry.TrackSyncConnectionDown(_extensionConfig.ExtensionName, "NoMachineRecords");
                return;
            }
            
            var applyRulesCommand = new ApplyFolderMappingRules(new ApplyFolderMappingRules.Request
            {
                MachineDetailsRecords = externalEnvironmentMachineRecords,
                ExtensionConfig = _extensionConfig
            });

            // Mapping rules run first and the filter consumes their updated records, so the filter
            // sees each record as the rules left it.
            List<MachineDetails> folderMappedExtEnvMachineDetailsRecords = _commandRunner.Run(applyRulesCommand).UpdatedMachineDetailsRecords;

            var filterMachinesAccordingToMappingRules = new AllFoldersFilterMachinesAccordingToMappingRule(new AllFoldersFilterMachinesAccordingToMappingRule.Request { MachineDetailsRecords = folderMappedExtEnvMachineDetailsRecords, ExtensionConfig = _extensionConfig });
            List<MachineDetails> filterMappedExtEnvMachineDetailsRecords = _commandRunner.Run(filterMachinesAccordingToMappingRules).FilteredMachineDetailsRecords;

            // The transform yields both candidate computer objects and folder paths. Only the
            // paths go to GetInSyncZalriVioFolders, while the objects go to the in-sync
            // calculation.
            var commandTransformDetails = new TransformDetails(new TransformDetails.Request { ExternalEnvironmentMachineRecords = filterMappedExtEnvMachineDetailsRecords, OrgName = org, ExtensionConfig = _extensionConfig }, _siteMap);
            TransformDetails.Result machineRecordsTransformed = _commandRunner.Run(commandTransformDetails);
            List<string> folderMappedExtEnvFolderPathsRecord = machineRecordsTransformed.ZalriVioComputerFolderPaths;
            List<ZalriVioSyncCandidateObject> extEnvMachineRecordZalriVioObjs = machineRecordsTransformed.ZalriVioComputerObjects;

            var commandGetCUFoldersInSync = new GetInSyncZalriVioFolders(new GetInSyncZalriVioFolders.Request { FolderList = folderMappedExtEnvFolderPathsRecord, OrgName = org, ExtensionConfig = _extensionConfig }, _mainSchemaDb, _pathsClassifier);
            List<ZalriVioSyncCandidateObject> zalriVioInSyncFolderRecords = _commandRunner.Run(commandGetCUFoldersInSync).ZalriVioFolderObjects;

            // Compares the external computers with the in-sync folders. It returns the add, move,
            // update and remove lists plus the total machine and folder figures used for
            // reporting.
            var commandCalculateMachinesToIncludeInSync = new CalculateZalriVioMachinesInSync(new CalculateZalriVioMachinesInSync.Request { ExternalComputersTree = extEnvMachineRecordZalriVioObjs, ExternalFoldersTree = zalriVioInSyncFolderRecords, OrgName = org, ExtensionConfig = _extensionConfig }, _psConfigService, _pathsClassifier);
            CalculateZalriVioMachinesInSync.Result calculatedExternalMachines = _commandRunner.Run(commandCalculateMachinesToIncludeInSync);

            // Machine removal candidates pass through a second command that also receives the
            // console's computers component and folder tree. Its output, not the raw candidate
            // list, is what gets removed and counted.
            var commandCalculateMachinesToRemove = new CalculateZalriVioMachinesToRemove(new CalculateZalriVioMachinesToRemove.Request { MachinesToRemove = calculatedExternalMachines.MachinesToRemove, TriggeredBy = _triggeredBy, OrgName = org, ExtensionConfig = _extensionConfig }, _paConsoleEngine.ComputersComponent, _paConsoleEngine.FolderTree, _pathsClassifier);
            List<ComputerDetails> calculatedMachinesToRemove = _commandRunner.Run(commandCalculateMachinesToRemove).MachinesToRemove;

            // Receives the refined removals, the original candidates and the folder removal list;
            // its result replaces that folder list in the apply request.
            var commandCalculateEmptyFoldersToRemove = new CalculateEmptyFoldersToRemove(new CalculateEmptyFoldersToRemove.Request { MachinesToRemove = calculatedMachinesToRemove, MachineCandidatesToRemove = calculatedExternalMachines.MachinesToRemove, FoldersToRemove = calculatedExternalMachines.FoldersToRemove, ExtensionConfig = _extensionConfig });
            List<ObjectDescriptor> refreshedFoldersToRemove = _commandRunner.Run(commandCalculateEmptyFoldersToRemove).FoldersToRemove;

            var applyChangesFromValues = new UpdateZalriVioFolders.Request
            {
                FoldersToAdd = calculatedExternalMachines.FoldersToAdd,
                FoldersToRemove = refreshedFoldersToRemove,
                MachinesToAdd = calculatedExternalMachines.MachinesToAdd,
                MachinesToMove = calculatedExternalMachines.MachinesToMove,
                MachinesToUpdate = calculatedExternalMachines.MachinesToUpdate,
                MachinesToRemove = calculatedMachinesToRemove,
                ExtensionConfig = _extensionConfig
            };

            // Counts are taken from the request lists, so the removal figures reflect the refined
            // lists rather than the raw candidates.
            FolderSyncCounts counts = CalculateFolderSyncCounts(calculatedExternalMachines, applyChangesFromValues);

            _log.Info("Planned changes: " + counts.ToLogMessage());

            // Approval is checked before UpdateZalriVioFolders runs. A false result, or an
            // approver exception caught in ValidateFolderSync, returns before anything is applied
            // or saved.
            bool isSyncApproved = ValidateFolderSync(counts);
            if (!isSyncApproved)
            {
                _log.Info("The sync was not approved. No changes were applied.");
                return;
            }

            var applyChangesToZalriVio = new UpdateZalriVioFolders(applyChangesFromValues, _psConfigService);
            // The planned counts and the counts returned by the apply step are kept apart, and
            // both are passed to audit and telemetry.
            FolderSyncCounts appliedCounts = _commandRunner.Run(applyChangesToZalriVio).AppliedCounts;

            // The config is saved only after changes are applied. A save failure is logged inside
            // UpdateSyncTimestamp and only changes the final message; the audit and telemetry that
            // follow still run.
            bool syncTimestampAppliedSuccessfully = UpdateSyncTimestamp(_extensionConfig);
            if (syncTimestampAppliedSuccessfully)
            {
                _log.Info("Sync has been run successfully!");
            }
            else
            {
                _log.Info("Sync has been run partially successful. Please check the logs to get more details.");
            }

            // Audit entries are written only for console-triggered runs.
            if (_triggeredBy == TriggeredByEnum.Console)
            {
                WriteFolderSyncAudit(counts, appliedCounts);
            }

            // Runs with planned changes report both planned and applied counts; otherwise only the
            // no-change event is sent, with the planned counts.
            if (counts.ChangeCount > 0)
            {
                _telemetry.Track(_extensionConfig.ExtensionName, counts, appliedCounts);
                return;
            }

            _telemetry.TrackNoChanges(_extensionConfig.ExtensionName, counts);
        }

        /// <summary>
        /// Returns quietly when there is no engine or auditing manager. Any exception is logged and
        /// swallowed, so auditing never fails a sync whose changes are already applied. The async
        /// insert is waited on synchronously.
        /// </summary>
        private void WriteFolderSyncAudit(FolderSyncCounts counts, FolderSyncCounts appliedCounts)
        {
            try
            {
                var actionManager = _paConsoleEngine?.ActionManager;
                if (actionManager?.AuditingManager == null) return;

                var auditEntry = CreateFolderSyncAuditEntry(_extensionConfig, counts, appliedCounts);
                actionManager.AuditingManager.InsertLogEntry(auditEntry).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _log.Error("Failed to write the folder sync audit entry.", ex);
            }
        }

        /// <summary>
        /// Builds a completed entry with fresh random ids for both the entry and its group, tied to
        /// the extension object. "Before" figures are the totals from the in-sync calculation, and
        /// "After" figures come from FolderSyncCounts combined with the applied counts. The
        /// per-action details use applied counts only.
        /// </summary>
        internal static ActionAuditLogEntry CreateFolderSyncAuditEntry(FolderTreeExtensionConfig extensionConfig, FolderSyncCounts counts, FolderSyncCounts appliedCounts)
        {
            var entry = AuditEntryCreator.CreateAuditEntryWithFallback(Guid.NewGuid().ToString(), "Run Folder Sync", null, null);

            entry.GroupId = Guid.NewGuid().ToString();
            entry.ObjectGuid = extensionConfig.ExtensionObjectId;
            entry.ObjectName = extensionConfig.ExtensionName;
            entry.ObjectType = "Folder Sync";
            entry.Status = ActionStatus.Completed;
            entry.IsPairedOnClient = true.ToString();
            entry.Details.Add("Extension Name", extensionConfig.ExtensionName);
            entry.Details.Add("Machines Before", counts.TotalMachinesSync);
            entry.Details.Add("Machines After", counts.MachinesAfter(appliedCounts));
            entry.Details.Add("Folders Before", counts.TotalFoldersSync);
            entry.Details.Add("Folders After", counts.FoldersAfter(appliedCounts));
            entry.Details.Add("Folders Added", appliedCounts.FoldersToAdd);
            entry.Details.Add("Folders Removed", appliedCounts.FoldersToRemove);
            entry.Details.Add("Machines Added", appliedCounts.MachinesToAdd);
            entry.Details.Add("Machines Moved", appliedCounts.MachinesToMove);
            entry.Details.Add("Machines Updated", appliedCounts.MachinesToUpdate);
            entry.Details.Add("Machines Removed", appliedCounts.MachinesToRemove);

            return entry;
        }

        /// <summary>
        /// Totals are copied from the in-sync result, and each other count is the size of the
        /// matching request list. For example, 5 removal candidates refined to 3 give
        /// MachinesToRemove = 3.
        /// </summary>
        private static FolderSyncCounts CalculateFolderSyncCounts(CalculateZalriVioMachinesInSync.Result calculatedExternalMachines, UpdateZalriVioFolders.Request applyChangesFromValues)
        {
            var counts = new FolderSyncCounts
            {
                TotalMachinesSync = calculatedExternalMachines.TotalMachinesSync,
                TotalFoldersSync = calculatedExternalMachines.TotalFoldersSync,
                FoldersToAdd = applyChangesFromValues.FoldersToAdd.Count,
                FoldersToRemove = applyChangesFromValues.FoldersToRemove.Count,
                MachinesToAdd = applyChangesFromValues.MachinesToAdd.Count,
                MachinesToMove = applyChangesFromValues.MachinesToMove.Count,
                MachinesToUpdate = applyChangesFromValues.MachinesToUpdate.Count,
                MachinesToRemove = applyChangesFromValues.MachinesToRemove.Count
            };

            return counts;
        }

        private bool ValidateFolderSync(FolderSyncCounts counts)
        {
            // Any exception from the approver counts as a rejection, so a failing approver can
            // never let a sync through.
            try
            {
                return _approver.Approve(_extensionConfig.ExtensionName, counts);
            }
            catch (Exception ex)
            {
                _log.Error("The sync approval failed. The sync is rejected.", ex);
                return false;
            }
        }

        private bool IsEnvironmentNameConnected(string extensionId)
        {
            // Looks up connection records in the "Folders" resource, matches the extension id
            // ignoring case, and takes the first record's flag. FirstOrDefault on a bool yields
            // false when no record matches, so an unknown id reads as disconnected.
            var isConnected = _mainSchemaDb.Query(new ResourceDescriptor("Folders", RecordsDBQueryType.Records))
                                                          .OfType<IExtensionConnectionRecord>()
                                                          .Where(x => string.Equals(x.ID, extensionId, StringComparison.OrdinalIgnoreCase))
                                                          .Select(x => x.IsConnected)
                                                          .FirstOrDefault();

            return isConnected;
        }


        private (List<MachineDetails> MachineDetailsRecords, bool AllMachinesExcluded) GetMachineDetailsFromExternalEnvironment(string org, FolderTreeExtensionConfig extensionConfig)
        {
            _log.Info("Retrieving machines...");

            SourceMachineDetailsRetriever.Request request = new SourceMachineDetailsRetriever.Request { OrgName = org, ExtensionConfig = extensionConfig };
            SmartCommand<SourceMachineDetailsRetriever.Result> machineRetrieverTask = GetMachineDetailsIPTCommand(request, extensionConfig.ConnectionType);

            SourceMachineDetailsRetriever.Result machineRetrieverResult = _commandRunner.Run(machineRetrieverTask);
            bool allMachinesExcluded = machineRetrieverResult.AllMachinesExcluded;
            // ToList materializes the retrieved sequence once, so it can be counted, logged and
            // returned as a list.
            List<MachineDetails> externalMachineDetailsRecords = machineRetrieverResult.MachineDetailsRecords.ToList();

            _log.Info($"Machines have been retrieved successfully ({externalMachineDetailsRecords.Count} machines)!");

            // Each machine is logged at Debug level only.
            externalMachineDetailsRecords.ForEach(LogExternalMachine);

            return (externalMachineDetailsRecords, allMachinesExcluded);
        }


        /// <summary>
        /// Chooses the retriever by connection type: Citrix sites use RetrieveCitrixMachineDetails
        /// and Azure connections use RetrieveAzureMachineDetails. Any other type returns null.
        /// </summary>
        private SmartCommand<SourceMachineDetailsRetriever.Result> GetMachineDetailsIPTCommand(SourceMachineDetailsRetriever.Request request, eItemType type)
        {
            SmartCommand<SourceMachineDetailsRetriever.Result> command = null;

            switch (type)
            {
                case eItemType.XDSite:
                    command = new RetrieveCitrixMachineDetails(request, _mainSchemaDb);
                    break;
                case eItemType.AzureConnection:
                    command = new RetrieveAzureMachineDetails(request, _mainSchemaDb);
                    break;
            }

            return command;
        }

        /// <summary>
        /// Saves only this extension's config through SavePartial, blocking on the async call. Any
        /// exception yields false instead of propagating.
        /// </summary>
        private bool UpdateSyncTimestamp(FolderTreeExtensionConfig extensionConfig)
        {
            bool writingSuccess = true;

            try
            {
                _extensionConfigurationManager.SavePartial(new List<FolderTreeExtensionConfig> { extensionConfig }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                string description = $"Failed to set 'LastSyncDateTime' value for extension '{extensionConfig.ExtensionName}' (ID: {extensionConfig.ExtensionObjectId}).";
                _log.Error($"event_name=ManualFolderTreeSync description='{description}'", ex);
                writingSuccess = false;
            }

            return writingSuccess;
        }

        /// <summary>
        /// Supplies the extension-name property that the logger appends to every line.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionConfigLogEntry()
        {
            return new KeyValuePair<string, string>(LogEventTags.ExtensionNameTag.Tag, _extensionConfig.ExtensionName);
        }

        private void LogExternalMachine(MachineDetails machineDetails)
        {
            _log.Debug(machineDetails.LogMessage());
        }
    }
}
