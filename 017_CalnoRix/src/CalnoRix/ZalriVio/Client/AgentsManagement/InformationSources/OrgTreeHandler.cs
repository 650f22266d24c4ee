/*
 * Keeps a flat lookup of the organisation tree, keyed by lowercased object guid and built from the
 * folder tree configuration that the engine exposes. BuildTree empties the lookup and adds one
 * entry per configured item with a numeric entity type. It then links each entry into its parent's
 * Children map and counts the children. ConfigurationUpdate and ComputersChanged apply repository
 * change sets, either by rebuilding the whole lookup or by adding and detaching entries in place,
 * and ConfigurationUnloaded empties it. Parent entries and their Children maps share the same
 * TreeItemInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using log4net;
using CalnoRix.ZalriVio.Communication.Data;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Folders;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class OrgTreeHandler : IOrgTreeHandler
    {
        #region Fields
        /// <summary>
        /// Source of the folder tree configuration, read afresh on every BuildTree.
        /// </summary>
        private readonly paConsoleEngine _engine;
        /// <summary>
        /// Holds every node by lowercased ObjectGuid; a parent's Children map holds references to
        /// these same objects, so a change to one entry shows through both.
        /// </summary>
        private readonly Dictionary<string, TreeItemInfo> _orgTree = new Dictionary<string, TreeItemInfo>();
        #endregion

        #region Constructor
        public OrgTreeHandler(paConsoleEngine engine)
        {
            this._engine = engine;
        }
        #endregion

        #region Public

        /// <summary>
        /// Builds the search tree from the folder tree configuration
        /// </summary>
        public void BuildTree()
        {
           
            // clear trees
            ClearAllTrees();

            cuFolderTreeConfiguration tree = this._engine.PublicConfiguration.PublicConfig.FolderTree;

            // Parse All entities
            ParseEntities(tree.Folders.Values);
            ParseEntities(tree.HFolders.Values);
            ParseEntities(tree.Hypervisors.Values);
            ParseEntities(tree.XDFolders.Values);
            ParseEntities(tree.XDSites.Values);
            ParseEntities(tree.AwsFolders.Values);
            ParseEntities(tree.AwsConnections.Values);
            ParseEntities(tree.AzureConnections.Values);
            ParseEntities(tree.NetScalerFolders.Values);
            ParseEntities(tree.NetScalerConnections.Values);
            ParseEntities(tree.LinuxDCFolders.Values);
            ParseEntities(tree.LinuxDCConnections.Values);
            ParseEntities(tree.Computers.Values);
            ParseEntities(tree.RDPConnections.Values);

            // Linking runs only after every collection has been parsed, so a child is attached
            // even when its parent comes from a collection read later, such as a Computer under a
            // Folder.
            ParseChildren();
        }
          
        private void ParseChildren()
        {
            foreach (TreeItemInfo item in this._orgTree.Values)
            {
                // Items without a parent guid stay as roots, and items whose parent is not in the
                // lookup are kept but not attached to anything.
                if (!string.IsNullOrEmpty(item.ParentGuid))
                {
                    // ParentGuid is looked up as stored while the keys were lowercased in
                    // ParseEntities, so the parent is found only when the stored guid is already
                    // lowercase.
                    if (this._orgTree.ContainsKey(item.ParentGuid))
                    {
                        if (this._orgTree[item.ParentGuid].Children == null)
                        {   // new child ... lets create the children dictionary
                            this._orgTree[item.ParentGuid].Children = new Dictionary<string, TreeItemInfo>();
                        }
                        // Add meets no duplicate here because each entry is visited once and the
                        // lookup keys are unique; ChildrenCount moves in step with the map.
                        this._orgTree[item.ParentGuid].Children.Add(item.ObjectGuid, item);
                        this._orgTree[item.ParentGuid].ChildrenCount++;
                    }                  
                }
            }
        }
        
        /// <summary>
        /// Maps the configuration item kind to the entity type that is stored as a number in
        /// TreeItemInfo.Type; a kind without a case, or a hypervisor item that is not a
        /// cuHyperFolderTreeItem, falls back to default(eEntityType).
        /// </summary>
        private eEntityType CalculateEntityType (eItemType type, cuTreeItem record)
        {
            eEntityType itemType = default(eEntityType);
            
            switch (type)
            {
                case eItemType.XDFolder:
                case eItemType.XDSite:
                    cuXDFolderTreeItem folder = record as cuXDFolderTreeItem;
                    // Machine-holding folder kinds become VDI folders and a cloud site gets its
                    // own type; anything else, including a record that is not a
                    // cuXDFolderTreeItem, is treated as an XD site.
                    if (folder != null && (folder.FolderType == XDFolderTypes.Machines || folder.FolderType == XDFolderTypes.MachinesSite || folder.FolderType == XDFolderTypes.MachinesSystem || folder.FolderType == XDFolderTypes.MachinesStorefront))
                    {
                        itemType = eEntityType.VdiFolder;
                    }
                    else if (folder != null && folder.FolderType == XDFolderTypes.CloudSite)
                    {
                        itemType = eEntityType._XD_Cloud;
                    }
                    else
                    {
                        itemType = eEntityType.XDSite;
                    }
                    break;
                case eItemType.Folder:
                    itemType = eEntityType.Folder;
                    break;
                case eItemType.HFolder:
                case eItemType.Hypervisor:
                    cuHyperFolderTreeItem f = record as cuHyperFolderTreeItem;
                    if (f != null)
                    {
                        itemType = ConvertFolderType(f.FolderType);
                    }
                    break;
                case eItemType.AzureConnection:
                    itemType = eEntityType.AzureVmsFolder;
                    break;
                case eItemType.AzureResourceGroup:
                    itemType = eEntityType.AzureVmsFolderNoTransport;
                    break;
                case eItemType.AwsConnection:
                    itemType = eEntityType.AWSConnection;
                    break;
                case eItemType.AwsFolder:
                    itemType = eEntityType.AwsVmsFolder;
                    break;
                case eItemType.NetScalerFolder:
                    itemType = eEntityType.NetScalerFolder;
                    break;
                case eItemType.LinuxDataCollectorFolder:
                    itemType = eEntityType.LinuxDataCollectorFolder;
                    break;
                case eItemType.LinuxDataCollectorConnection:
                    itemType = eEntityType.LinuxDataCollectorConnection;
                    break;
                case eItemType.Computer:
                    itemType = eEntityType.Machine;
                    break;
                case eItemType.RDP:
                    itemType = eEntityType.RDPConnection;
                    break;
                case eItemType.NetScalerConnection:
                    itemType = eEntityType.NetscalerConnection;
                    break;
            }

            return itemType;
        }

        /// <summary>
        /// Every folder type other than Cluster, Host and ZalriVio is treated as a VM.
        /// </summary>
        private static eEntityType ConvertFolderType(HFolderType folderType)
        {
            switch (folderType)
            {
                case HFolderType.Cluster:
                    return eEntityType.Cluster;
                case HFolderType.Host:
                    return eEntityType.Hosts;
                case HFolderType.ZalriVio:
                    return eEntityType.vCenter;
                default:
                    return eEntityType.VirtualMachine;
            }
        }

        /// <summary>
        /// Creates one entry per item, lowercasing the guid for the key while copying Name and
        /// ParentGuid unchanged; Children is left for the linking step.
        /// </summary>
        private void ParseEntities(IEnumerable<cuTreeItem> listOFItems)
        {
            foreach (cuTreeItem item in listOFItems)
            {
                TreeItemInfo info = new TreeItemInfo
                {
                    ObjectGuid = item.ObjectGuid.ToLower(),
                    Name = item.sName,
                    ParentGuid = item.ParentGuid,
                    Type = Convert.ToInt64(CalculateEntityType(item.eType, item))
                };
                // Dictionary.Add throws on a guid already present, whether it repeats within one
                // collection or across collections, and that aborts the build with the lookup
                // partly filled.
                this._orgTree.Add(info.ObjectGuid, info);
            }
        }

        private void ClearAllTrees()
        {
            this._orgTree.Clear();
        }
     

        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.OrgTreeHandler");

        /// <summary>
        /// Handles the ConfigurationUpdate event from the repository
        /// </summary>
        /// <param name="changes"></param>
        public void ConfigurationUpdate(IReadRepositoryTreeConfigurationChanges changes)
        {
            
            try
            {
                // Moves, renames and removals alter names or parent links already in place, so the
                // whole lookup is rebuilt instead of patched; any additions in the same change set
                // are picked up by the rebuild.
                if (changes.MoveRecords.Any() || changes.RenameEvents.Any() || changes.RemovedItems.Any())
                {
                    BuildTree();
                    return;
                }

                if (changes.AddedItems.Any())
                {
                    // create the items
                    foreach (cuTreeItem item in changes.AddedItems)
                    {
                        // Skips guids already in the lookup so that a repeated addition does not
                        // reach Add.
                        if (!this._orgTree.ContainsKey(item.ObjectGuid))
                        {
                            TreeItemInfo info = new TreeItemInfo
                            {
                                ObjectGuid = item.ObjectGuid.ToLower(),
                                Name = item.sName,
                                ParentGuid = item.ParentGuid,
                                Type = Convert.ToInt64(CalculateEntityType(item.eType, item))
                            };
                            this._orgTree.Add(info.ObjectGuid, info);
                        }
                    }

                    //  append the items memberships
                    foreach (cuTreeItem item in changes.AddedItems)
                    {
                        // Linking is a second pass so that a child and a parent added in the same
                        // change set are both in the lookup before any link is made.
                        if (!string.IsNullOrEmpty(item.ParentGuid))
                        {
                            if (this._orgTree.ContainsKey(item.ParentGuid))
                            {
                                if (this._orgTree[item.ParentGuid].Children == null)
                                {   // new child ... lets create the children dictionary
                                    this._orgTree[item.ParentGuid].Children = new Dictionary<string, TreeItemInfo>();
                                }
                                // The indexer overwrites an existing child entry, where Add would
                                // throw.
                                this._orgTree[item.ParentGuid].Children[item.ObjectGuid] = this._orgTree[item.ObjectGuid];
                                this._orgTree[item.ParentGuid].ChildrenCount++;
                            }
                        }
                    }
                }
                 
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and not rethrown, leaving the lookup as far as
                // processing got.
                _log.Warn("An error occurred while processing configuration update in OrgTreeHandler.", ex);
            }
        }

        public void ConfigurationUnloaded()
        {
            // Drops every entry, so later updates start from an empty lookup until BuildTree runs
            // again.
            ClearAllTrees();
        }

        public void ComputersChanged(IReadRepositoryTreeConfigurationChanges changes)
        {
            // Any exception stops the remaining changes and is discarded without logging, leaving
            // the lookup as far as it got.
            try
            {
                // Only moves force a rebuild here; added and removed computers are patched in
                // place.
                if (changes.MoveRecords.Any())
                {
                    BuildTree();
                    return;
                }

                // create the items
                foreach (cuTreeItem item in changes.AddedItems)
                {
                    if (!this._orgTree.ContainsKey(item.ObjectGuid))
                    {
                        // The type is computed as Computer whatever eType the item carries, so
                        // every entry added here becomes a Machine.
                        TreeItemInfo info = new TreeItemInfo
                        {
                            ObjectGuid = item.ObjectGuid.ToLower(),
                            Name = item.sName,
                            ParentGuid = item.ParentGuid,
                            Type = Convert.ToInt64(CalculateEntityType(eItemType.Computer, item))
                        };
                        this._orgTree.Add(info.ObjectGuid, info);

                        //  append the items memberships
                        if (!string.IsNullOrEmpty(item.ParentGuid))
                        {
                            // The link is made right after the entry is added, so the parent must
                            // already be in the lookup; a computer whose parent is missing stays
                            // unattached.
                            if (this._orgTree.ContainsKey(item.ParentGuid))
                            {
                                if (this._orgTree[item.ParentGuid].Children == null)
                                {   // new child ... lets create the children dictionary
                                    this._orgTree[item.ParentGuid].Children = new Dictionary<string, TreeItemInfo>();
                                }
                                this._orgTree[item.ParentGuid].Children[info.ObjectGuid] = info;
                                this._orgTree[item.ParentGuid].ChildrenCount++;
                            }
                        }
                    }
                }

                // handle the removed
                foreach (cuTreeItem item in changes.RemovedItems)
                {
                    // Only this item's own entry is removed; entries that named it as their parent
                    // remain in the lookup.
                    if (this._orgTree.ContainsKey(item.ObjectGuid))
                    {
                        this._orgTree.Remove(item.ObjectGuid);
                    }

                    //  remove the items memberships
                    if (!string.IsNullOrEmpty(item.ParentGuid))
                    {
                        // Detaching uses the parent's Children map directly and lowers
                        // ChildrenCount to match.
                        if (this._orgTree.ContainsKey(item.ParentGuid))
                        {
                            this._orgTree[item.ParentGuid].Children.Remove(item.ObjectGuid);
                            this._orgTree[item.ParentGuid].ChildrenCount--;
                        }
                    }
                }
            }
            catch (Exception )
            {               
            }
        }

        #endregion
    }
}
