/*
 * Keeps the folder tree of a configuration consistent before it is applied.
 * ApplyInstanceConfiguration makes sure a root folder keyed by the empty GUID exists and carries
 * the instance's display name. It then drops folders whose parent is absent and passes the batch
 * to ValidateNonCircularTree, which re-parents cyclic or unreachable folders under the root. All
 * changes go through the BatchFolderUpdate. The remaining overrides map between cuFolderTreeItem
 * and FolderModel and expose the Folders collection to the base handler.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;
using System;
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal class FolderTreeSynchronizer : BasicFolderItemHandler<cuFolderTreeItem, FolderModel>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FolderTreeSynchronizer));

        public FolderTreeSynchronizer(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer) : base(componentDependenciesProvider, jsonSerializer)
        {
        }

        /// <summary>
        /// Yields a single type, so this handler is offered only folder items.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.Folder;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            cuFolderTreeItem rootFolder;
            // The root folder is the one whose key is the empty GUID's string form.
            if (!batchUpdate.TryGetFolder(Guid.Empty.ToString(), out rootFolder))
            {
                rootFolder = cuFolderTreeConfiguration.CreateOrganizationRoot(descriptor.DisplayName);
                batchUpdate.AddFolderItem((cuTreeItem)rootFolder);
                Log.Info("Root folder element was missing");
            }
            else
            {
                string rootName = rootFolder.sName;
                // A root named "Standalone" is renamed even if it matches nothing else, and any
                // root whose name differs from the display name, ignoring case, is also renamed.
                if (string.Equals(rootName, "Standalone", StringComparison.OrdinalIgnoreCase) || !string.Equals(rootName, descriptor.DisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Info("Changing root folder name");
                    batchUpdate.UpdateItem(rootFolder, delegate(cuFolderTreeItem folder)
                    {
                        // sName and Path are both set to the display name, so the root's name and
                        // path stay identical.
                        folder.sName = (folder.Path = descriptor.DisplayName);
                    });
                }
            }
            foreach (cuFolderTreeItem folder in batchUpdate.Folders)
            {
                // An empty ParentGuid or the empty GUID both mean the folder hangs directly off
                // the root, so only other parents are checked for existence.
                if (!string.IsNullOrEmpty(folder.ParentGuid) && folder.ParentGuid != Guid.Empty.ToString())
                {
                    cuFolderTreeItem parentFolder;
                    if (!batchUpdate.TryGetFolder(folder.ParentGuid, out parentFolder))
                    {
                        Log.Warn("Deleting folder with missing parent: " + folder.ObjectGuid + ", " + folder.Path);
                        batchUpdate.RemoveFolderItem(folder);
                    }
                }
            }
            // Runs after orphan removal, so the cycle check only sees folders whose parents were
            // present in the batch.
            ValidateNonCircularTree(batchUpdate);
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            // Replaces a null Folders collection with an empty one, so later code can enumerate it
            // without a null check.
            KeyedConfigurationCollection<cuFolderTreeItem> keyedConfigurationCollection = configuration.Folders;
            if (keyedConfigurationCollection == null)
            {
                keyedConfigurationCollection = new KeyedConfigurationCollection<cuFolderTreeItem>();
            }
            configuration.Folders = keyedConfigurationCollection;
        }

        protected override KeyedConfigurationCollection<cuFolderTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.Folders;
        }

        protected override void CopyModelToItem(cuFolderTreeItem item, FolderModel model)
        {
            ModelMapping.CopyFolder(item, model);
        }

        protected override FolderItemModel ConvertToModel(cuFolderTreeItem item)
        {
            // View presets are converted through ModelMapping, and every other field is copied
            // straight from the item.
            return new FolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets);
        }

        /// <summary>
        /// Any exception is logged and swallowed, so updates already registered on the batch before
        /// the failure stay in place.
        /// </summary>
        private void ValidateNonCircularTree(BatchFolderUpdate batchUpdate)
        {
            try
            {
                Dictionary<string, TreeNode<cuFolderTreeItem>> folderNodes = new Dictionary<string, TreeNode<cuFolderTreeItem>>();
                Tree<cuFolderTreeItem> tree = new Tree<cuFolderTreeItem>();
                List<cuFolderTreeItem> nonRootFolders = new List<cuFolderTreeItem>();
                TreeNode<cuFolderTreeItem> rootNode = null;
                foreach (cuFolderTreeItem folder in batchUpdate.Folders)
                {
                    TreeNode<cuFolderTreeItem> folderNode = new TreeNode<cuFolderTreeItem>(folder);
                    folderNodes[folder.ObjectGuid] = folderNode;
                    // The root is recognised by the empty-GUID string, compared without regard to
                    // case, and its ParentGuid is forced to an empty string.
                    if (folder.ObjectGuid.Equals(Guid.Empty.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        if (folderNode.Data.ParentGuid != string.Empty)
                        {
                            folderNode.Data.ParentGuid = string.Empty;
                            // The field is already changed on the item, so the empty delegate only
                            // records the item as updated in the batch.
                            batchUpdate.UpdateItem(folderNode.Data, delegate(cuFolderTreeItem item)
                            {
                            });
                        }
                        rootNode = folderNode;
                    }
                    else
                    {
                        nonRootFolders.Add(folder);
                    }
                }
                // Folders with an empty ParentGuid are skipped here and never attached, so the
                // reachability pass below re-parents them to the root.
                foreach (cuFolderTreeItem folder in nonRootFolders)
                {
                    TreeNode<cuFolderTreeItem> folderNode;
                    if (!folderNodes.TryGetValue(folder.ObjectGuid, out folderNode))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(folder.ParentGuid))
                    {
                        TreeNode<cuFolderTreeItem> parentNode;
                        if (!folderNodes.TryGetValue(folder.ParentGuid, out parentNode))
                        {
                            continue;
                        }
                        // Detects a two-folder cycle. For example, if A has parent B and B has
                        // parent A, then when A is processed both get the root GUID as parent and
                        // are attached under the root node.
                        if (string.Equals(parentNode.Data.ParentGuid, folder.ObjectGuid, StringComparison.OrdinalIgnoreCase))
                        {
                            parentNode.Data.ParentGuid = Guid.Empty.ToString();
                            batchUpdate.UpdateItem(parentNode.Data, delegate(cuFolderTreeItem item)
                            {
                            });
                            folder.ParentGuid = Guid.Empty.ToString();
                            batchUpdate.UpdateItem(folder, delegate(cuFolderTreeItem item)
                            {
                            });
                            TreeNode<cuFolderTreeItem> existingNode = null;
                            // B may already sit in the tree under another folder from an earlier
                            // iteration, so it is detached before it is re-added under the root.
                            if (tree.TryGetNode(parentNode.Data, out existingNode))
                            {
                                tree.RemoveNode(existingNode.Data, parentNode.Data);
                            }
                            tree.AddNode(rootNode, parentNode);
                            tree.AddNode(rootNode, folderNode);
                        }
                        else
                        {
                            TreeNode<cuFolderTreeItem> existingNode = null;
                            // A folder already placed by the cycle branch keeps that position
                            // rather than being added a second time under its stored parent.
                            if (!tree.TryGetNode(folderNode.Data, out existingNode))
                            {
                                tree.AddNode(parentNode, folderNode);
                            }
                        }
                    }
                }
                tree.AddNode(null, rootNode);
                // Whatever stays in folderNodes after this pass and the root's own removal could
                // not be reached from the root. A longer cycle such as A→B→C→A is one case: its
                // members link only to each other.
                FolderTreeSynchronizer.RemoveReachableNodes(folderNodes, rootNode);
                folderNodes.Remove(rootNode.Data.ObjectGuid);
                foreach (TreeNode<cuFolderTreeItem> unreachableNode in folderNodes.Values)
                {
                    // Each unreachable folder is moved directly under the root by setting its
                    // ParentGuid to the root GUID.
                    batchUpdate.UpdateItem(unreachableNode.Data, delegate(cuFolderTreeItem item)
                    {
                        item.ParentGuid = Guid.Empty.ToString();
                    });
                }
            }
            catch (Exception ex)
            {
                FolderTreeSynchronizer.Log.ErrorFormat("Unexpected error occurred during validate folder tree has is non circular.\r\n{0}", new object[]
                {
                    sxEventLog.GetExceptionDescription(ex, true)
                });
            }
        }

        /// <summary>
        /// Walks depth-first through each node's Nodes and removes every descendant's ObjectGuid
        /// from the dictionary. The starting node itself is left in place.
        /// </summary>
        private static void RemoveReachableNodes(IDictionary<string, TreeNode<cuFolderTreeItem>> folderNodes, TreeNode<cuFolderTreeItem> parentNode)
        {
            foreach (TreeNode<cuFolderTreeItem> childNode in parentNode.Nodes)
            {
                FolderTreeSynchronizer.RemoveReachableNodes(folderNodes, childNode);
                folderNodes.Remove(childNode.Data.ObjectGuid);
            }
        }
    }
}
