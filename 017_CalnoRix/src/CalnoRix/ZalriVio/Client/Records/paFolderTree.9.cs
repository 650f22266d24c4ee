/*
 * Moves records between folders and removes them from a repository tree held in memory, and clears
 * out tracked records whose parent folder never appeared. MoveOrphanRecordsToRootAsync takes a
 * snapshot of the pending record states and sorts each record into one of three outcomes. Records
 * are either already placed, queued for an organization update on the application dispatcher, or
 * removed from the configuration once their folder has been missing long enough. MoveRecords and
 * RemoveTreeItems make their decisions while holding syncRoot. They await the dispatcher
 * submission only after releasing that lock. When any record was refused, they throw
 * EvaluationFailedException after the allowed work has been done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Store.DataProviders.Common;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        private async Task MoveOrphanRecordsToRootAsync()
        {
            var organizationUpdate = new OrganizationUpdateContext();
            organizationUpdate.Owner = this;
            try
            {
                var recordWithoutFolder = new List<CachedItem>();
                
                // Copy the values under the lock so that the slow per-record work below runs
                // without holding recordStatesById.
                lock (recordStatesById)
                {
                        recordWithoutFolder.AddRange(recordStatesById.Values);
                }

                if(recordWithoutFolder.Count == 0)
                    return;

                var recordsToMove = new Dictionary<Guid, CachedItem>();
                var recordsWithNoFolder = new List<CachedItem>();

                foreach (var item in recordWithoutFolder)
                {
                    try
                    {
                        // recordsByGuid is keyed by the guid's string form. A match means the
                        // record is already placed, so only its pending entry is dropped.
                        if (recordsByGuid.ContainsKey(Convert.ToString(item.Item.ObjectGuid)))
                        {
                            //record is already in a subfolder
                            RemoveTreeRecordEntry(item.ObjectGuid);
                        }
                        else
                        {
                            var folderConfiguration =
                                repositoryTreeAdapter.GetConfigurationItem(
                                    item.ParentGuid.ToString(), EntityTypes.TreeContainer) as cuFolderTreeItem;

                            if (folderConfiguration != null)
                            {
                                // Once the parent's configuration exists, the pending entry is
                                // removed even if the folder later proves invisible or the record
                                // is filtered out. Such a record is therefore not retried.
                                RemoveTreeRecordEntry(item.ObjectGuid);
                                //need to check, that the folder exists and we have it's configuration. Otherwise it's parent extisence checks will recognize this folder as "unloaded" later
                                if (repositoryTreeAdapter.ConfirmFolderVisibility(folderConfiguration))
                                {
                                    if (IsFilteredOut(item.Item))
                                        continue;
                                    // Keying by ObjectGuid means a record that appears twice in
                                    // the snapshot is queued only once.
                                    item.HitCount = 0;
                                    recordsToMove[item.ObjectGuid] = item;
                                }
                                
                            }
                            else if (item.CachedAt.AddMinutes(5) < DateTime.Now)
                            {
                                // once 5 min passed, remove this item from the configuration.
                                RemoveTreeRecordEntry(item.ObjectGuid);
                                recordsWithNoFolder.Add(item);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The catch is per record, so a failure on one record does not stop the
                        // rest from being processed.
                        log.Error(
                            $"An error occurred while handling record without a folder. record - {item.GetDescription()}",
                            e);
                    }
                }

                recordWithoutFolder.Clear();
                recordWithoutFolder.AddRange(recordsToMove.Values);
                var cfg = new RepositoryTreeConfigurationChanges();
                organizationUpdate.Changes = cfg;
                foreach (var parentToHave in recordsToMove.Values)
                {
                    var folderParent = parentToHave.Item;
                    cfg.AddNewItem(folderParent);
                }
                // The update is queued on the dispatcher rather than run here. It is queued even
                // when cfg holds no new items.
                ApplicationRunner.Current.BeginInvoke(new Action(organizationUpdate.RunOrganizationUpdate));
                
                if (recordsWithNoFolder.Any())
                {
                    var batchFolderUpdate = TreeUpdateDispatcher.InitializeUpdate();
                    foreach (var recordedWithNoParent in recordsWithNoFolder)
                    {
                        log.WarnFormat(
                            "Tree item is about to be removed from the configuration because it's parent folder was not found. Record id - {0}",
                            recordedWithNoParent.GetDescription());
                        batchFolderUpdate.RemoveFolderItem(recordedWithNoParent.Item);
                    }
                    await TreeUpdateDispatcher.SubmitChanges(batchFolderUpdate, true, null, false);
                }
            }
            catch (Exception e)
            {
                // Errors outside the per-record loop are logged and swallowed, so callers of this
                // method never see an exception.
                log.Error("An error occurred while inspecting records without parent folder.", e);

            }
        }

        /// <inheritdoc />
        public async Task MoveRecords(ICollection<paRepositoryRecord> items, paFolderRecord targetFolder)
        {
            var childUpdate = new ChildUpdateContext();
            childUpdate.Folder = targetFolder;
            childUpdate.Tree = this;
            BatchFolderUpdate batchFolderUpdate = null;
            childUpdate.Children = new List<paRepositoryRecord>();
            childUpdate.Builder = new StringBuilder();

            lock (syncRoot)
            {
                var moveContext = new MoveContext();
                moveContext.Context = childUpdate;
                foreach (var item in items)
                {
                    // Any item with no parent aborts the whole call before anything changes.
                    if(item.Parent is null)
                        throw new Exception("Moving Root folder is not allowed.");
                }
                // Items rejected by the context's IsNotChildOf test are dropped and not reported
                // as refused.
                items = items.Where(childUpdate.IsNotChildOf).ToList();
                // Items must be all pending or all regular. For example, with 3 items of which 1
                // is pending, pendingNumber is 1, neither mode holds, and the call returns without
                // doing anything.
                var pendingNumber = items.Count(IsPendingConfigurationItem);
                var regularFolderMode = pendingNumber == 0;
                var pendingFolderMode = pendingNumber == items.Count;
                if (!(regularFolderMode || pendingFolderMode))
                    return;

                // The target's pending state must match the items: regular items need a regular
                // target and pending items need a pending target. An empty list satisfies both
                // modes.
                moveContext.skipChecks = IsPendingConfigurationItem(childUpdate.Folder);
                if (!((!moveContext.skipChecks && regularFolderMode) || (moveContext.skipChecks && pendingFolderMode)))
                    return;

                childUpdate.Builder.AppendLine("You do not have permission to perform this action on the following records: ");
                // This is a lazy query, so IsUniqueName runs when the loop or ToList below
                // enumerates it.
                var allowedItems = items.Where(moveContext.IsUniqueName);
                if (!moveContext.skipChecks)
                {
                    batchFolderUpdate = TreeUpdateDispatcher.InitializeUpdate();
                    foreach (var item in allowedItems)
                    {
                        // Each update applies SetParentGuid to the item's configuration. Nothing
                        // reaches the dispatcher until SubmitChanges runs after the lock is
                        // released.
                        batchFolderUpdate.UpdateItem(item.TreeItemConfiguration, childUpdate.SetParentGuid);
                    }
                }
                else
                {
                    // Pending items skip the dispatcher and are written straight through a
                    // database transaction, which is committed inside the lock.
                    var movingEvent = new List<MoveRecordsRequest>
                    {
                        new MoveRecordsRequest(childUpdate.Folder, allowedItems.ToList())
                    };
                    var transaction =
                        repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);
                    MoveRecords2(transaction, movingEvent, null);
                    transaction.Commit();
                }
            }

            // C# does not allow await inside a lock, so the submission is made here.
            if (batchFolderUpdate != null)
                await TreeUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false);

            // The message starts with the header line appended earlier. It is thrown only if the
            // context's Children list gained entries during the work.
            if (childUpdate.Children.Any())
                throw new EvaluationFailedException(childUpdate.Builder.ToString());
        }

        /// <inheritdoc />
        public async Task RemoveTreeItems(IEnumerable<paRepositoryRecord> items, TreeUpdateSource source, bool isRefreshRequired)
        {
            var batchUpdate = new BatchUpdateContext();
            batchUpdate.Owner = this;
            batchUpdate.Flag = isRefreshRequired;
            // A null argument returns without doing anything.
            if (items == null)
                return;

            var pendingRecords = new List<paRepositoryRecord>();
            var disallowedFolders = new StringBuilder();
            disallowedFolders.AppendLine("You do not have permission to perform this action on the following records: ");
            var rdpViewRecords = new List<paRepositoryRecord>();
            var removedRecordsGuids = new List<paRepositoryRecord>();
            batchUpdate.BatchUpdate = null;

            lock (syncRoot)
            {
                var transaction =
                repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

                foreach (var item in items)
                {

                    if (source == TreeUpdateSource.RDPView)
                    {
                        // For RDPView removals, an item whose parent is pending is held back for
                        // tree-ordered removal. When the item has no parent, the item itself is
                        // checked instead.
                        if (IsPendingConfigurationItem((item.Parent ?? item) as paFolderRecord))
                        {
                            rdpViewRecords.Add(item);
                            continue;
                        }
                    }
                    if (IsUnderOrganizationTree(item))
                    {
                        // Only items that pass RemovalChecks are collected, with their descendant
                        // folders gathered first and the item added after them. Refused items are
                        // recorded in pendingRecords and disallowedFolders.
                        if (RemovalChecks(item, pendingRecords, disallowedFolders))
                        {
                            CollectDescendantFolders(item.ObjectGuid, ref removedRecordsGuids, pendingRecords, disallowedFolders);
                            removedRecordsGuids.Add(item);
                        }
                    }
                    else
                        RemoveSubtree(item, false, true, transaction, true);
               }
                if (rdpViewRecords.Count > 0)
                {
                    // Each top-level node's subtree is removed, and the returned tree is walked
                    // post-order, so children are handled before their parents.
                    foreach (var node in BuildRecordTree(rdpViewRecords)
                        .Nodes)
                    {
                        RemoveSubtree(node.Data, false, true, transaction, true)
                            .PostOrder(batchUpdate.UpdateTreeItemConfiguration);
                    }
                }
                else if (removedRecordsGuids.Any())
                {
                    batchUpdate.BatchUpdate = TreeUpdateDispatcher.InitializeUpdate();
                    // A pre-order walk queues parents before their descendants.
                    BuildRecordTree(removedRecordsGuids).PreOrder(batchUpdate.RemoveFolderItems);
                }
                // A single commit covers every removal made in the loop and branches above.
                transaction.Commit();
            }

            if (batchUpdate.BatchUpdate != null)
                await TreeUpdateDispatcher.SubmitChanges(batchUpdate.BatchUpdate, false, null, false);

            // Any refusal surfaces as an exception only after the allowed removals have been
            // committed and submitted.
            if (pendingRecords.Any())
                throw new EvaluationFailedException(disallowedFolders.ToString());
        }
    }
}
