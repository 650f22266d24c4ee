/*
 * Applies the item-level parts of a batch configuration change request to a staged
 * BatchFolderUpdate: adding and removing folders, adding, moving and removing computers, and
 * setting a computer's description, OutboundReady flag and AddedViaSyncByExtensionId. Each Process
 * method walks its slice of the request, opens one ItemResult per entry with result.CreateNew, and
 * then either marks it successful or records an error code and message through
 * setPairToBatchResult. A failed entry is skipped with continue rather than ending the loop. Most
 * steps only stage edits on the shared batchFolderUpdate, except computers found under removed
 * folders, which are submitted at once in a separate update.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using ZalriVio.AdvancedAudit;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Service;
using ZalriVio.PowerShell.Common.Utils;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Configuration.AuditActivities;
using ZalriVio.PowerShell.Configuration.ConfigrationService.RequestHandlers;
using ZalriVio.PowerShell.Server.Utils;
using CalnoRix.AdvancedAudit.Client;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Database.SQL.StoredProcedures;
using IConfigurationService = ZalriVio.PowerShell.Configuration.IConfigurationService;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Permission identifiers passed to hasAddPermissions together with a readable action
        /// label; each one guards a single kind of change against the folder record that the change
        /// affects.
        /// </summary>
        private const string AddFolderPermission = "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49";
        private const string AddComputerPermission = "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D";
        private const string RemoveComputerPermission = "721F981F-115D-400F-A821-5C8C9A2CA3FA";
        private const string UpdateDescriptionPermission = "017911AC-BA80-410F-B9AE-1ED372218870";

        /// <summary>
        /// Stages each requested new folder under its parent, which may be an existing folder or a
        /// folder created earlier in this same loop. The lookup filled here is what
        /// TryGetFolderParent and CheckParentFolderValidity consult for parents and duplicates that
        /// exist only within the request.
        /// </summary>
        private void ProcessAddFolderRequests(ChangeConfigurationRequest request, BatchResult result, BatchFolderUpdate batchFolderUpdate)
        {
            if ((request.AddFolders == null))
            {
                return;
            }
            
            // Maps a new folder's path to its tree item and to the record of the nearest existing
            // ancestor folder; it lives only for this call.
            Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> folderTreeItemPathLookup = 
                new Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>>();
            // Entries are handled in Name order, and a folder whose parent is another new folder
            // resolves only if that parent was handled earlier in this order.
            foreach (AddFolderRequest addFolderRequest in request.AddFolders.OrderBy(f => f.Name))
            {
                ItemResult resultItem = result.CreateNew("Add Folder", addFolderRequest.Name);
                if (!isFolderNameValid(addFolderRequest.Name, resultItem))
                    continue;
                
                // Fails the entry when the parent path is neither an existing folder nor a folder
                // already added by this loop.
                if (!TryGetFolderParent(addFolderRequest, resultItem, folderTreeItemPathLookup, out var parent, out var pending))
                    continue;

                cuTreeItem parentItem;
                // For a parent that exists only in the request, the record is that pending
                // folder's nearest existing ancestor and the item is the pending folder itself.
                paFolderRecord parentRecord = FindParentFolderActualParent(parent, pending, out parentItem);
                if (!CheckParentFolderValidity(addFolderRequest, resultItem, parentRecord, folderTreeItemPathLookup))
                    continue;

                // Create the folder and add it to the lookup before committing so that sub folders can find their parent.
                string newFolderObjectGuid = addFolderRequest.ObjectGuid.IsNullOrEmpty() ? Guid.NewGuid().ToString() : addFolderRequest.ObjectGuid;
                // A requested ObjectGuid is used when present, otherwise a fresh one is generated;
                // its format was already checked by CheckParentFolderValidity.
                cuFolderTreeItem newFolder = new cuFolderTreeItem
                {
                    ObjectGuid = newFolderObjectGuid,
                    sName = addFolderRequest.Name,
                    Description = addFolderRequest.Description,
                    ExcludeFromMonitor = addFolderRequest.ExcludeOptions
                };
                // Resolving against parentItem lets a folder nested under another new folder get
                // its full path before either exists in storage.
                newFolder.ResolvePath(parentItem);
                batchFolderUpdate.AddFolderItem(newFolder);

                Tuple<cuFolderTreeItem, paFolderRecord> newFolderRecord = Tuple.Create(newFolder, parentRecord);
                // Keyed by the resolved Path; a later entry with the same key overwrites this one,
                // but CheckParentFolderValidity rejects such duplicates first.
                folderTreeItemPathLookup[newFolder.Path] = newFolderRecord;

                resultItem.IsSuccess = true;
            }
        }
        
        /// <summary>
        /// Runs the checks that come after a parent is found, in order: parent present, name not
        /// already taken, add permission, GUID format. The first failure returns false, and the
        /// later checks are not run.
        /// </summary>
        private bool CheckParentFolderValidity(AddFolderRequest addFolderRequest, 
            ItemResult resultItem, 
            paFolderRecord parentRecord,
            IReadOnlyDictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> folderTreeItemPathLookup)
        {
            if (parentRecord == null)
            {
                log.ErrorFormat("Parent is null, folder for path {0} couldn't be found", addFolderRequest.ParentPath);
                return false;
            }

            // Lowercased so it compares with the lookup keys the same way
            // TryGetPendingFolderParent does; for ParentPath "\Root" and Name "Sales" this yields
            // "\root\sales".
            string newFolderTreeItemPath = $"{addFolderRequest.ParentPath}\\{addFolderRequest.Name}".ToLowerInvariant();

            // The storage check applies only when the record is the requested parent itself; when
            // the parent is a pending folder, the record is an ancestor, and only the in-request
            // check below can catch the clash.
            bool folderDuplicatedInDb =
                (parentRecord.Path.Equals(addFolderRequest.ParentPath, StringComparison.InvariantCultureIgnoreCase) &&
                 !parentRecord.IsNameAvailable(addFolderRequest.Name));
            bool folderDuplicatedInModule = folderTreeItemPathLookup.ContainsKey(newFolderTreeItemPath);
            
            // restricting folders name duplication inside the db and inside the request
            if (folderDuplicatedInDb || folderDuplicatedInModule)
            {
                log.ErrorFormat("Invalid folder name. Folder ({0}) with the same name already exists", addFolderRequest.Name);
                setPairToBatchResult(resultItem,
                    false,
                    ConfigurationErrorCodes.PathAlreadyInUse,
                    "Invalid folder name. Folder with the same name already exists.");
                return false;
            }

            // The permission is checked on parentRecord, which for a folder nested under new
            // folders is the nearest existing ancestor.
            if (!hasAddPermissions(parentRecord, AddFolderPermission, "Add Folder", resultItem)) return false;

            // An invalid GUID is logged here, and this method writes nothing to resultItem for
            // this case.
            if (!ValidateObjectGuidFormat(addFolderRequest.ObjectGuid))
            {
                log.ErrorFormat("Invalid folder GUID format (Folder '{0}').", addFolderRequest.Name);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Null or empty counts as valid because ProcessAddFolderRequests then generates a new
        /// GUID; otherwise the string must parse as a Guid.
        /// </summary>
        private bool ValidateObjectGuidFormat(string objectGuid)
        {
            if(objectGuid.IsNullOrEmpty())
            {
                return true;
            }
             return Guid.TryParse(objectGuid, out Guid _);
        }
        
        /// <summary>
        /// Merges the two lookup outcomes into one record and item pair. Example: if the request
        /// adds A under existing folder R and then B under A, B gets R as its record and A's new
        /// tree item as its parent item.
        /// </summary>
        private paFolderRecord FindParentFolderActualParent(paFolderRecord parent, Tuple<cuFolderTreeItem, paFolderRecord> pending, out cuTreeItem parentItem)
        {
            parentItem = null;
            paFolderRecord parentRecord = null;
            
            if (parent != null)
            {
                // The parent was found in DB.
                parentRecord = parent;
                parentItem = parentRecord.TreeItemConfiguration;
            }
            else
            {
                // The parent was NOT found in DB, but found within our request.
                parentRecord = pending?.Item2;
                parentItem = pending?.Item1;
            }

            return parentRecord;
        }
        
        /// <summary>
        /// Storage is searched first, and the in-request lookup is used only when that search
        /// returns null, so an existing folder wins over a pending one with the same path.
        /// </summary>
        private bool TryGetFolderParent(AddFolderRequest addFolderRequest, 
            ItemResult resultItem,
            Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> folderTreeItemPathLookup, 
            out paFolderRecord parent, 
            out Tuple<cuFolderTreeItem, paFolderRecord> pending)
        {
            pending = null;
            parent = getParentFolder(addFolderRequest.ParentPath);
            
            // When neither lookup finds the parent, both this method and TryGetPendingFolderParent
            // write the same error code and message to resultItem.
            bool parentFound = (parent != null) || TryGetPendingFolderParent(addFolderRequest.ParentPath, resultItem, folderTreeItemPathLookup, out pending);
            if (!parentFound)
            {
                log.ErrorFormat("Failed to find folder path ({0}).", addFolderRequest.ParentPath);
                setPairToBatchResult(resultItem, false, ConfigurationErrorCodes.InvalidFormat, "Invalid parent folder path. Parent folder path couldn't be found");
            }

            return parentFound;
        }

        /// <summary>
        /// Finds a parent created earlier in this batch. The path is lowercased before the lookup,
        /// so the match depends on the case of the keys stored in ProcessAddFolderRequests.
        /// </summary>
        private bool TryGetPendingFolderParent(string path, ItemResult resultItem, Dictionary<string, Tuple<cuFolderTreeItem, paFolderRecord>> lookup, out Tuple<cuFolderTreeItem, paFolderRecord> pending)
        {
            pending = null;
            var path_ = path.ToLower();
            if (lookup.ContainsKey(path_))
            {
                pending = lookup[path_];
                return true;
            }

            setPairToBatchResult(resultItem, false, ConfigurationErrorCodes.InvalidFormat, "Invalid parent folder path. Parent folder path couldn't be found");
            return false;
        }
        
        /// <summary>
        /// Moves each described computer to the folder at ParentPath. The caller needs the remove
        /// permission on the current parent and the add permission on the new one before the move
        /// is staged.
        /// </summary>
        private void ProcessMoveRequests(ChangeConfigurationRequest request, 
            BatchResult result, 
            BatchFolderUpdate batchFolderUpdate)
        {
            List<MoveRequest> moveRequests = request.Move;
            if ((moveRequests == null) || (!moveRequests.Any()))
            {
                return;
            }
            
            // Resolves computers against the staged batch, so earlier edits in this batch are
            // visible.
            FoldersLookupContext itemFinder = new FoldersLookupContext(batchFolderUpdate);
            foreach (MoveRequest moveRequest in moveRequests)
            {
                ObjectDescriptor moveItem = moveRequest.Object;
                ItemResult resultItem =
                    result.CreateNew("Move Computer", moveItem.Id ?? moveItem.NameOrPath);

                // A null result covers both a name that matches nothing and one that matches more
                // than one computer, as the error message states.
                cuComputerTreeItem computer = itemFinder.GetComputer(moveItem);
                if (computer == null)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }
                
                paFolderRecord currentParentRecord;
                // The remove permission is checked only when the current parent record can be
                // found; if it cannot, the move goes on to the destination checks.
                if (tryFindRecordByGuid(computer.ParentGuid, resultItem, out currentParentRecord) &&
                    !hasAddPermissions(currentParentRecord, RemoveComputerPermission, "Remove Computer", resultItem))
                {
                    continue;
                }

                paFolderRecord newParentRecord;
                // A null ParentPath is passed as an empty string, and the entry fails when no
                // folder record is found for it or the add permission is missing.
                if (!tryFindRecordByPath(moveRequest.ParentPath ?? string.Empty, resultItem, out newParentRecord) ||
                    !hasAddPermissions(newParentRecord, AddComputerPermission, "Add Computer", resultItem)) 
                { 
                    continue;
                }
                
                // The edit is applied through the batch so the computer's path is re-resolved
                // under the new parent and flagged as modified for submission.
                batchFolderUpdate.UpdateItem(computer, c =>
                {
                    c.ResolvePath(newParentRecord.TreeItemConfiguration);
                    c.IsModified = true;
                });
                resultItem.IsSuccess = true;
            }
        }

        /// <summary>
        /// Sets a computer's description after trimming it to the length limit. The permission is
        /// checked against the computer's parent folder, and entries whose description already
        /// matches count as successful without staging an edit.
        /// </summary>
        private void ProcessUpdateDescription(IReadOnlyCollection<UpdateDescriptionRequest> requests, 
            BatchResult                         result,
            BatchFolderUpdate batchFolderUpdate)
        {
            if ((requests == null) || (!requests.Any()))
            {
                return;
            }
        
            FoldersLookupContext itemFinder = new FoldersLookupContext(batchFolderUpdate);
            foreach (UpdateDescriptionRequest request in requests)
            {
                ObjectDescriptor descriptor = request.Object;
                // The trimmed value is written back onto the request object, so both the
                // comparison and the staged edit use the trimmed text.
                request.Description = TrimDescription(request.Description);
                
                ItemResult resultItem =
                    result.CreateNew("Update Description", descriptor.Id ?? descriptor.NameOrPath);

                cuComputerTreeItem item = itemFinder.GetComputer(descriptor);
                if (item == null)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }

                // Null and empty are treated as equal, so clearing an already empty description is
                // a no-op success; other text compares ordinally and case-sensitively.
                if (string.Equals(item.Description ?? string.Empty, request.Description ?? string.Empty, StringComparison.Ordinal))
                {
                    // Already has the required description.
                    resultItem.IsSuccess = true;
                    continue;
                }

                paFolderRecord parent;
                // As in ProcessMoveRequests, the permission is enforced only when the parent
                // record is found by GUID.
                if (tryFindRecordByGuid(item.ParentGuid, resultItem, out parent) &&
                    !hasAddPermissions(parent,
                                        UpdateDescriptionPermission,
                                        "Update Description",
                                        resultItem))
                {
                    continue;
                }

                batchFolderUpdate.UpdateItem(item, c =>
                {
                    c.Description = request.Description;
                    c.IsModified = true;
                });
                resultItem.IsSuccess = true;
            }
        }
        
        /// <summary>
        /// Cuts descriptions longer than 255 characters to their first 255; a 300-character value
        /// becomes its first 255 characters, while null, empty and shorter values are returned
        /// unchanged.
        /// </summary>
        private static string TrimDescription(string description)
        {
            const int modernMaxLen = 255;
            if (!string.IsNullOrEmpty(description)   &&   (description.Length > modernMaxLen))
            {
                return description.Substring(0, modernMaxLen);
            }
            return description;
        }
        
        /// <summary>
        /// Sets the OutboundReady flag on each described computer. No folder permission is checked
        /// in this method, and entries already holding the requested value succeed without an edit.
        /// </summary>
        private static void ProcessUpdateOutboundReady(IReadOnlyCollection<UpdateOutboundReadyRequest> requests, BatchResult result,
            BatchFolderUpdate batchFolderUpdate)
        {
            if ((requests == null) || (!requests.Any()))
            {
                return;
            }
            
            FoldersLookupContext itemFinder = new FoldersLookupContext(batchFolderUpdate);
            foreach (UpdateOutboundReadyRequest request in requests)
            {
                ObjectDescriptor descriptor = request.Object;
                ItemResult resultItem =
                    result.CreateNew("Update OutboundReady", descriptor.Id ?? descriptor.NameOrPath);

                cuComputerTreeItem item = itemFinder.GetComputer(descriptor);
                if(item == null)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }

                if (item.OutboundReady == request.OutboundReady)
                {
                    // Already has the required OutboundReady.
                    resultItem.IsSuccess = true;
                    continue;
                }

                // The flag is changed through SetOutboundReady inside the batch update, and the
                // item is marked modified so the change is submitted.
                batchFolderUpdate.UpdateItem(item, c =>
                {
                    c.SetOutboundReady(request.OutboundReady);
                    c.IsModified    = true;
                });
                resultItem.IsSuccess = true;
            }
        }
        
        /// <summary>
        /// Sets AddedViaSyncByExtensionId on computers looked up directly in the batch's computer
        /// list, not through FoldersLookupContext, with no permission check.
        /// </summary>
        private static void ProcessUpdateAddedViaSyncByExtensionId(IReadOnlyCollection<UpdateAddedViaSyncByExtensionIdRequest> requests, 
                                                                   BatchResult batchResult,
                                                                   BatchFolderUpdate batchFolderUpdate)
        {
            if ((requests == null) || (!requests.Any()))
            {
                return;
            }
            
            // Both lookups are case-insensitive, and ToDictionary throws if two computers share a
            // NetBios name or an ObjectGuid, or if one of those keys is null, which ends the whole
            // call rather than failing a single entry.
            Dictionary<string, cuComputerTreeItem> computersLookupByName = 
                batchFolderUpdate.Computers.ToDictionary(
                    c => c.NetBios,      StringComparer.OrdinalIgnoreCase);
            Dictionary<string, cuComputerTreeItem> computersLookupByObjectGuid =
                batchFolderUpdate.Computers.ToDictionary(
                    c => c.ObjectGuid,   StringComparer.OrdinalIgnoreCase);
            foreach (UpdateAddedViaSyncByExtensionIdRequest request in requests)
            {
                ObjectDescriptor descriptor = request.Object;
                ItemResult resultItem =
                    batchResult.CreateNew("Update AddedViaSyncByExtensionId", descriptor.Id ?? descriptor.NameOrPath);
                // A non-empty Id selects the GUID lookup; otherwise NameOrPath, or an empty string
                // when it is null, is looked up by NetBios name, and a miss yields null.
                cuComputerTreeItem item = !String.IsNullOrEmpty(descriptor.Id) ?
                                              computersLookupByObjectGuid.GetValueOrDefault(descriptor.Id, null) :
                                              computersLookupByName.GetValueOrDefault(descriptor.NameOrPath ?? string.Empty, null);
                if(item == null)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid machine name. Machine name can not be found");
                    continue;
                }

                // Compared case-insensitively, and two null values count as equal, so such entries
                // succeed without staging an edit.
                if (string.Equals(item.AddedViaSyncByExtensionId, request.AddedViaSyncByExtensionId, StringComparison.OrdinalIgnoreCase))
                {
                    // Already has the required AddedViaSyncByExtensionId.
                    resultItem.IsSuccess = true;
                    continue;
                }

                batchFolderUpdate.UpdateItem(item, c =>
                {
                    c.AddedViaSyncByExtensionId = request.AddedViaSyncByExtensionId;
                    c.IsModified = true;
                });
                resultItem.IsSuccess = true;
            }
        }

        /// <summary>
        /// Removes whole folder subtrees. Folder items are staged on batchFolderUpdate, while the
        /// computers inside them are collected and removed in a separate update that is submitted
        /// before this method returns.
        /// </summary>
        private void ProcessRemoveFolderRequests(ChangeConfigurationRequest request,
                                                 BatchResult result,
                                                 cuFolderTreeConfiguration nodesCache,
                                                 BatchFolderUpdate batchFolderUpdate)
        {
            if (request.Remove == null)
            {
                return;
            }

            // Descriptors with no Table are folder removals; those with a Table are handled by
            // ProcessRemoveRequests.
            List<ObjectDescriptor> removeFolderRequests = request.Remove.Where(r => r.Table == null).ToList();
            if (!removeFolderRequests.Any())
            {
                return;
            }

            // ToList runs the projection once per descriptor, so each gets a result entry.
            // Descriptors whose folder record cannot be found by Id or NameOrPath are dropped
            // here, and their entries get no further outcome in this method.
            List<Tuple<ItemResult, paFolderRecord>> foldersToRemove = removeFolderRequests
                .Select(r => Tuple.Create(result.CreateNew("Remove Folder", r.Id ?? r.NameOrPath),
                                          Store.GetSpecificInfo<paFolderRecord>(r.Id ?? r.NameOrPath)))
                .Where(t => t.Item2 != null)
                .ToList();

            // The tree is built from nodesCache, so a folder must be present there for its node to
            // be found.
            Tree<cuTreeItem> tree = nodesCache.CreateTree();
            List<cuComputerTreeItem> computersToRemove = new List<cuComputerTreeItem>();
            foreach (Tuple<ItemResult, paFolderRecord> folderToRemove in foldersToRemove)
            {
                ItemResult resultItem = folderToRemove.Item1;
                TreeNode<cuTreeItem> node = tree.GetNode(folderToRemove.Item2.TreeItemConfiguration);
                if (node == null)
                {
                    setPairToBatchResult(resultItem,
                                     false,
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid folder id. Folder path couldn't be found");
                    continue;
                }

                // Post-order visits descendants before their ancestors, so nested folders are
                // staged for removal ahead of the folders that contain them, including the
                // requested folder itself.
                tree.SubTree(node).PostOrder(item =>
                {
                    if (item is cuComputerTreeItem computer)
                    {
                        computersToRemove.Add(computer);
                    }
                    else
                    {
                        batchFolderUpdate.RemoveFolderItem(item);
                    }
                });
                resultItem.IsSuccess = true;
            }

            // Computers are removed through their own update from treeItemUpdateDispatcher rather
            // than through batchFolderUpdate.
            if (computersToRemove.Any())
            {
                BatchFolderUpdate computersUpdate = treeItemUpdateDispatcher.InitializeUpdate();
                computersToRemove.ForEach(computersUpdate.RemoveFolderItem);
                // The call blocks until the submission finishes, so the computer removals are
                // applied before this method returns.
                treeItemUpdateDispatcher.SubmitChanges(computersUpdate, false, null, false).GetAwaiter().GetResult();
            }
        }
        
        /// <summary>
        /// Removes individual computers named by descriptors that carry a Table value, using the
        /// Table in the action label of each result.
        /// </summary>
        private void ProcessRemoveRequests(ChangeConfigurationRequest request, 
                                           BatchResult result,
                                           BatchFolderUpdate batchFolderUpdate)
        {
            List<ObjectDescriptor> removeRequests = request.Remove?.Where(r => r.Table != null).ToList();
            if ((removeRequests == null) || (!removeRequests.Any()))
            {
                return;
            }
            
            FoldersLookupContext itemFinder = new FoldersLookupContext(batchFolderUpdate);
            foreach (ObjectDescriptor removeRequest in removeRequests)
            {
                ItemResult resultItem =
                    result.CreateNew("Remove " + removeRequest.Table, removeRequest.Id ?? removeRequest.NameOrPath);

                cuComputerTreeItem computer = itemFinder.GetComputer(removeRequest);
                if (computer == null)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.InvalidFormat,
                                     "Invalid machine name. Machine name can not be found or not unique");
                    continue;
                }
                
                paFolderRecord parent;
                // The remove permission is enforced only when the computer's parent record is
                // found by GUID, as in ProcessMoveRequests.
                if (tryFindRecordByGuid(computer.ParentGuid, resultItem, out parent) &&
                    !hasAddPermissions(parent, RemoveComputerPermission, "Remove Computer", resultItem))
                {
                    continue;
                }

                // Deleting computer from parent folder directly - no cycling needed.
                batchFolderUpdate.RemoveFolderItem(computer);
                resultItem.IsSuccess = true;
            }
        }
        
        /// <summary>
        /// Adds computers under existing folders. Each entry must pass a path check, an add
        /// permission check, request preparation and a duplicate FQDN check, in that order, and the
        /// time each step takes is logged verbosely.
        /// </summary>
        private void ProcessAddComputerRequests(ChangeConfigurationRequest request, 
                                                BatchResult result,
                                                BatchFolderUpdate batchFolderUpdate)
        {
            if (request.AddComputers == null)
            {
                return;
            }

            // A single stopwatch is restarted before each step, so every logged value is the time
            // for that one step alone.
            var stopwatch = Stopwatch.StartNew();
            // Case-insensitive set of known FQDNs; it is seeded from the batch and grows with each
            // computer added below, so repeated FQDNs within one request are caught too.
            HashSet<string> existingComputers = 
                batchFolderUpdate.Computers.Select(c => c.sFQDN).ToHashSet(StringComparer.OrdinalIgnoreCase);
            // Shared across all entries and passed to PrepareAddComputerRequest along with the
            // request's ValidateDomain flag.
            Dictionary<string, string> siteByDomainLookup = new Dictionary<string, string>();
            foreach (AddComputerRequest addComputerRequest in request.AddComputers)
            {
                stopwatch.Restart();
              
                ItemResult resultItem =
                    result.CreateNew("Add Computer", addComputerRequest.FQDN ?? addComputerRequest.Name);

                paFolderRecord parent;
                if (!tryFindRecordByPath(addComputerRequest.ParentPath, resultItem, out parent) ||
                    !isFolderPathValid(parent, resultItem))
                    continue;

                LogVerbose($"Check Parent Folder: {stopwatch.ElapsedMilliseconds}");
                stopwatch.Restart();
                if(!hasAddPermissions(parent, AddComputerPermission, "Add Computer", resultItem))
                    continue;

                LogVerbose($"EvaluatePermission: {stopwatch.ElapsedMilliseconds}");
                stopwatch.Restart();
                // Validates and fills in the entry; the FQDN and Domain read afterwards come from
                // the prepared request.
                if (!PrepareAddComputerRequest(addComputerRequest, resultItem, siteByDomainLookup,request.ValidateDomain))
                    continue;

                LogVerbose($"ValidateAddComputerParameters: {stopwatch.ElapsedMilliseconds}");
                stopwatch.Restart();
                // The hash set gives a quick negative answer; a hit is reported as a duplicate
                // only if a scan of batchFolderUpdate.Computers also finds that FQDN, ignoring
                // case.
                bool alreadyExist = existingComputers.Contains(addComputerRequest.FQDN) 
                                    && batchFolderUpdate.Computers.Any(c => c.sFQDN.Equals(
                                        addComputerRequest.FQDN, StringComparison.OrdinalIgnoreCase));

                LogVerbose($"computerExist: {stopwatch.ElapsedMilliseconds}");
                stopwatch.Restart();
                if (alreadyExist)
                {
                    setPairToBatchResult(resultItem, 
                                     false, 
                                     ConfigurationErrorCodes.PathAlreadyInUse,
                                     "Invalid computer name. This computer already exists in this organization");
                    continue;
                }

                // Unlike folders, the ObjectGuid is always newly generated here. The description
                // is trimmed to 255 characters, and the install mode is the inverse of
                // ExistingAgentSettingsModel.IsTemporaryMode.
                cuComputerTreeItem computer =
                    new cuComputerTreeItem
                    {
                        sName            = addComputerRequest.FQDN,
                        sFQDN            = addComputerRequest.FQDN,
                        NetBios          = addComputerRequest.Name,
                        DomainDnsName    = addComputerRequest.Domain,
                        SiteId           = addComputerRequest.SiteId,
                        Description      = TrimDescription(addComputerRequest.Description),
                        bInstallMode     = !ExistingAgentSettingsModel.IsTemporaryMode,
                        iPort            = ExistingAgentSettingsModel.DefaultPort,
                        ObjectGuid       = Guid.NewGuid().ToString(),
                        eDeploymentStatus = MachineDeploymentStatus.Initial,
                        FrameworkTypeCode = 3,
                        ComputerType     = ComputerType.Unknown,

                        LastOutboundConnectionDate = null,
                        AddedViaSyncByExtensionId = addComputerRequest.AddedViaSyncByExtensionId
                    };
                // Recorded before staging so later entries in this request with the same FQDN hit
                // the hash set check.
                existingComputers.Add(addComputerRequest.FQDN);
                // Staged under the parent's tree item configuration, which ties the new computer
                // to the folder found by tryFindRecordByPath.
                batchFolderUpdate.AddFolderItem(parent.TreeItemConfiguration, computer);
                
                LogVerbose($"batchFolderUpdate: {stopwatch.ElapsedMilliseconds}");
                resultItem.IsSuccess = true;
            }
        }
    }
}
