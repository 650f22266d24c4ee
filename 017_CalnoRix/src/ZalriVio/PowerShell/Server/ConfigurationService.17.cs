/*
 * Applies configuration change requests to a folder tree of folders and computers, and reads or
 * changes agent deployment and monitor-management settings. ChangeConfiguration builds and submits
 * a folder batch through treeItemUpdateDispatcher first. It waits for the folder tree to report an
 * update before it builds a second batch for computer adds, removals, moves and flag updates. Both
 * waits subscribe to a change event and block on a ManualResetEvent for up to 60 seconds. The
 * settings methods read the current settings object from consoleEngine and submit a copy with one
 * value replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System.ServiceModel;
using System.Diagnostics;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using ZalriVio.PowerShell.Common.Interfaces;
using CalnoRix.ZalriVio.Incidents.Operations.FetchGroup;
using CalnoRix.ZalriVio.Client.Interfaces.Operations;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>,
        IConfigurationService,
        ICloudConnectionService, 
        IPowershellService, 
        IEucConnectionService, 
        IOrganizationSettingsService, 
        ISitesService, 
        ITriggerSchedulesService, 
        ITriggerTemplatesService, 
        IIncidentTriggerService, 
        ISharedCredentialaService, 
        IExportRuleService, 
        IPermissionsService, 
        IBuiltInSyncService, 
        IAgentSettingsService,
        IGpuMonitoringService
    {
        /// <summary>
        /// Folder work is submitted and waited for before the computer batch is created, so every
        /// computer step runs after the folder tree update (or after the 60-second timeout).
        /// Per-item outcomes go into ret.Items. IsSuccess only says whether an exception escaped,
        /// so a request with failed items can still return IsSuccess true.
        /// </summary>
        public BatchResult ChangeConfiguration(ChangeConfigurationRequest request)
        {
            var ret = new BatchResult { Items = new List<ItemResult>() };
            try
            {
                // Snapshot of the folder tree taken before any change. ApplyFolderRemovals uses it
                // to resolve folder names and to build a temporary tree.
                var configuration = publicConfiguration.PublicConfig.FolderTree;
                var folderBatch = treeItemUpdateDispatcher.InitializeUpdate();
                // Create new folders
                AddFolders(request, ret, folderBatch);
                // Remove folders
                ApplyFolderRemovals(request, ret, configuration, folderBatch);
                // An empty folder batch skips both the submission and the wait of up to 60
                // seconds.
                if (folderBatch.AddedOrUpdatedItems.Any() || folderBatch.RemovedItems.Any())
                {
                    log.Info($"Submitting changes for folder items ...");
                    SubmitFolderChanges(folderBatch);
                    log.Info($"Changes for folder items were submitted successfully");
                }
                var computerBatch = treeItemUpdateDispatcher.InitializeUpdate();
                var sw = Stopwatch.StartNew();
                // Create computers
                AddComputers(request, ret, computerBatch);
                // The Remove list carries both kinds of entries. Entries with an Id count as
                // computers here, while ApplyFolderRemovals takes only the entries whose Id is
                // null or empty.
                log.Debug($"event_name=AddComputer duration={sw.ElapsedMilliseconds} total_number={request.AddComputers?.Count}");
                sw.Restart();
                // Remove computers
                RemoveComputers(request, ret, computerBatch);
                log.Debug($"event_name=RemoveComputers duration={sw.ElapsedMilliseconds} total_number={request.Remove?.Count(x => !string.IsNullOrEmpty(x.Id))}");
                sw.Restart();
                //Move computers
                ApplyComputerMoves(request, ret, computerBatch);
                log.Debug($"event_name=MoveComputers duration={sw.ElapsedMilliseconds} total_number={request.Move?.Count}");
                sw.Restart();
                // sw is not restarted between this step and the next two. The durations logged for
                // outbound-ready and added-via-sync therefore include the time of the earlier
                // steps since the restart above.
                UpdateDescriptions(request.ComputerDescription, ret, computerBatch);
                log.Debug($"event_name=UpdateComputers duration={sw.ElapsedMilliseconds} total_number={request.ComputerDescription?.Count}");
                UpdateOutboundReady(request.ComputerOutboundReady, ret, computerBatch);
                log.Debug($"event_name=UpdateComputersOutboundReady duration={sw.ElapsedMilliseconds} total_number={request.ComputerOutboundReady?.Count}");
                UpdateAddedViaSyncByExtensionId(request.ComputerAddedViaSyncByExtensionId, ret, computerBatch);
                log.Debug($"event_name=UpdateComputersAddedViaSyncByExtensionId duration={sw.ElapsedMilliseconds} total_number={request.ComputerAddedViaSyncByExtensionId?.Count}");
                // Set before submission. If a submission below throws, the catch block turns it
                // back to false.
                ret.IsSuccess = true;
                // The waited path runs only when the batch has changes and the caller asked to
                // wait. Otherwise the batch, even if empty, is submitted without waiting for the
                // computers update.
                if ((computerBatch.ComputersUpdate.AddedOrUpdatedItems.Any() || computerBatch.ComputersUpdate.RemovedItems.Any()) && request.WaitForComputerUpdate)
                {
                    log.Info($"Submitting changes for computer items ...");
                    sw.Restart();
                    SubmitComputerChanges(computerBatch, request);
                    log.Debug($"Changes for computer items were submitted successfully: {sw.ElapsedMilliseconds}");
                }
                else
                {
                    // GetAwaiter().GetResult() blocks this thread and rethrows the task's own
                    // exception rather than an AggregateException, which the catch below then
                    // reports.
                    treeItemUpdateDispatcher.SubmitChanges(computerBatch, waitForComputersUpdate: false).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to commit batch", ex);
                ret.IsSuccess = false;
                // Every exception maps to the same ErrorCode 0; only the message text differs.
                ret.ErrorDescription = $"Failed to update configuration. Internal error. {ex.Message}";
                ret.ErrorCode = 0;
            }

            return ret;
        }

        /// <summary>
        /// The handler is attached before submitting, so an update raised during submission still
        /// sets the event. A ManualResetEvent stays set, so a Set that comes before WaitOne is not
        /// lost.
        /// </summary>
        private void SubmitFolderChanges(BatchFolderUpdate batch)
        {
            var evtWaitHandle = new ManualResetEvent(initialState: false);
            EventHandler folderTreeUpdatedHandler = (o, e) =>
            {
                evtWaitHandle.Set();
            };

            consoleEngine.FolderTree.TreeUpdated += folderTreeUpdatedHandler;

            try
            {
                treeItemUpdateDispatcher.SubmitChanges(batch, waitForComputersUpdate: false, waitForFolderTreeUpdate: true).GetAwaiter().GetResult();
                log.Info($"event_name=WaitingForFolderTreeUpdated");

                // A timeout does not throw. WaitOne returns false, that result is logged, and the
                // method returns normally.
                var isWaitedFor = evtWaitHandle.WaitOne(TimeSpan.FromSeconds(60));
                log.Info($"event_name=WaitedForFolderTreeUpdated wait_result={isWaitedFor}");
            }
            finally
            {
                // Detaching in finally keeps handlers from piling up on the shared FolderTree
                // across calls, including calls where submission threw.
                consoleEngine.FolderTree.TreeUpdated -= folderTreeUpdatedHandler;
            }
        }


        /// <summary>
        /// Uses the same subscribe, submit, wait and unsubscribe pattern as SubmitFolderChanges,
        /// but listens to ComputersUpdated. ChangeConfiguration calls it only when
        /// WaitForComputerUpdate is true, so the flag passed below is true on that path.
        /// </summary>
        private void SubmitComputerChanges(BatchFolderUpdate batch, ChangeConfigurationRequest request)
        {
            var evtWaitHandle = new ManualResetEvent(initialState: false);
            EventHandler<FolderTreeUpdatedEventArgs> computersUpdateHandler = (o, e) =>
            {
                evtWaitHandle.Set();
            };
            computersComponent.ComputersUpdated += computersUpdateHandler;

            try
            {
                treeItemUpdateDispatcher.SubmitChanges(batch, waitForComputersUpdate: false, waitForFolderTreeUpdate: request.WaitForComputerUpdate).GetAwaiter().GetResult();
                log.Info($"event_name=WaitingForComputersUpdated");

                var isWaitedFor = evtWaitHandle.WaitOne(TimeSpan.FromSeconds(60));
                log.Info($"event_name=WaitedForComputersUpdated wait_result={isWaitedFor}");
            }
            finally
            {
                computersComponent.ComputersUpdated -= computersUpdateHandler;
            }
        }

        public void ChangeAgentDeploymentSettings(ChangeAgentDeploymentExtractSettingsRequest request)
        {
            log.Info($"ChangeAgentDeploymentSettings: change extractLocal value to: {request.ExtractLocal}");
            // WithExtractLocal builds the new settings from the current ones. Wait() blocks until
            // submission finishes and surfaces failures wrapped in an AggregateException.
            var agentSettings = consoleEngine.AgentSettingsComponent.AgentSettings.WithExtractLocal(request.ExtractLocal);
            consoleEngine.AgentSettingsComponent.SubmitChanges(agentSettings).Wait();
        }

        public ChangeAgentDeploymentExtractSettingsResponse GetAgentDeploymentSettings()
        {
            return new ChangeAgentDeploymentExtractSettingsResponse {
                ExtractLocal = consoleEngine.AgentSettingsComponent.AgentSettings.ExtractLocal
            };
        }

        /// <summary>
        /// Exceptions are reported to telemetry as Fail and swallowed, so the caller never sees a
        /// failure. A null consoleEngine or a null settings object makes the call do nothing and
        /// report no telemetry.
        /// </summary>
        public void SetMonitorMgmtConfiguration(ChangeMonitorMgmtConfigurationRequest request)
        {
            try
            {

                log.Info("IsMonitorMgmtAllowed changed to: " + request.IsMonitorMgmtAllowed);
                var originalAdvancedSettings = consoleEngine?.GetProvider<IAdvancedSettingsComponent>().Object;
                if (originalAdvancedSettings != null)
                {
                    // The Succeed event is reported before the new settings are built or
                    // submitted.
                    EventReportHelper.ReportEvent(new CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure.ReportEventParameters()
                    {
                        EventName = "MonitorManagerRequestReceived",
                        Message = $"IsMonitorMgmtAllowed flag changed from {originalAdvancedSettings.IsMonitorMgmtAllowed} to: {request.IsMonitorMgmtAllowed}",
                        State = CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure.ExecuteActionStatusCodes.Succeed
                    });

                    // Positional constructor: every value is copied from the current settings
                    // except IsMonitorMgmtAllowed, which comes from the request. The argument
                    // order must match the model's constructor.
                    var newAdvancedSettings = new ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.AdvancedSettingsModel(
                        originalAdvancedSettings.Key, originalAdvancedSettings.ResourceId, originalAdvancedSettings.IsActiveMode,
                        originalAdvancedSettings.IsMspMode, originalAdvancedSettings.IsMsaMode, request.IsMonitorMgmtAllowed,
                        originalAdvancedSettings.UpdatesIntervalInSec, originalAdvancedSettings.UpdatesConcurrency,
                        originalAdvancedSettings.ProcessDisabled, originalAdvancedSettings.SuggestPOD,
                        originalAdvancedSettings.SuggestPODLimit, originalAdvancedSettings.UpdatesLinuxIntervalInSec,
                        originalAdvancedSettings.ConnectionsWarning, originalAdvancedSettings.ConnectionsLimit, originalAdvancedSettings.IsAllowedToChangeMspMode,
                        originalAdvancedSettings.IsPrivateCloud, originalAdvancedSettings.BrokerRatio, originalAdvancedSettings.IsIndependentSiteMode,
                        originalAdvancedSettings.IsIndependentSiteModeSqn, originalAdvancedSettings.HeartbeatOperationTimeoutSec,
                        originalAdvancedSettings.InboundRebalance);
                    consoleEngine?.GetProvider<IAdvancedSettingsComponent>()?.SubmitChanges(newAdvancedSettings);
                }
            }
            catch (Exception e)
            {
                EventReportHelper.ReportEvent(new CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure.ReportEventParameters()
                {
                    EventName = "MonitorManagerRequestReceived",
                    Message = $"SetMonitorMgmtConfiguration: change IsMonitor Management Allowed to: {request.IsMonitorMgmtAllowed} failed",
                    Error = e.Message,
                    State = CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure.ExecuteActionStatusCodes.Fail
                });
            }
        }

        /// <summary>
        /// Entries with a null or empty Id are treated as folders and matched by name. Each matched
        /// folder's whole subtree is queued: contained computers go into a separate removal batch,
        /// and requested folders go into folderBatch.
        /// </summary>
        private void ApplyFolderRemovals(ChangeConfigurationRequest request, BatchResult result, cuFolderTreeConfiguration configuration, BatchFolderUpdate folderBatch)
        {
            if (request.Remove == null)
            {
                return;
            }

            var allFolders = request.Remove.Where(x => string.IsNullOrEmpty(x.Id)).ToList();
            if (!allFolders.Any())
            {
                return;
            }

            // ToList forces CreateNew for every folder entry, including names that match no folder
            // record. Those results stay in the batch result even though the Where filter drops
            // them from further processing.
            var items = allFolders.Select(x => new
            {
                Result = result.CreateNew("Remove Folder", x.Id ?? x.NameOrPath),
                Folder = configuration.FolderRecords.FirstOrDefault(r => r.Name.Equals(x.NameOrPath, StringComparison.InvariantCultureIgnoreCase))
            }).Where(x => x.Folder != null).ToList();

            // Ids of the folders to remove. Inside a subtree, a subfolder is queued for removal
            // only if it was itself requested.
            var toRemove = new HashSet<string>(items.Select(x => x.Folder.AttributeRecord.Id.ToString()), StringComparer.OrdinalIgnoreCase);

            var tempTree = configuration.CreateTree();
            var allRemoveItems = new List<cuComputerTreeItem>();
            foreach (var item in items)
            {
                var folder = item.Folder;
                var result1 = item.Result;
                var node = tempTree.GetNode(folder.TreeItemConfiguration);
                if (node == null)
                {
                    SetResultError(result1, false, ConfigurationErrorCodes.InvalidParameters, "Invalid folder id. Folder path couldn't be found");
                    continue;
                }

                // PostOrder visits children before their parent. For folder A holding subfolder B
                // and computer C, C and B are visited before A. C is collected, B is queued only
                // if its id is in toRemove, and A is queued.
                tempTree.SubTree(node).PostOrder(x =>
                {
                    if (x is cuComputerTreeItem)
                    {
                        allRemoveItems.Add((cuComputerTreeItem)x);
                    }

                    if (x.TreeItemId != null && toRemove.Contains(x.TreeItemId))
                        folderBatch.RemoveItem(x);
                });

                result1.IsSuccess = true;
            }

            // Contained computers are removed in their own batch, submitted without waiting for
            // the computers update. This happens before the caller submits folderBatch.
            if (allRemoveItems.Any())
            {
                var batch = treeItemUpdateDispatcher.InitializeUpdate();
                allRemoveItems.ForEach(x => batch.RemoveFolderItem(x));
                treeItemUpdateDispatcher.SubmitChanges(batch, false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// ComputerLookup is built over the batch being filled, and each move updates the
        /// computer's parent in that same batch. A move succeeds only if the source and destination
        /// permission checks and the destination lookup all pass.
        /// </summary>
        private void ApplyComputerMoves(ChangeConfigurationRequest request, BatchResult result, BatchFolderUpdate folderBatch)
        {
            if (request.Move == null || !request.Move.Any())
                return;

            var computerLookup = new ComputerLookup(folderBatch);
            foreach (var computerPath in request.Move)
            {
                // A fresh assigner per move keeps a folder resolved for one computer from carrying
                // over to the next.
                var parentAssigner = new FolderParentAssigner();
                var r = result.CreateNew("Move Computer", computerPath.Object.Id ?? computerPath.Object.NameOrPath);
                var computer = computerLookup.FindComputer(computerPath.Object);
                if (computer == null)
                {
                    SetResultError(r, false, ConfigurationErrorCodes.InvalidParameters, "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }
                // The current parent is checked against the permission paired with "Remove
                // Computer". If that parent cannot be resolved, the move still goes on to the
                // destination check.
                if (TryGetFolderById(computer.ParentGuid, r, out parentAssigner.Folder)
                    && !ValidateFolderPermissions(parentAssigner.Folder, "721F981F-115D-400F-A821-5C8C9A2CA3FA", "Remove Computer", r))
                {
                    continue;
                }
                // A null ParentPath is passed as an empty string. The out argument overwrites
                // parentAssigner.Folder with the destination folder before AssignParentGuid is
                // used.
                if (TryGetParentFolder(computerPath.ParentPath ?? string.Empty, r, out parentAssigner.Folder)
                    && ValidateFolderPermissions(parentAssigner.Folder, "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D", "Add Computer", r))
                {
                    folderBatch.UpdateItem<cuComputerTreeItem>(computer, parentAssigner.AssignParentGuid);
                    // Success is set only on this path. A failed lookup or permission check leaves
                    // r as the helpers left it.
                    r.IsSuccess = true;
                }
            }
        }
    }
}
