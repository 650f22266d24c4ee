/*
 * Nested helper classes of paFolderTree that hold the state needed by per-record and per-node
 * callbacks. These callbacks match tree items against a target guid, resolve record paths against
 * their parent folder, and add or remove records through a database transaction while keeping the
 * owner's lookup state in step. Each context's public fields, most often Owner and a transaction,
 * must be set before its methods run. NodeLoadContext builds records from the top down: the root
 * node first, then each node whose parent is already in LoadedByGuid or already held by the owner.
 * DelayedRefreshScope repeats a refresh on a timer until it is cancelled, the owner unloads, or no
 * record states remain.
 */
using ZalriVio.Common.API.Enums;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.InternalModels.Records;
using ZalriVio.ConfigurationModels.InternalModels.Records.Folders;
using ZalriVio.PowerShell.Common.Extensions;
using ZalriVio.TaskProgressLauncher;
using ZalriVio.UserManagement.Contracts;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVioEvents.Interfaces;
using CalnoRix.ZalriVioTasks;
using CalnoRix.UMPrivateCloud.Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVioEvents.Lib.Interfaces;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        private sealed partial class TreeBuildContext
        {
            /// <summary>
            /// Queues a node only when three things hold: the item's guid matches TargetGuid
            /// case-insensitively, the item is a computer item, and the Linux type of its record
            /// differs from IsLinuxParent. The queued tuple pairs the node with the IsLinuxParent
            /// value.
            /// </summary>
            internal void CollectMismatchedNodes(cuTreeItem item)
            {
                if (item.ObjectGuid.Equals(TargetGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (item is cuComputerTreeItem)
                    {
                        var record = Owner.FindRecordByGuid(item.ObjectGuid);
                        // Example: a paLinuxComputerRecord with IsLinuxParent false gives true !=
                        // false, so the node is queued. A null record is not a
                        // paLinuxComputerRecord, so it counts as non-Linux.
                        if ((record is paLinuxComputerRecord) != IsLinuxParent)
                        {
                            var oNode = Tree.GetNode(item);

                            PendingNodes.Add(new Tuple<TreeNode<cuTreeItem>, bool>(oNode, IsLinuxParent));
                        }
                    }
                }
            }
        }

        private sealed class RenameContext
        {
            public paFolderTree Owner;
            public ReposirotyTreeChanges Changes;
            public RenameContext()
            {
            }
            internal paRepositoryRecord FindRecordForItem(cuTreeItem item)
            {
                return Owner.FindRecordByGuid(item.ObjectGuid);
            }
            internal paRepositoryRecord FindRecordForRename(RecordRenameEventArgs args)
            {
                return Owner.FindRecordByGuid(args.TreeItem.ObjectGuid);
            }
            /// <summary>
            /// Adds the record to RenamedRecords before recomputing its path from the parent
            /// folder's configuration. A record with no parent keeps its current path
            /// configuration.
            /// </summary>
            internal void ApplyRename(paRepositoryRecord record)
            {
                Changes.RenamedRecords.Add(record);
                paFolderRecord oPaNodeParent = record.Parent;
                if (oPaNodeParent != null)
                {
                    record.TreeItemConfiguration.ResolvePath(oPaNodeParent.TreeItemConfiguration);
                }
            }
        }

        /// <summary>
        /// Shares the Owner and Changes of the nested RenameContext, so records created here land
        /// in the same change set as the renames.
        /// </summary>
        private sealed class ChangeApplyContext
        {
            public DBTransaction Transaction;
            public Dictionary<string, string> IdMap;
            public paFolderTree.RenameContext Context;
            public ChangeApplyContext()
            {
            }
            /// <summary>
            /// Works once per guid. A record whose guid the owner already knows is not added to the
            /// transaction, registered or reported as created. AddRecord gets true here, but false
            /// in AddRecordToDb and AddRecordNoRepair. What that argument does is decided by
            /// DBTransaction.
            /// </summary>
            internal void AddRecordIfMissing(paRepositoryRecord record)
            {
                if (Context.Owner.FindRecordByGuid(record.oGuid) == null)
                {
                    Transaction.AddRecord(record, true);
                    Context.Owner.RegisterRecord(record);
                    Context.Changes.CreatedRecords.Add(record);
                }
            }
            internal void UpdateRecordId(paRepositoryRecord record)
            {
                // The IdMap indexer throws KeyNotFoundException when the record's current ID has
                // no entry, so IdMap must map every record passed in.
                Context.Owner.ChangeRecordId(record, IdMap[record.ID]);
            }
        }

        private sealed class AppendRecordContext
        {
            public List<paRepositoryRecord> Records;
            public Action<paRepositoryRecord> OnRecord;
            public AppendRecordContext()
            {
            }
            /// <summary>
            /// Resolves the path against the parent folder before the record is collected, so the
            /// list holds records with up-to-date parent-relative paths. Records without a parent
            /// are added unchanged.
            /// </summary>
            internal void AppendRecord(paRepositoryRecord record)
            {
                paFolderRecord oPaNodeParent = record.Parent;
                if (oPaNodeParent != null)
                {
                    record.TreeItemConfiguration.ResolvePath(oPaNodeParent.TreeItemConfiguration);
                }
                Records.Add(record);
            }
        }

        /// <summary>
        /// LoadedByGuid maps object guid to the record created during this load. A parent must be
        /// loaded before its children can find it there, so nodes have to be visited parent first.
        /// </summary>
        private sealed class NodeLoadContext<TItem> where TItem : cuTreeItem
        {
            public string TargetGuid;
            public bool SkipFiltered;
            public paFolderTree Owner;
            public TreeNode<TItem> RootNode;
            public Tree<paRepositoryRecord> NewTree;
            public Action<paFolderRecord> OnFolderLoaded;
            public Dictionary<string, paRepositoryRecord> LoadedByGuid;
            public bool CheckPermissions;
            public NodeLoadContext()
            {
            }
            /// <summary>
            /// Passing true to string.Compare makes the guid match case-insensitive.
            /// </summary>
            internal bool IsTargetNode(TreeNode<TItem> node)
            {
                if (string.Compare(node.Data.ObjectGuid, TargetGuid, true) == 0)
                {
                    return true;
                }

                return false;
            }
            /// <summary>
            /// Returns false to skip a node when it is filtered out under SkipFiltered, its parent
            /// record is missing or not a folder, or view permission is denied. It returns true
            /// only after the record is stored in LoadedByGuid.
            /// </summary>
            internal bool LoadNode(TreeNode<TItem> node)
            {
                if (SkipFiltered == true)
                {
                    // Check ADLogic relevance for the respective tree item
                    if (Owner.IsFilteredOut(node.Data) is true)
                    {
                        return false;
                    }
                }

                paRepositoryRecord r = null;

                // The root is created with a null parent and added as a top node of NewTree.
                // OnFolderLoaded receives it cast to paFolderRecord, which is null if the root
                // record is not a folder.
                if (node == RootNode)
                {
                    r = Owner.repositoryTreeAdapter.CreateRepositoryRecord(Owner, null, node.Data);
                    TreeNode<paRepositoryRecord> rn = NewTree.AddNode((paRepositoryRecord)null, r);

                    if (OnFolderLoaded != null)
                    {
                        OnFolderLoaded(r as paFolderRecord);
                    }
                }
                else
                {
                    paRepositoryRecord loParent = null;
                    // Looks for the parent first among records created in this load, then among
                    // records the owner already holds. This lets a loaded subtree attach to an
                    // existing folder.
                    if (LoadedByGuid.TryGetValue(node.Data.ParentGuid, out loParent) == false)
                    {
                        loParent = Owner.FindRecordByGuid(node.Data.ParentGuid);
                    }
                    var loParentFolder = loParent as paFolderRecord;
                    // The node stops here and is not stored, so its children also fail this lookup
                    // unless the owner already holds this record. The warning logs name, guid,
                    // path and parent guid as key=value pairs.
                    if (loParentFolder == null)
                    {
                        paFolderTree.log.Warn("event_name=ParentRecordIsMissing node_name=" + node.Data.sName + " node_objectGuid=" + node.Data.ObjectGuid + " node_path=" + node.Data.Path + " node_parentGuid=" + node.Data.ParentGuid);
                        return false;
                    }

                    r = Owner.repositoryTreeAdapter.CreateRepositoryRecord(Owner, loParentFolder, node.Data);

                    // Only import records the user has permission for
                    if (CheckPermissions == true && !(Owner.repositoryTreeAdapter.EvaluateViewPermission(r, false, null)))
                    {
                        // User does not have 'see' permission for this system
                        Owner.CollectItemGuids(node);
                        return false;
                    }

                    // Loading the record with this fixed guid sets the owner's
                    // isHypervisorsCheckPending flag.
                    if (r.ObjectGuid.Equals("B038F852-470F-46B3-9F70-A0B38AE892CD", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Owner.isHypervisorsCheckPending = true;
                    }
                }

                // The indexer overwrites, so a later node with a duplicate guid replaces the
                // earlier record.
                LoadedByGuid[node.Data.ObjectGuid] = r;
                return true;
            }
            /// <summary>
            /// True only for nodes not yet in LoadedByGuid whose guid also differs from TargetGuid,
            /// compared case-insensitively. The target node itself never counts as unloaded.
            /// </summary>
            internal bool IsUnloadedNode(TreeNode<TItem> node)
            {
                if (!LoadedByGuid.ContainsKey(node.Data.ObjectGuid))
                {
                    return string.Compare(node.Data.ObjectGuid, TargetGuid, true) != 0;
                }
                return false;
            }
        }

        private sealed class AddRecordContext
        {
            public DBTransaction Transaction;
            public paFolderTree Owner;
            public AddRecordContext()
            {
            }
            /// <summary>
            /// Passes false to AddRecord and then calls IndexRecord, not RegisterRecord as the
            /// other add helpers do.
            /// </summary>
            internal void AddRecordToDb(paRepositoryRecord record)
            {
                Transaction.AddRecord(record, false);
                Owner.IndexRecord(record);
            }
        }

        private sealed class GuidLookupContext
        {
            public string TargetName;
            public GuidLookupContext()
            {
            }
            /// <summary>
            /// Uses an ordinal, case-sensitive comparison, unlike the case-insensitive guid
            /// comparisons elsewhere.
            /// </summary>
            internal bool IsTargetName(string name)
            {
                return string.Compare(name, TargetName, StringComparison.Ordinal) == 0;
            }
        }

        private sealed class OrganizationUpdateContext
        {
            public paFolderTree Owner;
            public RepositoryTreeConfigurationChanges Changes;
            public OrganizationUpdateContext()
            {
            }
            internal void RunOrganizationUpdate()
            {
                var changes = Owner.UpdateOrganizationTree(Changes);
            }
        }

        private sealed class DelayedRefreshScope
        {
            public paFolderTree Owner;
            public TimeSpan Delay;
            public DelayedRefreshScope()
            {
            }

            internal async Task StartDelayedReload()
            {
                // Captures the owner's token source once. Cancelling this captured source ends the
                // loop; replacing Owner.cancellationSource afterwards does not.
                CancellationTokenSource cancellation = Owner.cancellationSource;
                // Example: with a 5-second Delay and record states still present after each
                // refresh, refreshes run at about 5 s, 10 s and so on, until the count reaches
                // zero or the owner unloads.
                while (cancellation.IsCancellationRequested == false && Owner.IsLoaded)
                {
                    // If the token is cancelled during the wait, Task.Delay throws
                    // TaskCanceledException. The check below covers a cancellation that lands just
                    // after the delay completes.
                    await Task.Delay(this.Delay, cancellation.Token);
                    if (cancellation.IsCancellationRequested)
                    {
                        break;
                    }
                    await Owner.RunRefreshAsync();
                    // Reads the count under a lock on the dictionary itself. isRefreshPending is
                    // cleared only when no record states remain; otherwise another delayed refresh
                    // follows.
                    lock (Owner.recordStatesById)
                    {
                        if (Owner.recordStatesById.Count == 0)
                        {
                            Owner.isRefreshPending = false;
                            break;
                        }
                    }
                }
            }
        }

        private sealed class StubRecordContext<TItem> where TItem : cuFolderTreeItem
        {
            public paFolderTree Owner;
            public IDBTransaction Transaction;
            public bool IsRecursive;
            public StubRecordContext()
            {
            }
            /// <summary>
            /// True whenever computerCounts has a key for the guid, whatever its count.
            /// </summary>
            internal bool ContainsItemGuid(TItem item)
            {
                return Owner.computerCounts.ContainsKey(item.ObjectGuid);
            }
            /// <summary>
            /// Adds the record with true and registers it. Only a non-recursive pass marks a
            /// volatile folder as a stub; a recursive pass leaves IsStubRecord as it is.
            /// </summary>
            internal void AddStubRecord(paRepositoryRecord record)
            {
                Transaction.AddRecord(record, true);
                Owner.RegisterRecord(record);
                if (IsRecursive == false && record is IVolatileFolder)
                {
                    ((IVolatileFolder)record).IsStubRecord = true;
                }
            }
        }

        private sealed class ExistingItemFilterContext<TItem> where TItem : cuFolderTreeItem
        {
            public HashSet<string> ExcludedGuids;
            public paFolderTree.StubRecordContext<TItem> Context;
            public ExistingItemFilterContext()
            {
            }
            /// <summary>
            /// Items outside ExcludedGuids always pass. An excluded item passes only when its
            /// computerCounts value is zero, and the indexer throws if that guid has no entry.
            /// </summary>
            internal bool IsUnvisitedItem(TItem item)
            {
                if (ExcludedGuids.Contains(item.ObjectGuid))
                    return Context.Owner.computerCounts[item.ObjectGuid] == 0;
                return true;
            }
        }

        private sealed class HashSetFilterContext
        {
            public HashSet<string> ExcludedSet;
            public HashSetFilterContext()
            {
            }
            /// <summary>
            /// A null ExcludedSet excludes nothing, so every value passes.
            /// </summary>
            internal bool IsNotExcluded(string value)
            {
                if (this.ExcludedSet != null)
                    return !this.ExcludedSet.Contains(value);
                return true;
            }
        }

        private sealed class DbAddContext
        {
            public paFolderTree Owner;
            public DBTransaction Transaction;
            public DbAddContext()
            {
            }
            /// <summary>
            /// Same steps as AddRecordToDb, except the record is registered rather than indexed.
            /// </summary>
            internal void AddRecordNoRepair(paRepositoryRecord record)
            {
                Transaction.AddRecord(record, false);
                Owner.RegisterRecord(record);
            }
        }

        private sealed class RemoveRecordContext
        {
            public IDBTransaction Transaction;
            public bool IsRecursive;
            public paFolderTree Owner;
            public bool FlagA;
            public bool FlagB;
            public RemoveRecordContext()
            {
            }
            /// <summary>
            /// Removes the record from the database by EntityName and ID first, then unregisters it
            /// from the owner. FlagA and FlagB are passed through unchanged.
            /// </summary>
            internal void RemoveRecord(paRepositoryRecord record)
            {
                Transaction.RemoveRecord(record.EntityName, record.ID, IsRecursive);

                Owner.UnregisterRecord(record, FlagA, FlagB);
            }
        }

        private sealed class InvokeContext
        {
            public Action<paRepositoryRecord> Callback;
            public InvokeContext()
            {
            }
            /// <summary>
            /// The loop context is ignored; only the record reaches Callback. A null Callback
            /// throws NullReferenceException.
            /// </summary>
            internal void InvokeOnRecord(paRepositoryRecord record, TraversialLoopContext context)
            {
                Callback.Invoke(record);
            }
        }

        private sealed class RenameClosure
        {
            public string NewName;
            public RenameClosure()
            {
            }
            /// <summary>
            /// Overwrites the item's name in place, so every holder of this item sees the new name.
            /// </summary>
            internal void ApplyName(cuTreeItem item)
            {
                item.sName = NewName;
            }
        }

        private sealed class ChildAppendContext
        {
            public List<paRepositoryRecord> Records;
            public ChildAppendContext()
            {
            }
            /// <summary>
            /// Same steps as AppendRecord: the path is resolved against the parent folder when
            /// there is one, then the record is collected.
            /// </summary>
            internal void AppendChildRecord(paRepositoryRecord record)
            {
                paFolderRecord oPaNodeParent = record.Parent;
                if (oPaNodeParent != null)
                {
                    record.TreeItemConfiguration.ResolvePath(oPaNodeParent.TreeItemConfiguration);
                }
                Records.Add(record);
            }
        }

        private sealed class ComputerItemFactoryContext
        {
            public string ComputerName;
            public ComputerItemFactoryContext()
            {
            }
            /// <summary>
            /// The computer type is fixed to StandardWindows and the name comes from ComputerName,
            /// whatever the setup item holds.
            /// </summary>
            internal cuComputerTreeItem CreateComputerItem(paMachineSetupItem machineSetupItem)
            {
                return machineSetupItem.CreateConfigObject(ComputerType.StandardWindows, ComputerName);
            }
        }

        private sealed partial class BatchUpdateContext
        {
            public paFolderTree Owner;
            public BatchFolderUpdate BatchUpdate;
            public bool Flag;
            public Action<paRepositoryRecord> OnRecord;
            public BatchUpdateContext()
            {
            }
            /// <summary>
            /// Hands the record's TreeItemConfiguration to the owner's UpdateTreeItem.
            /// </summary>
            internal void UpdateTreeItemConfiguration(paRepositoryRecord record)
            {
                Owner.UpdateTreeItem(record.TreeItemConfiguration);
            }
        }
    }
}
