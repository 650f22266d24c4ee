/*
 * Connects the folder tree in PublicConfiguration with the config service, and sends each item to
 * a FolderItemHandlerBase chosen by its FolderItemType. Outgoing changes come in as a
 * BatchFolderUpdate. In legacy mode they are applied to the tree and committed through the legacy
 * adapter; otherwise they become a FolderItemModel changeset, followed by removal of the stress
 * settings and permission entries of deleted items. Incoming changes, from config service models
 * or from legacy update events, are gathered into a FoldersUpdateData and published through
 * PresetsUpdated and FolderTreeUpdated. ValidateConfiguration lets the handlers prepare and write
 * their items, fills empty site ids, and submits the result through the same path.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace paClient.Core.Client.Components
{
    /// <summary>
    /// Wraps the ZalriVio Folder Tree in a ZalriVio Core Component.
    /// </summary>
    internal class TreeComponent : CoreComponentsBaseWithLegacyModeSupport<FolderItemModel>, IFolderTreeComponent
    {
        private readonly IComponentDependenciesProvider _dependenciesProvider;
        private readonly IStressComponent _stressComponent;
        private readonly ISecurityPoliciesComponent _securityPoliciesComponent;
        /// <summary>
        /// Maps every supported item type to its handler, so a handler that lists several types
        /// appears under each of those keys.
        /// </summary>
        private readonly Dictionary<FolderItemType, FolderItemHandlerBase> _itemHandlers;

        public TreeComponent(
            IPublicConfiguration publicConfiguration,
            IComponentDependenciesProvider dependenciesProvider,
            IConfigurationAdapter<PublicConfiguration> configServiceAdapter,
            IWriteCoreConfigurationClient coreConfigClient,
            IJsonSerializer jsonSerializer,
            IStressComponent stressComponent,
            ISecurityPoliciesComponent securityPoliciesComponent,
            params FolderItemHandlerBase[] itemHandlers)
            : base(publicConfiguration, configServiceAdapter, coreConfigClient, jsonSerializer)
        {
            // Every instance reports this model name and the FolderHierarchy serialization
            // priority to the base class.
            ModelDescriptor = new ModelDescriptor { ModelName = "tree-items", Priority = SerializationPriorities.FolderHierarchy };

            _dependenciesProvider = dependenciesProvider ?? throw new ArgumentNullException(nameof(dependenciesProvider));
            _stressComponent = stressComponent ?? throw new ArgumentNullException(nameof(stressComponent));
            _securityPoliciesComponent = securityPoliciesComponent ?? throw new ArgumentNullException(nameof(securityPoliciesComponent));

            // If the params array is null, the ?. chain yields null and the constructor throws. If
            // two handlers claim the same type, ToDictionary throws an ArgumentException.
            _itemHandlers = itemHandlers?
                .SelectMany(handler => handler.SupportedTypes.Select(type => (itemType: type, handler: handler)))
                .ToDictionary(tuple => tuple.itemType, tuple => tuple.handler) ?? throw new ArgumentNullException(nameof(itemHandlers));
        }

        /// <summary>
        /// Set by ActivateComponent and cleared to null by DeactivateComponent;
        /// ValidateConfiguration passes it to each handler when writing items.
        /// </summary>
        private ConfigurationInstanceDescriptor ConfigurationInstanceDescriptor { get; set; }

        /// <summary>
        /// Read from the dependencies provider on each access rather than stored.
        /// </summary>
        private IRepositoryTree RepositoryTree => _dependenciesProvider.RepositoryTree;

        private IInformationSourceManager InformationSourceManager => _dependenciesProvider.InformationSourceManager;

        public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.CompanyFolder;

        public override ModelDescriptor ModelDescriptor { get; }

        public override int ConfigurationVersion => FolderItemModel.ConfigurationVersion;

        public event EventHandler<PresetsUpdatedEventArgs> PresetsUpdated;

        public event EventHandler<FolderTreeUpdatedEventArgs> FolderTreeUpdated;

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            ConfigurationInstanceDescriptor = configurationInstanceDescriptor ?? throw new ArgumentNullException(nameof(configurationInstanceDescriptor));
        }

        protected override void DeactivateComponent()
        {
            ConfigurationInstanceDescriptor = null;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<FolderItemModel>> updatedObjects)
        {
            // Each wrapper is routed to the handler for its model's ItemType. An unknown type
            // throws NotSupportedException inside the loop, so no event is raised for that batch.
            var updateData = new FoldersUpdateData();
            foreach (var modelWrapper in updatedObjects)
            {
                GetItemHandler(modelWrapper.Model.ItemType).CreateUpdateFromConfigServiceUpdate(modelWrapper, updateData);
            }
            ApplyFoldersUpdateData(updateData);
        }

        protected override IEnumerable<FolderItemModel> GetCurrentStateModels()
        {
            return GetModelsFromConfiguration(PublicConfiguration);
        }

        private IEnumerable<FolderItemModel> GetModelsFromConfiguration(PublicConfiguration publicConfig)
        {
            // A configuration without a tree yields no models instead of failing.
            if (publicConfig.FolderTree == null)
            {
                return Enumerable.Empty<FolderItemModel>();
            }

            // The mapping is lazy: each item goes through MapcuFolderTreeItemToFolderItemModel
            // only when the sequence is enumerated, and an item that no handler accepts throws at
            // that point.
            return publicConfig.FolderTree.GetAllFolderItems().Select(MapcuFolderTreeItemToFolderItemModel);
        }

        /// <summary>
        /// Packs the flags and callback into one OperationDescriptor that is shared by every
        /// submission step below.
        /// </summary>
        public Task SubmitChanges(BatchFolderUpdate update, bool backgroundOperation, AsyncCallback callback, bool syncMode)
        {
            var operationDescriptor = new OperationDescriptor(backgroundOperation, syncMode, callback);
            return SubmitChangesAsync(update, operationDescriptor);
        }
        
        private async Task SubmitChangesAsync(BatchFolderUpdate update, OperationDescriptor operationDescriptor)
        {
            // Both lists are materialised once. When both are empty, nothing is submitted and the
            // returned task just completes.
            var allUpdatedItems = update.AddedOrUpdatedItems.ToList();
            var allDeletedItems = update.RemovedItems.ToList();

            if (allUpdatedItems.Any() || allDeletedItems.Any())
            {
                if (IsLegacyMode)
                {
                    // In legacy mode the batch is first written into the folder tree, then its
                    // LegacyCommitRoot is committed through the legacy adapter.
                    update.ApplyChangesToFolderTree();
                    await SubmitChangesViaLegacyConfigurationAdapter(update.LegacyCommitRoot, operationDescriptor)
                            .ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    // Only deleted cuFolderTreeItem objects with non-null CustomStressSettings
                    // contribute here, each turned into a model keyed by the item's ObjectGuid.
                    // The list is built before anything is submitted.
                    var allDeletedItemModels = allDeletedItems.OfType<cuFolderTreeItem>().Where(item => item.CustomStressSettings != null)
                        .Select(item => item.CustomStressSettings.CreateFrom(item.ObjectGuid)).ToList();

                    // For each added or updated item, the handler for its type runs its update
                    // actions for that ObjectGuid before the changeset is sent.
                    foreach (var model in allUpdatedItems.Select(MapcuFolderTreeItemToFolderItemModel).ToList())
                    {
                        GetItemHandler(model.ItemType).CallUpdateActions(model.ObjectGuid);
                    }
                    
                    // Added, updated and removed items are set against the current state models,
                    // and both sides are mapped with the same function.
                    var configServiceChangeset = Changeset<FolderItemModel>.Create(
                        update.AddedItems, update.UpdatedItems, update.RemovedItems,
                        GetCurrentStateModels().ToList(), MapcuFolderTreeItemToFolderItemModel);

                    // The three awaits run one after another, so an exception from the config
                    // service submission skips removal of stress settings and permission entries.
                    await SubmitChangesViaConfigService(configServiceChangeset, operationDescriptor)
                             .ConfigureAwait(continueOnCapturedContext: false);

                    await _stressComponent.RemoveStressSettings(allDeletedItemModels, operationDescriptor)
                            .ConfigureAwait(continueOnCapturedContext: false);

                    await RemoveSecurityAndOwnership(allDeletedItems)
                        .ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// For each deleted item, asks the security component for the permission entry ids tied to
        /// its ObjectGuid and queues a removal for each. Items with no entries add nothing, and the
        /// update is still submitted.
        /// </summary>
        private Task RemoveSecurityAndOwnership(ICollection<cuTreeItem> allDeletedItems)
        {
            var securityChanges = _securityPoliciesComponent.InitializeUpdate();

            foreach (var deleteItem in allDeletedItems
                     .SelectMany(item => _securityPoliciesComponent.GetPermissionEntryIdsForTreeItem(item.ObjectGuid)
                         .Select(permissionId =>
                             new { FolderItemId = item.ObjectGuid, PermissionEntryId = permissionId })))
            {
                securityChanges.TryRemovePermissionEntry(deleteItem.FolderItemId, deleteItem.PermissionEntryId);
            }

            return _securityPoliciesComponent.SubmitChanges(securityChanges, true);
        }

        private void ApplyFoldersUpdateData(FoldersUpdateData updateData)
        {
            // PresetsUpdated is raised before FolderTreeUpdated. FolderTreeUpdated fires on every
            // call, even when no changes were collected.
            if (updateData.HasPresetsUpdate)
            {
                PresetsUpdated?.Invoke(this, new PresetsUpdatedEventArgs());
            }
            FolderTreeUpdated?.Invoke(this, new FolderTreeUpdatedEventArgs(updateData));
        }

        /// <summary>
        /// Asks handlers in dictionary order and returns the first result produced. A handler
        /// registered for several types may be asked more than once, and NotSupportedException is
        /// thrown when all decline.
        /// </summary>
        private FolderItemModel MapcuFolderTreeItemToFolderItemModel(cuTreeItem item)
        {
            foreach (var itemHandler in _itemHandlers.Values)
            {
                if (itemHandler.TryGetFolderItemFromExisting(item, out var resultItem))
                {
                    return resultItem;
                }
            }
            throw new NotSupportedException($"Tree item type is not supported: {item.GetType()}");
        }

        protected override FolderItemModel DeserializeModelFromJson(string json)
        {
            // JObject.Parse throws if the text is not a JSON object.
            var parsedJson = JObject.Parse(json);
            // The lookup ignores case, so a property named "itemType" or "ITEMTYPE" is also found.
            var itemTypeProperty = parsedJson.GetValue("ItemType", StringComparison.OrdinalIgnoreCase);
            if (itemTypeProperty == null)
            {
                throw new InvalidOperationException("Item type was not found in folder item JSON");
            }

            var itemType = itemTypeProperty.ToObject<FolderItemType>();
            // The chosen handler gets the raw JSON together with the type already read and builds
            // the concrete model itself.
            return GetItemHandler(itemType).CreateFolderItemFromJson(json, itemType);
        }

        private FolderItemHandlerBase GetItemHandler(FolderItemType itemType)
        {
            if (_itemHandlers.TryGetValue(itemType, out var itemHandler))
            {
                return itemHandler;
            }
            throw new NotSupportedException($"Tree item type is not supported: {itemType}");
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Creates an empty tree when none exists, so every handler below receives a non-null
            // tree.
            PublicConfiguration.FolderTree = PublicConfiguration.FolderTree ?? new cuFolderTreeConfiguration();

            // All handlers prepare the tree before any handler writes items into the batch.
            foreach (var handler in _itemHandlers.Values)
            {
                handler.PrepareFolderTreeForValidation(PublicConfiguration.FolderTree);
            }

            // The batch wraps the current tree and records what each handler's write produces.
            var configuration = new BatchFolderUpdate(PublicConfiguration.FolderTree);

            foreach (var handler in _itemHandlers.Values)
            {
                handler.WriteItemsForValidation(ConfigurationInstanceDescriptor, PublicConfiguration.FolderTree, configuration);
            }

            // Runs before the removal check, so filling in site ids counts as an update, never a
            // removal.
            IgnoreServerConfigurationIfNotAvailable(configuration);

            // only for cached configuration validation we disable the removal of currently known items
            if (!isComponentLoadedFromServiceOnly && configuration.RemovedItems.Any())
            {
                throw new InvalidOperationException(@"Preventing tree items removal for cached configuration");
            }

            // Validation goes through the same submit path, so legacy mode and config service mode
            // apply here as they do for user changes.
            await SubmitChangesAsync(configuration, OperationDescriptorForValidateConfiguration).ConfigureAwait(continueOnCapturedContext: false);
        }

        private static void IgnoreServerConfigurationIfNotAvailable(BatchFolderUpdate configuration)
        {
            // Collects computers and the hypervisor, XDSite, NetScaler and AWS connections of the
            // batch into one sequence.
            var allDataItems = configuration.Computers.Concat(configuration.HypervisorConnections).
                Concat(configuration.XDSiteConnections).Concat(configuration.NetScalerConnections).Concat(configuration.AwsConnections);

            const string SitesFolderGuid = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

            foreach (var item in allDataItems)
            {
                if (item.SiteId.IsNullOrEmpty())
                {
                    // Items whose SiteId is null or empty are given the fixed folder id through
                    // UpdateItem, so the change is recorded in the batch.
                    configuration.UpdateItem(item, treeItem => treeItem.SiteId = SitesFolderGuid);
                }
            }
        }

        public override long MinSupportedRevision => 2;

        /// <summary>
        /// Legacy and current configuration are turned into models by the same code.
        /// </summary>
        protected override IEnumerable<FolderItemModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig) => GetModelsFromConfiguration(publicConfig);

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e) { }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Collects every change from one legacy update event into a single FoldersUpdateData,
            // so listeners are notified once per event.
            var updateData = new FoldersUpdateData();

            // True when any "PresetOfFolder" update targets a cuFolderTreeItem.
            updateData.HasPresetsUpdate = e.GetCategoryUpdates("PresetOfFolder").Select(upd => upd.ElementObject).OfType<cuFolderTreeItem>().Any();

            // Key chain preferences are applied before any tree change is collected.
            HandleKeyChainPreferences(e);

            HandleFolderTreeItem(e, updateData);
            HandleTreeNodeName(e, updateData);
            HandleFolderLocation(e, updateData);
            HandleTreeItemDescription(e, updateData);
            HandleTreeItemExcludeFromMonitor(e);
            HandleMonitorClusterSiteChanged(e, updateData);

            // Item handlers run after the built-in categories and can add to the same update data
            // before it is published.
            foreach (var itemHandler in _itemHandlers.Values)
            {
                itemHandler.ProcessLegacyConfigurationUpdate(e, updateData);
            }

            ApplyFoldersUpdateData(updateData);
        }

        private static void HandleKeyChainPreferences(ConfigurationUpdateEventsArgs e)
        {
            // Collection-level updates contribute the parent element's instance, and single
            // updates the element itself. Only IExtensionConfiguration objects are kept, and
            // Distinct makes sure each is applied once.
            var keyChainConnectionPreferences = e.GetCategoryUpdates("KeyChainConnectionPreferencesCollection").Select(upd => upd.ParentElementInfo.ParentElement.Instance)
                                                    .Concat(e.GetCategoryUpdates("KeyChainConnectionPreferences").Select(upd => upd.ElementObject))
                                                    .OfType<IExtensionConfiguration>().Distinct().ToArray();

            foreach (var preferences in keyChainConnectionPreferences)
            {
                // The predicate accepts everything, so each collected preference set is passed
                // through unfiltered.
                CredentialsHelper.AddOrEditKeyChainPreferences(preferences, _ => true);
            }
        }

        private void HandleFolderTreeItem(ConfigurationUpdateEventsArgs e, FoldersUpdateData updateData)
        {
            foreach (var update in e.GetCategoryUpdates("FolderTree"))
            {
                // Only collection item updates on cuTreeItem objects are considered, and items
                // hidden by the hypervisor view policy are skipped.
                if (update.IsCollectionItem && update.ElementObject is cuTreeItem cuItem && !IsDontShowHypervisors(cuItem))
                {

                    switch (update.UpdateType)
                    {
                        case UpdateRequestType.Remove:
                            // A removal is not reported for an item whose ObjectGuid is the string
                            // form of Guid.Empty.
                            if (cuItem.ObjectGuid != Guid.Empty.ToString())
                            {
                                updateData.AddRemovedItem(cuItem);
                            }
                            break;

                        case UpdateRequestType.Add:
                            // An add is reported only when the repository tree has no record with
                            // that ObjectGuid yet, so known items are not added twice.
                            if (RepositoryTree.FindRecordByGuid(cuItem.ObjectGuid) == null)
                            {
                                updateData.AddNewItem(cuItem);
                            }
                            break;
                    }
                }
            }
        }

        private static void HandleTreeNodeName(ConfigurationUpdateEventsArgs e, FoldersUpdateData updateData)
        {
            foreach (var update in e.GetCategoryUpdates("TreeNodeName"))
            {
                if (update.UpdateType == UpdateRequestType.Update)
                {
                    // Convert.ToString turns a null old value into an empty string, so items that
                    // had no previous name produce no rename event.
                    var oldValue = Convert.ToString(update.OldValue);
                    if (!string.IsNullOrEmpty(oldValue) && update.ElementObject is cuTreeItem cuItem && !IsDontShowHypervisors(cuItem))
                    {
                        // The event carries the old name alongside the item.
                        updateData.AddRenameEvent(new RecordRenameEventArgs(cuItem, oldValue));
                    }
                }
            }
        }

        private void HandleFolderLocation(ConfigurationUpdateEventsArgs e, FoldersUpdateData updateData)
        {
            foreach (var update in e.GetCategoryUpdates("FolderLocation"))
            {
                // As with renames, a move is reported only for updates with a non-empty previous
                // value.
                if (update.UpdateType == UpdateRequestType.Update && !string.IsNullOrEmpty(Convert.ToString(update.OldValue)))
                {
                    if (update.ElementObject is cuTreeItem cuItem && !IsDontShowHypervisors(cuItem))
                    {
                        updateData.AddMovedItem(cuItem);
                    }
                }
            }
        }

        private void HandleTreeItemDescription(ConfigurationUpdateEventsArgs e, FoldersUpdateData updateData)
        {
            foreach (var update in e.GetCategoryUpdates("TreeItemDescription"))
            {
                if (update.ElementObject is cuTreeItem cuItem && !IsDontShowHypervisors(cuItem))
                {
                    // Description changes are reported for any update type, but only for items
                    // already present in the repository tree.
                    var repositoryRecord = RepositoryTree.FindRecordByGuid(cuItem.ObjectGuid);
                    if (repositoryRecord != null)
                    {
                        updateData.AddDescriptionChanged(repositoryRecord);
                    }
                }
            }
        }

        private static void HandleMonitorClusterSiteChanged(ConfigurationUpdateEventsArgs e, FoldersUpdateData updateData)
        {
            foreach (var update in e.GetCategoryUpdates("MonitorClusterSite"))
            {
                // Unlike the other categories, this one has no hypervisor visibility check; only
                // Update requests are reported.
                if (update.ElementObject is cuTreeItem cuItem && update.UpdateType == UpdateRequestType.Update)
                {
                    updateData.AddMonitorClusterSiteChanged(cuItem);
                }
            }
        }

        private void HandleTreeItemExcludeFromMonitor(ConfigurationUpdateEventsArgs e)
        {
            foreach (var update in e.GetCategoryUpdates("TreeItemExcludeFromMonitor"))
            {
                if (update.ElementObject is cuTreeItem item && !IsDontShowHypervisors(item))
                {
                    var repositortyRecord = RepositoryTree.FindRecordByGuid(item.ObjectGuid);
                    // Any update in this category disconnects the item's record, whatever its new
                    // value, but only when the record exists and the manager holds the monitor
                    // role.
                    if (repositortyRecord != null && InformationSourceManager.HasMonitorRole)
                    {
                        InformationSourceManager.Disconnect(repositortyRecord);
                    }
                }
            }
        }

        private static bool IsDontShowHypervisors(cuTreeItem item)
        {
            // True only when the security policy denies viewing hypervisors and the item is an
            // HFolder or a Hypervisor; callers then ignore the update.
            return (!SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null)) && (item.eType == eItemType.HFolder || item.eType == eItemType.Hypervisor);
        }
    }
}
