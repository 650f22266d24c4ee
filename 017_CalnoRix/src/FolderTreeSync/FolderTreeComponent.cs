/*
 * Keeps a folder tree of configuration items in step between the in-memory public configuration
 * and the configuration service, routing each item type to the handler registered for it. Outgoing
 * batches go through SubmitChangesInternal. In legacy mode that method applies the batch and
 * commits it through the legacy adapter; otherwise it submits a changeset and then clears stress
 * settings and permission entries for the removed items. Incoming changes arrive either as service
 * model updates or as legacy category updates. Both paths gather their changes into one
 * FoldersUpdateData and raise PresetsUpdated and FolderTreeUpdated once at the end.
 * ValidateConfiguration uses the instance descriptor stored by ActivateComponent, which
 * DeactivateComponent clears to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.GlobalStress;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.Stress;
using ZalriVio.Contracts;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Util;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    /// <summary>
    /// Folder tree component supporting both legacy and service-based configuration; all
    /// type-specific conversion and parsing is delegated to the handlers in _itemHandlers.
    /// </summary>
    internal class FolderTreeComponent : CoreComponentsBaseWithLegacyModeSupport<FolderItemModel>, IFolderTreeComponent
    {
        private readonly IComponentDependenciesProvider _dependenciesProvider;
        private readonly IStressComponent           _stressComponent;
        private readonly ISecurityPoliciesComponent _securityPoliciesComponent;
        /// <summary>
        /// Maps each item type to the handler that claims it; one handler may claim several types,
        /// so the same handler can appear several times in Values.
        /// </summary>
        private readonly IReadOnlyDictionary<FolderItemType, IFolderTreeConfigurationHandler> _itemHandlers;
        private ConfigurationInstanceDescriptor _configurationInstanceDescriptor;
        public FolderTreeComponent(IPublicConfiguration publicConfiguration,
            IComponentDependenciesProvider dependenciesProvider,
            IConfigurationAdapter<PublicConfiguration> repositoryConfigurationProvider,
            IWriteCoreConfigurationClient eventsHubClient,
            IJsonSerializer jsonSerializer,
            IStressComponent stressComponent,
            ISecurityPoliciesComponent securityPoliciesComponent,
            params IFolderTreeConfigurationHandler[] itemHandlers)
            : base(publicConfiguration,
                repositoryConfigurationProvider,
                eventsHubClient,
                jsonSerializer)
        {
            this._dependenciesProvider = dependenciesProvider ?? throw new ArgumentNullException(nameof(dependenciesProvider));
            _stressComponent = stressComponent ?? throw new ArgumentNullException(nameof(stressComponent));
            _securityPoliciesComponent = securityPoliciesComponent ?? throw new ArgumentNullException(nameof(securityPoliciesComponent));
            // A null handler array makes the ?. chain yield null and the ?? throw; an empty array
            // gives an empty map, after which every type lookup throws NotSupportedException. Two
            // handlers claiming the same type make ToDictionary throw at construction.
            this._itemHandlers = itemHandlers?.SelectMany(ch => ch.SupportedItemTypes.Select(it => new { ItemType = it, Handler = ch }))
                .ToDictionary(k => k.ItemType, k => k.Handler) ?? throw new ArgumentNullException(nameof(itemHandlers));
        }

        /// <summary>
        /// Holds the descriptor passed to ActivateComponent; it is null before activation and after
        /// deactivation.
        /// </summary>
        private ConfigurationInstanceDescriptor ConfigurationInstanceDescriptor
        {
            get => _configurationInstanceDescriptor;
            set => _configurationInstanceDescriptor = value;
        }

        /// <summary>
        /// Both are read from the dependencies provider on every access and are not cached here.
        /// </summary>
        private IRepositoryTree           RepositoryTree              => _dependenciesProvider.RepositoryTree;
        private IInformationSourceManager InformationSourceManager    => _dependenciesProvider.InformationSourceManager;

        #region IActivatableComponent

        public override ConfigurationItemIconType ModuleIconType =>
             ConfigurationItemIconType.Folders;

        #endregion // IActivatableComponent

        #region ConfigurationBasedComponent

        /// <summary>
        /// Model name and priority under which this component's models are registered.
        /// </summary>
        public override ModelDescriptor ModelDescriptor { get; } = new ModelDescriptor
        {
            ModelName = "tree-items",
            Priority  = IndexSequence.DefaultCapacity,
        };
        public override int ConfigurationVersion { get; } = FolderItemModel.ConfigurationVersion;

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

        /// <summary>
        /// Each model is routed by its item type to its handler, which records into the shared
        /// FoldersUpdateData. Events fire once after the loop, so an unsupported type throws midway
        /// and no event is raised for that batch.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<FolderItemModel>> updatedObjects)
        {
            FoldersUpdateData foldersUpdateData = new FoldersUpdateData();

            foreach (ModelWrapper<FolderItemModel> mw in updatedObjects)
            {
                GetTopLevelItemForOperation(mw.Model.ItemType).UpdateFolderItem(mw, foldersUpdateData);
            }

            ProcessFoldersUpdateData(foldersUpdateData);
        }

        protected override IEnumerable<FolderItemModel> GetCurrentStateModels()
        {
            return GetItemsFromTheConfiguration(PublicConfiguration);
        }

        /// <summary>
        /// A missing FolderTree yields an empty sequence. Otherwise the mapping through GetModel is
        /// deferred, so an unsupported item throws only when the result is enumerated.
        /// </summary>
        private IEnumerable<FolderItemModel> GetItemsFromTheConfiguration(PublicConfiguration publicConfiguration)
        {
            if (publicConfiguration.FolderTree == null)
                return Enumerable.Empty<FolderItemModel>();

            var result = publicConfiguration.FolderTree.GetAllFolderItems().Select(GetModel);
            return result;
        }

        /// <summary>
        /// Packs the flags and callback into one OperationDescriptor that travels with every
        /// submission step.
        /// </summary>
        public Task SubmitChanges(BatchFolderUpdate update, bool backgroundOperation, AsyncCallback callback = null, bool syncMode = false)
        {
            var operationDescriptor = new OperationDescriptor(backgroundOperation, syncMode, callback);
            return SubmitChangesInternal(update, operationDescriptor);
        }

        /// <summary>
        /// Both lists are materialised once; a batch with nothing added, updated or removed returns
        /// without any submission.
        /// </summary>
        private async Task SubmitChangesInternal(BatchFolderUpdate batchFolderUpdate, OperationDescriptor operationDescriptor)
        {
            var treeItems = batchFolderUpdate.AddedOrUpdatedItems.ToList();
            var removedItems = batchFolderUpdate.RemovedItems.ToList();

            if (!treeItems.Any() && !removedItems.Any())
                return;

            if (IsLegacyMode)
            {
                // The batch is applied to the folder tree first, so LegacyCommitRoot is committed
                // with the changes already in place.
                batchFolderUpdate.ApplyChangesToFolderTree();
                await SubmitChangesViaLegacyConfigurationAdapter(batchFolderUpdate.LegacyCommitRoot, operationDescriptor)
                    .ConfigureAwait(false);
            }
            else
            {
                // Stress models are captured from removed cuFolderTreeItem entries that carry
                // CustomStressSettings, before anything is submitted.
                var stresses = removedItems.OfType<cuFolderTreeItem>().Where(ti => ti.CustomStressSettings != null)
                    .Select(ti => StressModelMapper2.ToStressModel(ti.CustomStressSettings, ti.ObjectGuid)).ToList();

                // ToList converts every added or updated item first, so an unsupported type throws
                // before any handler's RemoveFolder is called with a model guid.
                foreach (var folderItemModel in treeItems.Select(GetModel).ToList())
                {
                    GetTopLevelItemForOperation(folderItemModel.ItemType).RemoveFolder(folderItemModel.ObjectGuid);
                }

                // The changeset is built from the added, updated and removed items against a
                // snapshot of the current state models, using GetModel to convert tree items.
                var changeset = ZalriVio.ConfigurationModels.Abstractions.Changeset<FolderItemModel>
                    .Create(
                        batchFolderUpdate.AddedItems,
                        batchFolderUpdate.UpdatedItems,
                        batchFolderUpdate.RemovedItems,
                        GetCurrentStateModels().ToList(),
                        GetModel);

                // The steps run in order: service submission, then stress removal, then permission
                // cleanup. A failure in an earlier await skips the later ones.
                await SubmitChangesViaConfigService(changeset, operationDescriptor)
                    .ConfigureAwait(false);
                await _stressComponent.RemoveStressSettings(stresses, operationDescriptor).ConfigureAwait(false);
                await SaveSecurityPolicies(removedItems).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Asks the security policies component for the permission entry ids of each removed item
        /// and passes each (item guid, entry id) pair to TryRemovePermissionEntry on one batch. The
        /// batch is then submitted with true, even when no entries were found.
        /// </summary>
        private Task SaveSecurityPolicies(ICollection<cuTreeItem> treeItems)
        {
            var securityPoliciesUpdateBatch = _securityPoliciesComponent.InitializeUpdate();

            var permissionEntriesToRemove =
                treeItems.SelectMany(c => _securityPoliciesComponent.GetPermissionEntryIdsForTreeItem(c.ObjectGuid)
                    .Select(i => new { FolderItemId = c.ObjectGuid, PermissionEntryId = i }))
                    .ForEach(i =>
                        securityPoliciesUpdateBatch.TryRemovePermissionEntry(i.FolderItemId, i.PermissionEntryId));
            return _securityPoliciesComponent.SubmitChanges(securityPoliciesUpdateBatch, true);
        }
        /// <summary>
        /// PresetsUpdated fires only when presets changed and always before FolderTreeUpdated,
        /// which fires even when the data holds no changes.
        /// </summary>
        private void ProcessFoldersUpdateData(FoldersUpdateData foldersUpdateData)
        {
            if (foldersUpdateData.HasPresetsUpdate)
            {
                PresetsUpdated?.Invoke(this, new PresetsUpdatedEventArgs());
            }

            FolderTreeUpdated?.Invoke(this, new FolderTreeUpdatedEventArgs(foldersUpdateData));

        }

        /// <summary>
        /// Handlers are tried in Values order and the first one whose TryGetFolderItem succeeds
        /// wins. A handler registered for several types may be asked more than once. No match
        /// throws NotSupportedException naming the runtime type.
        /// </summary>
        private FolderItemModel GetModel(cuTreeItem treeItem)
        {
            foreach (var itemHandler in _itemHandlers.Values)
            {
                if (itemHandler.TryGetFolderItem(treeItem, out var folderItemModel))
                    return folderItemModel;
            }

            throw new NotSupportedException($"Tree item type is not supported: {treeItem.GetType()}");
        }

        /// <summary>
        /// The ItemType property is matched case-insensitively, so a key of "itemType" also works.
        /// A missing property throws InvalidOperationException; otherwise the handler for that type
        /// parses the whole JSON.
        /// </summary>
        protected override FolderItemModel DeserializeModelFromJson(string json)
        {
            var type = JObject.Parse(json).GetValue(nameof(FolderItemModel.ItemType), StringComparison.OrdinalIgnoreCase)
                            ?.ToObject<FolderItemType>()
                       ?? throw new InvalidOperationException("Item type was not found in folder item JSON");
            var itemHandler = GetTopLevelItemForOperation(type);
            var res = itemHandler.FindFolderItem(json, type);
            return res;
        }

        private IFolderTreeConfigurationHandler GetTopLevelItemForOperation(FolderItemType itemType)
        {
            if (_itemHandlers.TryGetValue(itemType, out var handler))
                return handler;

            throw new NotSupportedException($"Tree item type is not supported: {itemType}");
        }
        #endregion  // ConfigurationBasedComponent

        /// <summary>
        /// Ensures a FolderTree exists and lets each handler apply the shared configuration. It
        /// then collects instance-specific changes into one batch, fills in missing site ids and
        /// submits the result through the normal submission path.
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            PublicConfiguration.FolderTree = PublicConfiguration.FolderTree ?? new cuFolderTreeConfiguration();

            // Values holds one entry per supported type, so a handler claiming two types receives
            // ApplyConfiguration twice.
            foreach (IFolderTreeConfigurationHandler ch in this._itemHandlers.Values)
            {
                ch.ApplyConfiguration(PublicConfiguration.FolderTree);
            }

            var batchFolderUpdate = new BatchFolderUpdate(PublicConfiguration.FolderTree);
            foreach (IFolderTreeConfigurationHandler ch in this._itemHandlers.Values)
            {
                // Every handler writes into the same batch, which wraps the current FolderTree.
                ch.ApplyInstanceConfiguration(this.ConfigurationInstanceDescriptor, PublicConfiguration.FolderTree, batchFolderUpdate);
            }

            FixSiteIdOfExistingItems(batchFolderUpdate);

            // Removals are only allowed when the configuration came from the service alone. For
            // example, a cached load whose batch removes one item throws here, before anything is
            // submitted.
            if (!isComponentLoadedFromServiceOnly && batchFolderUpdate.RemovedItems.Any())
                throw new InvalidOperationException($"Preventing tree items removal for cached configuration");

            await SubmitChangesInternal(batchFolderUpdate, this.OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
        }
        /// <summary>
        /// Site id written into computers and connections whose SiteId is null or empty.
        /// </summary>
        const string DEFAULT_SITE_ID = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

        /// <summary>
        /// Covers computers and hypervisor, XD site, NetScaler and AWS connections only. The change
        /// goes through UpdateItem, so it becomes part of the batch instead of being set directly
        /// on the item.
        /// </summary>
        private static void FixSiteIdOfExistingItems(BatchFolderUpdate batchFolderUpdate)
        {
            var items = batchFolderUpdate.Computers
                .Concat(batchFolderUpdate.HypervisorConnections)
                .Concat(batchFolderUpdate.XDSiteConnections)
                .Concat(batchFolderUpdate.NetScalerConnections)
                .Concat(batchFolderUpdate.AwsConnections);
            foreach (cuTreeItem treeItem in items)
            {
                if (treeItem.SiteId.IsNullOrEmpty())
                    batchFolderUpdate.UpdateItem(treeItem, i => i.SiteId = DEFAULT_SITE_ID);
            }
        }


        public override long MinSupportedRevision => 2;

        protected override IEnumerable<FolderItemModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        { 
            return GetItemsFromTheConfiguration(publicConfig);
        }

        /// <summary>
        /// Legacy initialisation needs no setup for this component.
        /// </summary>
        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {

        }

        /// <summary>
        /// Presets count as changed when any "PresetOfFolder" update targets a cuFolderTreeItem.
        /// The built-in category handlers run first and the item handlers then add to the same
        /// data, so events fire once with everything combined.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            var foldersUpdateData = new FoldersUpdateData();

            foldersUpdateData.HasPresetsUpdate = e.GetCategoryUpdates("PresetOfFolder").Select(i => i.ElementObject).OfType<cuFolderTreeItem>().Any();

            UpdateExtensionConfigurations(e);
            UpdateExistingFolderTreeItems(e, foldersUpdateData);
            UpdateTreeItemNames(e, foldersUpdateData);
            UpdateTreeItemLocation(e, foldersUpdateData);
            UpdateTreeItemDescriptions(e, foldersUpdateData);
            HandleDisconnectIfExcludes(e);
            HandleGotExcludedFromMonitor(e, foldersUpdateData);

            foreach (var itemHandler in this._itemHandlers.Values)
            {
                itemHandler.HandleConfigurationUpdate(e, foldersUpdateData);
            }

            ProcessFoldersUpdateData(foldersUpdateData);
        }
        #region event management

        private static void UpdateExtensionConfigurations(ConfigurationUpdateEventsArgs e)
        {
            // Collection updates contribute their parent element's instance and single updates
            // their element. Only IExtensionConfiguration objects are kept, duplicates are
            // dropped, and preferences are then re-applied with a predicate that accepts every
            // entry.
            var unusedExtensions = e.GetCategoryUpdates("KeyChainConnectionPreferencesCollection").Select(u => u.ParentElementInfo.ParentElement.Instance)
                .Concat(e.GetCategoryUpdates("KeyChainConnectionPreferences").Select(u => u.ElementObject))
                .OfType<IExtensionConfiguration>()
                .Distinct()
                .ToArray();
            foreach (var extensionConfiguration in unusedExtensions)
            {
                CredentialsHelper.AddOrEditKeyChainPreferences(extensionConfiguration, cc => true);
            }
        }

        /// <summary>
        /// Only collection-item updates on tree items that pass ShouldProcessTreeItem are
        /// considered. Update types other than Add and Remove are ignored.
        /// </summary>
        private void UpdateExistingFolderTreeItems(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            foreach (var update in e.GetCategoryUpdates("FolderTree"))
            {
                if (!update.IsCollectionItem)
                    continue;

                if (!(update.ElementObject is cuTreeItem treeItem))
                    continue;

                if (!ShouldProcessTreeItem(treeItem))
                    continue;

                switch (update.UpdateType)
                {
                    case UpdateRequestType.Remove:
                        // A removal whose guid equals the empty guid string,
                        // "00000000-0000-0000-0000-000000000000", is not reported.
                        if (treeItem.ObjectGuid != Guid.Empty.ToString())
                        {
                            foldersUpdateData.AddRemovedItem(treeItem);
                        }
                        break;
                    case UpdateRequestType.Add:
                        // An addition is reported only when the repository tree has no record with
                        // that guid, so items it already knows are not added twice.
                        if (RepositoryTree.FindRecordByGuid(treeItem.ObjectGuid) == null)
                        {
                            foldersUpdateData.AddNewItem(treeItem);
                        }

                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Only Update requests count, and only when the old name is non-empty; the rename event
        /// carries that old name alongside the item.
        /// </summary>
        private static void UpdateTreeItemNames(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            foreach (var update in e.GetCategoryUpdates("TreeNodeName"))
            {
                if (update.UpdateType != UpdateRequestType.Update)
                    continue;

                var originalName = Convert.ToString(update.OldValue);
                if (string.IsNullOrEmpty(originalName))
                    continue;

                if (!(update.ElementObject is cuTreeItem treeItem))
                    continue;

                if (!ShouldProcessTreeItem(treeItem))
                    continue;

                foldersUpdateData.AddRenameEvent(new RecordRenameEventArgs(treeItem, originalName));
            }
        }

                /// <summary>
                /// Same gating as renames, applied to the old location; only the moved item is
                /// recorded and the old location is not kept.
                /// </summary>
                private void UpdateTreeItemLocation(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            var locationUpdates = e.GetCategoryUpdates("FolderLocation");
            foreach (var update in locationUpdates)
            {
                if (update.UpdateType != UpdateRequestType.Update)
                    continue;

                var originalLocation = Convert.ToString(update.OldValue);
                if (string.IsNullOrEmpty(originalLocation))
                    continue;

                if (!(update.ElementObject is cuTreeItem treeItem))
                    continue;

                if (!ShouldProcessTreeItem(treeItem))
                    continue;

                foldersUpdateData.AddMovedItem(treeItem);
            }
        }

        /// <summary>
        /// Any update type counts, but only for items that already have a repository record; the
        /// record itself, not the tree item, is reported.
        /// </summary>
        private void UpdateTreeItemDescriptions(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            foreach (var update in e.GetCategoryUpdates("TreeItemDescription"))
            {
                if (!(update.ElementObject is cuTreeItem treeItem))
                    continue;

                if (!ShouldProcessTreeItem(treeItem))
                 continue;

                var record = RepositoryTree.FindRecordByGuid(treeItem.ObjectGuid);
                if (record == null)
                    continue;
                foldersUpdateData.AddDescriptionChanged(record);
            }
        }

        /// <summary>
        /// Runs for any update in this category without checking the new value. The record is
        /// disconnected only when it exists and the information source manager has the monitor
        /// role.
        /// </summary>
        private void HandleDisconnectIfExcludes(ConfigurationUpdateEventsArgs e)
        {
            foreach (var update in e.GetCategoryUpdates("TreeItemExcludeFromMonitor"))
            {
                if (!(update.ElementObject is cuTreeItem treeItem))
                    continue;

                if (!ShouldProcessTreeItem(treeItem))
                    continue;

                var record = RepositoryTree.FindRecordByGuid(treeItem.ObjectGuid);
                if (record == null)
                    continue;

                if (InformationSourceManager.HasMonitorRole)
                {
                    InformationSourceManager.Disconnect(record);
                }
            }
        }

        /// <summary>
        /// Only Update requests are recorded. Unlike the other handlers, this one does not apply
        /// the ShouldProcessTreeItem filter.
        /// </summary>
        private static void HandleGotExcludedFromMonitor(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            foreach (var update in e.GetCategoryUpdates("MonitorClusterSite"))
            {
                var treeItem = update.ElementObject as cuTreeItem;
                if (treeItem == null)
                    continue;

                if (update.UpdateType == UpdateRequestType.Update)
                {
                    foldersUpdateData.AddMonitorClusterSiteChanged(treeItem);
                }
            }
        }

        /// <summary>
        /// Returns false only when viewing hypervisors is not allowed and the item is an HFolder or
        /// Hypervisor; every other item type, or any item when viewing is allowed, is processed.
        /// </summary>
        private static bool ShouldProcessTreeItem(cuTreeItem treeItem)
        {
            return !(SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null) == false &&
                     (treeItem.eType == eItemType.HFolder || treeItem.eType == eItemType.Hypervisor));
        }

        #endregion // event management

    }
}
