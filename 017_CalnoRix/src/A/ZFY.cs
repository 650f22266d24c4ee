/*
 * Runs one sync cycle that mirrors machines from an external environment into the folder tree for
 * a single extension. O checks that the extension is connected and fetches machine records from
 * the source that matches the connection type. It then passes them through a fixed chain of
 * commands run by the RFY runner, each fed from earlier results: mapping rules, filtering,
 * candidate lists, folder candidates, sync instructions, permanent removal, removal protection and
 * applying the changes. Finally it writes the extension's last sync time and logs whether that
 * write succeeded. Every log line carries the extension name through a context handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using Constants = CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Commands;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace A
{
    internal partial class ZFY
    {
        /// <summary>
        /// _paConsoleEngine comes from an as cast, so it is null when the service provider is of
        /// another type; O reads its ComputersComponent and FolderTree in the removal step. The
        /// logger gets GetExtensionNameLogContext, which reads _extensionConfig on each log call.
        /// </summary>
        public ZFY(IRecordsDB recordsDb, IServiceProvider serviceProvider, ZalriVio.PowerShell.Configuration.IConfigurationService configurationService, ZGY extensionRecordsService, FGY trackingPathsProvider, RFY commandRunner, FolderTreeExtensionConfig extensionConfig, TriggeredByEnum triggeredBy, ISiteMap siteMap)
        {
            _mainSchemaDb = recordsDb;
            N = configurationService;
            _extensionRecordsService = extensionRecordsService;
            _trackingPathsProvider = trackingPathsProvider;
            _paConsoleEngine = serviceProvider as paConsoleEngine;
            _commandRunner = commandRunner;
            _siteMap = siteMap;
            _extensionConfig = extensionConfig;
            _triggeredBy = triggeredBy;
            _syncCycleLogService = new MFY(Constants.PFY.N, Constants.IFY.G, new Func<KeyValuePair<string, string>>[1] { GetExtensionNameLogContext });
        }
        private IRecordsDB _mainSchemaDb { get; set; }
        private paConsoleEngine _paConsoleEngine { get; set; }
        private RFY _commandRunner { get; set; }
        private FolderTreeExtensionConfig _extensionConfig { get; set; }
        private TriggeredByEnum _triggeredBy { get; set; }
        private ISiteMap _siteMap { get; set; }
        public void O(string orgName)
        {
            _syncCycleLogService.P("Running sync (for organization \"" + orgName + "\")...");

            // Stops before any command runs when the connection record is missing or not
            // connected.
            if (!CheckIfThereIsAnActiveConnectionForExtension(_extensionConfig.ExtensionObjectId))
            {
                _syncCycleLogService.P("Environment '" + _extensionConfig.ExtensionName + "' is not connected. Finish operation.");
                return;
            }

            (List<MachineDetails> machineDetailsRecords, bool allMachinesExcluded) = GetMachineDetailsRecords(orgName, _extensionConfig);
            // When every machine was excluded, an empty list does not stop the cycle. The chain
            // still runs on the empty list, so instructions are computed from no machines.
            if (!allMachinesExcluded && machineDetailsRecords.Count == 0)
            {
                _syncCycleLogService.P("No machine records from external environments have been found. Finish operation.");
                return;
            }

            ApplyFolderMappingRules.Request applyMappingRequest = new ApplyFolderMappingRules.Request();
            applyMappingRequest.MachineDetailsRecords = machineDetailsRecords;
            applyMappingRequest.ExtensionConfig = _extensionConfig;
            ApplyFolderMappingRules applyMappingCommand = new ApplyFolderMappingRules(applyMappingRequest);
            // This command must run before any other command in this set.
            List<MachineDetails> updatedMachineDetailsRecords = _commandRunner.G<ApplyFolderMappingRules.Result>(applyMappingCommand).UpdatedMachineDetailsRecords;

            // Filtering works on the mapped records returned by ApplyFolderMappingRules, not on
            // the raw list.
            DGY.VGY filterRequest = new DGY.VGY();
            filterRequest.MachineDetailsRecords = updatedMachineDetailsRecords;
            filterRequest.ExtensionConfig = _extensionConfig;
            DGY filterCommand = new DGY(filterRequest);
            List<MachineDetails> filteredMachineDetailsRecords = _commandRunner.G<DGY.HGY>(filterCommand).FilteredMachineDetailsRecords;

            // Produces two views of the filtered machines: folder paths and candidate computer
            // objects. This step is the one that receives the site map.
            FYY.HNY candidateListsRequest = new FYY.HNY();
            candidateListsRequest.ExternalEnvironmentMachineRecords = filteredMachineDetailsRecords;
            candidateListsRequest.OrgName = orgName;
            candidateListsRequest.ExtensionConfig = _extensionConfig;
            FYY candidateListsCommand = new FYY(candidateListsRequest, _siteMap);
            FYY.DNY candidateLists = _commandRunner.G<FYY.DNY>(candidateListsCommand);
            List<string> zalriVioComputerFolderPaths = candidateLists.ZalriVioComputerFolderPaths;
            List<ZalriVioSyncCandidateObject> zalriVioComputerObjects = candidateLists.ZalriVioComputerObjects;

            // Turns those folder paths into folder candidate objects, using the records database
            // and the tracking paths.
            VNY.TNY folderCandidatesRequest = new VNY.TNY();
            folderCandidatesRequest.FolderList = zalriVioComputerFolderPaths;
            folderCandidatesRequest.OrgName = orgName;
            folderCandidatesRequest.ExtensionConfig = _extensionConfig;
            VNY folderCandidatesCommand = new VNY(folderCandidatesRequest, _mainSchemaDb, _trackingPathsProvider);
            List<ZalriVioSyncCandidateObject> zalriVioFolderObjects = _commandRunner.G<VNY.QNY>(folderCandidatesCommand).ZalriVioFolderObjects;

            // Builds, from the computer and folder candidates, the lists of folders and machines
            // to add, move, update and remove that the steps below consume.
            MNY.LNY syncInstructionsRequest = new MNY.LNY();
            syncInstructionsRequest.ExternalComputersTree = zalriVioComputerObjects;
            syncInstructionsRequest.ExternalFoldersTree = zalriVioFolderObjects;
            syncInstructionsRequest.OrgName = orgName;
            syncInstructionsRequest.ExtensionConfig = _extensionConfig;
            MNY syncInstructionsCommand = new MNY(syncInstructionsRequest, N, _trackingPathsProvider);
            MNY.UNY syncInstructions = _commandRunner.G<MNY.UNY>(syncInstructionsCommand);

            // SNY starts from the instruction's removal candidates and returns its own list of
            // machines. That list, not the candidates, is what gets removed.
            SNY.FNY permanentRemovalRequest = new SNY.FNY();
            permanentRemovalRequest.MachinesToRemove = syncInstructions.MachinesToRemove;
            permanentRemovalRequest.TriggeredBy = _triggeredBy;
            permanentRemovalRequest.OrgName = orgName;
            permanentRemovalRequest.ExtensionConfig = _extensionConfig;
            // This must run before we make any changes to the ZalriVio structure so we can find disconnected folders in the model.
            SNY permanentRemovalCommand = new SNY(permanentRemovalRequest, _paConsoleEngine.ComputersComponent, _paConsoleEngine.FolderTree, _trackingPathsProvider);
            List<ComputerDetails> machinesToRemove = _commandRunner.G<SNY.GNY>(permanentRemovalCommand).MachinesToRemove;

            // Receives the confirmed machine removals, the original candidates and the planned
            // folder removals. It returns the folder list that is actually applied.
            MGY removalProtectionCommand = new MGY(new MGY.IGY
            {
                MachinesToRemove = machinesToRemove,
                MachineCandidatesToRemove = syncInstructions.MachinesToRemove,
                FoldersToRemove = syncInstructions.FoldersToRemove,
                ExtensionConfig = _extensionConfig
            });
            List<ObjectDescriptor> foldersToRemove = _commandRunner.G<MGY.JGY>(removalProtectionCommand).FoldersToRemove;

            // Machine removals come from SNY and folder removals from MGY. Additions, moves and
            // updates come straight from the instructions.
            RGY.TGY applyInstructionsRequest = new RGY.TGY();
            applyInstructionsRequest.FoldersToAdd = syncInstructions.FoldersToAdd;
            applyInstructionsRequest.FoldersToRemove = foldersToRemove;
            applyInstructionsRequest.MachinesToAdd = syncInstructions.MachinesToAdd;
            applyInstructionsRequest.MachinesToMove = syncInstructions.MachinesToMove;
            applyInstructionsRequest.MachinesToUpdate = syncInstructions.MachinesToUpdate;
            applyInstructionsRequest.MachinesToRemove = machinesToRemove;
            applyInstructionsRequest.ExtensionConfig = _extensionConfig;
            RGY applyInstructionsCommand = new RGY(applyInstructionsRequest, N);
            // The change results are read and discarded. An exception from any command in the
            // chain is not caught in O, so the last sync time is then not written.
            _ = _commandRunner.G<RGY.QGY>(applyInstructionsCommand).ChangeConfigurationResults;

            // Only a failed write of the last sync time marks the run as partially successful.
            if (WriteLastSyncDateTimeToExtensionRecord(_extensionConfig))
            {
                _syncCycleLogService.P("Sync has been run successfully!");
            }
            else
            {
                _syncCycleLogService.P("Sync has been run partially successful. Please check the logs to get more details.");
            }
        }

        private bool CheckIfThereIsAnActiveConnectionForExtension(string extensionId)
        {
            // Returns false when no connection record has this ID, because FirstOrDefault yields
            // false on an empty bool sequence. IDs are compared ignoring case.
            return _mainSchemaDb.Query(new ResourceDescriptor("Folders", RecordsDBQueryType.Records)).OfType<IExtensionConnectionRecord>().Where(c => string.Equals(c.ID, extensionId, StringComparison.OrdinalIgnoreCase)).Select(c => c.IsConnected).FirstOrDefault();
        }

        private (List<MachineDetails> machineDetailsRecords, bool allMachinesExcluded) GetMachineDetailsRecords(string orgName, FolderTreeExtensionConfig folderTreeExtensionConfig)
        {
            _syncCycleLogService.P("Retrieving machines...");

            GYY getMachineDetails = new GYY();
            getMachineDetails.OrgName = orgName;
            getMachineDetails.ExtensionConfig = folderTreeExtensionConfig;

            WFY<NYY> command = BuildCommandForRetrievingMachinesFromExternalEnvironment(getMachineDetails, folderTreeExtensionConfig.ConnectionType);
            // The records are materialized once with ToList, so the logged count and the returned
            // list are the same records. Each record is then logged at debug level through VFY.G.
            NYY result = _commandRunner.G<NYY>(command);
            bool allMachinesExcluded = result.AllMachinesExcluded;
            List<MachineDetails> list = result.MachineDetailsRecords.ToList();
            _syncCycleLogService.P($"Machines have been retrieved successfully ({list.Count} machines)!");
            list.ForEach(new Action<MachineDetails>(LogMachineDetails));
            return (list, allMachinesExcluded);
        }

        private WFY<NYY> BuildCommandForRetrievingMachinesFromExternalEnvironment(GYY request, eItemType sourceType)
        {
            WFY<NYY> command = null;

            // Only XD sites and Azure connections have a source. Any other connection type leaves
            // the command null.
            switch (sourceType)
            {
                case eItemType.XDSite:
                    command = new ANY(request, _mainSchemaDb);
                    break;
                case eItemType.AzureConnection:
                    command = new PNY(request, _mainSchemaDb);
                    break;
            }

            return command;
        }

        private bool WriteLastSyncDateTimeToExtensionRecord(FolderTreeExtensionConfig extensionConfig)
        {
            bool result = true;
            
            try
            {
                // The async update is waited on synchronously. GetAwaiter().GetResult() rethrows
                // the original exception rather than an AggregateException. Any exception is
                // logged with the extension name and ID and turned into a false result.
                _extensionRecordsService.Z(new List<FolderTreeExtensionConfig> { extensionConfig }).GetAwaiter().GetResult();
            }
            catch (Exception innerException)
            {
                string recordsDBTransactionMessage = "Failed to set 'LastSyncDateTime' value for extension '" + extensionConfig.ExtensionName + "' (ID: " + extensionConfig.ExtensionObjectId + ").";
                _syncCycleLogService.U("event_name=ManualFolderTreeSync description='" + recordsDBTransactionMessage + "'", innerException);
                result = false;
            }

            return result;
        }

        private KeyValuePair<string, string> GetExtensionNameLogContext()
        {
            // Called on every log line, so the current extension name is reported under the key
            // Constants.PFY.BFY.G.
            return new KeyValuePair<string, string>(Constants.PFY.BFY.G, _extensionConfig.ExtensionName);
        }

        /// <summary>
        /// Configuration service passed to MNY and RGY.
        /// </summary>
        private readonly ZalriVio.PowerShell.Configuration.IConfigurationService N;
        private readonly ZGY _extensionRecordsService;
        /// <summary>
        /// Passed to VNY, MNY and SNY.
        /// </summary>
        private readonly FGY _trackingPathsProvider;

        private readonly OFY _syncCycleLogService;

        private void LogMachineDetails(MachineDetails machineDetails) => _syncCycleLogService.Z(machineDetails.G());
    }
}
