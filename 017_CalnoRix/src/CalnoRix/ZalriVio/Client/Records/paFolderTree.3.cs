/*
 * Applies configuration changes to an in-memory repository tree and reads that tree back filtered
 * for one user. UpdateOrganizationTreeCore holds syncRoot while it adds, removes, renames and
 * moves records and writes description changes, all through one database transaction that is
 * committed once. After the lock is released it raises treeUpdated, but only if that transaction
 * had updates. Load resets the computer count, reloads both configurations, indexes orphan items
 * and then raises the loaded notification. GetTreeByUser walks from RootFolder depth-first and
 * links each visible record into a dictionary keyed by ObjectGuid. CollectItemGuids and
 * RegisterItemData walk a tree breadth-first, moving connection and computer items into hidden
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Core.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.MonitoredMetrics;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.EventLogger;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.ConfigurationModels.Impl;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        /// <summary>
        /// Reads isComputer.Value once per Linux computer, so a null isComputer throws only when
        /// cuItem lists at least one computer.
        /// </summary>
        private void AddLinuxComputers(Tree<cuTreeItem> privateTree, List<Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>> parentGuidComputers, bool? isComputer, cuLinuxDCConnectionTreeItem cuItem)
        {
            foreach (var linuxComputer in cuItem.LinuxComputers)
            {
                AddComputerSubtree(privateTree, linuxComputer.Guid, isComputer.Value, parentGuidComputers);
            }
        }

        private void AddComputerSubtree(Tree<cuTreeItem> privateTree, string linuxComputerGuid, bool isComputer, List<Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>> parentGuidComputers)
        {
            // The pre-order walk does not stop at the first match, so every node with this GUID
            // adds its own entry; the string comparison is ordinal and case-sensitive.
            privateTree.PreOrder(
                treeNode =>
                {
                    cuLinuxComputerTreeItem treeNodeLinuxComputerTreeItem = treeNode as cuLinuxComputerTreeItem;

                    if (treeNodeLinuxComputerTreeItem != null && treeNodeLinuxComputerTreeItem.ObjectGuid == linuxComputerGuid)
                    {
                        // Each match is wrapped in a new TreeNode and paired with the isComputer
                        // flag before being appended to the caller's list.
                        parentGuidComputers.Add(new Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>(new CalnoRix.Configuration.TreeNode<cuTreeItem>(treeNode), isComputer));
                    }
                });
        }

        public ReposirotyTreeChanges UpdateOrganizationTree(IReadRepositoryTreeConfigurationChanges configChanges)
        {
            // The public entry always asks for underlying objects to be added along with the new
            // items.
            return UpdateOrganizationTreeCore(configChanges, true);
        }

        private ReposirotyTreeChanges UpdateOrganizationTreeCore(IReadRepositoryTreeConfigurationChanges configChanges, bool addUnderlyingObjects)
        {
            var result = new ReposirotyTreeChanges();

            // Each Count() enumerates its sequence once, only to produce this log line.
            log.Debug($"event_name=UpdateOrganizationTree isLoaded={IsLoaded} addedItemsCount={configChanges.AddedItems.Count()} removedItemsCount={configChanges.RemovedItems.Count()} movedItemsCount={configChanges.MoveRecords.Count()} renamedItemsCount={configChanges.RenameEvents.Count()} descriptionChangedCount={configChanges.DescriptionChanged.Count()}");

            // When the tree is not loaded, the changes are not applied or kept anywhere; the
            // caller gets an empty change set.
            if (!IsLoaded)
            {
                return result;
            }

            // Set inside the lock and read after it, so treeUpdated handlers run without syncRoot
            // held.
            var fireUpdatedEvent = false;
            lock (syncRoot)
            {
                // The add, remove, move and description steps below all write to this one
                // transaction, which is committed once further down.
                var dbTrasaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

                // Added items are linked by ObjectGuid and ParentGuid, ignoring case, so an added
                // folder and its added children form one hierarchy before records are built.
                var privateTree = Tree<cuTreeItem>.BuildHierarchy(
                    configChanges.AddedItems,
                    item => item.ObjectGuid,
                    item => item.ParentGuid,
                    StringComparer.InvariantCultureIgnoreCase);
                // Records are visited in pre-order, so a parent reaches AddRecordIfMissing before
                // any of its children.
                BuildFolderTree(privateTree, true, addUnderlyingObjects, null, null)
                    .PreOrder(repo =>
                {
                    AddRecordIfMissing(repo, result, dbTrasaction);
                });

                // Removed items with no matching record are dropped here and never reach
                // RemoveSubtree.
                var removedRecords = configChanges.RemovedItems
                    .Select(item => FindRecordForItem(item))
                    .Where(record => record != null);
                // RemoveSubtree is called once for each top-level node of the tree that these
                // records form by ID and ParentID.
                var removedTree = BuildRecordTree(removedRecords);
                // When nothing matched, neither the start nor the commit notification is raised.
                if (removedTree != null && removedTree.Nodes.Any())
                {
                    // A single start/commit pair encloses every removal in this batch, rather than
                    // one pair per subtree.
                    FireRepositoryChangedStart(new RepositoryChangedEventArgs(null, null, RepositoryItemChangeType.Remove));
                    foreach (var removedNode in removedTree.Nodes)
                    {
                        var removedSubtree = RemoveSubtree(removedNode.Data, true, true, dbTrasaction, false);
                        result.RemovedRecords.AddRange(removedSubtree.ToList());
                    }
                    FireRepositoryChangedCommit(new RepositoryChangedEventArgs(null, null, RepositoryItemChangeType.Remove));
                }

                var renamedRecords = configChanges.RenameEvents
                    .Select(renameEvent => FindRecordForRename(renameEvent))
                    .Where(record => record != null);
                // ToDictionary throws if two rename events give the same object GUID, ignoring
                // case.
                var oldNames = configChanges.RenameEvents.ToDictionary(
                    renameEvent => GetRenamedObjectGuid(renameEvent),
                    renameEvent => GetOldName(renameEvent),
                    StringComparer.InvariantCultureIgnoreCase);
                var renamedTree = BuildRecordTree(renamedRecords);
                renamedTree.PreOrder(record => ApplyRename(record, result));

                // The renamed records seed the list that MoveRecords2 adds to, so their subtrees
                // get location updates along with the moved records.
                var changedParentsEvents = new List<paRepositoryRecord>(renamedRecords);
                MoveRecords2(dbTrasaction, configChanges.MoveRecords, changedParentsEvents);

                foreach (var record in configChanges.DescriptionChanged)
                {
                    // Each description change becomes a single-property update addressed by the
                    // record's entity name and ID.
                    var recordData = new ZalriVioRecordData();
                    recordData.TableName = record.EntityName;
                    recordData.RecordId = record.ID;
                    recordData.AddOrUpdateProperty("Description", record.Description);
                    dbTrasaction.Update(recordData);
                }

                // HasUpdates is read before Commit, so the flag reflects what this batch wrote.
                fireUpdatedEvent = dbTrasaction.HasUpdates;
                dbTrasaction.Commit();

                // Record IDs are updated only after the commit, walking the same renamed tree and
                // using the old names keyed by GUID.
                renamedTree.PreOrder(record => UpdateRecordId(record, oldNames));

                if (configChanges.RdpPropertiesChanged.Any())
                {
                    RaiseRDPPropertiesCommitted(new RDPPropertiesCommitedEventArgs(configChanges.RdpPropertiesChanged));
                }

            }
            // When no database updates were made, listeners get no treeUpdated call, even though
            // renames or removals may have been applied.
            if (fireUpdatedEvent)
            {
                log.Debug($"event_name=FiringTreeUpdatedEvent");
                treeUpdated?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                log.Debug($"event_name=SkippingTreeUpdatedEvent");
            }
            return result;
        }

        /// <summary>
        /// The list passed in is changed in place: every moved record is appended to it.
        /// </summary>
        private void MoveRecords2(DBTransaction db, IEnumerable<MoveRecordsRequest> records, List<paRepositoryRecord> addedItems = null)
        {
            if (addedItems == null)
            {
                addedItems = new List<paRepositoryRecord>();
            }

            foreach (var moveRecord in records)
            {
                paFolderRecord targetParent = moveRecord.Target;

                foreach (var childRecord in moveRecord.Records)
                {
                    // The old parent is captured before reassignment so the Move notification can
                    // report where the record came from.
                    paFolderRecord oldParent = childRecord.Parent;

                    if (oldParent != null)
                    {
                        oldParent.RemoveChild(childRecord);
                    }
                    childRecord.Parent = targetParent;
                    // The path is resolved against the new parent's configuration only after
                    // Parent has been reassigned.
                    childRecord.TreeItemConfiguration.ResolvePath(targetParent.TreeItemConfiguration);
                    // The child is added under the target only after it has been detached from its
                    // old parent and its path resolved.
                    moveRecord.Target.AddChild(childRecord);

                    FireRepositoryChanged(new RepositoryChangedEventArgs(oldParent, childRecord, RepositoryItemChangeType.Move));

                    addedItems.Add(childRecord);
                }
            }

            // The full subtree of each top-level changed record is collected. For example, if
            // folder A moves and contains B, B's subtree is reached through GetSubTree(A) without
            // being listed on its own.
            Tree<paRepositoryRecord> folderTree = BuildRecordTree(addedItems);
            List<paRepositoryRecord> changedCollection = new List<paRepositoryRecord>();
            foreach (TreeNode<paRepositoryRecord> currentFirstLevelNode in folderTree.Nodes)
            {
                GetSubTree(currentFirstLevelNode.Data).PreOrder(t => changedCollection.Add(t));
            }


            // The adapter gets every affected record in one call, inside the same transaction as
            // the rest of the batch.
            repositoryTreeAdapter.LocationChanged(changedCollection, db);
        }

        /// <summary>
        /// Handles new data in the tree
        /// </summary>
        public void Load(cuFolderTreeConfiguration publicTree, cuFolderTreeConfiguration privateTree, IEnumerable<cuTreeItem> orphanItems)
        {
            // Failures are logged and swallowed, so RaiseTreeLoaded is skipped whenever any step
            // throws.
            try
            {
                // Reset before reloading so the count is rebuilt by this load rather than added to
                // the previous one.
                ComputersCount = 0;
                ReloadConfiguration(publicTree, privateTree);

                foreach (var item in orphanItems)
                {
                    // Orphan items are indexed with a null parent after both configurations are
                    // loaded.
                    IndexRecordWithoutParent(item, null);
                }

                RaiseTreeLoaded();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}",
                    GetType().Name,
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Returns a hierarchy tree from a unordered list
        /// </summary>
        /// <param name="sourceItems"></param>
        /// <returns></returns>
        private Tree<paRepositoryRecord> BuildRecordTree(IEnumerable<paRepositoryRecord> sourceItems)
        {
            // Unlike the added-items hierarchy, no case-insensitive comparer is passed here.
            return Tree<paRepositoryRecord>.BuildHierarchy(
                sourceItems,
                child => child.ID,
                parent => parent.ParentID,
                null);
        }

        /// <summary>
        /// Check to see if this item is filtered out of the tree
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        private bool IsFilteredOut(cuTreeItem folder)
        {
            // With no filter set, every item is kept.
            if (this.treeFilter == null)
                return false;

            // The filter answers whether a record should be created; the result is inverted to
            // mean filtered out.
            bool result = this.treeFilter.ShouldCreateRecord(folder);

            return !result;
        }

        /// <summary>
        /// Breadth-first walk; a node whose data is not a cuTreeItem is skipped along with
        /// everything beneath it.
        /// </summary>
        private void CollectItemGuids<T>(TreeNode<T> startNode)
        {
            Queue<TreeNode<T>> operationQueue = new Queue<TreeNode<T>>();

            operationQueue.Enqueue(startNode);

            while (operationQueue.Count > 0)
            {
                TreeNode<T> next = operationQueue.Dequeue();

                if (next.Data is cuTreeItem item)
                {
                    // A registered computer or connection item is added to hiddenFolderNames, and
                    // its children are not queued.
                    if(RegisterItemData(item)){
                        hiddenFolderNames.Add(item.ObjectGuid);
                        continue;
                    }
                    foreach (var child in next.Nodes)
                    {
                        operationQueue.Enqueue(child);
                    }
                }
            }
        }

        private bool RegisterItemData(cuTreeItem treeItem)
        {
            // Each branch checks both eType and the runtime type; if the type does not match, the
            // branch falls through and returns false.
            if (treeItem.eType == eItemType.Computer && treeItem is cuComputerTreeItem)
            {
                var computerTreeItem = (cuComputerTreeItem)treeItem;
                // FQDNs are stored in lower case so later lookups ignore case.
                bool added = computerFqdns.Add(computerTreeItem.sFQDN.ToLower());
                return true;
            }

            else if (treeItem.eType == eItemType.Hypervisor)
            {
                if (treeItem is cuHypervisorConnectionItem)
                {
                    var hypervisorItem = treeItem as cuHypervisorConnectionItem;
                    bool added = hiddenHypervisorItems.Add(new HypervisorData {name = hypervisorItem.sName, objGuid = hypervisorItem.ObjectGuid});
                    return true;
                }
            }

            else if (treeItem.eType == eItemType.XDSite)
            {
                if (treeItem is cuXDSiteConnectionItem)
                {
                    var xDSiteConnection = treeItem as cuXDSiteConnectionItem;

                    // The site URL is lower-cased as it is stored, while the name and failover
                    // list are kept as given.
                    eucConnections.Add(new EucData{name = xDSiteConnection.sName, URL = xDSiteConnection.Url.ToLower(), failOverList = xDSiteConnection.FailOverList, objGuid = xDSiteConnection.ObjectGuid });

                    return true;
                }
            }
            else if (treeItem.eType == eItemType.AwsConnection)
            {
                if (treeItem is cuAwsConnectionTreeItem)
                {
                    var currentItem = treeItem as cuAwsConnectionTreeItem;

                    awsConnections.Add(new AwsData{name = currentItem.sName, objGuid = currentItem.ObjectGuid});

                    return true;
                }
            }


            else if (treeItem.eType == eItemType.NetScalerConnection)
            {
                if (treeItem is cuNetScalerConnectionTreeItem)
                {
                    var currentItem = treeItem as cuNetScalerConnectionTreeItem;

                    hiddenNetScalerItems.Add(new NetScalerData{name = currentItem.sName, objGuid = currentItem.ObjectGuid});

                    return true;
                }
            }

            else if (treeItem.eType == eItemType.Folder && treeItem is cuFolderTreeItem)
            {
                // Folders are recorded as hidden but return false, so CollectItemGuids still walks
                // into their children.
                hiddenFolderNames.Add(treeItem.ObjectGuid);

            }

            return false;
        }

        public Dictionary<string, TreeItemInfo> GetTreeByUser(PrincipleContext user, EntityTypeSet nodeTypesToSkip)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            Dictionary<string, TreeItemInfo> currentTree = new Dictionary<string, TreeItemInfo>();
            // The root is always included, without a permission check.
            currentTree[RootFolder.ObjectGuid] = RootFolder;
            AddChildrenToTree(user, RootFolder, currentTree, nodeTypesToSkip);

            // The elapsed time is taken before the stopwatch is stopped.
            infoLog.Info($"paFolderTree GetTreeByUser() ({ stopwatch.ElapsedMilliseconds})");
            stopwatch.Stop();

            return currentTree;
        }
        private void AddChildrenToTree(PrincipleContext user, paRepositoryRecord record, Dictionary<string, TreeItemInfo> tree, EntityTypeSet typesToSkip)
        {
            // Non-folders and folders with no children end the recursion.
            paFolderRecord recordAsFolder = record as paFolderRecord;

            if (recordAsFolder == null || recordAsFolder.Children == null || recordAsFolder.Children.Count == 0)
            {
                return;
            }

            var children = recordAsFolder.GetChildren();

            List<paRepositoryRecord> childrenList = new List<paRepositoryRecord>();
            childrenList.AddRange(children);

            // Children are sorted first, so they are added to the result in comparer order.
            childrenList.Sort(CommonFolderUtils.CompareRepositoryRecords);

            foreach (var child in childrenList)
            {
                // Only evaluate and scan the sub-tree when evaluating a viable selection
                if (CanViewRecord(user, child))
                {
                    // If this type should be skipped, we must not return it in the record list and never process the sub-nodes
                    if (typesToSkip.Contains(child.EntityType) == false)
                    {
                        // The child is stored, linked to its parent entry, and only then recursed
                        // into, so the walk is depth-first.
                        tree[child.ObjectGuid] = child;
                        AttachToParent(tree[child.ObjectGuid], tree);
                        AddChildrenToTree(user, child, tree, typesToSkip);
                    }
                }
            }
        }

        private bool CanViewRecord(PrincipleContext user, paRepositoryRecord record)
        {
            // Machine records and volatile folders are visible to everyone, whatever the principal
            // type.
            if (record is paMachineRecord || record is Folders.IVolatileFolder)
            {
                return true;
            }

            // Principal type 0 asks the adapter, type 1 sees everything, and any other value is
            // denied.
            if (user.PrincipleType == 0)
            {
                return repositoryTreeAdapter.EvaluateViewPermission(record, false, user);
            }
            else if (user.PrincipleType == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a single record's children
        /// </summary>
        /// <param name="node">The node to add the children for.</param>
        /// <param name="tree">The current records contents of the tree.</param>
        private void AttachToParent(TreeItemInfo node, Dictionary<string, TreeItemInfo> tree)
        {
            TreeItemInfo parent = null;

            // A node whose parent is not in the dictionary is left unlinked.
            if (!tree.TryGetValue(node.ParentGuid, out parent))
            {
                return;
            }

            if (parent.Children == null)
            {
                // The children map is created only when the first child is attached.
                parent.Children = new Dictionary<string, TreeItemInfo>();
            }

            parent.Children[node.ObjectGuid] = node;
            parent.ChildrenCount++;
        }
    }
}
