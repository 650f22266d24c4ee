/*
 * Keeps the folder tree in the public configuration in step with incoming folder item models of
 * type T1, holding them as tree items of type T0. ApplyModelChange is the entry point. It fetches
 * the keyed tree item collection and looks the item up by ObjectGuid. It then removes, adds or
 * updates the item, recording what follows from the change in the FoldersUpdateData the caller
 * passes in. Updates run a fixed series of change checks against the existing item before that
 * item is passed to L with the model. MarkItemForUpdate and ApplyModelChange share a set of guids
 * that forces the next update of a marked item.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal abstract partial class BasicFolderItemHandler<T0, T1> : CNP where T0 : cuTreeItem, new() where T1 : FolderItemModel
    {
        private static readonly ILog Log;

        private readonly IComponentDependenciesProvider _dependenciesProvider;

        private readonly IJsonSerializer _jsonSerializer;

        /// <summary>
        /// Guids marked by MarkItemForUpdate. Only the presence of a key matters, never the bool.
        /// ApplyModelChange removes the entry when it uses it, so one mark forces at most one
        /// update. Keys compare ignoring case, so differently cased guid strings hit the same
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _itemsPendingUpdate;

        private IFolderPathTranslator _folderPathTranslator;

        private ISiteNameTranslator _siteNameTranslator;

        private IOverridePresetsTranslator _overridePresetsTranslator;

        protected BasicFolderItemHandler(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
        {
            _itemsPendingUpdate = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            _dependenciesProvider = dependenciesProvider ?? throw new ArgumentNullException("dependenciesProvider");
            _jsonSerializer = jsonSerializer ?? throw new ArgumentNullException("jsonSerializer");
        }

        protected IComponentDependenciesProvider DependenciesProvider => _dependenciesProvider;

        protected IJsonSerializer JsonSerializer => _jsonSerializer;

        protected IRepositoryTree RepositoryTree => DependenciesProvider.RepositoryTree;

        private CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceManager InformationSourceManager => DependenciesProvider.InformationSourceManager;

        /// <summary>
        /// Resolved from ServiceDirector on the first get and then cached. Assigning a value
        /// replaces the cached one, and assigning null makes the next get resolve again. The other
        /// two translator properties work the same way.
        /// </summary>
        public IFolderPathTranslator FolderPathTranslator
        {
            get
            {
                return _folderPathTranslator ?? (_folderPathTranslator = ServiceDirector.GetService<IFolderPathTranslator>());
            }
            set
            {
                _folderPathTranslator = value;
            }
        }

        public ISiteNameTranslator SiteNameTranslator
        {
            get
            {
                return _siteNameTranslator ?? (_siteNameTranslator = ServiceDirector.GetService<ISiteNameTranslator>());
            }
            set
            {
                _siteNameTranslator = value;
            }
        }

        public IOverridePresetsTranslator OverridePresetsTranslator
        {
            get
            {
                return _overridePresetsTranslator ?? (_overridePresetsTranslator = ServiceDirector.GetService<IOverridePresetsTranslator>());
            }
            set
            {
                _overridePresetsTranslator = value;
            }
        }

        /// <summary>
        /// A static constructor runs once per closed generic type, so each T0/T1 pair gets its own
        /// Log field, all under the same logger name.
        /// </summary>
        static BasicFolderItemHandler()
        {
            Log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.BasicFolderItemHandler");
        }

        public virtual void OnConfigurationLoaded(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration folderTree, BatchFolderUpdate batchUpdate)
        {
        }

        /// <summary>
        /// The default uses the parameterless constructor that the new() constraint guarantees.
        /// Overrides can pick the instance based on the model.
        /// </summary>
        protected virtual T0 CreateTreeItem(T1 model)
        {
            return new T0();
        }

        /// <summary>
        /// Creates an item and then passes it with the model to L. UpdateKeyChainIfChanged repeats
        /// these two steps inline.
        /// </summary>
        protected virtual T0 BuildTreeItem(T1 model)
        {
            T0 treeItem = CreateTreeItem(model);
            L(treeItem, model);
            return treeItem;
        }

        /// <summary>
        /// Succeeds only when treeItem is a T0. For any other cuTreeItem or for null, model is set
        /// to null and the result is false.
        /// </summary>
        public bool TryGetModel(cuTreeItem treeItem, out FolderItemModel model)
        {
            T0 item = treeItem as T0;
            if (item != null)
            {
                model = R(item);
                return true;
            }
            model = null;
            return false;
        }

        public void ApplyModelChange(ModelWrapper<FolderItemModel> wrapper, FoldersUpdateData updateData)
        {
            // The cast goes through object because a FolderItemModel cannot be cast directly to
            // the type parameter T1. It throws InvalidCastException if the wrapper holds another
            // model type.
            T1 model = (T1)(object)wrapper.Model;
            var treeItems = GetTreeItems();
            bool exists = TryGetTreeItem(treeItems, model, out var existingItem);
            // Deleting an item that is not in the tree is a silent no-op. OnItemRemoved runs while
            // the item is still in the collection.
            if (wrapper.IsDeleted)
            {
                if (exists)
                {
                    Log.Debug((object)("event_name=FolderItemRemoved objectGuid=" + existingItem?.ObjectGuid));
                    OnItemRemoved(existingItem, updateData);
                    RemoveTreeItem(treeItems, existingItem);
                }
                return;
            }
            // Built before the existence check. For an existing item, newItem is used only for the
            // preset comparison below and is never stored.
            T0 newItem = BuildTreeItem(model);
            if (!exists)
            {
                Log.Debug((object)("event_name=FolderItemAdded objectGuid=" + newItem.ObjectGuid));
                AddTreeItem(treeItems, newItem);
                // A newly added item always raises both the presets and the collecting rules
                // flags, whatever its contents.
                updateData.HasPresetsUpdate = true;
                updateData.HasCollectingRulesSettingsUpdate = true;
                OnItemAdded(newItem, updateData);
                return;
            }
            Log.Debug((object)("event_name=FolderItemUpdated objectGuid=" + existingItem?.ObjectGuid));
            // The preset comparison runs only when both items are cuFolderTreeItem. Otherwise
            // HasPresetsUpdate keeps whatever value it already had.
            if (TryGetFolderTreeItem(existingItem, out var existingFolderItem) && TryGetFolderTreeItem(newItem, out var newFolderItem) && !ArePresetsEqual(existingFolderItem, newFolderItem))
            {
                updateData.HasPresetsUpdate = true;
            }
            _ = (existingItem as cuAzureConnectionTreeItem)?.CollectingRulesSettings;
            _ = (newItem as cuAzureConnectionTreeItem)?.CollectingRulesSettings;
            // Taking the mark out here means forceUpdate is true only for the first update after
            // MarkItemForUpdate.
            bool forceUpdate = _itemsPendingUpdate.TryRemove(existingItem.ObjectGuid, out _);
            // OnItemUpdated compares the still unchanged existingItem with the model, so it must
            // come before existingItem is passed to L on the next line.
            OnItemUpdated(existingItem, model, updateData, forceUpdate);
            L(existingItem, model);
        }

        /// <summary>
        /// If no folder tree exists, an empty one is created and written back, so later calls work
        /// on the same instance. The tree is then passed to G, and O's result for it is returned.
        /// </summary>
        private KeyedConfigurationCollection<T0> GetTreeItems()
        {
            PublicConfiguration publicConfig = DependenciesProvider.PublicConfiguration.PublicConfig;
            publicConfig.FolderTree = publicConfig.FolderTree ?? new cuFolderTreeConfiguration();
            var folderTree = publicConfig.FolderTree;
            G(folderTree);
            return O(folderTree);
        }

        /// <summary>
        /// Looks the item up by model.ObjectGuid through the SynchronizedDictionary view of the
        /// collection. The explicit cast throws if the collection is not of that type.
        /// </summary>
        protected virtual bool TryGetTreeItem(KeyedConfigurationCollection<T0> treeItems, T1 model, out T0 treeItem)
        {
            return ((CalnoRix.Collections.SynchronizedDictionary<string, T0>)treeItems).TryGetValue(model.ObjectGuid, out treeItem);
        }

        protected virtual void RemoveTreeItem(KeyedConfigurationCollection<T0> treeItems, T0 treeItem)
        {
            ((CalnoRix.Collections.SynchronizedDictionary<string, T0>)treeItems).Remove(treeItem.ObjectGuid);
        }

        /// <summary>
        /// ApplyModelChange calls this only after the lookup by the same guid has found nothing.
        /// </summary>
        protected virtual void AddTreeItem(KeyedConfigurationCollection<T0> treeItems, T0 treeItem)
        {
            ((CalnoRix.Collections.SynchronizedDictionary<string, T0>)treeItems).Add(treeItem.ObjectGuid, treeItem);
        }

        private static bool TryGetFolderTreeItem(T0 treeItem, out cuFolderTreeItem folderTreeItem)
        {
            if ((object)treeItem is cuFolderTreeItem item)
            {
                folderTreeItem = item;
                return true;
            }
            folderTreeItem = null;
            return false;
        }

        /// <summary>
        /// The item is queued as new only when the repository has no record with its guid. An item
        /// whose record still exists is therefore not queued a second time.
        /// </summary>
        protected virtual void OnItemAdded(T0 treeItem, FoldersUpdateData updateData)
        {
            if (RepositoryTree.FindRecordByGuid(treeItem.ObjectGuid) == null)
            {
                updateData.AddNewItem(treeItem);
            }
        }

        /// <summary>
        /// When the security policy disallows viewing hypervisors, HFolder and Hypervisor items
        /// skip every check below. Each check compares a field of the current tree item with the
        /// model and queues its own kind of event.
        /// </summary>
        protected virtual void OnItemUpdated(T0 treeItem, T1 model, FoldersUpdateData updateData, bool forceUpdate)
        {
            if (!CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowViewHypervisors())
            {
                if (treeItem.eType == eItemType.HFolder || treeItem.eType == eItemType.Hypervisor)
                {
                    return;
                }
            }
            CheckRenamed(treeItem, model, updateData);
            CheckMoved(treeItem, model, updateData);
            CheckDescriptionChanged(treeItem, model, updateData);
            CheckExcludeFromMonitorChanged(treeItem, model);
            CheckSiteChanged(treeItem, model, updateData);
            CheckWeightChanged(treeItem, model, updateData);
        }

        /// <summary>
        /// Items with a null or empty name never raise a rename. The event carries the old name:
        /// sName "A" and model.Name "B" produce an event holding the item and "A".
        /// </summary>
        private static void CheckRenamed(T0 treeItem, T1 model, FoldersUpdateData updateData)
        {
            if (string.IsNullOrEmpty(treeItem.sName))
            {
                return;
            }

            if (treeItem.sName != model.Name)
            {
                updateData.AddRenameEvent(new RecordRenameEventArgs(treeItem, treeItem.sName));
            }
        }

        /// <summary>
        /// Queues an item built fresh from the model rather than the existing one, so the moved
        /// entry carries the new ParentGuid.
        /// </summary>
        private void CheckMoved(T0 treeItem, T1 model, FoldersUpdateData updateData)
        {
            if (treeItem.ParentGuid == model.ParentGuid)
            {
                return;
            }

            Log.Debug((object)string.Concat("event_name=TreeItemMoved objectGuid=", model.ObjectGuid, " name=", model.Name, " parentGuid=", model.ParentGuid));
            updateData.AddMovedItem(BuildTreeItem(model));
        }

        /// <summary>
        /// A description change is reported only for items that already have a repository record.
        /// </summary>
        private void CheckDescriptionChanged(T0 treeItem, T1 model, FoldersUpdateData updateData)
        {
            if (treeItem.Description == model.Description)
            {
                return;
            }

            paRepositoryRecord paRepositoryRecord = RepositoryTree.FindRecordByGuid(model.ObjectGuid);
            if (paRepositoryRecord != null)
            {
                updateData.AddDescriptionChanged(paRepositoryRecord);
            }
        }

        /// <summary>
        /// Writes nothing to the update data. Instead it disconnects the item's record from the
        /// information source manager, and only when a record exists and the manager has the
        /// monitor role.
        /// </summary>
        private void CheckExcludeFromMonitorChanged(T0 treeItem, T1 model)
        {
            if (treeItem.ExcludeFromMonitor == model.ExcludeFromMonitor)
            {
                return;
            }

            paRepositoryRecord paRepositoryRecord = RepositoryTree.FindRecordByGuid(model.ObjectGuid);
            if (paRepositoryRecord == null)
            {
                return;
            }

            if (InformationSourceManager.HasMonitorRole)
            {
                InformationSourceManager.Disconnect(paRepositoryRecord);
            }
        }

        /// <summary>
        /// The comparison ignores case, so "Site1" against "SITE1" is no change, and two null
        /// values count as equal.
        /// </summary>
        private void CheckSiteChanged(T0 treeItem, T1 model, FoldersUpdateData updateData)
        {
            if (!string.Equals(treeItem.SiteId, model.SiteId, StringComparison.OrdinalIgnoreCase))
            {
                T0 changedItem = BuildTreeItem(model);
                updateData.AddMonitorClusterSiteChanged(changedItem);
            }
        }

        /// <summary>
        /// A difference in either Weight or PreferredWeight queues one weight change event with an
        /// item built from the model.
        /// </summary>
        private void CheckWeightChanged(T0 treeItem, T1 model, FoldersUpdateData updateData)
        {
            if (treeItem.Weight != model.Weight || treeItem.PreferredWeight != model.PreferredWeight)
            {
                T0 changedItem = BuildTreeItem(model);
                updateData.AddItemWeightChanged(changedItem);
            }
        }

        /// <summary>
        /// Returns false with no side effect when the values are equal (an ordinal comparison, so
        /// null equals null). Otherwise it builds an item from the model only to save its key chain
        /// preference. The cast throws if T0 does not implement IExtensionConfiguration.
        /// </summary>
        protected bool UpdateKeyChainIfChanged(string oldValue, string newValue, T1 model)
        {
            if (oldValue == newValue)
            {
                return false;
            }
            T0 treeItem = CreateTreeItem(model);
            L(treeItem, model);
            SaveKeyChainPreference((IExtensionConfiguration)treeItem);
            return true;
        }

        protected virtual void OnItemRemoved(T0 treeItem, FoldersUpdateData updateData)
        {
            // An item whose guid equals the string form of Guid.Empty is never reported as
            // removed.
            if (treeItem.ObjectGuid != Guid.Empty.ToString())
            {
                updateData.AddRemovedItem(treeItem);
            }
        }

        /// <summary>
        /// Saves a shared preference that points at the configuration's KeyChainId, stored under
        /// its CredsPreferenceId.
        /// </summary>
        protected void SaveKeyChainPreference(IExtensionConfiguration configuration)
        {
            SingleKeyChainPreference preference = new SingleKeyChainPreference();
            preference.KeyChainId = configuration.KeyChainId;
            preference.IsShared = true;
            KeyChainFactory.Instance.AddOrEditKeyChainPreference(configuration.CredsPreferenceId, preference);
        }

        public virtual void OnConfigurationUpdated(ConfigurationUpdateEventsArgs args, FoldersUpdateData updateData)
        {
        }

        /// <summary>
        /// Only guids currently in the tree are marked, and unknown guids are ignored. Marking the
        /// same guid again leaves a single entry.
        /// </summary>
        public void MarkItemForUpdate(string objectGuid)
        {
            if (GetTreeItems().TryGetValue(objectGuid, out var treeItem))
            {
                _itemsPendingUpdate.AddOrUpdate(objectGuid, true, (key, oldValue) => true);
            }
        }

        /// <summary>
        /// Checks the override flag and preset name first. It then compares the view presets as
        /// lists sorted by ViewName, treating a null dictionary as empty. The presets are equal
        /// only if the counts match and each pair matches on ViewName and PresetName. For example,
        /// {X:p1, Y:p2} and {Y:p2, X:p1} are equal after sorting.
        /// </summary>
        private static bool ArePresetsEqual(cuFolderTreeItem first, cuFolderTreeItem second)
        {
            if (first.OverridePresets != second.OverridePresets || first.PresetName != second.PresetName)
            {
                return false;
            }

            List<ViewPresetName> list = first.ViewPresets?.Values.OrderBy((preset) => preset.ViewName).ToList() ?? new List<ViewPresetName>();
            List<ViewPresetName> list2 = second.ViewPresets?.Values.OrderBy((preset) => preset.ViewName).ToList() ?? new List<ViewPresetName>();
            if (list.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list.Count; i++)
            {
                ViewPresetName viewPresetName = list[i];
                ViewPresetName viewPresetName2 = list2[i];
                if (viewPresetName.ViewName != viewPresetName2.ViewName || viewPresetName.PresetName != viewPresetName2.PresetName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same sort-then-pairwise pattern as ArePresetsEqual. It checks the wildcard
        /// filter and the all-regions flag, then regions sorted by Name, then included and excluded
        /// resource groups sorted by FolderPath. Null collections count as empty, and regions are
        /// matched by Name alone.
        /// </summary>
        private static bool AreCollectingRulesSettingsEqual(AzureCollectingRulesSettings first, AzureCollectingRulesSettings second)
        {
            if (first.WildcardFilter != second.WildcardFilter)
            {
                return false;
            }

            if (first.SelectedAllRegions != second.SelectedAllRegions)
            {
                return false;
            }

            List<AzureCollectingRulesRegion> list = first.Regions?.Values.OrderBy((region) => region.Name)
                .ToList() ?? new List<AzureCollectingRulesRegion>();
            List<AzureCollectingRulesRegion> list2 = second.Regions?.Values.OrderBy((region) => region.Name).ToList() ?? new List<AzureCollectingRulesRegion>();
            if (list.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list.Count; i++)
            {
                AzureCollectingRulesRegion azureCollectingRulesRegion = list[i];
                AzureCollectingRulesRegion azureCollectingRulesRegion2 = list2[i];
                if (azureCollectingRulesRegion.Name != azureCollectingRulesRegion2.Name)
                {
                    return false;
                }
            }
            List<AzureCollectingRulesExcludedResourceGroupPath> list3 = first.IncludedResourceGroups?.Values.OrderBy(group => group.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
            List<AzureCollectingRulesExcludedResourceGroupPath> list4 = second.IncludedResourceGroups?.Values.OrderBy(group => group.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
            
            if (list3.Count != list4.Count)
            {
                return false;
            }
            for (int i = 0; i < list3.Count; i++)
            {
                AzureCollectingRulesExcludedResourceGroupPath azureCollectingRulesExcludedResourceGroupPath = list3[i];
                AzureCollectingRulesExcludedResourceGroupPath azureCollectingRulesExcludedResourceGroupPath2 = list4[i];
                if (azureCollectingRulesExcludedResourceGroupPath.FolderPath != azureCollectingRulesExcludedResourceGroupPath2.FolderPath)
                {
                    return false;
                }
            }
            List<AzureCollectingRulesExcludedResourceGroupPath> list5 = first.ExcludedResourceGroups?.Values.OrderBy(group => group.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
            List<AzureCollectingRulesExcludedResourceGroupPath> list6 = second.ExcludedResourceGroups?.Values.OrderBy(group => group.FolderPath).ToList() ?? new List<AzureCollectingRulesExcludedResourceGroupPath>();
            if (list5.Count != list6.Count)
            {
                return false;
            }
            for (int i = 0; i < list5.Count; i++)
            {
                AzureCollectingRulesExcludedResourceGroupPath azureCollectingRulesExcludedResourceGroupPath = list5[i];
                AzureCollectingRulesExcludedResourceGroupPath azureCollectingRulesExcludedResourceGroupPath2 = list6[i];
                if (azureCollectingRulesExcludedResourceGroupPath.FolderPath != azureCollectingRulesExcludedResourceGroupPath2.FolderPath)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deserializes to T1 only when H has exactly one element and that element equals itemType.
        /// Any other case throws InvalidOperationException.
        /// </summary>
        public virtual FolderItemModel DeserializeModel(string json, FolderItemType itemType)
        {
            if (H.Count() == 1 && H.Single() == itemType)
            {
                return JsonSerializer.DeserializeFromJson<T1>(json);
            }
            throw new InvalidOperationException("Can not use basic handler for deserializing model when multiple item types are supported");
        }
    }
}
