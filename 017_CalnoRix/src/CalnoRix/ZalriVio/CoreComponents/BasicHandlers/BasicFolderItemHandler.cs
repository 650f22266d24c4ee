/*
 * Keeps the folder tree held in the public configuration in step with folder item models sent by
 * the server, for one tree item type T and its model type TM. UpdateManagedTreeData looks up each
 * incoming model by object guid in the typed collection, then removes, adds or refreshes the
 * stored item, and records what changed in a FoldersUpdateData. On refresh, a chain of
 * per-property handlers compares the stored item with the model before the model is copied onto
 * it, so each handler still sees the old values. Guids flagged through MarkToBeReLogin are kept in
 * a shared concurrent set and consumed by the next update of that item. Subclasses adjust
 * creation, lookup, add, remove and the change handlers through the virtual members.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using log4net;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.CoreComponents.BasicHandlers
{
	/// <summary>
	/// Base abstract class for folders synchronizer.
	/// </summary>
	/// <typeparam name="T">Folder type</typeparam>
	/// <typeparam name="TM">Model type</typeparam>
	internal abstract class BasicFolderItemHandler<T, TM> : BaseFolderItemHandler
		where T : cuTreeItem, new()
		where TM : FolderItemModel
	{
		private static readonly ILog _LOG = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.BasicFolderItemHandler");

		/// <summary>
		/// Set of object guids marked by MarkToBeReLogin; each value is always true, keys compare
		/// case-insensitively so "AB" and "ab" are the same entry, and UpdateManagedTreeData
		/// removes an entry the first time that item is updated.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> _toBeReLoggedInGuids;

		/// <summary>
		/// Backing fields for the translator properties; null until first read or set, after which
		/// the property getter resolves a value from ServiceDirector and caches it here.
		/// </summary>
		private IFolderPathTranslator _folderPathTranslator;
		private ISiteNameTranslator _siteNameTranslator;
		private IOverridePresetsTranslator _overridePresetsTranslator;

		protected BasicFolderItemHandler(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
		{
			// Both dependencies are required; passing null throws at construction rather than on
			// first use.
			DependenciesProvider = dependenciesProvider ?? throw new ArgumentNullException(nameof(dependenciesProvider));
			JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));

			_toBeReLoggedInGuids = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the DependenciesProvider
		/// </summary>
		protected IComponentDependenciesProvider DependenciesProvider { get; }

		/// <summary>
		/// Gets the json serializer.
		/// </summary>
		protected IJsonSerializer JsonSerializer { get; }

		/// <summary>
		/// Gets the repository tree.
		/// </summary>
		protected IRepositoryTree FS => DependenciesProvider.RepositoryTree;

		/// <summary>
		/// Gets the information source manager.
		/// </summary>
		private IInformationSourceManager HS => DependenciesProvider.InformationSourceManager;

		/// <summary>
		/// Custom implementation of the IFolderPathTranslator
		/// </summary>
		public IFolderPathTranslator FolderPathTranslator
		{
			// Resolved on first read and cached; a value assigned through the setter replaces the
			// resolved one, and assigning null makes the next read resolve again.
			get => _folderPathTranslator ?? (_folderPathTranslator = ServiceDirector.GetService<IFolderPathTranslator>());
			set => _folderPathTranslator = value;
		}

		/// <summary>
		/// Custom implementation of the ISiteNameTranslator
		/// </summary>
		public ISiteNameTranslator SiteNameTranslator
		{
			get => _siteNameTranslator ?? (_siteNameTranslator = ServiceDirector.GetService<ISiteNameTranslator>());
			set => _siteNameTranslator = value;
		}

		/// <summary>
		/// Custom implementation of the IOverridePresetsTranslator
		/// </summary>
		public IOverridePresetsTranslator OverridePresetsTranslator
		{
			get => _overridePresetsTranslator ?? (_overridePresetsTranslator = ServiceDirector.GetService<IOverridePresetsTranslator>());
			set => _overridePresetsTranslator = value;
		}

        /// <summary>
        /// Applies additional actions after the update is done.
        /// Default implementation does nothing.
        /// </summary>
        /// <param name="configurationInstanceDescriptor"></param>
        /// <param name="folderTreeConfiguration"></param>
        /// <param name="batchFolderUpdate"></param>
        public virtual void ApplyPostActions(ConfigurationInstanceDescriptor configurationInstanceDescriptor, cuFolderTreeConfiguration folderTreeConfiguration, BatchFolderUpdate batchFolderUpdate)
		{
		}

		/// <summary>
		/// Creates a new folder tree item instance.
		/// </summary>
		/// <returns>Folder tree item.</returns>
		protected virtual T CreateFolderTreeItemInstance(TM model)
		{
			// Default needs only the parameterless constructor from the new() constraint; the
			// model is not used here, but overrides receive it.
			return new T();
		}

		/// <summary>
		/// Creates a new folder tree item from model.
		/// </summary>
		/// <returns>Folder tree item.</returns>
		protected virtual T CreateFolderTreeItemFromModel(TM model)
		{
			// Produces a detached item that is not placed in the tree; UpdateManagedTreeData and
			// the change handlers use such copies to carry the model's new values into
			// FoldersUpdateData.
			var item = CreateFolderTreeItemInstance(model);

			FillTreeItemFromModel(item, model);

			return item;
		}

		/// <summary>
		/// Checks if the item is supported by the handler
		/// </summary>
		/// <param name="item"></param>
		/// <param name="model"></param>
		/// <returns></returns>
		public bool IsSupportedItem(cuTreeItem item, out FolderItemModel model)
		{
			// Only items whose runtime type is T or derives from it are claimed; for them the out
			// model is built from the item, otherwise it is null.
			if (item is T typedItem)
			{
				model = CreateFolderItemModelFromTypedItem(typedItem);

				return true;
			}

			model = null;

			return false;
		}

		/// <summary>
		/// Update the handler according to the server model.
		/// </summary>
		/// <param name="serverModelWrapper"></param>
		/// <param name="data"></param>
		public void UpdateManagedTreeData(ModelWrapper<FolderItemModel> serverModelWrapper, FoldersUpdateData data)
		{
			// Direct cast: a model of any type other than TM throws InvalidCastException here.
			var updatedModel = (TM)serverModelWrapper.Model;
			var foldersTree = GetTypedConfigurationCollection();

			// By default the lookup uses the model's object guid; oldFolderItem is the stored
			// instance itself, which is later changed in place.
			bool doesTreeHasFolder = TryGetFolderItem(foldersTree, updatedModel, out var oldFolderItem);
			if (serverModelWrapper.IsDeleted)
			{
				// A delete for a guid that is not in the tree is ignored and raises no event.
				if (doesTreeHasFolder)
				{
					_LOG.Debug($"event_name=FolderItemRemoved objectGuid={oldFolderItem?.ObjectGuid}");
					// The handler runs before removal, so it still sees the item as it was stored.
					HandleFolderItemRemove(oldFolderItem, data);

					RemoveFolderItem(foldersTree, oldFolderItem);
				}
			}
			else
			{
				var updatedFolderItem = CreateFolderTreeItemFromModel(updatedModel);

				if (!doesTreeHasFolder)
				{
					_LOG.Debug($"event_name=FolderItemAdded objectGuid={updatedFolderItem.ObjectGuid}");
					// The item enters the tree before HandleFolderItemAdd runs; both update flags
					// are raised for every addition, whatever the item type.
					AddFolderItem(foldersTree, updatedFolderItem);

					data.HasPresetsUpdate = true;
					data.HasCollectingRulesSettingsUpdate = true;

					HandleFolderItemAdd(updatedFolderItem, data);
				}
				else
				{
					_LOG.Debug($"event_name=FolderItemUpdated objectGuid={oldFolderItem?.ObjectGuid}");
					// A presets change is flagged only when both items are cuFolderTreeItem and
					// their preset settings differ; other item types never raise this flag on
					// update.
					if (TryConvertToHFolderOrHypervisor(oldFolderItem, out var oldHFolderItem) &&
						TryConvertToHFolderOrHypervisor(updatedFolderItem, out var updatedHFolderItem) &&
						!IsEquals(oldHFolderItem, updatedHFolderItem))
					{
						data.HasPresetsUpdate = true;
					}

					var oldCollectingRules = (oldFolderItem as cuAzureConnectionTreeItem)?.CollectingRulesSettings;
					var collectingRules = (updatedFolderItem as cuAzureConnectionTreeItem)?.CollectingRulesSettings;

					// Consumes a pending re-login mark, so removed is true for at most one update
					// after each MarkToBeReLogin call.
					var removed = _toBeReLoggedInGuids.TryRemove(oldFolderItem.ObjectGuid, out _);
					HandleFolderItemUpdate(oldFolderItem, updatedModel, data, removed);

					// Must stay after HandleFolderItemUpdate: the handlers compare the stored item
					// against the model, and copying first would hide every change from them.
					FillTreeItemFromModel(oldFolderItem, updatedModel);
				}
			}
		}

		private KeyedConfigurationCollection<T> GetTypedConfigurationCollection()
		{
			var publicConfig = DependenciesProvider.PublicConfiguration.PublicConfig;

			// A missing folder tree is created and stored back on the public configuration, so
			// later calls work on the same instance.
			publicConfig.FolderTree = publicConfig.FolderTree ?? new cuFolderTreeConfiguration();

			ExtendFolderTreeAsRequired(publicConfig.FolderTree);

			return GetTypedConfigurationCollection(publicConfig.FolderTree);
		}

		protected virtual bool TryGetFolderItem(KeyedConfigurationCollection<T> foldersTree, TM updatedModel, out T oldFolderItem)
		{
			return foldersTree.TryGetValue(updatedModel.ObjectGuid, out oldFolderItem);
		}

		protected virtual void RemoveFolderItem(KeyedConfigurationCollection<T> foldersTree, T folderItem)
		{
			foldersTree.Remove(folderItem.ObjectGuid);
		}

		protected virtual void AddFolderItem(KeyedConfigurationCollection<T> foldersTree, T folderItem)
		{
			foldersTree.Add(folderItem.ObjectGuid, folderItem);
		}

		private static bool TryConvertToHFolderOrHypervisor(T currentFolderItem, out cuFolderTreeItem hFolderOrHypervisor)
		{
			if (currentFolderItem is cuFolderTreeItem folderTreeItem)
			{
				hFolderOrHypervisor = folderTreeItem;

				return true;
			}

			hFolderOrHypervisor = null;

			return false;
		}

		/// <summary>
		/// Update the folder item for any item that its update event isn't being overriden.
		/// </summary>
		/// <param name="serverFolder"></param>
		/// <param name="data"></param>
		protected virtual void HandleFolderItemAdd(T serverFolder, FoldersUpdateData data)
		{
			// A new-item event is queued only when the repository tree has no record for this guid
			// yet.
			if (FS.FindRecordByGuid(serverFolder.ObjectGuid) == null)
			{
				data.AddNewItem(serverFolder);
			}
		}

		/// <summary>
		/// Update the folder item for any item that its update event isn't being overriden.
		/// </summary>
		/// <param name="currentFolderItem"></param>
		/// <param name="updatedModel"></param>
		/// <param name="data"></param>
		/// <param name="wasRemovedFromTemporary"></param>
		protected virtual void HandleFolderItemUpdate(T currentFolderItem, TM updatedModel, FoldersUpdateData data, bool wasRemovedFromTemporary)
		{
			// Without permission to view hypervisors (asked with a null argument), HFolder and
			// Hypervisor items raise no change events; UpdateManagedTreeData still copies the
			// model onto them afterwards.
			if (!SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null))
			{
				if (currentFolderItem.eType == eItemType.HFolder || currentFolderItem.eType == eItemType.Hypervisor)
				{
					return;
				}
			}

			// Each handler compares on its own, so one update can queue several events, for
			// example a rename and a move together.
			HandleNameUpdate(currentFolderItem, updatedModel, data);
			ReUpdateMovedFolder(currentFolderItem, updatedModel, data);
			HandleDescriptionUpdate(currentFolderItem, updatedModel, data);
			HandleExcludeFromMonitorUpdate(currentFolderItem, updatedModel);
			HandleMonitorSiteIdUpdate(currentFolderItem, updatedModel, data);
			HandleItemWeightUpdate(currentFolderItem, updatedModel, data);
		}

		private static void HandleNameUpdate(T currentItem, TM updatedModel, FoldersUpdateData data)
		{
			// An item with no stored name raises no rename event, even when the model now carries
			// one.
			if (String.IsNullOrEmpty(currentItem.sName))
			{
				return;
			}

			if (currentItem.sName != updatedModel.Name)
			{
				// The event is built from the stored item and its current name, which is still the
				// old name because the model has not been copied yet.
				data.AddRenameEvent(new RecordRenameEventArgs(currentItem, currentItem.sName));
			}
		}

		private void ReUpdateMovedFolder(T currentTreeFolder, TM updatedModel, FoldersUpdateData data)
		{
			// Only a change of parent counts as a move.
			if (currentTreeFolder.ParentGuid == updatedModel.ParentGuid)
			{
				return;
			}

			_LOG.Debug($"event_name=TreeItemMoved objectGuid={updatedModel.ObjectGuid} name={updatedModel.Name} parentGuid={updatedModel.ParentGuid}");

			// A fresh copy carries the new parent, since the stored item still holds the old one
			// at this point.
			var itemInstance = CreateFolderTreeItemFromModel(updatedModel);

			data.AddMovedItem(itemInstance);
		}

		private void HandleDescriptionUpdate(T currentTreeFolder, TM updatedModel, FoldersUpdateData data)
		{
			if (currentTreeFolder.Description == updatedModel.Description)
			{
				return;
			}

			// The event carries the repository record rather than the tree item; with no record
			// the description change is dropped.
			var record = FS.FindRecordByGuid(updatedModel.ObjectGuid);
			if (record != null)
			{
				data.AddDescriptionChanged(record);
			}
		}

		private void HandleExcludeFromMonitorUpdate(T currentTreeFolder, TM updatedModel)
		{
			if (currentTreeFolder.ExcludeFromMonitor == updatedModel.ExcludeFromMonitor)
			{
				return;
			}

			var record = FS.FindRecordByGuid(updatedModel.ObjectGuid);
			if (record == null)
			{
				return;
			}

			// A changed exclusion only disconnects the record, and only when the information
			// source manager has the monitor role; no FoldersUpdateData event is queued.
			if (HS.HasMonitorRole)
			{
				HS.Disconnect(record);
			}
		}

		private void HandleMonitorSiteIdUpdate(T currentTreeFolder, TM updatedModel, FoldersUpdateData data)
		{
			// Case-insensitive, so "SiteA" to "sitea" is not a change; null against null counts as
			// equal, while null against an empty string does not.
			bool updatedItemHasChangedSiteId = !String.Equals(currentTreeFolder.SiteId, updatedModel.SiteId, StringComparison.OrdinalIgnoreCase);
			if (updatedItemHasChangedSiteId)
			{
				var itemInstance = CreateFolderTreeItemFromModel(updatedModel);
				data.AddMonitorClusterSiteChanged(itemInstance);
			}
		}

		private void HandleItemWeightUpdate(T currentTreeFolder, TM updatedModel, FoldersUpdateData data)
		{
			// A change in either value is enough: weight 5 to 5 with preferred weight 1 to 2 still
			// queues an event.
			bool updatedItemWeightHasChanged = currentTreeFolder.Weight != updatedModel.Weight || currentTreeFolder.PreferredWeight != updatedModel.PreferredWeight;
			if (updatedItemWeightHasChanged)
			{
				var itemInstance = CreateFolderTreeItemFromModel(updatedModel);
				data.AddItemWeightChanged(itemInstance);
			}
		}

		protected bool TryChangeExtensionState(string credsPreferenceId, string keyChainId, TM updatedModel)
		{
			// Returns false with no side effects when the ids already match; string == compares
			// ordinally.
			if (credsPreferenceId == keyChainId)
			{
				return false;
			}

			var configurationInstance = CreateFolderTreeItemInstance(updatedModel);
			FillTreeItemFromModel(configurationInstance, updatedModel);

			// T must implement IExtensionConfiguration, or this cast throws InvalidCastException.
			UpdateCDSSPreference((IExtensionConfiguration)configurationInstance);

			return true;
		}

		/// <summary>
		/// Remove a folder item from the server.
		/// </summary>
		/// <param name="folderItem"></param>
		/// <param name="data"></param>
		protected virtual void HandleFolderItemRemove(T folderItem, FoldersUpdateData data)
		{
			bool isDithering = folderItem.ObjectGuid == Guid.Empty.ToString();
			if (!isDithering)
			{
				data.AddRemovedItem(folderItem);
			}
		}

		protected void UpdateCDSSPreference(IExtensionConfiguration configurationInstance)
		{
			// The preference is always registered as shared, under the item's CredsPreferenceId,
			// with the item's url and key chain id.
			var singleKeyChainPreference = new SingleKeyChainPreference
			{
				ConnectionUrl = configurationInstance.Url,
				KeyChainId = configurationInstance.KeyChainId,
				IsShared = true
			};

			KeyChainFactory.Instance.AddOrEditKeyChainPreference(configurationInstance.CredsPreferenceId, singleKeyChainPreference);
		}

		/// <summary>
		/// Update the folder item for any item that its update event isn't being overriden.
		/// </summary>
		/// <param name="args"></param>
		/// <param name="data"></param>
		public virtual void HandleComponentUpdate(ConfigurationUpdateEventsArgs args, FoldersUpdateData data)
		{
		}

		public void MarkToBeReLogin(string objectGuid)
		{
			var foldersTree = GetTypedConfigurationCollection();
			// Guids not present in the folder tree are ignored, so only existing items can be
			// marked; marking twice still leaves a single entry.
			if (foldersTree.TryGetValue(objectGuid, out var _))
			{
				_toBeReLoggedInGuids.AddOrUpdate(objectGuid, true, (k, v) => true);
			}
		}

		private static bool IsEquals(cuFolderTreeItem oldHFolderItem, cuFolderTreeItem updatedHFolderItem)
		{
			// Scalar settings are checked first; any difference ends the comparison.
			if (oldHFolderItem.OverridePresets != updatedHFolderItem.OverridePresets ||
				oldHFolderItem.PresetName != updatedHFolderItem.PresetName)
			{
				return false;
			}

			// Null preset dictionaries count as empty, and both lists are sorted by ViewName so
			// insertion order does not matter: {A:p1, B:p2} equals {B:p2, A:p1}, while {A:p1}
			// against {A:p2} differs on PresetName.
			var oldPresets = oldHFolderItem.ViewPresets?.Values.OrderBy(p => p.ViewName).ToList() ?? new List<ViewPresetName>();
			var updatedPresets = updatedHFolderItem.ViewPresets?.Values.OrderBy(p => p.ViewName).ToList() ?? new List<ViewPresetName>();
			if (oldPresets.Count != updatedPresets.Count)
			{
				return false;
			}

			for (int i = 0; i < oldPresets.Count; i++)
			{
				if (oldPresets[i].ViewName != updatedPresets[i].ViewName ||
					oldPresets[i].PresetName != updatedPresets[i].PresetName)
				{
					return false;
				}
			}

			return true;
		}

		private static bool IsEquals(AzureCollectingRulesSettings oldRulesSettings, AzureCollectingRulesSettings updatedRulesSettings)
		{
			// Checks run from scalar settings to collections and stop at the first difference.
			if (oldRulesSettings.WildcardFilter != updatedRulesSettings.WildcardFilter)
			{
				return false;
			}

			if (oldRulesSettings.SelectedAllRegions != updatedRulesSettings.SelectedAllRegions)
			{
				return false;
			}

			// Regions are compared by name only, after sorting, with null collections counting as
			// empty; [West, East] equals [East, West].
			var oldRegions = oldRulesSettings.Regions?.Values.OrderBy(p => p.Name).ToList() ?? new List<AzureCollectingRulesRegion>();
			var updatedRegions = updatedRulesSettings.Regions?.Values.OrderBy(p => p.Name).ToList() ?? new List<AzureCollectingRulesRegion>();

			if (oldRegions.Count != updatedRegions.Count)
			{
				return false;
			}

			for (int i = 0; i < oldRegions.Count; i++)
			{
				if (oldRegions[i].Name != updatedRegions[i].Name)
				{
					return false;
				}
			}

			// Included resource groups are compared by FolderPath alone after sorting; a different
			// count ends the comparison before any path is checked.
			var oldIncludeFolders = oldRulesSettings.IncludedResourceGroups?.Values.OrderBy(p => p.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
			var updatedIncludeFolders = updatedRulesSettings.IncludedResourceGroups?.Values.OrderBy(p => p.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();

			if (oldIncludeFolders.Count != updatedIncludeFolders.Count)
			{
				return false;
			}

			for (int i = 0; i < oldIncludeFolders.Count; i++)
			{
				if (oldIncludeFolders[i].FolderPath != updatedIncludeFolders[i].FolderPath)
				{
					return false;
				}
			}

			// Excluded resource groups follow the same rule: null counts as empty, and the sorted
			// FolderPath values must match one to one.
			var oldExcludeFolders = oldRulesSettings.ExcludedResourceGroups?.Values.OrderBy(p => p.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
			var updatedExcludeFolders = updatedRulesSettings.ExcludedResourceGroups?.Values.OrderBy(p => p.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();

			if (oldExcludeFolders.Count != updatedExcludeFolders.Count)
			{
				return false;
			}

			for (int i = 0; i < oldExcludeFolders.Count; i++)
			{
				if (oldExcludeFolders[i].FolderPath != updatedExcludeFolders[i].FolderPath)
				{
					return false;
				}
			}

			return true;
		}

		public virtual FolderItemModel DeserializeItemForSupportedType(string wrapperModelSerializedObjectToConfigJson, FolderItemType supportedType)
		{
			// Deserializes straight into TM only when exactly one supported type is declared and
			// it equals the requested type; every other case throws InvalidOperationException.
			if (SupportedTypes.Count() == 1 && SupportedTypes.Single() == supportedType)
			{
				return JsonSerializer.DeserializeFromJson<TM>(wrapperModelSerializedObjectToConfigJson);
			}

			throw new InvalidOperationException("Can not use basic handler for deserializing model when multiple item types are supported");
		}
	}
}
