/*
 * Applies batched configuration changes to an organization's tree of computers and folders, one
 * operation group per method: description, outbound-ready and sync-extension updates, computer
 * removal, and computer and folder creation. Each method is a no-op on a null or empty request;
 * otherwise it creates one ItemResult per requested item in the shared BatchResult and marks it
 * successful or records an error code and message through setPairToBatchResult. Every change is
 * staged on the same BatchFolderUpdate passed in, whose Computers collection also drives the
 * lookups. Where permissions matter, a parent folder record is found first and hasAddPermissions
 * is called with a fixed GUID string and the operation name.
 */
using ZalriVio.PowerShell.Common.Configuration;
using System;
using System.Diagnostics;
using System.ServiceModel;
using Castle.Core;
using Common.Logging;
using ZalriVio.ConfigurationModels.Models.AccountModels;
using ZalriVio.ConfigurationModels.Models.SiteModels;
using ZalriVio.FilesHistory;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;
using System.Linq;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels.ZalriVio.DefaultContent.DefaultHolder;
using ZalriVio.PowerShell.Server.Utils;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.ExportRuleModels;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using ZalriVio.HealthCenter.Manager;
using ZalriVio.ConfigurationModels.Models.HealthcenterModels;
using ZalriVio.PowerShell.Core.ScriptRuns;
using Loader.Core.Implementation.Remote;
using System.Windows.Forms;
using CalnoRix.ZalriVio.UI.Utils;
using Loader.Core.GarmeRo.ScriptsEnvironment;
using ZalriVio.ConfigurationModels.SyncScriptConfiguration;
using paCommon.Core.Logging.Unity;
using ZalriVio.ConfigurationModels.Models.InstructionModels;
using ZalriVio.PowerShell.Server.Services;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.UMCScheduleModels;
using SplunkReporter;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using System.ComponentModel;
using ZalriVio.ConfigurationModels.Models.HorizonModels;
using Newtonsoft.Json.Linq;
using ZalriVio.HealthCenter;
using ZalriVio.HealthCenter.HealthStatus;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.PowerShell.Common.Utils;
using CalnoRix.Sql.Constnts;
using ZalriVio.Common.EmbeddedResources;
using CalnoRix.UMPrivateCloud.Common;
using ZalriVio.BlueTeam.Logic.Live;
using ZalriVio.BlueTeam.Logic.ProcessOperations;
using ZalriVio.BlueTeam.Logic;
using ZalriVio.BlueTeam.Logic.BlockingRules;
using ZalriVio.BlueTeam.Logic.NonPersistentProcess;
using ZalriVio.BlueTeam.Logic.Virustotal;
using ZalriVio.BlueTeam.Logic.ProcessTermination;
using ZalriVio.BlueTeam.Logic.Incident;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Sets machine descriptions. Each request is truncated, looked up through
        /// FoldersLookupContext, compared with the current value, permission-checked against its
        /// parent folder and then staged with UpdateItem.
        /// </summary>
        private void UpdateDescriptions(IReadOnlyCollection<UpdateDescriptionRequest> updateDescription, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            // A null or empty collection returns before any result entry is created, so the batch
            // shows nothing for this operation.
            if (!(updateDescription?.Any() ?? false))
            {
                return;
            }

            // The lookup context is built once from the batch and reused for every request in the
            // loop.
            var heapler = new FoldersLookupContext(folderUpdate);
            foreach (var updateDescriptionRequest in updateDescription)
            {
                var objectDescriptor = updateDescriptionRequest.Object;
                // The request's Description is truncated in place before it is compared, so a
                // value over 255 characters is compared and stored in its shortened form.
                updateDescriptionRequest.Description = TruncateDescription(updateDescriptionRequest.Description);
                // The result entry is labelled by Id when present, otherwise by NameOrPath.
                var operationResult = result.CreateNew("Update Description", objectDescriptor.Id ?? objectDescriptor.NameOrPath);

                var node = heapler.GetComputer(objectDescriptor);
                // A null here covers both an unknown machine and a name that matches more than one
                // machine, as the error text says.
                if (node == null)
                {
                    setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectNotFound, //assumption - the most common reason for null machine object is NOT finding it in our list of registered machines
                        "Invalid machine name. Machine name can not be found or not unique");

                    continue;
                }

                // Null and empty descriptions are treated as equal, and the comparison is
                // case-sensitive. A request that would not change the value succeeds without a
                // permission check or a staged update.
                if (String.Equals(node.Description ?? String.Empty, updateDescriptionRequest.Description ?? String.Empty, StringComparison.Ordinal))
                {
                    operationResult.IsSuccess = true;
                    continue;
                }

                // When hasAddPermissions fails, it is expected to fill operationResult itself,
                // since this loop only skips the item.
                if (tryFindRecordByGuid(node.ParentGuid, operationResult, out var parentFolder) &&
                    !hasAddPermissions(parentFolder, "017911AC-BA80-410F-B9AE-1ED372218870", "Update Description", operationResult))
                {
                    continue;
                }

                // The new value is applied through UpdateItem rather than on node directly, so the
                // change is recorded as part of the batch.
                folderUpdate.UpdateItem(node, i => i.Description = updateDescriptionRequest.Description);
                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Cuts descriptions to at most 255 characters. A 300-character string returns its first
        /// 255 characters, a 255-character string is returned unchanged, and null or empty is
        /// returned as given.
        /// </summary>
        private static string TruncateDescription(string description)
        {
            if (!String.IsNullOrEmpty(description) && description.Length > 255)
            {
                return description.Substring(0, 255);
            }
            return description;
        }

        /// <summary>
        /// Sets each machine's OutboundReady flag. It uses the same lookup and skip-if-unchanged
        /// pattern as UpdateDescriptions but has no permission check.
        /// </summary>
        private static void UpdateOutboundReady(IReadOnlyCollection<UpdateOutboundReadyRequest> updateOutboundReady, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            if (!(updateOutboundReady?.Any() ?? false))
            {
                return;
            }

            var helper = new FoldersLookupContext(folderUpdate);
            foreach (var updatOutboundReadyRequest in updateOutboundReady)
            {
                var objectDescriptor = updatOutboundReadyRequest.Object;
                ItemResult operationResult = result.CreateNew("Update OutboundReady", objectDescriptor.Id ?? objectDescriptor.NameOrPath);
                var machine = helper.GetComputer(objectDescriptor);
                if (machine == null)
                {
                    setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectNotFound,
                        "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }

                // An unchanged flag still counts as success, so repeating the same request is
                // harmless.
                if (machine.OutboundReady == updatOutboundReadyRequest.OutboundReady)
                {
                    operationResult.IsSuccess = true;
                    continue;
                }

                // The change goes through SetOutboundReady inside UpdateItem, not a plain property
                // assignment.
                folderUpdate.UpdateItem(machine, i => i.SetOutboundReady(updatOutboundReadyRequest.OutboundReady));
                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Sets the sync extension id that a machine was added through. It uses its own
        /// dictionaries instead of FoldersLookupContext and has no permission check.
        /// </summary>
        private static void UpdateAddedViaSyncByExtensionId(IReadOnlyCollection<UpdateAddedViaSyncByExtensionIdRequest> updateAddedViaSyncByExtensionId, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            if (!(updateAddedViaSyncByExtensionId?.Any() ?? false))
            {
                return;
            }

            // ToDictionary throws if two computers share a NetBios name (ignoring case) or a key
            // is null, so names in the batch must be unique and non-null. The same applies to
            // ObjectGuid on the next line.
            var machinesByName = folderUpdate.Computers.ToDictionary(p => p.NetBios, StringComparer.OrdinalIgnoreCase);
            var machinesById = folderUpdate.Computers.ToDictionary(p => p.ObjectGuid, StringComparer.OrdinalIgnoreCase);
            foreach (var updateOutboundExtensionRequest in updateAddedViaSyncByExtensionId)
            {
                var objectDescriptor = updateOutboundExtensionRequest.Object;
                ItemResult operationResult = result.CreateNew("Update AddedViaSyncByExtensionId", objectDescriptor.Id ?? objectDescriptor.NameOrPath);
                // A non-empty Id takes priority and is looked up by ObjectGuid. Otherwise
                // NameOrPath is matched against NetBios names, and a null name becomes an
                // empty-string key so the lookup does not throw.
                var folderItem = !String.IsNullOrEmpty(objectDescriptor.Id) ? machinesById.GetValueOrDefault(objectDescriptor.Id) : machinesByName.GetValueOrDefault(objectDescriptor.NameOrPath ?? String.Empty);
                if (folderItem == null)
                {
                    setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectNotFound, //assumption - the most common reason for null machine object is NOT finding it in our list of registered machines
                        "Invalid machine name. Machine name can not be found");

                    continue;
                }

                // Extension ids are compared ignoring case, so changing only the letter case of an
                // id counts as no change.
                if (string.Equals(folderItem.AddedViaSyncByExtensionId, updateOutboundExtensionRequest.AddedViaSyncByExtensionId, StringComparison.OrdinalIgnoreCase))
                {
                    operationResult.IsSuccess = true;
                    continue;
                }

                folderUpdate.UpdateItem<cuComputerTreeItem>(folderItem, i => i.AddedViaSyncByExtensionId = updateOutboundExtensionRequest.AddedViaSyncByExtensionId);
                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Removes machines listed in request.Remove after looking them up and checking permission
        /// on each parent folder.
        /// </summary>
        private void RemoveComputers(ChangeConfigurationRequest request, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            // Null descriptors are dropped before the emptiness check, so a list of only nulls
            // returns without result entries.
            var removeRequest = request.Remove?.Where(r => r != null).ToList();
            if (!(removeRequest?.Any() ?? false))
            {
                return;
            }

            var heapler = new FoldersLookupContext(folderUpdate);
            foreach (var objectDescriptor in removeRequest)
            {
                // The operation label includes the descriptor's Table value; for example, a Table
                // of "X" gives "Remove X".
                var operationResult = result.CreateNew("Remove " + objectDescriptor.Table, objectDescriptor.Id ?? objectDescriptor.NameOrPath);
                var node = heapler.GetComputer(objectDescriptor);
                if (node == null)
                {
                    setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectNotFound, //assumption - the most common reason for null machine object is NOT finding it in our list of registered machines
                        "Invalid machine name. Machine name can not be found or not unique");

                    continue;
                }

                if (tryFindRecordByGuid(node.ParentGuid, operationResult, out var parentFolder) &&
                    !hasAddPermissions(parentFolder, "721F981F-115D-400F-A821-5C8C9A2CA3FA", "Remove Computer", operationResult))
                {
                    continue;
                }

                // The node is removed from the batch only after the lookup and permission steps
                // have passed.
                folderUpdate.RemoveFolderItem(node);

                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Creates new computer items under existing folders. Each entry passes, in order, the
        /// parent lookup by path, the path validation, the permission check, request preparation
        /// and a duplicate-FQDN check, then is staged with AddFolderItem.
        /// </summary>
        private void AddComputers(ChangeConfigurationRequest request, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            if (request.AddComputers == null)
            {
                return;
            }
            // The stopwatch is restarted before each step, so each verbose log line reports only
            // the milliseconds of the step just finished.
            var sw = Stopwatch.StartNew();
            // This set of existing FQDNs (ignoring case) is a fast filter: the linear scan over
            // Computers only runs when the set already contains the FQDN.
            var hashSet = folderUpdate.Computers.Select(c => c.sFQDN).ToHashSet(StringComparer.OrdinalIgnoreCase);
            // This dictionary is shared by PrepareAddComputerRequest across all entries of this
            // request.
            var addedMachines = new Dictionary<string, string>();
            foreach (var computer in request.AddComputers)
            {
                sw.Restart();
                // Each entry is labelled by its FQDN, or by its Name when FQDN is null.
                var operationResult = result.CreateNew("Add Computer", computer.FQDN ?? computer.Name);
                if (!tryFindRecordByPath(computer.ParentPath, operationResult, out var parentFolder))
                    continue;

                if (!isFolderPathValid(parentFolder, operationResult))
                    continue;

                LogVerbose($"Check Parent Folder: {sw.ElapsedMilliseconds}");
                sw.Restart();
                if (!hasAddPermissions(parentFolder, "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D", "Add Computer", operationResult))
                    continue;

                LogVerbose($"EvaluatePermission: {sw.ElapsedMilliseconds}");
                sw.Restart();
                // The request's ValidateDomain flag is passed through, and an entry that fails
                // preparation is skipped.
                if (!PrepareAddComputerRequest(computer, operationResult, addedMachines, request.ValidateDomain))
                {
                    continue;
                }

                LogVerbose($"ValidateAddComputerParameters: {sw.ElapsedMilliseconds}");
                sw.Restart();
                // The FQDN is used as read after PrepareAddComputerRequest has run on the entry.
                var computerExist = hashSet.Contains(computer.FQDN) && folderUpdate.Computers.Any(m => m.sFQDN.Equals(computer.FQDN, StringComparison.OrdinalIgnoreCase));
                LogVerbose($"computerExist: {sw.ElapsedMilliseconds}");
                sw.Restart();
                if (computerExist)
                {
                    setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectAlreadyExists,
                        $"Invalid computer name. This computer already exists in this organization");
                    continue;
                }

                // The FQDN is used for both the display name and the FQDN, and Name becomes the
                // NetBios name. Install mode is the inverse of the temporary-mode setting, the
                // port and deployment status start at their defaults, and a fresh GUID identifies
                // the item.
                var machine = new cuComputerTreeItem
                {
                    sName = computer.FQDN,
                    sFQDN = computer.FQDN,
                    NetBios = computer.Name,
                    DomainDnsName = computer.Domain,
                    SiteId = computer.SiteId,
                    Description = TruncateDescription(computer.Description),
                    bInstallMode = !ExistingAgentSettingsModel.IsTemporaryMode,
                    iPort = ExistingAgentSettingsModel.DefaultPort,
                    ObjectGuid = Guid.NewGuid().ToString(),
                    eDeploymentStatus = MachineDeploymentStatus.None,
                    FrameworkTypeCode = 3,
                    ComputerType = ComputerType.Computer,
                    LastOutboundConnectionDate = null,
                    AddedViaSyncByExtensionId = computer.AddedViaSyncByExtensionId
                };

                // The FQDN is added to the set so later entries in this request see it during the
                // duplicate pre-check.
                hashSet.Add(computer.FQDN);
                folderUpdate.AddFolderItem(parentFolder.TreeItemConfiguration, machine);

                LogVerbose($"batchFolderUpdate: {sw.ElapsedMilliseconds}");

                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Creates folders, and allows a request to create a folder inside another folder added
        /// earlier in the same request.
        /// </summary>
        private void AddFolders(ChangeConfigurationRequest request, BatchResult result, BatchFolderUpdate folderUpdate)
        {
            if (request.AddFolders == null)
            {
                return;
            }

            // Each folder created in this request is recorded here by its resolved Path, together
            // with the parent record used for it, so later entries can be placed under it.
            var createdFoldersPaths = new Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>>(); //to allow nesting more than one level deeper in this request
            // Sorting by ParentPath puts a parent path before its longer child paths. For example,
            // a folder with ParentPath "A" is handled before one with ParentPath "A\B", so the
            // first is already recorded when the second looks for its parent.
            foreach (var folderToAdd in request.AddFolders.OrderBy(f => f.ParentPath))
            {
                var operationResult = result.CreateNew("Add Folder", folderToAdd.Name);
                if (!isFolderNameValid(folderToAdd.Name, operationResult))
                    continue;

                // TryGetFolderParent receives the folders created so far, so it can resolve a
                // parent made earlier in this loop.
                if (!TryGetFolderParent(folderToAdd, operationResult, createdFoldersPaths, out var folderRecord, out var parentItem))
                    continue;

                var parentFolder = FindParentFolderActualParent(folderRecord, parentItem, out var actualParentItem);
                if (!ValidateAddFolder(folderToAdd, operationResult, parentFolder, createdFoldersPaths))
                    continue;

                // A supplied ObjectGuid is kept (ValidateAddFolder has already checked its
                // format), and an empty one is replaced by a new GUID.
                var id = String.IsNullOrEmpty(folderToAdd.ObjectGuid) ? Guid.NewGuid().ToString() : folderToAdd.ObjectGuid;
                var folder = new cuFolderTreeItem
                {
                    ObjectGuid = id,
                    sName = folderToAdd.Name,
                    Description = folderToAdd.Description,
                    ExcludeFromMonitor = folderToAdd.ExcludeOptions
                };

                // The path is resolved against the actual parent item before Path is used as the
                // dictionary key below.
                folder.ResolvePath(actualParentItem);

                folderUpdate.AddFolderItem(folder);
                var item = Tuple.Create(folder, parentFolder);
                createdFoldersPaths[folder.Path] = item;

                operationResult.IsSuccess = true;
            }
        }

        /// <summary>
        /// Checks, in order, that a parent record exists, that the name is free, that the caller
        /// has permission and that any supplied GUID parses, returning false at the first failure.
        /// </summary>
        private bool ValidateAddFolder(AddFolderRequest addFolderRequest,
           ItemResult operationResult,
           paFolderRecord parentFolder,
           IReadOnlyDictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> createdFoldersPaths)
        {
            // A null parent is logged and rejected before any other check runs.
            if (parentFolder == null)//assumption - this is the most common reason folder is null
            {
                log.ErrorFormat("Parent is null, folder for path {0} couldn't be found", addFolderRequest.ParentPath);
                return false;
            }

            // The new folder's full path is built as ParentPath, a backslash and Name, then
            // lower-cased; for example, "Root\Sub" and "New" give "root\sub\new".
            var pathFolder = (addFolderRequest.ParentPath + '\\' + addFolderRequest.Name).ToLowerInvariant();
            // The parent record's names are checked only when its Path equals the requested
            // ParentPath (ignoring case). The lower-cased full path is also compared against
            // folders already created in this batch.
            var isFolderExist = (String.Equals(parentFolder.Path, addFolderRequest.ParentPath, StringComparison.InvariantCultureIgnoreCase)
            && !parentFolder.IsNameAvailable(addFolderRequest.Name)) || createdFoldersPaths.ContainsKey(pathFolder);
            if (isFolderExist)
            {
                log.ErrorFormat("Invalid folder name. Folder ({0}) with the same name already exists", addFolderRequest.Name);
                setPairToBatchResult(operationResult, false, ConfigurationErrorCodes.ObjectAlreadyExists,
                    "Invalid folder name. Folder with the same name already exists.");

                return false;
            }

            if (!hasAddPermissions(parentFolder, "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49", "Add Folder", operationResult))
            {
                return false;
            }

            // The GUID format is checked last, after the name and permission checks have passed.
            if (!IsValidGuid(addFolderRequest.ObjectGuid))
            {
                log.ErrorFormat("Invalid folder GUID format (Folder '{0}').", addFolderRequest.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts a null or empty string, because AddFolders then generates a new GUID. Otherwise
        /// it returns whatever Guid.TryParse reports, so "not-a-guid" returns false.
        /// </summary>
        private bool IsValidGuid(string sUnknownGuid)
        {
            if (String.IsNullOrEmpty(sUnknownGuid))
            {
                //if no id provided - let our code create new guid - therefore no validation required
                return true;
            }
            return Guid.TryParse(sUnknownGuid, out Guid newGuid);
        }
    }
}
