/*
 * Keeps a keyed collection of tree items in the public folder-tree configuration in step with
 * incoming folder item models, and records in a FoldersUpdateData what changed. UpdateFolderItem
 * finds the stored item by object GUID. A deleted model removes it, an unknown model is built with
 * CreateItem and CopyModelToItem and then added, and a known model is compared field by field with
 * the stored item before being copied over it. Subclasses supply the collection, the model-to-item
 * copy and the conversion back to a model. GUIDs flagged through RemoveFolder sit in a shared
 * case-insensitive concurrent dictionary until the next update of that item uses them up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

using log4net;

using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.Auditing;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;


namespace FolderTreeSync
{
	/// <summary>
	/// BasicTreeItem needs a parameterless constructor so the default CreateItem can build items
	/// with new(), and FolderItem is the concrete model type that UpdateFolderItem and
	/// FindFolderItem cast or deserialise to.
	/// </summary>
	internal abstract class BasicFolderItemHandler<BasicTreeItem, FolderItem> : IFolderTreeConfigurationHandler
	    where BasicTreeItem : cuTreeItem, new()
	    where FolderItem : FolderItemModel
	{
	    private IFolderPathTranslator folderPathTranslator;
	    private ISiteNameTranslator siteNameTranslator;
	    private IOverridePresetsTranslator overridePresetsTranslator;

	    /// <summary>
	    /// Only key presence matters here, since every stored value is true. RemoveFolder adds the
	    /// key, and UpdateFolderItem takes it out again with TryRemove, so each flag applies to one
	    /// update only.
	    /// </summary>
	    private readonly ConcurrentDictionary<string, bool> allowedObjectGuids = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

	    private readonly IComponentDependenciesProvider dependenciesProvider;
	    private readonly IJsonSerializer jsonSerializer;

	    private static readonly ILog traceLog = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.BasicFolderItemHandler");

	    protected IComponentDependenciesProvider DependenciesProvider
        {
             get
             {
                 return dependenciesProvider;
             }
        }

	    protected IJsonSerializer JsonSerializer
        {
            get
            {
                return jsonSerializer;
            }
       }

	    /// <summary>
	    /// Used for FindRecordByGuid lookups, which decide whether a matching record already exists
	    /// before an item is queued as new or a description change is recorded.
	    /// </summary>
	    protected IRepositoryTree RepositoryTree
        {
             get
             {
                 return DependenciesProvider.RepositoryTree;
             }
        }

	    private IInformationSourceManager InformationSourceManager
	    {
	        get
	        {
                return DependenciesProvider.InformationSourceManager;
	        }
	    }

		/// <summary>
		/// Both dependencies are required, and a null for either throws ArgumentNullException
		/// before any field is set.
		/// </summary>
		protected BasicFolderItemHandler(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
		{
			if (dependenciesProvider == null)
			{
				throw new ArgumentNullException("dependenciesProvider");
			}

			this.dependenciesProvider = dependenciesProvider;
			this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException("jsonSerializer");
        }

        public IFolderPathTranslator FolderPathTranslator
        {
            // Resolves the translator from ServiceDirector on the first get and caches it. A null
            // set makes the next get resolve it again, and a non-null set replaces it, for example
            // with a test double.
            get { return folderPathTranslator = folderPathTranslator ?? ServiceDirector.GetService<IFolderPathTranslator>(); }
            set { folderPathTranslator = value; }
        }

        public ISiteNameTranslator SiteNameTranslator
        {
            get { return siteNameTranslator = siteNameTranslator ?? ServiceDirector.GetService<ISiteNameTranslator>(); }
            set { siteNameTranslator = value; }
        }

        public IOverridePresetsTranslator OverridePresetsTranslator
        {
            get { return overridePresetsTranslator = overridePresetsTranslator ?? ServiceDirector.GetService<IOverridePresetsTranslator>(); }
            set { overridePresetsTranslator = value; }
        }

        public abstract IEnumerable<FolderItemType> SupportedItemTypes { get; }

        public abstract void ApplyConfiguration(cuFolderTreeConfiguration configuration);

        /// <summary>
        /// The default does nothing, so subclasses that need per-instance configuration must
        /// override it.
        /// </summary>
        public virtual void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor configurationInstanceDescriptor, cuFolderTreeConfiguration folderTreeConfig, BatchFolderUpdate batchFolderUpdate)
		{
		}

        protected abstract KeyedConfigurationCollection<BasicTreeItem> GetItemCollection(cuFolderTreeConfiguration folderTreeConfig);

        protected abstract void CopyModelToItem(BasicTreeItem treeItem, FolderItem folderItemModel);

        protected abstract FolderItemModel ConvertToModel(BasicTreeItem treeItem);

	    /// <summary>
	    /// The default ignores the model and only calls the parameterless constructor.
	    /// CreateAndPopulateItem and RecreateItemIfChanged then fill the item through
	    /// CopyModelToItem.
	    /// </summary>
	    protected virtual BasicTreeItem CreateItem(FolderItem folderItemModel)
	    {
	        return new BasicTreeItem();
	    }

	    /// <summary>
	    /// Creating a new entity and fill all the entity parameters
	    /// </summary>
	    /// <param name="folderItemModel"></param>
	    /// <returns>The new entity</returns>
	    protected virtual BasicTreeItem CreateAndPopulateItem(FolderItem folderItemModel)
	    {
	        var treeItem = CreateItem(folderItemModel);

	        CopyModelToItem(treeItem, folderItemModel);

	        return treeItem;
	    }

	    /// <summary>
	    /// Returns true only when the runtime type is BasicTreeItem or derived from it. Any other
	    /// cuTreeItem gives a null model and false, so a caller can try several handlers in turn.
	    /// </summary>
	    public bool TryGetFolderItem(cuTreeItem cuTreeItem, out FolderItemModel folderItem)
	    {
	        if (cuTreeItem is BasicTreeItem treeItem)
	        {
	            folderItem = ConvertToModel(treeItem);

	            return true;
	        }

	        folderItem = null;
	        return false;
	    }

	    public void UpdateFolderItem(ModelWrapper<FolderItemModel> modelWrapper, FoldersUpdateData updateData)
	    {
	        // Throws InvalidCastException if the wrapped model is not this handler's FolderItem
	        // type.
	        var folderItem = (FolderItem)modelWrapper.Model;

	        // Each call re-applies the configuration to the public folder tree before handing back
	        // the collection.
	        var objectStore = GetItemCollection();

	        bool existingItem = TryFindExistingItem(objectStore, folderItem, out var existingBasicTreeItem);

	        if (modelWrapper.IsDeleted)
	        {
	            // A delete for a GUID that is not stored is ignored. For a stored one, the removal
	            // is queued from the stored item and the item is then dropped from the collection.
	            if (existingItem)
	            {
	                traceLog.Debug("event_name=FolderItemRemoved objectGuid=" + ((cuTreeItem) existingBasicTreeItem)?.ObjectGuid);

	                QueueRemovedItem(existingBasicTreeItem, updateData);

	                RemoveItemFromCollection(objectStore, existingBasicTreeItem);
	            }

	            return;
	        }

	        // Built even when an item already exists, because the update path compares its presets
	        // with the stored item's presets.
	        var newBasicTreeItem = CreateAndPopulateItem(folderItem);
	        if (!existingItem)
	        {
	            traceLog.Debug("event_name=FolderItemAdded objectGuid=" + newBasicTreeItem.ObjectGuid);

	            AddItemToCollection(objectStore, newBasicTreeItem);

	            // A newly added item always marks presets and collecting rules as changed,
	            // whatever the model holds.
	            updateData.HasPresetsUpdate = true;
	            updateData.HasCollectingRulesSettingsUpdate = true;

                AddNewItemIfMissing(newBasicTreeItem, updateData);

	            return;
	        }

	        traceLog.Debug("event_name=FolderItemUpdated objectGuid=" + ((cuTreeItem) existingBasicTreeItem)?.ObjectGuid);

	        // Presets are compared only when both the stored and the new item are
	        // cuFolderTreeItem. For other item types HasPresetsUpdate stays as it was.
	        if (TryGetFolderTreeItem(existingBasicTreeItem, out var oldFolderTreeItem) &&
                TryGetFolderTreeItem(newBasicTreeItem, out var newFolderTreeItem))
	        {
	            if (!ArePresetsSame(oldFolderTreeItem, newFolderTreeItem))
	            {
	                updateData.HasPresetsUpdate = true;
	            }
	        }

            // TryRemove both reads and clears any flag left by RemoveFolder for this GUID.
            bool alwaysIncludeInMonitorServerViews = allowedObjectGuids.TryRemove(existingBasicTreeItem.ObjectGuid, out _);

			// ApplyItemChanges has to run before CopyModelToItem, because it compares the stored
			// values with the model. If the copy ran first, every comparison would see equal
			// values and no change would be recorded.
			ApplyItemChanges(existingBasicTreeItem, folderItem, updateData, alwaysIncludeInMonitorServerViews);

	        CopyModelToItem(existingBasicTreeItem, folderItem);
	    }

        /// <summary>
        /// Creates an empty folder tree if the public configuration has none, so ApplyConfiguration
        /// and the subclass lookup always get a non-null tree.
        /// </summary>
        private KeyedConfigurationCollection<BasicTreeItem> GetItemCollection()
	    {
	        var publicConfig = DependenciesProvider.PublicConfiguration.PublicConfig;
	        publicConfig.FolderTree = publicConfig.FolderTree ?? new cuFolderTreeConfiguration();
	        ApplyConfiguration(publicConfig.FolderTree);
	        return GetItemCollection(publicConfig.FolderTree);
	    }

        protected virtual bool TryFindExistingItem(KeyedConfigurationCollection<BasicTreeItem> basicTreeItemObjectsStore, FolderItem folderItem, out BasicTreeItem storedTreeItem)
	    {
            // Looks the item up by the model's ObjectGuid with the collection's own key
            // comparison. The cast throws if the model does not derive from BasicTreeItemModel.
            return basicTreeItemObjectsStore.TryGetValue(((BasicTreeItemModel) folderItem).ObjectGuid, out storedTreeItem);
        }

	    protected virtual void RemoveItemFromCollection(KeyedConfigurationCollection<BasicTreeItem> basicTreeItemObjectsStore, BasicTreeItem storedTreeItem)
	    {
	        basicTreeItemObjectsStore.Remove(storedTreeItem.ObjectGuid);
	    }
        protected virtual void AddItemToCollection(KeyedConfigurationCollection<BasicTreeItem> basicTreeItemObjectsStore, BasicTreeItem storedTreeItem)
	    {
	        basicTreeItemObjectsStore.Add(storedTreeItem.ObjectGuid, storedTreeItem);
	    }

	    private static bool TryGetFolderTreeItem(BasicTreeItem storedTreeItem, out cuFolderTreeItem folderTreeItem)
	    {
	        if (storedTreeItem is cuFolderTreeItem cuFolderTreeItem)
	        {
	            folderTreeItem = cuFolderTreeItem;
	            return true;
	        }

	        folderTreeItem = null;
	        return false;
	    }

        /// <summary>
        /// An item goes on the new-item list only when the repository has no record with its GUID
        /// yet.
        /// </summary>
        protected virtual void AddNewItemIfMissing(BasicTreeItem storedTreeItem, FoldersUpdateData updateData)
	    {
            if (RepositoryTree.FindRecordByGuid(storedTreeItem.ObjectGuid) == null)
            {
                updateData.AddNewItem(storedTreeItem);
            }
	    }

        protected virtual void ApplyItemChanges(BasicTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData, bool alwaysIncludeInMonitorServerViews)

        {
            // When the security policy denies hypervisor viewing, HFolder and Hypervisor items
            // skip all change detection. UpdateFolderItem still copies the model onto the stored
            // item afterwards.
            if (!SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null) && (storedTreeItem.eType == eItemType.HFolder || storedTreeItem.eType == eItemType.Hypervisor))
            {
                return;
            }

            UpdateNameSupport(storedTreeItem, newModelFolderItem, updateData);

            UpdateDirectoryComponentSupport(storedTreeItem, newModelFolderItem, updateData);

            UpdateDescriptionSupport(storedTreeItem, newModelFolderItem, updateData);

            UpdateExcludeFromMonitorSupport(storedTreeItem, newModelFolderItem);

            UpdateMonitorClusterSiteIdentifierSupport(storedTreeItem, newModelFolderItem, updateData);

            UpdateObjectWeightsSupport(storedTreeItem, newModelFolderItem, updateData);
        }

        /// <summary>
        /// A stored item with an empty name counts as unnamed, so no rename event is raised.
        /// Otherwise the event carries the stored item and its current name, which is still the old
        /// one at this point. For example, a stored "A" and a model "B" give an event with old name
        /// "A".
        /// </summary>
        private static void UpdateNameSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData)
        {
            if (string.IsNullOrEmpty(storedTreeItem.sName))
            {
                return;
            }

            if (storedTreeItem.sName != ((BasicTreeItemModel) newModelFolderItem).Name)
            {
                updateData.AddRenameEvent(new RecordRenameEventArgs(storedTreeItem, storedTreeItem.sName));
            }
        }

        /// <summary>
        /// Parent GUIDs are compared as exact strings. On a move, a fresh item built from the model
        /// is queued rather than the stored one, so the queued item carries the new parent.
        /// </summary>
        private void UpdateDirectoryComponentSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData)
        {
            if (storedTreeItem.ParentGuid == ((BasicTreeItemModel) newModelFolderItem).ParentGuid)
            {
                return;
            }

            traceLog.Debug($"event_name=TreeItemMoved objectGuid={((BasicTreeItemModel) newModelFolderItem).ObjectGuid} name={((BasicTreeItemModel) newModelFolderItem).Name} parentGuid={((BasicTreeItemModel) newModelFolderItem).ParentGuid}");

            updateData.AddMovedItem(CreateAndPopulateItem(newModelFolderItem));
        }

        /// <summary>
        /// A changed description is recorded only when the repository already has a record for the
        /// GUID.
        /// </summary>
        private void UpdateDescriptionSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData)
        {
            if (storedTreeItem.Description == ((BasicTreeItemModel) newModelFolderItem).Description)
            {
                return;
            }

            var record = RepositoryTree.FindRecordByGuid(((BasicTreeItemModel) newModelFolderItem).ObjectGuid);
            if (record != null)
            {
                updateData.AddDescriptionChanged(record);
            }
        }

        /// <summary>
        /// A change to the exclude flag adds nothing to updateData. It disconnects the record when
        /// the record exists and this node has the monitor role.
        /// </summary>
        private void UpdateExcludeFromMonitorSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem)
        {
            if (storedTreeItem.ExcludeFromMonitor == ((BasicTreeItemModel) newModelFolderItem).ExcludeFromMonitor)
            {
                return;
            }

            var record = RepositoryTree.FindRecordByGuid(((BasicTreeItemModel) newModelFolderItem).ObjectGuid);
            if (record == null)
            {
                return;
            }

            if (InformationSourceManager.HasMonitorRole)
            {
                InformationSourceManager.Disconnect(record);
            }

        }

        /// <summary>
        /// Site identifiers are compared ignoring case, so "abc" and "ABC" count as unchanged.
        /// Otherwise an item built from the model is queued.
        /// </summary>
        private void UpdateMonitorClusterSiteIdentifierSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData)
        {
            if (string.Equals(storedTreeItem.SiteId, ((BasicTreeItemModel) newModelFolderItem).SiteId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var newCuTreeItem = CreateAndPopulateItem(newModelFolderItem);
            updateData.AddMonitorClusterSiteChanged(newCuTreeItem);
        }

        private void UpdateObjectWeightsSupport(cuTreeItem storedTreeItem, FolderItem newModelFolderItem, FoldersUpdateData updateData)
        {
            // A change in either Weight or PreferredWeight is enough to queue an item built from
            // the model.
            if (storedTreeItem.Weight == ((BasicTreeItemModel) newModelFolderItem).Weight && storedTreeItem.PreferredWeight == ((BasicTreeItemModel) newModelFolderItem).PreferredWeight)
            {
                return;
            }

            var newCuTreeItem = CreateAndPopulateItem(newModelFolderItem);
            updateData.AddItemWeightChanged(newCuTreeItem);
        }

	    protected virtual void QueueRemovedItem(BasicTreeItem storedTreeItem, FoldersUpdateData updateData)
	    {
            // An item whose GUID equals the string form of Guid.Empty is never queued for removal.
            // The comparison is ordinal and case-sensitive.
            if (storedTreeItem.ObjectGuid != Guid.Empty.ToString())
            {
                updateData.AddRemovedItem(storedTreeItem);
            }
	    }

        /// <summary>
        /// Stores a shared preference pointing at the model's KeyChainId under the model's
        /// CredsPreferenceId, adding it or replacing an existing one.
        /// </summary>
        protected void AddCredentialsPreference(IExtensionConfiguration folderItemModel)
        {
            var keyChainPreference = new SingleKeyChainPreference
            {
                KeyChainId = folderItemModel.KeyChainId,
                IsShared = true
            };

            KeyChainFactory.Instance.AddOrEditKeyChainPreference(folderItemModel.CredsPreferenceId, keyChainPreference);
        }

	    public virtual void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs configUpdateEventArgs, FoldersUpdateData updateData)
	    {
        }

        /// <summary>
        /// Flags only GUIDs that are present in the collection, and leaves the collection
        /// unchanged. The flag is later read in UpdateFolderItem as
        /// alwaysIncludeInMonitorServerViews. This call also re-applies the configuration through
        /// GetItemCollection.
        /// </summary>
        public void RemoveFolder(string allowedObjectGuid)
        {
            KeyedConfigurationCollection<BasicTreeItem> treeItemObjectsStore = GetItemCollection();
            if(treeItemObjectsStore.TryGetValue(allowedObjectGuid, out BasicTreeItem treeItem))
            {
                allowedObjectGuids.AddOrUpdate(allowedObjectGuid, true, (key, value) => true);
            }
        }

        /// <summary>
        /// Compares the override flag and preset name first. It then compares the view presets
        /// ordered by ViewName, treating a null dictionary as empty. {X:p1, Y:p2} matches {Y:p2,
        /// X:p1} after sorting, while {X:p1} against {X:p1, Y:p2} fails on count.
        /// </summary>
        private static bool ArePresetsSame(cuFolderTreeItem storedTreeItem, cuFolderTreeItem treeItem)
        {
            if (storedTreeItem.OverridePresets != treeItem.OverridePresets || storedTreeItem.PresetName != treeItem.PresetName)
            {
                return false;
            }

            var storedViewPresets = storedTreeItem.ViewPresets?.Values.OrderBy(preset => preset.ViewName).ToList() ?? new List<ViewPresetName>();
            var viewPresets = treeItem.ViewPresets?.Values.OrderBy(preset => preset.ViewName).ToList() ?? new List<ViewPresetName>();
            if (storedViewPresets.Count != viewPresets.Count)
            {
                return false;
            }

            for (int i = 0; i < storedViewPresets.Count; i++)
            {
                if (storedViewPresets[i].ViewName != viewPresets[i].ViewName || storedViewPresets[i].PresetName != viewPresets[i].PresetName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the two strings are equal (ordinal). Otherwise it builds and fills an
        /// item from the model and registers its credentials preference. The cast throws if the
        /// item does not implement IExtensionConfiguration.
        /// </summary>
        protected bool RecreateItemIfChanged(string currentValue, string newValue, FolderItem folderItemModel)
	    {
	        if (currentValue == newValue)
	        {
	            return false;
	        }

	        var folderObject = CreateItem(folderItemModel);
	        CopyModelToItem(folderObject, folderItemModel);

	        AddCredentialsPreference((IExtensionConfiguration)folderObject);

	        return true;
	    }

	    public virtual FolderItemModel FindFolderItem(string jsonUpdate, FolderItemType objectType)
	    {
	        // Deserialises only when the handler supports exactly one item type and it matches the
	        // requested one. A handler with several types, or a mismatched type, throws
	        // InvalidOperationException.
	        if (SupportedItemTypes.Count() == 1 && SupportedItemTypes.Single() == objectType)
	        {
	            return JsonSerializer.DeserializeFromJson<FolderItem>(jsonUpdate);
	        }

	        throw new InvalidOperationException("Can not use basic handler for deserializing model when multiple item types are supported");
	    }
	}
}
