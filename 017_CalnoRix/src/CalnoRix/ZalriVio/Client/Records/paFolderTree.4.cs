/*
 * Turns configuration trees into an in-memory tree of folder and monitor records, keeps a
 * generated administration folder hierarchy, and answers lookups by name, GUID and path.
 * ReloadConfiguration holds syncRoot while it clears the GUID index and calls BuildFolderTree
 * twice: once for the root configuration and once for the RDP configuration. The SetRootFolder and
 * SetHypervisorFolder callbacks capture each target folder during the build, and the root records
 * are then copied into a database transaction that is committed. The name and path lookups walk
 * RootFolder's Children dictionaries, while GUID lookups read recordsByGuid and hiddenFolderNames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using paClientCore;
using paCommon;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using TypeEnums;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class paFolderTree : IRepositoryTree
    {
        /// <summary>
        /// Converts the subtree under the node whose ObjectGuid matches targetGuid
        /// (case-insensitive) into records and links each record to its parent folder. An empty
        /// tree is returned if the target is not found. Only Folder, Little and Big items produce
        /// records; every other item type is passed over.
        /// </summary>
        private Tree<paRepositoryRecord> BuildFolderTree<TItem>(Tree<TItem> tree, bool checkPermissions, bool skipFiltered, string targetGuid = null, Action<paFolderRecord> onFolderLoaded = null) where TItem : cuTreeItem
        {
            Tree<paRepositoryRecord> newTree = new Tree<paRepositoryRecord>();
            Stopwatch timer = Stopwatch.StartNew();
            // Clears hypervisorNameStates so visibility flags from a previous build do not carry
            // over.
            ResetVisibility();

            #region If a rootItem is selected, locate it
            TreeNode<TItem> rootNode = null;
            if (targetGuid != null)
            {
                timer.Restart();
                rootNode = tree.Nodes.FirstOrDefault(node => string.Compare(node.Data.ObjectGuid, targetGuid, true) == 0);
                if (rootNode == null) return newTree;
                infoLog.Info(string.Format("paFolderTree search for root tree node ({0})", timer.ElapsedMilliseconds));
            }
            #endregion

            timer.Restart();

            //Create temp Dictionary to hold the loadeded records
            var loadedByGuid = new Dictionary<string, paRepositoryRecord>(StringComparer.InvariantCultureIgnoreCase);
            // rootNode is still null here when no targetGuid was given.
            var subTree = tree.SubTree(rootNode);

            timer.Restart();

            subTree.PreOrder(node =>
            {
                cuTreeItem parentItem = node.ParentNode?.Data;

                switch (node.Data.ItemType)
                {
                    case ObjectTypeEnum.Folder:
                        // The double cast through cuTreeItem is needed because the generic TItem
                        // cannot be cast straight to a concrete item type.
                        var folderItem = (cuFolderTreeItem)(cuTreeItem)node.Data;

                        //Create the folder record
                        var folderRecord = new paFolderRecord(folderItem, parentItem);

                        folderRecord.IncludeDevModeElements = skipFiltered;

                        if (node == rootNode)
                        {
                            // Only the target node fires the callback. For example,
                            // ReloadConfiguration uses it to set RootFolder or the hypervisor
                            // folder.
                            onFolderLoaded?.Invoke(folderRecord);
                        }

                        // Despite the dictionary's name, the key is PathForSort, compared ignoring
                        // case. A later record with the same path replaces the earlier one.
                        loadedByGuid[folderRecord.PathForSort] = folderRecord;

                        break;
                    case ObjectTypeEnum.Little:
                    case ObjectTypeEnum.Big:
                        dorveTiaTreeItem monitorItem = (dorveTiaTreeItem)(cuTreeItem)node.Data;
                        // parentMonitorItem is null when the parent is a folder or any other
                        // non-monitor item, because of the "as" cast.
                        var parentMonitorItem = parentItem as dorveTiaTreeItem;

                        var monitorRecord = new paMonitorRecord(monitorItem, parentMonitorItem);
                        loadedByGuid[monitorRecord.PathForSort] = monitorRecord;

                        monitorRecord.IncludeDevModeElements = skipFiltered;

                        break;
                }

                return true;
            });

            timer.Restart();
            // Records are grouped by the folder FindParentFolder returns, and records with no
            // parent folder are dropped. Groups are attached in order of how many backslashes the
            // parent's Path has. For example, a parent at "a\b" (one backslash) is attached before
            // one at "a\b\c" (two), so shallower folders are linked first.
            foreach (var parentGroup in loadedByGuid.Values.GroupBy(record => record.FindParentFolder()).Where(grouping => grouping.Key != null).OrderBy(grouping => grouping.Key.Path.Count(ch => ch == '\\')))
            {
                parentGroup.Key.AddChildren(parentGroup);
                newTree.AddManyNodes(parentGroup.Key, parentGroup);
            }

            timer.Restart();
            // Walks the top-level nodes of the full input tree, not just the selected subtree.
            foreach (var topNode in tree.Nodes.Where(treeNode => treeNode.Parent == null))
            {
                IndexRecordWithoutParent((cuTreeItem)topNode.Data, null);
            }

            timer.Stop();

            //Return the root repository tree
            return newTree;
        }

        /// <summary>
        /// Builds a fixed hierarchy under RootFolder: "ZalriVio Administration", then "Sites", then
        /// one folder per cluster site, each holding a "Monitors" folder. The top folder's record
        /// id is kept so RemoveAdministrationFolder can remove the whole branch.
        /// </summary>
        public void CreateAdministrationFolder(paConsoleEngine consoleEngine)
        {
            cuSiteTreeItem administrationItem = new cuSiteTreeItem();
            var administrationData = CreateFolderRecordData(administrationItem, "Folders", "ZalriVio Administration", string.Empty, string.Empty, string.Empty, RootFolder.FolderTreeItem);
            administrationFolderId = administrationData.RecordId;

            // CreateFolderRecordData builds the child's path from parentItem.Path, so each
            // parent's path must be resolved here before its children are created.
            administrationItem.ResolvePath(RootFolder.FolderTreeItem);

            cuSiteTreeItem sitesItem = new cuSiteTreeItem();
            var sitesData = CreateFolderRecordData(sitesItem, "Folders", "Sites", string.Empty, string.Empty, string.Empty, administrationItem);
            sitesItem.ResolvePath(administrationItem);

            foreach (var site in consoleEngine.ClusterSitesComponent.ClusterSites)
            {
                cuSiteTreeItem siteItem = new cuSiteTreeItem();
                // A site folder stores the site's id, name and description. Its "Monitors" child
                // stores only the site id.
                var siteData = CreateFolderRecordData(siteItem, "Folders", site.SiteName, site.SiteId, site.SiteName, site.SiteDescription, sitesItem);
                siteItem.ResolvePath(sitesItem);

                cuSiteTreeItem monitorsItem = new cuSiteTreeItem();
                var monitorsData = CreateFolderRecordData(monitorsItem, "Folders", "Monitors", site.SiteId, string.Empty, string.Empty, siteItem);
                monitorsItem.ResolvePath(siteItem);
            }
        }

        /// <summary>
        /// Removes the administration branch by its stored id and then forgets the id. A second
        /// call without a new CreateAdministrationFolder therefore skips the removal.
        /// </summary>
        public void RemoveAdministrationFolder()
        {
            if (administrationFolderId != null)
            {
                var list = RemoveVolatileFolders(new List<string>() { administrationFolderId }, null, true);
            }

            administrationFolderId = null;
        }
        /// <summary>
        /// Derives the record id as a name-based GUID from the lower-cased full path in a fixed
        /// namespace, so the same parent path and name always give the same id. It then fills the
        /// item and the record's four properties, creates the item as a volatile folder and applies
        /// the data to it.
        /// </summary>
        private ZalriVioRecordData CreateFolderRecordData(cuFolderTreeItem item, string tableName, string name, string siteId, string siteName, string siteDescription, cuTreeItem parentItem)
        {
            string path = (parentItem.Path + "\\" + name).ToLower();
            string recordId = GuidUtils.CreateByName(cuFolderTreeConfiguration.AdministrationFoldersGuidNamespace, path).ToString();
            ZalriVioRecordData recordData = new ZalriVioRecordData(tableName, recordId);

            item.ObjectGuid = recordData.RecordId;
            item.sName = name;
            item.ParentGuid = parentItem.ObjectGuid;
            recordData.AddOrUpdateProperty("Name", name);
            recordData.AddOrUpdateProperty("SiteID", siteId);
            recordData.AddOrUpdateProperty("SiteName", siteName);
            recordData.AddOrUpdateProperty("SiteDescription", siteDescription);

            // First() throws InvalidOperationException if CreateVolatileFolders returns no folder.
            var updateResult = this.CreateVolatileFolders<cuFolderTreeItem>(new[] { item }, null, true).First().UpdateRecordData(recordData);

            return recordData;
        }
        /// <summary>
        /// Inserts the flag for a new name or overwrites the existing one.
        /// </summary>
        private void SetVisibility(string name, bool visible)
        {
            if (!hypervisorNameStates.ContainsKey(name))
            {
                hypervisorNameStates.Add(name, visible);
            }
            else
            {
                hypervisorNameStates[name] = visible;
            }
        }
        /// <summary>
        /// Creates the dictionary on first use and empties it on later calls.
        /// </summary>
        private void ResetVisibility()
        {
            if (hypervisorNameStates == null)
            {
                hypervisorNameStates = new Dictionary<string, bool>();
            }
            else
            {
                hypervisorNameStates.Clear();
            }
        }
        /// <summary>
        /// Holds syncRoot for the whole rebuild, so code that also locks syncRoot never sees a
        /// half-built index or a null RootFolder.
        /// </summary>
        private void ReloadConfiguration(cuFolderTreeConfiguration rootConfiguration, cuFolderTreeConfiguration rdpConfiguration)
        {
            lock (syncRoot)
            {
                this.configuration = rootConfiguration;
                pendingConfiguration = rdpConfiguration;

                // Clearing these fields means RootFolder and hypervisorFolder stay null unless the
                // build callbacks find their target nodes.
                this.recordsByGuid.Clear();

                RootFolder = null;

                hypervisorFolder = null;

                //Create paRepository* objects from cutree
                //Root folder items
                var rootItemsTree = rootConfiguration.CreateTree();
                // The root build targets the node whose GUID is Guid.Empty's string form. The RDP
                // build targets ConfigurationManager.RdpRootGuid.
                var rootTree = this.BuildFolderTree(rootItemsTree, true, true, Guid.Empty.ToString(), SetRootFolder);
                var rdpTree = this.BuildFolderTree(rdpConfiguration.CreateTree(), false, true, ConfigurationManager.RdpRootGuid, SetHypervisorFolder);

                var mergedTree = rootTree.Merge(rdpTree);

                var transaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.ConfigurationLoaded);
                // With IgnoreNewAdditionsIfExist set to true, the transaction does not add again
                // records that already exist.
                transaction.IgnoreNewAdditionsIfExist = true;

                // Root records are processed in name order. Only folder records whose Copy returns
                // true are reported as changed.
                var list = rootTree.Flatten().OrderBy(record => record.sName).ForEach(record =>
                {
                    var folderRecord = record as paFolderRecord;
                    if (folderRecord != null && folderRecord.Copy(transaction))
                    {
                        transaction.NotifyChangedObject(folderRecord);
                    }
                });

                // Every record of the RDP tree is passed to RemoveRecord before the commit.
                rdpTree.PreOrder(RemoveRecord);

                transaction.Commit();
            }
        }
        /// <summary>
        /// Adds each folder whose configured ParentGuid matches parentGuid (ignoring case) and
        /// which passes IsRelatedToChildren, then recurses into that folder. Each level scans every
        /// record in recordsByGuid.
        /// </summary>
        private void CollectDescendantFolders(string parentGuid, ref List<paRepositoryRecord> folders, List<paRepositoryRecord> children, StringBuilder builder)
        {
            foreach (paRepositoryRecord record in recordsByGuid.Values)
            {
                if (!(record is paFolderRecord))
                {
                    continue;
                }
                if (!(string.Compare(parentGuid, record.TreeItemConfiguration.ParentGuid, true) == 0))
                {
                    continue;
                }

                if (IsRelatedToChildren(record, children, builder))
                {
                    folders.Add(record);
                    CollectDescendantFolders(record.oGuid.ToString(), ref folders, children, builder);
                }
            }
        }

        /// <summary>
        /// Checks the root's name first, then searches depth-first. Comparisons ignore case, so
        /// lower-casing the name does not change which record matches.
        /// </summary>
        public bool TryFindRecordByExactName(string name, out paRepositoryRecord record)
        {
            record = null;

            if (string.Compare(RootFolder.sName, name, true) == 0)
            {
                record = RootFolder;

                return true;
            }

            return FindRecordByExactNameRecursive(RootFolder, name.ToLower(), out record);
        }

        /// <summary>
        /// Matches on a substring, ignoring case, and returns the first hit in depth-first order.
        /// An empty name matches RootFolder at once, because Contains("") is true.
        /// </summary>
        public bool TryFindRecordByName(string name, out paRepositoryRecord record)
        {
            record = null;

            if (RootFolder.sName.ToLower().Contains(name.ToLower()))
            {
                record = RootFolder;
                return true;
            }

            return FindRecordByNameRecursive(RootFolder, name.ToLower(), out record);
        }

        /// <summary>
        /// Each child is tested before its own descendants, and the following siblings are tested
        /// after them. A child with a null or empty name is never matched, but if it is a folder it
        /// is still searched.
        /// </summary>
        bool FindRecordByNameRecursive(paFolderRecord folder, string name, out paRepositoryRecord record)
        {
            record = null;
            //Critical to iterate the children as an array in order to avoid exceptions from "System.InvalidOperationException: Collection was modified"
            var folderChildrenArray = new paRepositoryRecord[folder.Children.Count];
            folder.Children.Values.CopyTo(folderChildrenArray, 0);

            foreach (var child in folderChildrenArray)
            {
                if (!string.IsNullOrEmpty(child.sName))
                {
                    if (child.sName.ToLower().Contains(name))
                    {
                        record = child;
                        return true;
                    }
                }

                if (child is paFolderRecord && FindRecordByNameRecursive(child as paFolderRecord, name, out record))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Works like FindRecordByNameRecursive, but the whole name must match, ignoring case.
        /// </summary>
        bool FindRecordByExactNameRecursive(paFolderRecord folder, string name, out paRepositoryRecord record)
        {
            record = null;
            //Critical to iterate the children as an array in order to avoid exceptions from "System.InvalidOperationException: Collection was modified"
            var folderChildrenArray = new paRepositoryRecord[folder.Children.Count];
            folder.Children.Values.CopyTo(folderChildrenArray, 0);

            foreach (var child in folderChildrenArray)
            {
                if (!string.IsNullOrEmpty(child.sName))
                {
                    if (string.Compare(child.sName, name, true) == 0)
                    {
                        record = child;
                        return true;
                    }
                }

                if (child is paFolderRecord && FindRecordByExactNameRecursive(child as paFolderRecord, name, out record))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns every record whose name equals the given name ignoring case, including
        /// RootFolder, in depth-first order. It returns an empty list when nothing matches.
        /// </summary>
        public IReadOnlyCollection<paRepositoryRecord> FindAllRecordsByName(string name)
        {
            var res = new List<paRepositoryRecord>();
            CollectRecordsByName(RootFolder, name, res);
            return res;
        }

        static void CollectRecordsByName(paRepositoryRecord record, string name, List<paRepositoryRecord> result)
        {
            if (string.Equals(record.sName, name, StringComparison.OrdinalIgnoreCase))
            {
                result.Add(record);
            }


            if (record is paFolderRecord folder)
            {
                foreach (var child in folder.Children.Values)
                {
                    CollectRecordsByName(child, name, result);
                }
            }
        }

        /// <summary>
        /// Find a record by its Guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>If found, returns the paRepositoryRecord, else returns null</returns>
        public paRepositoryRecord FindRecordByGuid(Guid guid, out bool existHidden)
        {
            // Both Guid overloads pass guid.ToString(), so the lookup uses the lower-case
            // hyphenated format.
            return FindRecordByGuid(guid.ToString(), out existHidden);
        }
        public paRepositoryRecord FindRecordByGuid(Guid guid)
        {
            return FindRecordByGuid(guid.ToString(), out bool existHidden);
        }

        /// <summary>
        /// Same lookup as below, but it writes a debug log line when nothing is found and drops the
        /// hidden flag.
        /// </summary>
        public paRepositoryRecord FindRecordByGuid(string strGuid)
        {
            paRepositoryRecord repositoryObject = FindRecordByGuid(strGuid, out bool existHidden);
            if (repositoryObject == null)
            {
                log.Debug("Record for guid=" + strGuid + " not found");
            }

            return repositoryObject;
        }

        /// <summary>
        /// Find a record by its Guid
        /// </summary>
        /// <param name="strGuid">The guid of the record to search for</param>
        /// <param name="existHidden">
        /// returned variable that says if a record with such guid exist but can't be shown to the currently logged-in user 
        /// because his permissions.
        /// note: if function return null and existHidden false then no record with such guid exists
        /// </param>
        /// <returns>If found, returns the paRepositoryRecord, else returns null</returns>
        public paRepositoryRecord FindRecordByGuid(string strGuid,out bool existHidden)
        {
            paRepositoryRecord paRecord = null;

            // existHidden is worked out only on a miss. It becomes true when strGuid appears in
            // hiddenFolderNames, ignoring case, so a null result with existHidden true means the
            // record exists but is hidden.
            var lookupExists = this.recordsByGuid.TryGetValue(strGuid, out paRecord);

            //check if record exists in recordsByGuid but not visible to user activity(hiddenFolderNames)
            existHidden = false;

            if (paRecord != null)
                return paRecord;
            existHidden = hiddenFolderNames.Any(eDerivedFromAllowedRecordGuid => string.Equals(eDerivedFromAllowedRecordGuid, strGuid, StringComparison.OrdinalIgnoreCase));

            return paRecord;
        }

        public paFolderRecord RootFolder
        {
            get { return cachedRootFolder; }
            set { cachedRootFolder = value; }
        }

        public paFolderRecord MyRdpRoot
        {
            get { return hypervisorFolder; }
        }

        public paFolderRecord SimulatorsFolder
        {
            get { return hypervisorRootCache; }
            private set { hypervisorRootCache = value; }
        }

        /// <summary>
        /// Each Has* property is false until IsLoaded is true. After that it checks the matching
        /// configuration count, where 0 gives false.
        /// </summary>
        public bool HasMachines { get { return IsLoaded && configuration.ComputersCount > 0; } }
        public bool HasLinuxDCs { get { return IsLoaded && configuration.LinuxDCConnectionCount > 0; } }
        public bool HasHypervisors { get { return IsLoaded && configuration.HypervisorsCount > 0; } }
        public bool HasXDSites { get { return IsLoaded && configuration.XDSitesCount > 0; } }
        public bool HasAwsConnections { get { return IsLoaded && configuration.AwsConnectionCount > 0; } }
        public bool HasNetScalerConnections { get { return IsLoaded && configuration.NetScalerConnectionCount > 0; } }

        /// <summary>
        /// Returns null when there is no root or the path is empty. Otherwise it hands the path to
        /// RootFolder's own indexer.
        /// </summary>
        public paRepositoryRecord this[string sPath]
        {
            get
            {
                if (RootFolder == null || string.IsNullOrEmpty(sPath)) return null;
                return RootFolder[sPath];
            }
        }

        /// <summary>
        /// Splits the path on backslashes and drops the trailing and empty segments. The first
        /// segment must equal RootFolder.Path, ignoring case, and each later segment is looked up
        /// as a lower-case Children key. For example, "Root\A\B\" gives ["Root","A","B"] with max
        /// 2: A must be a folder, and B is returned.
        /// </summary>
        public paRepositoryRecord FindRecordByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            string[] parts = path.TrimEnd('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }

            // not the right root folder
            if (string.Compare(RootFolder.Path, parts[0], true) != 0)
            {
                return null;
            }

            paFolderRecord current = RootFolder;
            int max = parts.Length - 1;


            if (max == 0)
            {
                // only root folder
                return current;
            }

            for (int i = 1; i < parts.Length; i++)
            {
                if (!current.Children.TryGetValue(parts[i].ToLower(), out paRepositoryRecord child))
                {
                    return null;
                }

                if (i == max)
                {
                    return child;
                }

                // A non-folder record in the middle of the path stops the walk and returns null.
                if ((current = child as paFolderRecord) == null)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up by the GUID's string form, so a miss also writes the debug log line.
        /// </summary>
        public paRepositoryRecord Find(Guid key)
        {
            return FindRecordByGuid(key.ToString());
        }

        /// <summary>
        /// Both events forward subscriptions to private backing delegates that are raised elsewhere
        /// in the class.
        /// </summary>
        public event EventHandler<HypervisorViewPermissionRestoredEventArgs> HypervisorViewPermissionGranted
        {
            add { hypervisorViewPermissionGranted += value; }
            remove { hypervisorViewPermissionGranted -= value; }
        }

        public event EventHandler<RepositoryChangedEventArgs> RepositoryChanged
        {
            add { repositoryChanged += value; }
            remove { repositoryChanged -= value; }
        }
    }
}
