/*
 * Serves a PowerShell-facing configuration service for export rules, folder and computer tree
 * changes, agent deployment extraction and monitor management settings. Each export rule call
 * first runs a permission check, then validates, maps between the PowerShell contract and
 * ExportScheduleModel, and blocks on the export schedule component's task. ChangeConfiguration
 * fills two update batches from treeItemUpdateDispatcher: it submits the folder batch and waits
 * for the folder tree event, then it processes computer requests and submits that batch. Per-item
 * outcomes go into a shared BatchResult through the private helpers. The settings methods copy the
 * current model with one value changed and submit it to its component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Configuration;
using ZalriVio.PowerShell.Common.Configuration.Service;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Extensions;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.Data;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Utilities.SolarWindsAPM.Models;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.ConfigurationProvider;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.Exceptions;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using CalnoRix.ZalriVio.Utilities;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        #region IConfigurationService Implementation

        /// <summary>
        /// Rejects a rule whose contract validation returns any errors, and one whose key already
        /// exists. The returned rule is mapped back from the model that was added, not read again
        /// from the component.
        /// </summary>
        public PsExportRule AddExportRule(AddExportRuleRequest request)
        {
            Initialize();

            // Validation runs on the PowerShell contract before mapping, so the mapper only sees
            // rules that passed. Errors are joined by single spaces, so "A." and "B." become "A.
            // B.".
            var errors = ExportRuleValidator.ValidatePsContract(request.Rule);
            if (errors != null && errors.Any())
            {
                throw new ArgumentException(string.Join(" ", errors));
            }

            var exportRuleModel = ExportRuleMapper.ConvertPsRuleToConfigObj(request.Rule);
            // Keys are matched with ordinal string equality, so "Rule1" does not collide with
            // "rule1".
            if (IsRuleExist(exportRuleModel.Key))
            {
                throw new ArgumentException($"Export Rule with Rule ID ({exportRuleModel.Key}) already exists.");
            }

            // Blocks until the component finishes adding. A failure surfaces as an exception, and
            // the rule is not returned.
            WaitAndThrow(ExportScheduleComponent.Add(exportRuleModel), nameof(AddExportRule));

            return ExportRuleMapper.ConvertConfigObjToPsRule(exportRuleModel);
        }

        /// <summary>
        /// Checks run in a fixed order: permissions, then a blank id, then existence. Each failure
        /// throws before anything is removed.
        /// </summary>
        public void RemoveExportRule(RemoveExportRuleRequest request)
        {
            Initialize();

            // Whitespace-only ids are rejected here along with null and empty ones.
            if (string.IsNullOrWhiteSpace(request.RuleId))
            {
                throw new ArgumentException($"The RuleId shouldn't be null or empty");
            }

            if (!IsRuleExist(request.RuleId))
            {
                throw new ArgumentException($"There is no Export Rule with RuleId: {request.RuleId}");
            }

            WaitAndThrow(ExportScheduleComponent.Remove(request.RuleId), nameof(RemoveExportRule));
        }

        /// <summary>
        /// Both filters are optional and combine as AND. A null or empty RuleId and a null View
        /// each leave that filter off, and no matches gives an empty array.
        /// </summary>
        public PsExportRule[] GetFilteredExportRules(GetExportRuleRequest request)
        {
            Initialize();

            var exportRules = ExportScheduleComponent.Objects;
            
            if (!string.IsNullOrEmpty(request.RuleId))
            {
                exportRules = exportRules.Where(x => x.Key == request.RuleId).ToList();
            }

            if (request.View.HasValue)
            {
                // The PowerShell view enum is converted to the model's entity type first, because
                // the stored rules are compared by EntityType.
                var view = ExportRuleMapper.ConvertViewToEntityType(request.View.Value);
                exportRules = exportRules.Where(x => x.EntityType == view).ToList();
            }
            
            return exportRules.Select(ExportRuleMapper.ConvertConfigObjToPsRule).ToArray();
        }
        
        /// <summary>
        /// Merges the request onto the stored rule rather than replacing it. The stored rule is
        /// mapped to the contract, SetPsRule overlays the request, the merged rule is validated,
        /// and a new model is built.
        /// </summary>
        public PsExportRule SetExportRule(SetExportRuleRequest request)
        {
            Initialize();

            var exportRule = ExportScheduleComponent.Objects.FirstOrDefault(x => x.Key == request.RuleId);
            if (exportRule == null)
            {
                throw new ArgumentException($"Export Rule with with Rule ID ({request.RuleId}) does not exist.");
            }

            var psExportSourceRule = ExportRuleMapper.ConvertConfigObjToPsRule(exportRule);
            // Validation runs on the merged rule, so fields the request leaves unset still take
            // part through the stored values.
            var psExportRule = ExportRuleMapper.SetPsRule(psExportSourceRule, request);

            var errors = ExportRuleValidator.ValidatePsContract(psExportRule);
            if (errors != null && errors.Any())
            {
                throw new ArgumentException(string.Join(" ", errors));
            }

            var exportRuleModel = ExportRuleMapper.ConvertPsRuleToConfigObj(psExportRule);
            // Key, ResourceId and IsExportAutomatic are always taken from the stored rule, so they
            // cannot change here. Every other constructor argument comes from the merged rule. The
            // arguments are positional, so their order must match the constructor.
            var exportRuleModelWithUpdate = new ExportScheduleModel(exportRule.Key, exportRule.ResourceId, exportRuleModel.EntityType, exportRule.IsExportAutomatic, 
                exportRuleModel.Days, exportRuleModel.StartTime, exportRuleModel.EndTime, exportRuleModel.Interval, exportRuleModel.IntervalType, 
                exportRuleModel.IsDeleteOlderThan, exportRuleModel.OldExportsPeriod, exportRuleModel.IncludeAssociations, exportRuleModel.PeriodType);

            WaitAndThrow(ExportScheduleComponent.Update(exportRuleModelWithUpdate), nameof(SetExportRule));

            return ExportRuleMapper.ConvertConfigObjToPsRule(exportRuleModelWithUpdate);
        }

        /// <summary>
        /// Blocks the calling thread until the task completes. A faulted task surfaces to the
        /// caller as an exception, and the message then carries methodName.
        /// </summary>
        private void WaitAndThrow(Task task, string methodName)
        {
            task.GetAwaiter().GetResult();
            if (task.IsFaulted)
            {
                throw new InvalidOperationException($"{methodName} failed");
            }
        }

        /// <summary>
        /// Must run before any export rule data is read. Any exception from resolving the caller or
        /// checking rights is logged with its details. The caller only sees an
        /// UnauthorizedAccessException.
        /// </summary>
        private void Initialize()
        {
            try
            {
                var callerUserEmail = GetCallerUserEmail();
                ExportRuleValidator.ValidateUserRights(PrincipleContext.FromUpnAndEmail(GetCallerUpn(), callerUserEmail));
            }
            catch (Exception ex)
            {
                log.Error("Export Rule - Check Permissions - Issue.", ex);
                throw new UnauthorizedAccessException("User has not ManageMonitor permission");
            }
        }

        /// <summary>
        /// Scans every schedule object. A null ruleKey matches only an object whose Key is null.
        /// </summary>
        private bool IsRuleExist(string ruleKey)
        {
            return ExportScheduleComponent.Objects.Any(x => x.Key == ruleKey);
        }

        /// <summary>
        /// A new Uri is built from the constant on each access.
        /// </summary>
        protected override Uri ServiceHostAddress => new Uri(Common.Consts.CONFIGURATION_SERVICE_URI);

        private AgentSettingsModel ExistingAgentSettingsModel => consoleEngine.AgentSettingsComponent.AgentSettings;

        private bool ConfigurationFileLoaded
        {
            get
            {
                // Reads as false when PublicConfiguration is null, not only when the flag is
                // false.
                var isConfigFileLoaded = consoleEngine.PublicConfiguration?.IsPublicConfigurationLoaded ?? false;
                return isConfigFileLoaded;
            }
        }

        #endregion IConfigurationService Implementation

        #region Validate User Permissions

        /// <summary>
        /// Turns the security policy evaluation into a bool plus an out exception. On success the
        /// exception is null. EvaluationFailedException is logged at debug level and any other
        /// exception at error level, and both return false rather than throwing.
        /// </summary>
        private static bool vaildateUserPermissions(ISecurableRecord securableRecord, string rightsEntriesIds,
            out Exception exception)
        {
            log.DebugFormat("Enter vaildateUserPermissions(): securableRecord ({0}); rightsEntriesIds({1})",
                securableRecord.oGuid, rightsEntriesIds);

            try
            {
                exception = null;
                return SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecord, rightsEntriesIds);
            }
            catch (EvaluationFailedException ex)
            {
                log.Debug("vaildateUserPermissions will return false: EvaluateRightOrCustomPermission() throw an exception  ", ex);
                exception = ex;
                return false;
            }
            catch (Exception ex)
            {
                log.Error("Error occurred while trying to vaildate Permissions.", ex);
                exception = ex;
                return false;
            }
        }

        #endregion Validate User Permissions

        #region Change configuration and folder tree

        /// <summary>
        /// Writes all three outcome fields in one call, storing the enum as its int value in
        /// ErrorCode.
        /// </summary>
        private static void setPairToBatchResult(ItemResult batchResultItem, bool isSuccess, ConfigurationErrorCodes errorCode, string errorDescription)
        {
            batchResultItem.IsSuccess = isSuccess;
            batchResultItem.ErrorCode = (int)errorCode;
            batchResultItem.ErrorDescription = errorDescription;
        }

        /// <summary>
        /// Returns false at the first failed check and records why on newFolder. Invalid characters
        /// are checked before reserved names, so "a:b" fails with InvalidCharacterErrorCode, and no
        /// reserved name check runs for it.
        /// </summary>
        private bool isFolderNameValid(string folderName, ItemResult newFolder)
        {
            if ((folderName.IndexOfAny(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|', '{', '}' }) >= 0))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} contains invalid character", folderName);

                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidCharacterErrorCode, "Invalid Character in folder name. The invalid characters are: '/', '\\', ':', '*','?','\"','<','>','|','{','}'");
                return false;
            }

            // This branch sets the same three fields as setPairToBatchResult, only inline. Every
            // reserved-name branch uses InvalidReservedNameErrorCode and differs only in its
            // description.
            if (cuFolderTreeConfiguration.IsNameOfXDRootName(folderName))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} is XDRootName", folderName);
                newFolder.IsSuccess = false;
                newFolder.ErrorCode = (int)ConfigurationErrorCodes.InvalidReservedNameErrorCode;
                newFolder.ErrorDescription =
                    "Invalid folder name. This name is reserved to the XenDesktop sites connections.";

                return false;
            }

            if (cuFolderTreeConfiguration.IsNameOfAWSRootName(folderName))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} is AWSRootName", folderName);

                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidReservedNameErrorCode, $"Invalid folder name. This name is reserved to Cloud Connections.");
                return false;
            }

            if(cuFolderTreeConfiguration.IsNameOfHypervisorsRootName(folderName))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} is HypervisorsRootName", folderName);

                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidReservedNameErrorCode, $"Invalid folder name. This name is reserved to Hypervisors Connections.");
                return false;
            }

            if (cuFolderTreeConfiguration.IsNameOfNetScalerRootName(folderName))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} is NetScalerRootName", folderName);

                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidReservedNameErrorCode, $"Invalid folder name. This name is reserved to NetScaler Connections.");
                return false;
            }

            if (cuFolderTreeConfiguration.IsNameOfLinuxDCRootName(folderName))
            {
                log.ErrorFormat("Invalid folder name. folderName={0} is LinuxDCRootName", folderName);

                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidReservedNameErrorCode, $"Invalid folder name. This name is reserved to Linux Data Collectors.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null or empty path resolves to the root folder, so it always succeeds. A path that is
        /// not found, or that resolves to a record other than a paFolderRecord, records
        /// InvalidParentFolderPath on newFolder.
        /// </summary>
        private bool tryFindRecordByPath(string folderPath, ItemResult newFolder, out paFolderRecord folderRecord)
        {
            folderRecord = getParentFolder(folderPath);

            if (folderRecord != null)
            {
                return true;
            }

            log.ErrorFormat("Failed to find folder path ({0}).", folderPath);
            setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidParentFolderPath, "Invalid parent folder path. Parent folder path couldn't be found");

            return false;
        }

        /// <summary>
        /// An empty path, as judged by System.Extensions.IsNullOrEmpty, selects the root folder.
        /// Otherwise the lookup result is cast with "as", so a non-folder record yields null.
        /// </summary>
        private paFolderRecord getParentFolder(string folderPath)
        {
            paFolderRecord folderRecord;
            if (System.Extensions.IsNullOrEmpty(folderPath))
            {
                log.DebugFormat("folder name was null. Using root folder ({0}) instead", consoleEngine.FolderTree.RootFolder.sName);
                folderRecord = consoleEngine.FolderTree.RootFolder;
            }
            else
            {
                log.DebugFormat("trying to find parentFolderPath ({0})", folderPath);
                folderRecord = consoleEngine.FolderTree.FindRecordByPath(folderPath) as paFolderRecord;
            }

            return folderRecord;
        }
        #region Not Refactored this code

        /// <summary>
        /// Resolves the same way as getParentFolder but by GUID, with an empty id meaning the root
        /// folder. On failure it only logs and returns false, and it writes nothing to
        /// parentFolder.
        /// </summary>
        private bool tryFindRecordByGuid(string parentFolderId, ItemResult parentFolder, out paFolderRecord folderRecord)
        {
            folderRecord = null;

            if (System.Extensions.IsNullOrEmpty(parentFolderId))
            {
                log.DebugFormat("folder name was null. Using root folder ({0}) instead", consoleEngine.FolderTree.RootFolder.sName);
                folderRecord = consoleEngine.FolderTree.RootFolder;
            }
            else
            {
                log.DebugFormat("trying to find folder id ({0})", parentFolderId);
                folderRecord = consoleEngine.FolderTree.FindRecordByGuid(parentFolderId) as paFolderRecord;
            }
            if (folderRecord == null)
            {
                log.ErrorFormat("Failed to find folder id ({0}).", parentFolderId);

                return false;
            }

            return true;
        }

        /// <summary>
        /// permissionAddComputer is passed as the rights entry ids to evaluate, and
        /// permissionString is used only in the error text. When the check fails,
        /// MissingPermissions is recorded. The evaluation exception's message is copied into
        /// AdditionalInfo only when it is non-empty.
        /// </summary>
        private bool hasAddPermissions(paFolderRecord parentFolder, string permissionAddComputer, string permissionString, ItemResult newFolder)
        {
            Exception validationFailedException;
            var hasAddPermissions = vaildateUserPermissions(parentFolder.SecurableRecord, permissionAddComputer,
                out validationFailedException);

            if (!hasAddPermissions)
            {
                setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.MissingPermissions, $"Your Monitor's Primary AD Connection has not been granted the {permissionString} permissions by ZalriVio security policy.");

                if (!string.IsNullOrEmpty(validationFailedException?.Message))
                {
                    newFolder.AdditionalInfo = validationFailedException.Message;
                }

                return false;
            }

            return true;
        }

        private bool isFolderPathValid(paFolderRecord parentFolder, ItemResult newFolder)
        {
            // Only folders in the computers repository accept new computers. Any other repository
            // type records InvalidParentFolderId.
            if (parentFolder.RepoType == paTreeRepoType.repoTypeComputers)
            {
                return true;
            }

            setPairToBatchResult(newFolder, false, ConfigurationErrorCodes.InvalidParentFolderId, "Invalid folder path. This folder is reserved and do not open for adding computers into it");

            return false;
        }
        #endregion

        /// <summary>
        /// Per-item failures are recorded in Items and do not clear IsSuccess. IsSuccess is false
        /// only when an exception escapes a step or a submission. Folder additions and removals are
        /// submitted, and their tree refresh awaited, before any computer request is processed.
        /// </summary>
        public BatchResult ChangeConfiguration(ChangeConfigurationRequest request)
        {
            #region Not Refactored ---------

            var resultBatchReturn = new BatchResult
            {
                Items = new List<ItemResult>()
            };

            try
            {
                var folderTreeConfiguration = publicConfiguration.PublicConfig.FolderTree;

                //Folder operations
                var batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

                ProcessAddFolderRequests(request, resultBatchReturn, batchFolderUpdate);
                ProcessRemoveFolderRequests(request, resultBatchReturn, folderTreeConfiguration, batchFolderUpdate);

                // The folder batch is submitted only when it holds added, updated or removed
                // items. An empty batch skips the wait for the tree event.
                if (batchFolderUpdate.AddedOrUpdatedItems.Any() || batchFolderUpdate.RemovedItems.Any())
                {
                    log.Info("Submitting changes for folder items ...");
                    submitChanges(batchFolderUpdate);
                    log.Info("Changes for folder items were submitted successfully");
                }

                //Computer operations
                var batchComputerUpdate = treeItemUpdateDispatcher.InitializeUpdate();
                // One stopwatch times each computer step and is restarted between steps. The
                // OutboundReady and AddedViaSyncByExtensionId durations are measured from the same
                // restart, so they include the time of the earlier steps after it.
                var addComputersWatcher = Stopwatch.StartNew();
                ProcessAddComputerRequests(request, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=AddComputer duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.AddComputers?.Count}");
                addComputersWatcher.Restart();
                ProcessRemoveRequests(request, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=RemoveComputers duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.Remove?.Count(co=>co.Type == ObjectType.Computer)}");
                addComputersWatcher.Restart();
                ProcessMoveRequests(request, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=MoveComputers duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.Move?.Count}");
                addComputersWatcher.Restart();
                ProcessUpdateDescription(request.ComputerDescription, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=UpdateComputers duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.ComputerDescription?.Count}");
                ProcessUpdateOutboundReady(request.ComputerOutboundReady, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=UpdateComputersOutboundReady duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.ComputerOutboundReady?.Count}");
                ProcessUpdateAddedViaSyncByExtensionId(request.ComputerAddedViaSyncByExtensionId, resultBatchReturn, batchComputerUpdate);
                log.Debug($"event_name=UpdateComputersAddedViaSyncByExtensionId duration={addComputersWatcher.ElapsedMilliseconds} total_number={request.ComputerAddedViaSyncByExtensionId?.Count}");
                // This is set before the computer batch is submitted. A failure during submission
                // reaches the catch block, which sets it back to false.
                resultBatchReturn.IsSuccess = true;

                // The wait for the computers event happens only when the batch holds changes and
                // the caller asked to wait. Every other case, including an empty batch, still
                // submits with syncMode false and blocks only until that call returns.
                if ((batchComputerUpdate.ComputersUpdate.AddedOrUpdatedItems.Any() ||
                     batchComputerUpdate.ComputersUpdate.RemovedItems.Any()) && request.WaitForComputerUpdate)
                {
                    log.Info("Submitting changes for computer items ...");
                    addComputersWatcher.Restart();
                    submitChangesSyncWithEventPropagation(batchComputerUpdate, request);
                    log.Debug($"Changes for computer items were submitted successfully: {addComputersWatcher.ElapsedMilliseconds}");
                }
                else
                {
                    treeItemUpdateDispatcher.SubmitChanges(batchComputerUpdate, syncMode: false).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {

                log.Error("Failed to commit batch", ex);
                resultBatchReturn.IsSuccess = false;
                // The exception message is appended to a fixed prefix, for example "Failed to
                // update configuration. Internal error. timeout".
                resultBatchReturn.ErrorDescription = "Failed to update configuration. Internal error. " + ex.Message;
                resultBatchReturn.ErrorCode = (int)ConfigurationErrorCodes.BatchChangeConfigurationError;

            }

            return resultBatchReturn;

            #endregion Not Refactored ---------

        }


        /// <summary>
        /// The handler is attached before submitting, so a TreeUpdated event raised during
        /// submission still sets the event. The method blocks for up to 60 seconds. A timeout is
        /// only logged with wait_result=False, and the handler is always detached in finally.
        /// </summary>
        private void submitChanges(BatchFolderUpdate batchFolderUpdate)
        {
            var waitForFolderTreeEvent = new ManualResetEvent(false);
            EventHandler handler = (sender, e) =>
            {
                waitForFolderTreeEvent.Set();
            };
            consoleEngine.FolderTree.TreeUpdated += handler;

            try
            {
                treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, isSyncCall: false, waitForRefreshFolderTree: true).GetAwaiter().GetResult();

                log.Info("event_name=WaitingForFolderTreeUpdated");
                var waitResult = waitForFolderTreeEvent.WaitOne(TimeSpan.FromSeconds(60));
                log.Info($"event_name=WaitedForFolderTreeUpdated wait_result={waitResult}");
            }
            finally
            {
                consoleEngine.FolderTree.TreeUpdated -= handler;
            }
        }

        private void submitChangesSyncWithEventPropagation(BatchFolderUpdate batchComputerUpdate, ChangeConfigurationRequest request)
        {
            // Same pattern as submitChanges, but waits on computersComponent.ComputersUpdated;
            // a timeout after 60 seconds is logged and not treated as failure.
            var waitForEvent = new ManualResetEvent(false);
            EventHandler<FolderTreeUpdatedEventArgs> handler = (sender, e) =>
            {
                waitForEvent.Set();
            };
            // The subscription comes before the submit for the same reason as in submitChanges.
            // waitForRefreshFolderTree takes request.WaitForComputerUpdate, which is true on the
            // path in ChangeConfiguration that calls this method.
            computersComponent.ComputersUpdated += handler;

            try
            {
                treeItemUpdateDispatcher
                    .SubmitChanges(batchComputerUpdate, isSyncCall: false, waitForRefreshFolderTree: request.WaitForComputerUpdate).GetAwaiter().GetResult();

                log.Info("event_name=WaitingForComputersUpdated");
                var waitResult = waitForEvent.WaitOne(TimeSpan.FromSeconds(60));
                log.Info($"event_name=WaitedForComputersUpdated wait_result={waitResult}");
            }
            finally
            {
                computersComponent.ComputersUpdated -= handler;
            }
        }
        
        /// <summary>
        /// Builds a new settings object from the current one with only ExtractLocal changed. Wait
        /// blocks until the submission completes, and a failed submission surfaces as an
        /// AggregateException.
        /// </summary>
        public void ChangeAgentDeploymentSettings(ChangeAgentDeploymentExtractSettingsRequest request)
        {
            log.Info($"ChangeAgentDeploymentSettings: change extractLocal value to: {request.ExtractLocal}");
            var changedAgentSettings = consoleEngine.AgentSettingsComponent.AgentSettings.WithExtractLocal(request.ExtractLocal);
            consoleEngine.AgentSettingsComponent.SubmitChanges(changedAgentSettings, null).Wait();
        }

        /// <summary>
        /// Reads the current ExtractLocal value at call time. Nothing is cached.
        /// </summary>
        public ChangeAgentDeploymentExtractSettingsResponse GetAgentDeploymentSettings()
        {
            var result = new ChangeAgentDeploymentExtractSettingsResponse
            {
                ExtractLocal = consoleEngine.AgentSettingsComponent.AgentSettings.ExtractLocal
            };
            return result;
        }
        /// <summary>
        /// Does nothing, and reports no event, when consoleEngine is null or the advanced settings
        /// component has no object. Exceptions are not rethrown, and a failure is reported as a
        /// Failure event instead.
        /// </summary>
        public void SetMonitorMgmtConfiguration(ChangeMonitorMgmtConfigurationRequest request)
        {
            try
            {
                log.Info($"IsMonitorMgmtAllowed changed to: {request.IsMonitorMgmtAllowed}");
                var advancedSettings = consoleEngine?.GetProvider<IAdvancedSettingsComponent>().Object;
                if (advancedSettings != null)
                {
                    // The success event is reported before the change is submitted and carries
                    // both the old and the new flag values. A failure after this point also
                    // produces the Failure event in the catch block.
                    EventReportHelper.ReportEvent(new ReportEventParameters
                    {
                        EventName = "MonitorManagerRequestReceived",
                        Message =
                            $"IsMonitorMgmtAllowed flag changed from {advancedSettings.IsMonitorMgmtAllowed} to: {request.IsMonitorMgmtAllowed}",
                        State = ExecuteActionStatusCodes.Success
                    });
                    // Copies every current value except IsMonitorMgmtAllowed, which comes from the
                    // request. The constructor is positional, so each argument's place must match
                    // its parameter.
                    var advancedSettingsModel = new AdvancedSettingsModel(
                        advancedSettings.Key,
                        advancedSettings.ResourceId,
                        advancedSettings.IsActiveMode,
                        advancedSettings.IsMspMode,
                        advancedSettings.IsMsaMode,
                        request.IsMonitorMgmtAllowed,
                        advancedSettings.UpdatesIntervalInSec,
                        advancedSettings.UpdatesConcurrency,
                        advancedSettings.ProcessDisabled,
                        advancedSettings.SuggestPOD,
                        advancedSettings.SuggestPODLimit,
                        advancedSettings.UpdatesLinuxIntervalInSec,
                        advancedSettings.ConnectionsWarning,
                        advancedSettings.ConnectionsLimit,
                        advancedSettings.IsAllowedToChangeMspMode,
                        advancedSettings.IsPrivateCloud,
                        advancedSettings.BrokerRatio,
                        advancedSettings.IsIndependentSiteMode,
                        advancedSettings.IsIndependentSiteModeSqn,
                        advancedSettings.HeartbeatOperationTimeoutSec,
                        advancedSettings.InboundRebalance
                    );
                    // The provider is fetched again rather than reused. The result of
                    // SubmitChanges is not waited on, so only exceptions thrown during the call
                    // itself reach the catch block.
                    consoleEngine?.GetProvider<IAdvancedSettingsComponent>()
                        .SubmitChanges(advancedSettingsModel, null, false);
                }
            }
            catch (Exception e)
            {
                // The caller gets no exception. The failure is visible only through this event,
                // whose Error holds the exception message.
                EventReportHelper.ReportEvent(new ReportEventParameters
                {
                    EventName = "MonitorManagerRequestReceived",
                    Message =
                        $"SetMonitorMgmtConfiguration: change IsMonitor Management Allowed to: {request.IsMonitorMgmtAllowed} failed",
                    Error = e.Message,
                    State = ExecuteActionStatusCodes.Failure
                });
            }
        }

        #endregion Change configuration and folder tree
    }
}
