/*
 * Adds, removes, moves and re-evaluates records in a folder tree. Each batch of changes is written
 * through a DB transaction from repositoryTreeAdapter and committed only after the batch is
 * processed. The add methods build a record from a parent folder and a tree item, then pass it
 * with the transaction to AddRecordInternalAsync. Remove and MoveRecords first run per-record
 * permission tests that write failures into a shared StringBuilder and list, and show a dialog
 * about them before the tree is changed. ReEvaluateFoldersView holds syncRoot while it collects
 * (node, visible) pairs from a cloned configuration tree, then removes or builds subtrees inside
 * one transaction.
 */
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data.Common;
using ZalriVio.Common.Enums;
using EnumsNS;
using GeneralUtilsObjectModel;
using log4net;
using paCommon.Core.Types;
using paCommon.Core.TypeExtensions;
using paCommon.Core.Utils.Enums.EnumExtensions;
using paCommon.Core.Utils.Exceptions;
using paCommon.Core.Utils.NumericExtensions;
using paCommon.Core.Utils.StringExtensions;
using paCommon.Core.Utils.Validation;
using paDBAccessor;
using paDBAccessor.DTO;
using paTools.CommunicationInterface.CalnoRixServer;
using paTools.CommunicationInterface.CalnoRixServer.paRDAccessor;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.Client.Cloud;
using paCommon.Core.Utils.DateTimeExtensions;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using paCommon.Core.Utils.Threading;
using paCommon.Core.Utils.Collections;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Folders;
using paClient.Core.Artifactory.Consts;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Configuration.Lib;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        /// <summary>
        /// Adds the machine setup items under oFolder as plain computer tree items by calling the
        /// private overload with a factory that wraps each item in cuComputerTreeItem.
        /// </summary>
        public async Task AddNewComputersMocked(paFolderRecord oFolder,
            IEnumerable<paMachineSetupItem> newComputers)
        {
            await AddNewComputersMocked(oFolder, newComputers, ms => new cuComputerTreeItem(ms));
        }

        /// <summary>
        /// Takes the same path as the plain overload, except that each item becomes a
        /// cuLinuxComputerTreeItem carrying extensionGuid.
        /// </summary>
        public async Task AddNewLinuxComputers(paFolderRecord oFolder,
            IEnumerable<paMachineSetupItem> newComputers, string extensionGuid)
        {
            await AddNewComputersMocked(oFolder, newComputers, ms => new cuLinuxComputerTreeItem(ms, extensionGuid));
        }

        /// <summary>
        /// Shared worker for the batch add. All items are added in one Add transaction, and a
        /// single RepositoryChanged event for the folder follows the commit.
        /// </summary>
        async Task AddNewComputersMocked(paFolderRecord oFolder, IEnumerable<paMachineSetupItem> newComputers,
            Func<paMachineSetupItem, cuComputerTreeItem> msToTreeItem)
        {
            if (oFolder == null)
                throw new ArgumentNullException("oFolder");
            if (newComputers == null)
                throw new ArgumentNullException("newComputers");

            // ToArray runs the factory for every item now, so a factory exception is thrown before
            // any transaction is opened.
            cuComputerTreeItem[] computersAsTreeItems = newComputers.Select(msToTreeItem).ToArray();
            using (DBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Add))
            {
                // Records are inserted in ascending sName order whatever the input order, e.g.
                // items named "B" then "A" are added as A, then B.
                foreach (cuComputerTreeItem ct in computersAsTreeItems.OrderBy(i => i.sName))
                {
                    paComputerRecord record = new paComputerRecord(oFolder, ct);

                    await AddRecordInternalAsync(record, dbTransaction);
                }

                // Commit is reached only after every AddRecordInternalAsync call has completed; an
                // exception from one of them leaves the block before commit and before the event
                // below.
                dbTransaction.Commit();
                // One event covers the whole batch; it names the folder and passes no individual
                // record.
                FireRepositoryChanged(
                    new RepositoryChangedEventArgs(oFolder, null, RepositoryItemChangeType.Add));
            }
        }

        /// <summary>
        /// Creates a folder with an empty description and Inherit auto-connect state under
        /// parentFolder, after an access check, and saves it in its own Add transaction.
        /// </summary>
        public async Task AddFolder(paFolderRecord parentFolder, string name)
        {
            if (parentFolder == null)
                throw new ArgumentNullException("oFolder");
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            // The access check runs before the record is created or a transaction is opened.
            parentFolder.AssertCanAccess();

            paFolderRecord folder = CreateNewFolderRecord(parentFolder, name, string.Empty, AutoConnectState.Inherit);

            using (DBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Add))
            {
                await AddRecordInternalAsync(folder, dbTransaction);
                dbTransaction.Commit();
            }
        }

        /// <summary>
        /// Same steps as the two-argument overload, with the caller's description and auto-connect
        /// state. It returns true whenever no exception escapes, so callers learn of failure only
        /// through exceptions.
        /// </summary>
        public async Task<bool> AddFolder(paFolderRecord oFolder, string name, string description, AutoConnectState excludeFromMonitor)
        {
            if (oFolder == null)
                throw new ArgumentNullException("oFolder");
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            oFolder.AssertCanAccess();

            paFolderRecord folder = CreateNewFolderRecord(oFolder, name, description, excludeFromMonitor);

            using (DBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Add))
            {
                await AddRecordInternalAsync(folder, dbTransaction);
                dbTransaction.Commit();
            }

            return true;
        }

        /// <summary>
        /// Wraps one machine setup item as a cuComputerTreeItem under oFolder and saves it in its
        /// own Add transaction. This method raises no RepositoryChanged event itself.
        /// </summary>
        public async Task<bool> AddComputer(paFolderRecord oFolder, paMachineSetupItem machineSetupItem)
        {
            if (oFolder == null)
                throw new ArgumentNullException("AddComputer::oFolder");
            if (machineSetupItem == null)
                throw new ArgumentNullException("AddComputer::machineSetupItem");

            oFolder.AssertCanAccess();

            cuComputerTreeItem oComputer = new cuComputerTreeItem(machineSetupItem);

            paComputerRecord record = new paComputerRecord(oFolder, oComputer);

            using (DBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Add))
            {
                await AddRecordInternalAsync(record, dbTransaction);
                dbTransaction.Commit();
            }

            return true;
        }

        /// <summary>
        /// Deletes records after permission checks. When some records fail, the user sees which
        /// ones and may choose to delete the rest. Survivors are removed from the tree and
        /// repository in one Delete transaction. With isRemoveHorizonEnv false, Hypervisor records
        /// are skipped entirely.
        /// </summary>
        public async Task Remove(IEnumerable<paRepositoryRecord> oRecords, TreeUpdateSource source, bool isRemoveHorizonEnv = true)
        {
            if (oRecords == null)
                throw new ArgumentNullException("oRecords");

            // NetScalerFolder records are dropped here, before any permission check, so this method
            // never deletes them.
            List<paRepositoryRecord> recordsToRemove = oRecords.Where(r => r.RepoType != eItemType.NetScalerFolder).ToList();

            // Gathers the failure messages from both permission tests; it later becomes the dialog
            // text.
            var sb = new StringBuilder();

            var recordsListWithNoDeletePermissions = new List<paRepositoryRecord>();

            // The loop runs backwards so that recordsToRemove.Remove can drop the current element
            // without shifting the indexes still to be visited.
            for (var i = recordsToRemove.Count() - 1; i >= 0; i--)
            {
                var record = recordsToRemove.ElementAt(i);
                // The locked-record test runs on the thread pool. Because of &&, the
                // remove-permission test runs only when the locked test passed.
                var passed = await Task.Run(() => EvaluateLockedRecordOperationTest(record, sb, recordsListWithNoDeletePermissions));
                passed = passed && EvaluateNonLockedRecordOperationTest(record, recordsListWithNoDeletePermissions, sb);

                if (!passed)
                {
                    recordsToRemove.Remove(record);
                    continue;
                }
            }

            if (recordsListWithNoDeletePermissions.Count > 0)
            {
                // Wording follows the count, e.g. one blocked record gives "this record" and two
                // give "these records".
                sb.AppendLine("\nYou can't delete " + (recordsListWithNoDeletePermissions.Count > 1 ? "these records " : "this record") + ":");

                foreach (var record in recordsListWithNoDeletePermissions)
                {
                    sb.AppendLine("    " + record.GetDispalyName());
                }

                if (recordsToRemove.Count() > 0)
                {
                    sb.AppendLine("\nDo you want to delete the other records?");
                }

                // When nothing is left to delete, the dialog only offers OK; otherwise Yes/No asks
                // whether to delete the remaining records.
                var dialogResult = DialogService.ShowMessageDialog(
                    Titles.REMOVE_FOLDER,
                    sb.ToString(),
                    recordsToRemove.Count() == 0 ? WPFMessageBoxButtons.OK : WPFMessageBoxButtons.YesNo,
                    null);

                // Both branches return before the transaction is created, so nothing is deleted
                // when every record failed or the user did not answer Yes.
                if (recordsToRemove.Count == 0)
                {
                    return;
                }
                else if (dialogResult != WPFMessageBoxResult.Yes)
                {
                    return;
                }
            }


            List<paFolderRecord> oFolders = new List<paFolderRecord>();

            // One Delete transaction covers every removal in the loop below and is committed once
            // after it.
            var dBTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Delete);

            // The activity log gets one entry per call, not one per record.
            DVActivityLogger.Log(Messages.ACTIVITY_LOG_RECORD_DELETE);

            foreach (paRepositoryRecord oRecord in recordsToRemove)
            {
                // For a Hypervisor, its cached Horizon environment properties are cleared by
                // setting them to null, and any exception is swallowed so removal goes on. The
                // record then falls through to the non-folder branch.
                if (oRecord.RepoType == eItemType.Hypervisor)
                {
                    if (!isRemoveHorizonEnv)
                        continue;
                    try
                    {
                        HorizonEnvironmentPropertiesPersistentCache.SetHorizonEnvironmentProperties(oRecord.oGuid.ToString(), null);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Non-hypervisor folders are emptied in three steps: each leaf returned by
                // AggregateLeaves is detached and removed, then the children of every subfolder of
                // the same RepoType are removed, and finally the folder's own child list is
                // cleared.
                if (oRecord is paFolderRecord && oRecord.RepoType != eItemType.Hypervisor)
                {
                    paFolderRecord oFolder = oRecord as paFolderRecord;
                    // Treat subtree's leaves

                    List<string> allLeavesGuids = AggregateLeaves(oFolder);

                    foreach (string guidPhrase in allLeavesGuids)
                    {
                        if (!oFolders.Any(x => x.Children.ContainsLeaf(guidPhrase)))
                        {
                            // A leaf GUID with no record found by FindRecordByGuid is skipped.
                            paRepositoryRecord childToRemove = FindRecordByGuid(guidPhrase);

                            if (childToRemove != null)
                            {
                                childToRemove.Parent.RemoveChild(childToRemove);
                                removeRecordFromRepository(childToRemove, dBTransaction, source);
                                // ComputersCount drops only for machine records, which keeps it
                                // equal to the number of computers still in the tree.
                                if (childToRemove is paMachineRecord)
                                    ComputersCount--;
                            }
                        }
                    }

                    // oSearchRecord is called with the folder's own RepoType. Results that are not
                    // paFolderRecord become null through "as" and are filtered out.
                    foreach (paFolderRecord folder in oFolder.oSearchRecord(oFolder.RepoType).Select(r => r as paFolderRecord).Where(p => p != null))
                    {
                        foreach (paRepositoryRecord child in folder.oChildRecords)
                            removeRecordFromRepository(child, dBTransaction, source);
                        // Each list is cleared after its loop rather than during it, so it is
                        // never changed while being enumerated.
                        folder.oChildRecords.Clear();
                    }

                    oFolder.oChildRecords.Clear();
                }
                else
                {
                    // A record without a parent skips RemoveChild but is still removed from the
                    // repository.
                    if (oRecord.Parent != null)
                    {
                        oRecord.Parent.RemoveChild(oRecord);
                    }
                    removeRecordFromRepository(oRecord, dBTransaction, source);


                    if (oRecord is paMachineRecord)
                        ComputersCount--;
                }
            }

            dBTransaction.Commit();
        }

        /// <summary>
        /// Removes the item by ObjectGuid from the pending configuration's Folders or
        /// RDPConnections collection. A null collection is first replaced by an empty one, so
        /// Remove is never called on null. Any type other than Folder or RDP throws
        /// InvalidOperationException.
        /// </summary>
        private void removeRecordFromRepositoryCollections(cuTreeItem treeItem)
        {
            switch (treeItem.eType)
            {
                case eItemType.Folder:
                    this.pendingConfiguration.Folders = this.pendingConfiguration.Folders ?? new KeyedConfigurationCollection<cuFolderTreeItem>();
                    this.pendingConfiguration.Folders.Remove(treeItem.ObjectGuid);
                    break;
                case eItemType.RDP:
                    this.pendingConfiguration.RDPConnections = this.pendingConfiguration.RDPConnections ?? new KeyedConfigurationCollection<cuRDPConnectionTreeItem>();
                    this.pendingConfiguration.RDPConnections.Remove(treeItem.ObjectGuid);
                    break;
                default:
                    throw new InvalidOperationException($"RDP item type is not supported: '${treeItem.eType}'");
            }
        }

        /// <summary>
        /// Applies new RDP properties to a record: if they equal the current lookup entry, nothing
        /// happens. A null argument clears the lookup entry; otherwise the changes are copied into
        /// the current entry. The credentials key is always written to the adapter, and a committed
        /// event is raised in some cases.
        /// </summary>
        public void SetRDPProperties(paRepositoryRecord record, RDPProperties properties)
        {
            bool propertiesChanged, enabledStateChanged;
            RDPProperties currentProps = RDPPropertiesLookup.LookUp[record.oGuid.ToString()];

            if (RDPProperties.AreEqual(currentProps, properties, out propertiesChanged, out enabledStateChanged))
                return;

            // When the record has no entry yet, RDPProperties.Default is stored in the lookup and
            // becomes the object that SyncChanges updates below.
            if (currentProps == null)
                currentProps = RDPPropertiesLookup.LookUp[record.oGuid.ToString()] = RDPProperties.Default;

            // A record with no parent that is itself a folder decides pending status on its own;
            // any other record uses its parent folder.
            var parentFolder = record.Parent == null ? record as paFolderRecord : record.Parent;
            bool isPendingItem = IsPendingConfigurationItem(parentFolder);

            // The empty string is the key written to the adapter when properties is null.
            string credentialsKey = string.Empty;
            if (properties == null)
            {
                RDPPropertiesLookup.LookUp[record.oGuid.ToString()] = null;
            }
            else
            {
                currentProps.SyncChanges(properties);
                currentProps.RecordGuid = record.oGuid.ToString();

                credentialsKey = properties.CredentialsKey;
            }

            this.repositoryTreeAdapter.SetRecordRDPCredentials(record.oGuid.ToString(), credentialsKey, true);

            // Example: if only the enabled flag differs (propertiesChanged false,
            // enabledStateChanged true), the event fires even for a record that is not pending.
            // For a non-pending record whose other properties changed, no event is raised here.
            if (isPendingItem || (!propertiesChanged && enabledStateChanged))
            {
                var changedRecords = new List<paRepositoryRecord>();
                changedRecords.Add(record);
                this.RaiseRDPPropertiesCommitted(new RDPPropertiesCommitedEventArgs(changedRecords));
            }
        }

        /// <summary>
        /// Treats any exception from EvaluateRemovePermissions as a denial: it adds the record to
        /// the list, appends "'name' message" to sb, and returns false.
        /// </summary>
        private bool EvaluateNonLockedRecordOperationTest(paRepositoryRecord record, List<paRepositoryRecord> recordsListWithNoDeletePermissions, StringBuilder sb)
        {
            try
            {
                this.repositoryTreeAdapter.EvaluateRemovePermissions(record);

                return true;
            }
            catch (Exception ex)
            {
                recordsListWithNoDeletePermissions.Add(record);
                sb.AppendLine("'" + record.GetDispalyName() + "' " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Applies the same rule to EvaluateAddPermissions against the move target: any exception
        /// adds the record to the list, writes its message to sb, and yields false.
        /// </summary>
        private bool EvaluateTransferLockedRecordOperationTest(paFolderRecord target, paRepositoryRecord record, List<paRepositoryRecord> recordsListWithNoDeletePermissions, StringBuilder sb)
        {
            try
            {
                this.repositoryTreeAdapter.EvaluateAddPermissions(target, record);

                return true;
            }
            catch (Exception ex)
            {
                recordsListWithNoDeletePermissions.Add(record);
                sb.AppendLine("'" + record.GetDispalyName() + "'" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Moves records into target. For each record (in reverse order), records already in target
        /// are skipped. Each other record must pass the lock test, a duplicate check and the
        /// add-permission test, and is then moved in memory and updated in the transaction at once.
        /// If any record failed, a dialog is shown and the method returns without committing.
        /// Otherwise the transaction is committed, an Update event is raised, and moved records get
        /// Inherit auto-connect.
        /// </summary>
        public async Task MoveRecords(ICollection<paRepositoryRecord> oRecords, paFolderRecord target, TreeUpdateSource source)
        {
            if (oRecords == null)
                throw new ArgumentNullException("oRecords");
            if (target == null)
                throw new ArgumentNullException("target");

            // This is the same list object as target.oChildRecords, so records added below are
            // seen by the Contains check on later iterations.
            List<paRepositoryRecord> sameFolderList = target.oChildRecords;
            List<string> records = new List<string>();
            DBTransaction dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.Move);
            StringBuilder sb = new StringBuilder();
            var recordsListWithNoDeletePermissions = new List<paRepositoryRecord>();

            for (var i = oRecords.Count() - 1; i >= 0; i--)
            {
                var record = oRecords.ElementAt(i);
                // Records already in target are skipped before any test, so they are not added to
                // records and their auto-connect state is left as it is.
                if (record.Parent != null && record.Parent.Equals(target))
                    continue;

                var passed = await Task.Run(() => EvaluateLockedRecordOperationTest(record, sb, recordsListWithNoDeletePermissions));

                // When the target's child list already contains the record, a message is added and
                // the record fails. This failure does not put it into
                // recordsListWithNoDeletePermissions.
                if (sameFolderList.Contains(record))
                {
                    sb.AppendLine("There is already " + (record.oIsFolder ? "a folder with the name " : "an item with the same name ") + "in the target folder: " + record.ObjectName);
                    passed = false;
                }
                // The add-permission test runs only when the earlier checks passed.
                passed = passed && EvaluateTransferLockedRecordOperationTest(target, record, recordsListWithNoDeletePermissions, sb);

                if (!passed)
                    continue;

                // move to new parent folder
                record.Parent.RemoveChild(record);
                // The record is taken off its old parent first, then appended to the target's
                // children.
                target.oChildRecords.Add(record);
                updateRecordInRepository(record, dbTransaction, source);

                records.Add(record.oGuid.ToString());
            }
            if (recordsListWithNoDeletePermissions.Count > 0)
            {
                // Only the parent of the first blocked record is named, e.g. three blocked records
                // from different folders report the first one's folder.
                sb.AppendLine($"\nYou can't perform the move from {recordsListWithNoDeletePermissions[0].Parent.ObjectName}" +
                    $" to {target.ObjectName}");

                // The extra line is added when fewer records were blocked than were passed in.
                if (recordsListWithNoDeletePermissions.Count < oRecords.Count())
                {
                    sb.AppendLine("\nSome records will be moved.");
                }

                DialogService.ShowMessageDialog(
                    Titles.TRANSFER_RECORD,
                    sb.ToString(),
                    WPFMessageBoxButtons.OK,
                    null);


                return;
            }
            // Runs for every record passed in, including those skipped because they were already
            // in target.
            foreach (var eachRecord in oRecords)
            {
                removeFromFolderTreeCollections(eachRecord);
            }
            dbTransaction.Commit();

            FireRepositoryChanged(new RepositoryChangedEventArgs(target, null, RepositoryItemChangeType.Update));

            // Only moved records are reset to Inherit. If that call fails, the adapter's last
            // error description is shown, or empty text when there is no error.
            if (records.Count > 0)
            {
                if (!repositoryTreeAdapter.SetRecordsAutomaticRDPConnection(records.ToArray(), AutoConnectState.Inherit))
                {
                    Problem problem = repositoryTreeAdapter.GetLastError();
                    DialogService.ShowMessageDialog(
                        Titles.AUTOMATIC_RDP_CONNECTION_FAILED_ERROR,
                        problem != null ? problem.oDescription : "",
                        WPFMessageBoxButtons.OK, null);
                }
            }
        }

        /// <summary>
        /// Indexes the record while holding syncRoot, then raises the Add event after the lock is
        /// released.
        /// </summary>
        private void addRecordToRepository(paRepositoryRecord oRecord)
        {
            lock (this.syncRoot)
            {
                this.IndexRecord(oRecord);
            }
            this.FireRepositoryChanged(new RepositoryChangedEventArgs(oRecord.Parent, oRecord, RepositoryItemChangeType.Add));
        }

        /// <summary>
        /// Fires the hypervisor view permission restored event for the given record.
        /// </summary>
        /// <param name="record">Record whose view permission changed</param>
        /// <param name="canConnect">Indicates whether the connection has been restored or removed</param>
        public void DoFireHypervisorPermissionRestoreEvent(paRepositoryRecord record, bool canConnect)
        {
            // The event arguments carry the record's parent as well as the record and the
            // canConnect flag.
            var args = new HypervisorViewPermissionRestoredEventArgs(record.Parent, record, canConnect);
            FireHypervisorViewPermissionRestored(args);
        }

        /// <summary>
        /// Removes a record from the tree and the index. A record without a parent is left
        /// untouched and no event is raised. When removeCredentials is set, its RDP credentials and
        /// properties are cleared and its auto-connect state is reset to Inherit.
        /// </summary>
        private void removeRecordFromRepository(paRepositoryRecord oRecord, bool removeCredentials = false, bool commitCredentials = true)
        {
            // The parent is read once at the start and reused for the Remove event after the
            // record has been detached.
            var parent = oRecord.Parent;

            if (parent == null)
                return;

            parent.RemoveChild(oRecord);
            if (oRecord is paMachineRecord)
                this.ComputersCount--;

            log.Debug(string.Format("event_name=RemoveFolderTreeRecord objectGuid={0}", oRecord.oGuid));
            this.recordsByGuid.Remove(oRecord.oGuid.ToString());

            if (removeCredentials)
            {
                this.repositoryTreeAdapter.SetRecordRDPCredentials(oRecord.oGuid.ToString(), null, commitCredentials);
                this.repositoryTreeAdapter.SetRDPProperties(oRecord.oGuid.ToString(), null);
                this.repositoryTreeAdapter.SetAutoConnectState(oRecord.oGuid.ToString(), AutoConnectState.Inherit);
            }

            this.FireRepositoryChanged(new RepositoryChangedEventArgs(parent, oRecord, RepositoryItemChangeType.Remove));
        }

        /// <summary>
        /// Ignores a null record. Otherwise it has the parent rekey the child and raises a Rename
        /// event carrying the old name.
        /// </summary>
        private void renameRecordInRepository(paRepositoryRecord oRecord, string oldName)
        {
            if (oRecord == null)
                return;
            if (oRecord.Parent != null)
                oRecord.Parent.RekeyChild(oRecord);
            this.FireRepositoryChanged(
                new RepositoryChangedEventArgs(oRecord.Parent, oRecord,
                RepositoryItemChangeType.Rename) { OldRecordName = oldName });
        }

        /// <summary>
        /// Runs entirely under syncRoot. When owner, membership or permission data changed, it
        /// walks a clone of the configuration tree and queues Linux DC nodes with their visibility.
        /// Hidden nodes have their subtrees removed; visible nodes missing from the tree are built
        /// and added, all in one transaction.
        /// </summary>
        public void ReEvaluateFoldersView(CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyUpdateResponse response)
        {
            lock (syncRoot)
            {
                CalnoRix.Configuration.Tree<cuTreeItem> oClonedTree = configuration.CreateTree();
                List<Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>> pendingChanges = new List<Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>>();

                Dictionary<string, string> guidFilter = null;

                bool isVisible = true;
                var isVisibleInTree = true;

                cuLinuxDCConnectionTreeItem linuxConnection = null;

                cuBaseFolderItem linuxFolder = null;

                if (response.IsPermissionChanged)
                {
                    // Record ids become both keys and values, compared case-insensitively.
                    guidFilter = response.RecordsId.ToDictionary(k => k, StringComparer.InvariantCultureIgnoreCase);
                }

                if (response.IsOwnerChanged || response.IsMembershipChanged || response.IsPermissionChanged)
                {
                    // The walk keeps only the last Linux DC folder and the last Linux DC
                    // connection it meets, because later matches overwrite earlier ones.
                    oClonedTree.PreOrder(oTreeItem =>
                    {

                        if (response.IsOwnerChanged)
                        {
                            if (oTreeItem.eType == eItemType.LinuxDataCollectorFolder)
                            {
                                linuxFolder = (cuBaseFolderItem)oTreeItem;
                            }
                            if (oTreeItem.eType == eItemType.LinuxDataCollectorConnection)
                            {
                                // The connection is looked up in the configuration by a
                                // case-insensitive ObjectGuid match.
                                linuxConnection =
                                    this.configuration.LinuxDCConnections.FirstOrDefault(x =>
                                        x.Value.ObjectGuid.Equals(oTreeItem.ObjectGuid,
                                            StringComparison.InvariantCultureIgnoreCase)).Value;
                            }
                        }
                    });


                    // A found folder takes precedence: every Linux DC connection whose ParentGuid
                    // matches the folder's GUID is added, and the single connection found is used
                    // only when no folder was found.
                    if (linuxFolder != null)
                    {
                        foreach (var linuxDCFolder in configuration.LinuxDCConnections)
                        {
                            if (
                                linuxDCFolder.Value.ParentGuid.Equals(linuxFolder.ObjectGuid,
                                    StringComparison.InvariantCultureIgnoreCase))
                            {
                                var item = this.configuration.LinuxDCConnections[linuxDCFolder.Key];

                                AddLinuxComputers(
                                    oClonedTree,
                                    pendingChanges,
                                    isVisible,
                                    item);
                            }
                        }
                    }
                    else if (linuxConnection != null)
                    {
                        AddLinuxComputers(oClonedTree,
                            pendingChanges,
                            isVisible, linuxConnection);
                    }

                    // Runs whenever any of the three change flags is set, whether or not a Linux
                    // folder or connection was found.
                    CreateLinuxDCConnectionsTreeNodes(oClonedTree, pendingChanges);
                }

                // With nothing queued, no transaction is created and no events are raised.
                if (pendingChanges.Count > 0)
                {
                    var dbTransaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

                    // The start and commit events enclose all the removals and additions below.
                    this.FireRepositoryChangedStart(new RepositoryChangedEventArgs(null, null, RepositoryItemChangeType.Remove));

                    foreach (var ct in pendingChanges)
                    {
                        CalnoRix.Configuration.TreeNode<cuTreeItem> oTreeNode = ct.Item1;
                        cuTreeItem oTreeItem = oTreeNode.Data;

                        // Item2 false means the node should be hidden, so its record's subtree is
                        // removed; true means it should be added when it is missing.
                        if (!ct.Item2)
                        {

                            if (this.IsFolderItemType(oTreeItem.eType))
                            {
                                // Pattern matching skips GUIDs that have no record or whose record
                                // is not a folder.
                                if (this.FindRecordByGuid(oTreeItem.ObjectGuid) is paFolderRecord folderRecord)
                                    this.RemoveSubtree(folderRecord, true, false, dbTransaction, false);
                            }
                            else if (this.IsConnectionItemType(oTreeItem.eType))
                            {
                                var connectionRecord = this.FindRecordByGuid(oTreeItem.ObjectGuid) as paFolderRecord;
                                if (connectionRecord != null)
                                    this.RemoveSubtree(connectionRecord, true, false, dbTransaction, false);
                            }
                            else if (oTreeItem.eType == eItemType.Computer)
                            {
                                if (this.FindRecordByGuid(oTreeItem.ObjectGuid) is paLinuxComputerRecord linuxComputerRecord)
                                    this.RemoveSubtree(linuxComputerRecord, true, false, dbTransaction, false);
                            }
                        }
                        else
                        {
                            bool recordExists = this.FindRecordByGuid(oTreeItem.ObjectGuid) != null;

                            var parentRecord = this.FindRecordByGuid(oTreeItem.ParentGuid);

                            // Example: a node whose GUID is already indexed is skipped, as is a
                            // node whose parent GUID has no record.
                            if (!recordExists && parentRecord != null)
                            {
                                var subTree = oClonedTree.SubTree(oTreeNode);

                                // The subtree is built into records and handed to
                                // AddRecordToTransaction in pre-order, so each parent is added
                                // before its children.
                                this.BuildFolderTree(subTree, false, true, null, null)
                                    .PreOrder(this.AddRecordToTransaction);
                            }
                        }
                    }

                    dbTransaction.Commit();

                    this.FireRepositoryChangedCommit(new RepositoryChangedEventArgs(null, null, RepositoryItemChangeType.Remove));
                }
            }
        }

        /// <summary>
        /// Runs only when a root node exists. It compares "any hypervisor name state is true" with
        /// the cached isTreeReadyFlag and returns when they match. Otherwise it stores the new
        /// value and queues the root with that state. It also queues each Linux DC connection that
        /// has a recorded state.
        /// </summary>
        private void CreateLinuxDCConnectionsTreeNodes(CalnoRix.Configuration.Tree<cuTreeItem> tree,
            List<Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>> pendingChanges)
        {
            if (this.rootNode != null)
            {
                bool anyStateSet = this.IsAnyHypervisorNameStateSet();
                // isTreeReadyFlag starts null, so the first call always goes on. Example: two
                // calls that both compute true queue nodes only on the first call.
                if (this.isTreeReadyFlag != null && this.isTreeReadyFlag.Value == anyStateSet)
                    return;

                this.isTreeReadyFlag = anyStateSet;

                CalnoRix.Configuration.TreeNode<cuTreeItem> rootTreeNode =
                    tree.GetNode(this.rootNode.Data);

                // Duplicates are found by case-insensitive sName, not by GUID, both here and for
                // the connections below.
                if (pendingChanges.FirstOrDefault(ci =>
                    ci.Item1.Data.sName.Equals(rootTreeNode.Data.sName,
                        StringComparison.InvariantCultureIgnoreCase)) == null)
                    pendingChanges.Add(new Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>(rootTreeNode, anyStateSet));

                foreach (var ci in this.configuration.LinuxDCConnections)
                {
                    if (pendingChanges.FirstOrDefault(ct => ct.Item1.Data.sName.Equals(ci.Value.sName, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        var child = tree.GetNode(ci.Value);

                        // Connections with no entry in hypervisorNameStates are not queued.
                        if (this.hypervisorNameStates.ContainsKey(ci.Key))
                        {
                            bool state = this.hypervisorNameStates[ci.Key];
                            pendingChanges.Add(new Tuple<CalnoRix.Configuration.TreeNode<cuTreeItem>, bool>(child, state));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first true value; an empty dictionary yields false.
        /// </summary>
        private bool IsAnyHypervisorNameStateSet()
        {
            foreach (var state in this.hypervisorNameStates)
            {
                if (state.Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Seven types count as folders, Hypervisor among them, even though Remove handles
        /// Hypervisor records separately.
        /// </summary>
        private bool IsFolderItemType(eItemType itemType)
        {
            return itemType == eItemType.Folder ||
                itemType == eItemType.Hypervisor ||
                itemType == eItemType.HFolder ||
                itemType == eItemType.LinuxDataCollectorFolder ||
                itemType == eItemType.NetScalerFolder ||
                itemType == eItemType.AwsFolder ||
                itemType == eItemType.XDFolder;
        }

        /// <summary>
        /// Four types count as connections; Computer is handled in its own branch in
        /// ReEvaluateFoldersView.
        /// </summary>
        private bool IsConnectionItemType(eItemType itemType)
        {
            return itemType == eItemType.LinuxDataCollectorConnection ||
                itemType == eItemType.XDSite ||
                itemType == eItemType.AwsConnection ||
                itemType == eItemType.AzureConnection;
        }
    }
}
