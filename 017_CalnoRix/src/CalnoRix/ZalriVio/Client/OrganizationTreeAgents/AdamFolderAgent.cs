/*
 * Keeps the folder part of the organization tree consistent during a batch folder update.
 * SetDefaultDefinitionsAndFilters makes sure a root folder keyed by the Guid.Empty string exists
 * and carries the configuration instance's display name. It then drops folders whose parent cannot
 * be found and calls RemoveLoops. RemoveLoops rebuilds the folders as an in-memory tree, breaks
 * two-folder parent cycles by moving both folders under the root, and gives the root as parent to
 * every folder the root cannot reach. All reads and changes go through the BatchFolderUpdate
 * object, while the remaining overrides map between cuFolderTreeItem and FolderModel and expose
 * the Folders collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ComponentModel;
using CalnoRix.ComponentModel.Composition;
using CalnoRix.ZalriVio.Client.AppUsageTracking;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.PlugIns;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Gui;
using CalnoRix.ZalriVio.CoreComponents.OrganizationTreeControl;
using CalnoRix.General;
using CalnoRix.PlugIns;

namespace CalnoRix.ZalriVio.Client.OrganizationTreeAgents
{
	/// <summary>
	/// Agent for items of FolderItemType.Folder, pairing the cuFolderTreeItem configuration item
	/// with its FolderModel.
	/// </summary>
	internal class AdamFolderAgent : cuTreeItemAgentBase<cuFolderTreeItem, FolderModel>
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(AdamFolderAgent));
		public AdamFolderAgent(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer)
			: base(componentDependenciesProvider, jsonSerializer)
		{
			
		}

		public override IEnumerable<FolderItemType> SupportedFolderItemTypes
		{
			get
			{	
				yield return FolderItemType.Folder;
			}
		}

		public override void SetDefaultDefinitionsAndFilters(ConfigurationInstanceDescriptor configurationInstanceDescriptor, cuFolderTreeConfiguration organizationTreeConfiguration, BatchFolderUpdate updateObject)
		{
			// The root folder is the one whose key is Guid.Empty as a string; when the batch lacks
			// it, it is created from the instance's display name.
			if (!updateObject.TryGetFolder(Guid.Empty.ToString(), out var rootFolder))
			{
				rootFolder = cuFolderTreeConfiguration.CreateOrganizationRoot(configurationInstanceDescriptor.DisplayName);
				updateObject.AddFolderItem(rootFolder);
				Log.Info("Root folder element was missing");
			}
			else
			{
				var rootFolderName = rootFolder.sName;
				// A root named Standalone in any case is always renamed; otherwise only a name
				// differing ignoring case triggers a rename, so a root named SITE under display
				// name Site is kept.
				if (string.Equals(rootFolderName, "Standalone", StringComparison.OrdinalIgnoreCase)
					|| !string.Equals(rootFolderName, configurationInstanceDescriptor.DisplayName, StringComparison.OrdinalIgnoreCase))
				{
					Log.Info("Changing root folder name");
					updateObject.UpdateItem(
						rootFolder,
						folder =>
						{
							// Name and Path are both set to the display name, so a rename also
							// resets the root's path.
							folder.sName = folder.Path = configurationInstanceDescriptor.DisplayName;
						});
				}
			}

			foreach (var folderTreeItem in updateObject.Folders)
			{
				// A folder is dropped only when it names a parent other than the root and that
				// parent is not in the batch; folders with an empty ParentGuid or with the root as
				// parent are kept.
				if (!string.IsNullOrEmpty(folderTreeItem.ParentGuid) 
					&& folderTreeItem.ParentGuid != Guid.Empty.ToString()
					&& !updateObject.TryGetFolder(folderTreeItem.ParentGuid, out _))
				{
					Log.Warn($"Deleting folder with missing parent: {folderTreeItem.ObjectGuid}, {folderTreeItem.Path}");
					updateObject.RemoveFolderItem(folderTreeItem);
				}
			}

			// Loop breaking comes last, after the root exists and orphans have been removed.
			RemoveLoops(updateObject);
		}

		public override void SetCollectionsForOldOrganizationTreeFormat(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			// Replaces a null Folders collection with an empty one and leaves an existing one
			// untouched.
			organizationTreeConfiguration.Folders = organizationTreeConfiguration.Folders ?? new KeyedConfigurationCollection<cuFolderTreeItem>();
		}

		protected override KeyedConfigurationCollection<cuFolderTreeItem> GetCollectionForUpdate(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			return organizationTreeConfiguration.Folders;
		}

		protected override void UpdateTreeItemWithData(cuFolderTreeItem treeItem, FolderModel model)
		{
			TreeItemModelConverter.UpdateTreeItem(treeItem, model);
		}

		protected override FolderItemModel GetItemModel(cuFolderTreeItem cuTreeItem)
		{
			return new FolderModel(cuTreeItem.ParentGuid, cuTreeItem.sName, cuTreeItem.Description, cuTreeItem.ObjectGuid, cuTreeItem.ExcludeFromMonitor, cuTreeItem.SiteId, cuTreeItem.Weight, cuTreeItem.PreferredWeight, TreeItemModelConverter.GetPresets(cuTreeItem), cuTreeItem.OverridePresets);
		}

		/// <summary>
		/// Only a direct two-folder cycle is broken explicitly; longer cycles and chains that never
		/// reach the root are caught by the reachability check at the end. For example, with A
		/// under B, B under C and C under A, the root reaches none of the three, so all three get
		/// the root as parent.
		/// </summary>
		private void RemoveLoops(BatchFolderUpdate updateObject)
		{
			try
			{
				// Maps each folder's ObjectGuid to its node; after the linking pass the dictionary
				// also serves as the set of folders not yet reached from the root.
				var treeNodesByIdDict = new Dictionary<string, TreeNode<cuFolderTreeItem>>();
				var treeInMemory = new Tree<cuFolderTreeItem>();
				var foldersToRemove = new List<cuFolderTreeItem>();

				TreeNode<cuFolderTreeItem> rootNode = null;
				// First pass: creates a node per folder, finds the root and collects every other
				// folder in foldersToRemove for the linking pass.
				foreach (var folderTreeItem in updateObject.Folders)
				{
					var dataAsNode = new TreeNode<cuFolderTreeItem>(folderTreeItem);
					treeNodesByIdDict[folderTreeItem.ObjectGuid] = dataAsNode;
					if (string.Equals(
						folderTreeItem.ObjectGuid, 
						Guid.Empty.ToString(), 
						StringComparison.OrdinalIgnoreCase))
					{
						// Organization root.
						if (dataAsNode.Data.ParentGuid != string.Empty)
						{
							// The root must have an empty parent; the item is changed directly,
							// and the empty UpdateItem call passes the changed item to the batch.
							dataAsNode.Data.ParentGuid = string.Empty;
							updateObject.UpdateItem(dataAsNode.Data, folder => { });
						}
						rootNode = dataAsNode;
					}
					else
                    {
                        foldersToRemove.Add(folderTreeItem);
                    }
                }

                foreach (var folderTreeItem in foldersToRemove)
                {
                    // Folders without a parent, or whose parent is not in the dictionary, are not
                    // linked here and so end up under the root in the final step.
                    if (treeNodesByIdDict.TryGetValue(folderTreeItem.ObjectGuid, out var folderTreeItemNode)
                        && !string.IsNullOrEmpty(folderTreeItem.ParentGuid)
                        && treeNodesByIdDict.TryGetValue(folderTreeItem.ParentGuid, out var parentNode)
                    )
                    {
                        // Two-folder cycle: the parent's own parent is this folder, such as A with
                        // parent B while B has parent A.
                        if (string.Equals(
                            parentNode.Data.ParentGuid,
                            folderTreeItem.ObjectGuid,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // There is a loop.
                            // * Changing the parent's parentGuid to organization root.
                            parentNode.Data.ParentGuid = Guid.Empty.ToString();
                            updateObject.UpdateItem(parentNode.Data, folder => { });

                            // Change the folder to be child of organization item.
                            folderTreeItem.ParentGuid = Guid.Empty.ToString();
                            updateObject.UpdateItem(folderTreeItem, folder => { });

                            // Remove the nodes from being children of each other
                            TreeNode<cuFolderTreeItem> oldParentNode = null;
                            // When the in-memory tree already holds the parent, its existing link
                            // is removed before both folders are added under the root.
                            if (treeInMemory.TryGetNode(parentNode.Data, out oldParentNode))
                            {
                                treeInMemory.RemoveNode(oldParentNode.Data, parentNode.Data);
                            }

                            // Add the nodes as children of organization item.
                            treeInMemory.AddNode(rootNode, parentNode);
                            treeInMemory.AddNode(rootNode, folderTreeItemNode);
                        }
                        else
                        {
                            TreeNode<cuFolderTreeItem> currentNode = null;
                            // A folder already placed under the root by an earlier cycle break
                            // keeps that position; otherwise it is linked under its parent,
                            // whether or not the parent itself has been linked yet.
                            if (!treeInMemory.TryGetNode(folderTreeItemNode.Data, out currentNode))
                            {
                                // If node does not exist in our current tree structure - it means there was no loop for it - 
                                // This means that its parent already exists and coorect so we just need to impose it
                                // as a child of that node.
                                treeInMemory.AddNode(parentNode, folderTreeItemNode);
                            }
                        }
                    }
                }

                // Update correct nodes with actual graph of nodes.
                treeInMemory.AddNode(null, rootNode);
                // Removes from the dictionary every node the root reaches through its child nodes,
                // leaving only folders cut off from the root.
                SetActualNodesInTree(
                    treeNodesByIdDict,
                    rootNode);

                // Move the nodes that are not connected to the root under the organization root.
                treeNodesByIdDict.Remove(rootNode.Data.ObjectGuid);
                // Each remaining folder is unreachable from the root, because its parent was
                // missing or it sat in a longer cycle, and it is given the root as parent.
                foreach (var dataNode in treeNodesByIdDict.Values)
                {
                    updateObject.UpdateItem(dataNode.Data, folder => folder.ParentGuid = Guid.Empty.ToString());
                }
            }
            catch (Exception ex)
			{
				// Failures are only logged, so SetDefaultDefinitionsAndFilters still returns
				// normally; a missing root, which leaves rootNode null, ends up here.
				Log.ErrorFormat("Unexpected error occurred during validate folder tree has is non circular.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Removes from the given nodesHash every node found under the given node.
		/// </summary>
		private static void SetActualNodesInTree(IDictionary<string, TreeNode<cuFolderTreeItem>> nodesHash, TreeNode<cuFolderTreeItem> currentNode)
		{
			foreach (var node in currentNode.Nodes)
			{
				// Recurses depth first, so a node's whole subtree leaves the dictionary; the
				// starting node itself is not removed.
				SetActualNodesInTree(nodesHash, node);
				nodesHash.Remove(node.Data.ObjectGuid);
			}
		}
	}
}
