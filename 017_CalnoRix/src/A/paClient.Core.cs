/*
 * Three handlers derived from LZP connect folder-tree configuration items with their models: JIP
 * handles AWS connections, BIP handles computers and CIP handles folders. Each one names its
 * folder item type through H and makes sure its collection exists through G. It returns that
 * collection through O, copies a model into an item through L and builds a model from an item
 * through R. JIP and BIP compare an item with an incoming model in M and queue change events into
 * FoldersUpdateData, and JIP also merges removal and connect-via updates in PP. CIP repairs the
 * folder batch in T, removing folders whose parent is missing and moving folders caught in parent
 * cycles under the root, while BIP keeps a caller-supplied name map in step with its collection.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using CalnoRix.Configuration;
using CalnoRix.General;

using log4net;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.InformationSources;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.Computers;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.AWS;

namespace A {
    /// <summary>
    /// Handles AWS connection items and turns differences in connection settings, and removals,
    /// into ExtensionConnectionSettingsChangedEventArgs queued on FoldersUpdateData.
    /// </summary>
    internal class JIP : LZP<cuAwsConnectionTreeItem, AwsConnectionModel> {
        
        public JIP(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : 
                base(dependenciesProvider, jsonSerializer) {
        }
        
        public override System.Collections.Generic.IEnumerable<FolderItemType> H {
            get {
                yield return FolderItemType.AwsConnection;
            }
        }
        
        /// <summary>
        /// Calls DefinePresets on each AWS connection in the batch and passes it the whole batch;
        /// descriptor and configuration are not read here.
        /// </summary>
        public override void T(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batch) {
            foreach (cuAwsConnectionTreeItem connection in batch.AwsConnections) {
                connection.DefinePresets(batch);
            }
        }
        
        public override void G(cuFolderTreeConfiguration configuration) {
            // Replaces a null collection with an empty one and leaves an existing one untouched,
            // so calling it more than once does no harm.
            configuration.AwsConnections = (configuration.AwsConnections ?? new KeyedConfigurationCollection<cuAwsConnectionTreeItem>());
        }
        
        protected override KeyedConfigurationCollection<cuAwsConnectionTreeItem> O(cuFolderTreeConfiguration configuration) {
            return configuration.AwsConnections;
        }
        
        protected override void L(cuAwsConnectionTreeItem item, AwsConnectionModel model) {
            QZP.J(item, model);
        }
        
        protected override FolderItemModel R(cuAwsConnectionTreeItem item) {
            // The presets and the connect-via list are converted through QZP, and every other
            // argument is taken from the item as it is; the argument order must match the
            // AwsConnectionModel constructor.
            return new AwsConnectionModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, QZP.M(item), item.OverridePresets, item.FolderType, item.RegionDisplayName, item.ServiceUrl, item.AccessKey, item.RegionIndex, item.AccountName, item.RunActionUserID, item.LastChangeSet, QZP.JP(item.ConnectVia), item.KeyChainId, item.AwsConnectionType);
        }
        
        protected override void S(cuAwsConnectionTreeItem item, FoldersUpdateData updateData) {
            base.S(item, updateData);
            CW(item);
        }
        
        protected override void M(cuAwsConnectionTreeItem item, AwsConnectionModel model, FoldersUpdateData updateData, bool isResponse) {
            base.M(item, model, updateData, isResponse);
            // The key chain ids are compared before the connection checks below, so EW runs even
            // when the method returns early because nothing else changed.
            EW(item.KeyChainId, model.KeyChainId, model);
            // Only these six fields count as connection details: region display name, service URL,
            // access key, region index, account name and run-action user.
            bool connectionDetailsChanged = ((item.RegionDisplayName != model.RegionDisplayName) 
                        || (item.ServiceUrl != model.ServiceUrl) 
                        || (item.AccessKey != model.AccessKey) 
                        || (item.RegionIndex != model.RegionIndex) 
                        || (item.AccountName != model.AccountName) 
                        || (item.RunActionUserID != model.RunActionUserId));
            // VNP.J compares the item's ConnectVia with the model's data collectors; this result
            // is kept apart from connectionDetailsChanged so the event can report the two kinds of
            // change separately.
            bool viaSettingsChanged = VNP.J(item.ConnectVia, model.DataCollectors);
            if (((connectionDetailsChanged == false) 
                        && (viaSettingsChanged == false))) {
                return;
            }
            // The event needs the live paAwsConnection record; if FP holds no record of that type
            // for the guid, the change is dropped and no event is raised.
            paAwsConnection AwsConnection = (FP.FindRecordByGuid(model.ObjectGuid) as paAwsConnection);
            if ((AwsConnection == null)) {
                return;
            }
            ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs();
            args.ConnectionDetailsChanged = connectionDetailsChanged;
            args.ViaSettinsChanged = viaSettingsChanged;
            args.ExtensionConnection = AwsConnection;
            args.IsResponse = isResponse;
            updateData.AddExtensionConnectionChange(args);
        }
        
        /// <summary>
        /// Collects at most one event per connection guid from two update categories. Example: a
        /// removal of guid X followed by a via update for X leaves eventsByGuid[X] with both
        /// ConnectionDetailsChanged and ViaSettinsChanged set to true, and IsResponse taken from
        /// the via update because that update writes last.
        /// </summary>
        public override void PP(ConfigurationUpdateEventsArgs updates, FoldersUpdateData updateData) {
            Dictionary<string, ExtensionConnectionSettingsChangedEventArgs> eventsByGuid = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();
            foreach (ConfigurationElementUpdateEventArgs update in updates.GetCategoryUpdates("AwsConnection")) {
                // Only removals count in this category; updates of any other type here are
                // ignored.
                if ((update.UpdateType != UpdateRequestType.Remove)) {
                    continue;
                }
                cuAwsConnectionTreeItem item = (update.ElementObject as cuAwsConnectionTreeItem);
                // Elements that are not AWS connection items are skipped, and so are items added
                // in this same update.
                if (((item == null) 
                            || updateData.IsJustAdded(item.ObjectGuid))) {
                    continue;
                }
                ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs();
                args.ConnectionDetailsChanged = true;
                args.IsResponse = update.IsResponse;
                eventsByGuid[item.ObjectGuid] = args;
            }
            // Via updates of every type are taken; EA resolves each one to an AWS connection item,
            // and a null result skips the update.
            foreach (ConfigurationElementUpdateEventArgs update in updates.GetCategoryUpdates("AWSConnectionVia")) {
                cuAwsConnectionTreeItem item = cuAwsConnectionTreeItem.EA(update);
                if (((item == null) 
                            || updateData.IsJustAdded(item.ObjectGuid))) {
                    continue;
                }
                ExtensionConnectionSettingsChangedEventArgs args;
                if ((eventsByGuid.TryGetValue(item.ObjectGuid, out args) == false)) {
                    args = new ExtensionConnectionSettingsChangedEventArgs();
                    eventsByGuid[item.ObjectGuid] = args;
                }
                args.ViaSettinsChanged = true;
                args.IsResponse = update.IsResponse;
            }
            // An event whose guid no longer resolves to a paAwsConnection record through FP is
            // dropped rather than queued without a connection.
            foreach (KeyValuePair<string, ExtensionConnectionSettingsChangedEventArgs> pair in eventsByGuid) {
                paAwsConnection AwsConnection = (FP.FindRecordByGuid(pair.Key) as paAwsConnection);
                if ((AwsConnection == null)) {
                    continue;
                }
                pair.Value.ExtensionConnection = AwsConnection;
                updateData.AddExtensionConnectionChange(pair.Value);
            }
        }
    }
    
    
    /// <summary>
    /// Handles computer items: incoming computers are matched by name rather than guid, and adds
    /// and removals are mirrored into the name map and into associationIndex.
    /// </summary>
    internal class BIP : LZP<cuComputerTreeItem, ComputerModel>, ZNP, CNP {
        private static readonly ILog Log = LogManager.GetLogger("A.BIP");
        
        private readonly YNP associationIndex;
        
        /// <summary>
        /// Set by XP and cleared by QP; YP and ZP use it without a null check, so XP must run
        /// before any item is added or removed.
        /// </summary>
        private ConcurrentDictionary<string, cuComputerTreeItem> computerItemsByName;
        
        public BIP(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer, YNP associationIndex) : 
                base(dependenciesProvider, jsonSerializer) {
            if ((associationIndex == null)) {
                throw new System.ArgumentNullException("associationIndex");
            }
            this.associationIndex = associationIndex;
        }
        
        public override System.Collections.Generic.IEnumerable<FolderItemType> H {
            get {
                yield return FolderItemType.Computer;
            }
        }
        
        public override void G(cuFolderTreeConfiguration configuration) {
            configuration.Computers = (configuration.Computers ?? new KeyedConfigurationCollection<cuComputerTreeItem>());
        }
        
        public void XP(ConcurrentDictionary<string, cuComputerTreeItem> computerItemsByName) {
            if ((computerItemsByName == null)) {
                throw new System.ArgumentNullException("computerItemsByName");
            }
            this.computerItemsByName = computerItemsByName;
        }
        
        public void QP() {
            this.computerItemsByName = null;
        }
        
        protected override KeyedConfigurationCollection<cuComputerTreeItem> O(cuFolderTreeConfiguration configuration) {
            // G is called first, so the returned collection is never null, even if Computers was
            // never set.
            this.G(configuration);
            return configuration.Computers;
        }
        
        protected override void L(cuComputerTreeItem item, ComputerModel model) {
            QZP.J(item, model);
        }
        
        protected override FolderItemModel R(cuComputerTreeItem item) {
            return QZP.JP(item);
        }
        
        /// <summary>
        /// The existing item is looked up by model.Name through IZP.Instance, not by guid, so a
        /// model with a new guid but a known name resolves to the stored computer; the lock is the
        /// same SyncRoot that YP and ZP take.
        /// </summary>
        protected override bool CP(KeyedConfigurationCollection<cuComputerTreeItem> collection, ComputerModel model, out cuComputerTreeItem existingItem) {
            lock (collection.SyncRoot) {
                existingItem = IZP.Instance.TryGetComputerByName(model.Name);
                return (existingItem != null);
            }
        }
        
        protected override void YP(KeyedConfigurationCollection<cuComputerTreeItem> collection, cuComputerTreeItem item) {
            lock (collection.SyncRoot) {
                base.YP(collection, item);
                // The name map and the association index are updated inside the same lock as the
                // collection removal, and TryRemove ignores a name that is not in the map.
                this.computerItemsByName.TryRemove(item.sName, out _);
                this.associationIndex.Q(item.ObjectGuid);
            }
        }
        
        protected override void ZP(KeyedConfigurationCollection<cuComputerTreeItem> collection, cuComputerTreeItem item) {
            lock (collection.SyncRoot) {
                base.ZP(collection, item);
                // Both factories return the item, so a later computer with the same name replaces
                // the earlier one in the name map.
                this.computerItemsByName.AddOrUpdate(item.sName, (string _) => item, (string _, cuComputerTreeItem __) => item);
            }
        }
        
        protected override void S(cuComputerTreeItem item, FoldersUpdateData updateData) {
            base.S(item, updateData);
            // A computer that was not added in this update but that IZP cannot find by name is
            // logged and queued again as a new item.
            if (((updateData.IsJustAdded(item.ObjectGuid) == false) 
                        && (IZP.Instance.TryGetComputerByName(item.sName) == null))) {
                BIP.Log.Warn(("event_name=forcedComputerAdding computerGuid=" + (item.ObjectGuid + (" computerName=" + item.sName))));
                updateData.AddNewItem(item);
            }
        }
        
        protected override void M(cuComputerTreeItem item, ComputerModel model, FoldersUpdateData updateData, bool isResponse) {
            base.M(item, model, updateData, isResponse);
            BIP.NotifyExtensionGuidChange(item, model, updateData);
            this.NotifyOutboundReadyChange(item, model, updateData);
        }
        
        private static void NotifyExtensionGuidChange(cuComputerTreeItem item, ComputerModel model, FoldersUpdateData updateData) {
            // The ExtensionGuid strings are compared with ==; when they differ, the event records
            // the object guid together with the old and new values.
            if ((item.ExtensionGuid == model.ExtensionGuid)) {
                return;
            }
            ExtensionGuidChangeEventArgs args = new ExtensionGuidChangeEventArgs(model.ObjectGuid, item.ExtensionGuid, model.ExtensionGuid);
            updateData.AddComputersWithExtensionGuidChanges(args);
        }
        
        private void NotifyOutboundReadyChange(cuComputerTreeItem item, ComputerModel model, FoldersUpdateData updateData) {
            long? currentSqn = item.OutboundReadySqn;
            long? newSqn = model.OutboundReadySqn;
            // The two nullable sequence numbers count as equal only when both are null or both
            // hold the same value. Example: current null and new 0 both give 0 from
            // GetValueOrDefault, but HasValue differs, so the change is reported.
            if ((currentSqn.GetValueOrDefault() == newSqn.GetValueOrDefault() & (currentSqn.HasValue == newSqn.HasValue))) {
                return;
            }
            // The queued entry is built by BP from the new model, not from the item.
            updateData.AddComputerWithOutboundReadyChanges(BP(model));
        }
        
        /// <summary>
        /// Each pair holds the current item first and a second item whose model, built through
        /// QZP.JP, is compared against it; isResponse is always true here.
        /// </summary>
        public void UP(IEnumerable<Tuple<cuComputerTreeItem, cuComputerTreeItem>> items, FoldersUpdateData updateData) {
            foreach (Tuple<cuComputerTreeItem, cuComputerTreeItem> pair in items) {
                this.M(pair.Item1, QZP.JP(pair.Item2), updateData, true);
            }
        }
    }
    
    
    /// <summary>
    /// Handles folder items; in T it also checks the batch's root folder and repairs parent links.
    /// </summary>
    internal class CIP : LZP<cuFolderTreeItem, FolderModel> {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(CIP));
        
        public CIP(CalnoRix.ZalriVio.Client.IComponentDependenciesProvider dependenciesProvider, CalnoRix.Configuration.IJsonSerializer jsonSerializer) : 
                base(dependenciesProvider, jsonSerializer) {
        }
        
        public override System.Collections.Generic.IEnumerable<FolderItemType> H {
            get {
                yield return FolderItemType.Folder;
            }
        }
        
        public override void T(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batch) {
            cuFolderTreeItem root;
            // The root folder is the one whose guid is the empty Guid in string form; if the batch
            // lacks it, an organization root named after the descriptor is created and added.
            if ((batch.TryGetFolder(System.Guid.Empty.ToString(), out root) == false)) {
                root = cuFolderTreeConfiguration.CreateOrganizationRoot(descriptor.DisplayName);
                batch.AddFolderItem(root);
                CIP.Log.Info("Root folder element was missing");
            }
            else {
                string rootName = root.sName;
                // A root named Standalone is always renamed, even when the descriptor's name is
                // also Standalone; any other root is renamed only when its name differs from the
                // descriptor's, ignoring case, and both sName and Path get the new name.
                if (System.String.Equals(rootName, "Standalone", System.StringComparison.OrdinalIgnoreCase)) {
                    CIP.Log.Info("Changing root folder name");
                    batch.UpdateItem(root, delegate (cuFolderTreeItem folder) {
                        folder.sName = (folder.Path = descriptor.DisplayName);
                    });
                }
                else {
                    if ((System.String.Equals(rootName, descriptor.DisplayName, System.StringComparison.OrdinalIgnoreCase) == false)) {
                        CIP.Log.Info("Changing root folder name");
                        batch.UpdateItem(root, delegate (cuFolderTreeItem folder) {
                            folder.sName = (folder.Path = descriptor.DisplayName);
                        });
                    }
                }
            }
            foreach (cuFolderTreeItem item in batch.Folders) {
                // A folder is kept when its parent is empty, is the root guid, or is another
                // folder in the batch, and is removed otherwise; only direct parents are checked,
                // so cycles are left to EnsureTreeIsNonCircular.
                if ((System.String.IsNullOrEmpty(item.ParentGuid) || (System.String.Equals(item.ParentGuid, System.Guid.Empty.ToString(), System.StringComparison.OrdinalIgnoreCase) || batch.TryGetFolder(item.ParentGuid, out cuFolderTreeItem _))))
                    continue;
                CIP.Log.Warn(("Deleting folder with missing parent: " + (item.ObjectGuid + (", " + item.Path))));
                batch.RemoveFolderItem(item);
            }
            // Runs after the missing-parent pass, so each remaining parent guid is empty, is the
            // root, or points to a folder in the batch.
            this.EnsureTreeIsNonCircular(batch);
        }
        
        /// <summary>
        /// Builds a tree from the batch, breaks two-folder cycles by moving both folders under the
        /// root, and then gives the root as parent to every folder that the root cannot reach. Any
        /// exception is logged and swallowed, and the updates already made stay in the batch.
        /// </summary>
        private void EnsureTreeIsNonCircular(BatchFolderUpdate batch) {
            try {
                IDictionary<string, TreeNode<cuFolderTreeItem>> folderItemsByGuid = new Dictionary<string, TreeNode<cuFolderTreeItem>>();
                Tree<cuFolderTreeItem> foldersTree = new Tree<cuFolderTreeItem>();
                List<cuFolderTreeItem> children = new List<cuFolderTreeItem>();
                TreeNode<cuFolderTreeItem> rootNode = null;
                foreach (cuFolderTreeItem item in batch.Folders) {
                    TreeNode<cuFolderTreeItem> node = new TreeNode<cuFolderTreeItem>(item);
                    folderItemsByGuid[item.ObjectGuid] = node;
                    // Every folder except the root goes into children; the root becomes rootNode,
                    // and its ParentGuid is forced to empty.
                    if ((System.String.Equals(item.ObjectGuid, System.Guid.Empty.ToString(), System.StringComparison.OrdinalIgnoreCase) == false)) {
                        children.Add(item);
                        continue;
                    }
                    if ((node.Data.ParentGuid != System.String.Empty)) {
                        node.Data.ParentGuid = System.String.Empty;
                        // The new value is written on the item before UpdateItem is called, so the
                        // delegate passed is empty.
                        batch.UpdateItem(node.Data, delegate (cuFolderTreeItem folder) {
                        });
                    }
                    rootNode = node;
                }
                TreeNode<cuFolderTreeItem> storedNode = null;
                TreeNode<cuFolderTreeItem> existingNode = null;
                foreach (cuFolderTreeItem item in children) {
                    TreeNode<cuFolderTreeItem> node;
                    TreeNode<cuFolderTreeItem> parentNode;
                    // Folders with no parent guid, or with a parent not in the batch, are not
                    // placed in the tree; they stay in folderItemsByGuid and are reparented at the
                    // end.
                    if ((folderItemsByGuid.TryGetValue(item.ObjectGuid, out node) == false) || System.String.IsNullOrEmpty(item.ParentGuid) || (folderItemsByGuid.TryGetValue(item.ParentGuid, out parentNode) == false))
                        continue;
                    // Handles a two-folder cycle. Example: A has parent B and B has parent A; on
                    // reaching A, both get the root guid, B is taken out of wherever it was
                    // stored, and both are attached under rootNode. When B comes up later, its
                    // parent is the root and it is already in the tree, so it is not added again.
                    if (System.String.Equals(parentNode.Data.ParentGuid, item.ObjectGuid, System.StringComparison.OrdinalIgnoreCase)) {
                        parentNode.Data.ParentGuid = System.Guid.Empty.ToString();
                        batch.UpdateItem(parentNode.Data, delegate (cuFolderTreeItem folder) {
                        });
                        item.ParentGuid = System.Guid.Empty.ToString();
                        batch.UpdateItem(item, delegate (cuFolderTreeItem folder) {
                        });
                        if (foldersTree.TryGetNode(parentNode.Data, out storedNode)) {
                            foldersTree.RemoveNode(storedNode.Data, parentNode.Data);
                        }
                        foldersTree.AddNode(rootNode, parentNode);
                        foldersTree.AddNode(rootNode, node);
                        continue;
                    }
                    // A node that is already placed, such as the second folder of a broken cycle,
                    // is not added a second time.
                    if ((foldersTree.TryGetNode(node.Data, out existingNode) == false)) {
                        foldersTree.AddNode(parentNode, node);
                    }
                }
                // Once the root is in the tree, RemoveDescendants removes every folder reachable
                // from it from folderItemsByGuid, and the root itself is removed next.
                foldersTree.AddNode(null, rootNode);
                CIP.RemoveDescendants(folderItemsByGuid, rootNode);
                folderItemsByGuid.Remove(rootNode.Data.ObjectGuid);
                // The folders left cannot be reached from the root, for instance a cycle of three
                // or more such as A under B, B under C and C under A; each of them gets the root
                // guid as its parent.
                foreach (TreeNode<cuFolderTreeItem> item in folderItemsByGuid.Values) {
                    batch.UpdateItem(item.Data, delegate (cuFolderTreeItem folder) {
                        folder.ParentGuid = System.Guid.Empty.ToString();
                    });
                }
            }
            catch (Exception exception) {
                CIP.Log.ErrorFormat("Unexpected error occurred during validate folder tree has is non circular.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(exception, true));
            }
        }
        
        private static void RemoveDescendants(IDictionary<string, TreeNode<cuFolderTreeItem>> folderItemsByGuid, TreeNode<cuFolderTreeItem> parent) {
            // Recurses depth first through Nodes and removes each descendant's guid; the parent
            // passed in is not removed here.
            foreach (TreeNode<cuFolderTreeItem> child in parent.Nodes) {
                CIP.RemoveDescendants(folderItemsByGuid, child);
                folderItemsByGuid.Remove(child.Data.ObjectGuid);
            }
        }
        
        public override void G(cuFolderTreeConfiguration configuration) {
            configuration.Folders = (configuration.Folders ?? new KeyedConfigurationCollection<cuFolderTreeItem>());
        }
        
        protected override KeyedConfigurationCollection<cuFolderTreeItem> O(cuFolderTreeConfiguration configuration) {
            return configuration.Folders;
        }
        
        protected override void L(cuFolderTreeItem item, FolderModel model) {
            QZP.J(item, model);
        }
        
        protected override FolderItemModel R(cuFolderTreeItem item) {
            // Builds the model from the shared folder fields only, with the presets converted
            // through QZP.M.
            return new FolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, QZP.M(item), item.OverridePresets);
        }
    }
}
