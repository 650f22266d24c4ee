/*
 * Keeps computer items in the organization tree up to date and maintains a name-keyed cache of
 * them alongside the configuration collection. Existing computers are matched by name through
 * OrganizationTreeAgentsProvider, not by GUID. Every add or remove updates both the base
 * structures and the cache while holding the collection's SyncRoot. When a computer's data is
 * applied, changes to its ExtensionGuid and OutboundReadySqn are recorded on FoldersUpdateData.
 * The cache dictionary is supplied from outside through ResetCacheByName and dropped by
 * ClearCache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ComponentModel;
using CalnoRix.ZalriVio.Client.AppUsageTracking;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Gui;
using CalnoRix.ZalriVio.CoreComponents.OrganizationTreeControl;
using CalnoRix.General;
using CalnoRix.PlugIns;

namespace CalnoRix.ZalriVio.Client.OrganizationTreeAgents
{
	/// <summary>
	/// contains logic for keeping computer items in tree up to date
	/// </summary>
	internal class cuComputerAgent : cuTreeItemAgentBase<cuComputerTreeItem, ComputerModel>, IComputerItemsCache, IExtensionGuidChangesRegistrar
	{
		#region static fields.

		private static readonly ILog Log = LogManager.GetLogger(typeof(cuComputerAgent));

		#endregion

		/// <summary>
		/// Name-to-item cache; it must be set through ResetCacheByName before items are added or
		/// removed, since ClearCache leaves it null.
		/// </summary>
		private ConcurrentDictionary<string, cuComputerTreeItem> _computerItemsByName;

		#region ctor.

		public cuComputerAgent(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer) : base(componentDependenciesProvider, jsonSerializer)
		{
			
		}

		#endregion

		public override IEnumerable<FolderItemType> SupportedFolderItemTypes
		{
			get
			{
				yield return FolderItemType.Computer;
			}
		}

		public override void SetCollectionsForOldOrganizationTreeFormat(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			organizationTreeConfiguration.Computers = organizationTreeConfiguration.Computers ?? new KeyedConfigurationCollection<cuComputerTreeItem>();
		}

		public void ResetCacheByName(ConcurrentDictionary<string, cuComputerTreeItem> computerItemsByName)
		{
			// Rejects null, so after this call the add and remove paths can use the cache.
			_computerItemsByName = computerItemsByName ?? throw new ArgumentNullException(nameof(computerItemsByName));
        }

		public void ClearCache()
		{
			_computerItemsByName = null;
        }

		protected override KeyedConfigurationCollection<cuComputerTreeItem> GetCollectionForUpdate(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			// Creates the Computers collection first if it is null, so this method does not return
			// a null collection.
			SetCollectionsForOldOrganizationTreeFormat(organizationTreeConfiguration);
			return organizationTreeConfiguration.Computers;
		}

		protected override void UpdateTreeItemWithData(cuComputerTreeItem treeItem, ComputerModel model)
		{
			TreeItemModelConverter.UpdateTreeItem(treeItem, model);
		}	

		protected override FolderItemModel GetItemModel(cuComputerTreeItem cuComputerTreeItem)
		{
			return TreeItemModelConverter.ToModel(cuComputerTreeItem);
		}

		protected override bool TryGetExistingTreeItem(KeyedConfigurationCollection<cuComputerTreeItem> collection, ComputerModel entity, out cuComputerTreeItem treeItem)
		{
			// Lookup is by the model's Name, so a model whose name matches an existing computer
			// updates that computer even if the GUIDs differ.
			lock (collection.SyncRoot)
			{
				treeItem = OrganizationTreeAgentsProvider.Instance.TryGetComputerByName(entity.Name);
                return treeItem != null;
            }
		}

		protected override void RemoveTreeItemFromStructures(KeyedConfigurationCollection<cuComputerTreeItem> collection, cuComputerTreeItem treeItem)
		{
			lock (collection.SyncRoot)
			{
				base.RemoveTreeItemFromStructures(collection, treeItem);
				// The cache entry is removed by the item's current sName.
				_computerItemsByName.TryRemove(treeItem.sName, out _);
			}
		}

		protected override void AddTreeItemToStructures(KeyedConfigurationCollection<cuComputerTreeItem> collection, cuComputerTreeItem treeItem)
		{
			lock (collection.SyncRoot)
			{
				base.AddTreeItemToStructures(collection, treeItem);
				// Adds or replaces the entry for this name, so of two computers with the same
				// name, the one added last stays in the cache.
				_computerItemsByName.AddOrUpdate(treeItem.sName, (s) => treeItem, (s, item) => treeItem);
			}
		}

        protected override void AssignValuesToAddedItem(cuComputerTreeItem newTreeItem, FoldersUpdateData sender)
        {
            base.AssignValuesToAddedItem(newTreeItem, sender);

            // When the item was not added earlier in this update and the provider finds no
            // computer by its name, it is added to the update explicitly and logged as a forced
            // add.
            if (!sender.IsJustAdded(newTreeItem.ObjectGuid)
                && OrganizationTreeAgentsProvider.Instance.TryGetComputerByName(newTreeItem.sName) == null)
            {
                Log.Warn($"event_name=forcedComputerAdding computerGuid={newTreeItem.ObjectGuid} computerName={newTreeItem.sName}");
                sender.AddNewItem(newTreeItem);
            }
        }

        protected override void UpdateTreeItemWithData(cuComputerTreeItem treeItem, ComputerModel entity, FoldersUpdateData foldersUpdateData, bool isResponse)
		{
			base.UpdateTreeItemWithData(treeItem, entity, foldersUpdateData, isResponse);
            RegisterExtensionGuidChange(treeItem, entity, foldersUpdateData);
            RegisterOutboundReadyChange(treeItem, entity, foldersUpdateData);
        }

		private static void RegisterExtensionGuidChange(cuComputerTreeItem treeItem, ComputerModel entity, FoldersUpdateData foldersUpdateData)
		{
			// An event with the computer's GUID and its old and new ExtensionGuid is recorded only
			// when the two values differ.
			if (treeItem.ExtensionGuid != entity.ExtensionGuid)
			{
				var eventArgs = new ExtensionGuidChangeEventArgs(entity.ObjectGuid, treeItem.ExtensionGuid, entity.ExtensionGuid);
				foldersUpdateData.AddComputersWithExtensionGuidChanges(eventArgs);
			}
		}

		private void RegisterOutboundReadyChange(cuComputerTreeItem treeItem, ComputerModel entity, FoldersUpdateData foldersUpdateData)
		{
			// An unchanged OutboundReadySqn means no readiness change; otherwise the computer
			// record from GetComputerRecord is recorded.
			if (treeItem.OutboundReadySqn == entity.OutboundReadySqn)
			{
				return;
			}
	
			var computer = GetComputerRecord(entity);
			foldersUpdateData.AddComputerWithOutboundReadyChanges(computer);
        }

        public void RegisterExtensionGuidChanges(IEnumerable<Tuple<cuComputerTreeItem, cuComputerTreeItem>> updatedComputersGui, FoldersUpdateData foldersUpdateData)
        {
            foreach (var computerGui in updatedComputersGui)
            {
                // Item2 is converted into the model that supplies the new data, Item1 is the item
                // being updated, and every such update is treated as a response.
                UpdateTreeItemWithData(computerGui.Item1, TreeItemModelConverter.ToModel(computerGui.Item2), foldersUpdateData, true);
            }
        }
    }
}
