/*
 * Keeps an in-memory view of computer tree items in step with configuration and raises
 * ComputersUpdated when it changes. It works in two modes. In legacy mode, changes go through a
 * ComputerConfigurationController, whose ModelChanged event is posted to the application runner.
 * Otherwise, updates arrive through ProcessUpdateFromConfigService and submissions go out as
 * changesets. Activation rebuilds a case-insensitive name index, hands it to the folder handler
 * and registers the controller, and deactivation undoes all of that. Computers the current user
 * submitted are remembered by name, so the next update carrying them can flag them.
 * ValidateConfiguration finds computers whose parent folder is missing and removes them, or
 * refuses for non-service-only loads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.General;

namespace FolderTreeSync
{
    /// <summary>
    /// Relies on the base class to call ActivateComponent before the lookup and submit methods are
    /// used, because the name index and controller are only filled there.
    /// </summary>
    internal class ComputersComponent2 : CoreComponentsBaseWithLegacyModeSupport<ComputerModel>, IComputersComponent
    {
        private readonly IComputerAttributesComponent _computerAttributesComponent;
        private EventHandler<FolderTreeUpdatedEventArgs> _computersUpdated;

        private readonly IFolderPathCache _associationIndex;

        private static IComputersComponent _instance;
        private readonly IFolderTreeSyncHandler _folderItemHandler;
        private ComputerConfigurationController _computerController;
        /// <summary>
        /// Filled by ValidateConfiguration and emptied on activation, deactivation or
        /// ClearOrphanComputers; it is a plain List, not a concurrent collection.
        /// </summary>
        private readonly ICollection<cuComputerTreeItem> _orphanComputers = new List<cuComputerTreeItem>();
        /// <summary>
        /// Name index keyed case-insensitively, so "PC01" and "pc01" share one slot, and
        /// AddOrUpdate lets the last write win.
        /// </summary>
        private readonly ConcurrentDictionary<String, cuComputerTreeItem> _computerItemsByName = new ConcurrentDictionary<String, cuComputerTreeItem>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only the keys matter: a name is added when the current user submits a new computer and
        /// removed the first time an update reports it as added.
        /// </summary>
        private readonly ConcurrentDictionary<String, Boolean> _namesOfNewlyAddedComputers = new ConcurrentDictionary<String, Boolean>(StringComparer.OrdinalIgnoreCase);
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor() { ModelName = "computers", Priority = IndexSequence.CapacityPlusOne };

        public ComputersComponent2(IPublicConfiguration publicConfigurationInterface, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationGrpcClient, IJsonSerializer jsonSerializer, IComputerAttributesComponent computerAttributesComponent, IFolderTreeSyncHandler folderItemHandler, IFolderPathCache associationIndex) : base(publicConfigurationInterface, legacyConfigurationAdapter, coreConfigurationGrpcClient, jsonSerializer)
        {
            this._computerAttributesComponent = computerAttributesComponent ?? throw new ArgumentNullException(nameof(computerAttributesComponent));
            this._folderItemHandler = folderItemHandler ?? throw new ArgumentNullException(nameof(folderItemHandler));
            this._associationIndex = associationIndex ?? throw new ArgumentNullException(nameof(associationIndex));
        }

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ComputersComponent");

        /// <summary>
        /// Event indicating that computers were updated/changed
        /// </summary>
        public event EventHandler<FolderTreeUpdatedEventArgs> ComputersUpdated
        {
            add => _computersUpdated += value;
            remove => _computersUpdated -= value;
        }

        /// <summary>
        /// Checks if PublicConfiguration (main configuration) is loaded
        /// </summary>
        public bool IsLoaded => PublicConfigurationInterface.IsPublicConfigurationLoaded;

        /// <summary>
        /// Builds a fresh list from the dictionary values on every access, so callers get a
        /// snapshot, and repeated calls in a loop allocate each time.
        /// </summary>
        public IReadOnlyCollection<cuComputerTreeItem> ComputerItems => PublicConfiguration.FolderTree.Computers.Values.ToList();

        /// <summary>
        /// Set at the end of activation and set back to null on deactivation, so it is null
        /// whenever the component is inactive.
        /// </summary>
        public static IComputersComponent Instance
        {
            get => _instance;
            private set => _instance = value;
        }

        public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.Computers;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ComputerModel.ConfigurationVersion;

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // All caches are reset before rebuilding, so a second activation cannot keep entries
            // from an earlier configuration.
            _orphanComputers.Clear();
            _namesOfNewlyAddedComputers.Clear();
            _computerItemsByName.Clear();
            _associationIndex.ClearCache();

            if (IsLoaded)
            {
                this._computerItemsByName.AddMany(this.ComputerItems?.Select(item => new KeyValuePair<String, cuComputerTreeItem>(item.sName, item)));

                Logger.Info($"The {this._computerItemsByName.Count} computers were added to the _computerItemsByName");

                // Each loaded computer is taken out of the association index right after the index
                // cache was cleared.
                foreach (var item in this.ComputerItems ?? Enumerable.Empty<cuComputerTreeItem>())
                {
                    _associationIndex.RemoveItem(item);
                }
            }

            // Runs even when the configuration is not loaded, in which case the handler receives
            // an empty index.
            _folderItemHandler.ApplyTreeItems(this._computerItemsByName);

            Instance = this;

            // A new controller is created on every activation, and the handler is attached only
            // after Register has run.
            ComputerController = new ComputerConfigurationController(this.PublicConfigurationInterface, this.LegacyConfigurationAdapter);
            ComputerController.Register();
            ComputerController.ModelChanged += OnComputerControllerModelChanged;
        }

        protected override void DeactivateComponent()
        {
            _orphanComputers.Clear();
            _namesOfNewlyAddedComputers.Clear();
            _computerItemsByName.Clear();
            _associationIndex.ClearCache();
            _folderItemHandler.ResetTree();

            Instance = null;
            // Guarded because deactivation may run when activation never created a controller.
            if (this.ComputerController != null)
            {
                this.ComputerController.Unregister();
                this.ComputerController.ModelChanged -= OnComputerControllerModelChanged;
                this.ComputerController = null;
            }
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ComputerModel>> updatedObjects)
        {
            // This path serves the config-service mode only; legacy changes come through
            // OnComputerControllerModelChanged.
            if (IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(ProcessUpdateFromConfigService)} should not be called for ComputersComponent in legacy mode");
            }

            FoldersUpdateData updateData = new FoldersUpdateData();

            foreach (ModelWrapper<ComputerModel> modelWrapper in updatedObjects)
            {
                // One non-computer item aborts the whole batch: items handled before it have
                // already reached the folder handler, but no ComputersUpdated event is raised.
                if (modelWrapper.Model.ItemType != FolderItemType.Computer)
                {
                    throw new NotSupportedException($"Tree item type is not supported: {modelWrapper.Model.ItemType}");
                }

                // Deleted and live models share this call; IsDeleted travels in the wrapper, and
                // the handler records the result in updateData.
                this._folderItemHandler.UpdateFolderItem(modelWrapper.Model.Wrap<FolderItemModel>(modelWrapper.IsDeleted), updateData);
            }

            NotifyComputersUpdated(updateData);
        }

        private void NotifyComputersUpdated(FoldersUpdateData updateData)
        {
            // Count() enumerates each sequence once just for the log line.
            Logger.Debug($"event_name=UpdatingComputers " +
                         $"added_computers={updateData.AddedItems.Count()} " +
                         $"removed_computers={updateData.RemovedItems.Count()}");

            List<cuComputerTreeItem> newlyAddedComputers = new List<cuComputerTreeItem>();

            foreach (var item in updateData.AddedItems)
            {
                var name = item.sName;

                // TryRemove consumes the mark, so each submitted name is reported once. For
                // example, if the user adds "PC7", the first update listing "PC7" as added flags
                // it, and a later re-add by anyone else is not flagged.
                if (_namesOfNewlyAddedComputers.TryRemove(name, out _))
                {
                    // The cast assumes every added item in this update is a computer tree item.
                    newlyAddedComputers.Add((cuComputerTreeItem)item);
                }
            }

            // The computers flagged here travel to subscribers inside the same updateData.
            updateData.AddComputersAddedByCurrentUser(newlyAddedComputers);

            // Raised with no subscribers is a no-op because of the null-conditional call.
            _computersUpdated?.Invoke(this, new FolderTreeUpdatedEventArgs(updateData));
        }

        protected override IEnumerable<ComputerModel> GetCurrentStateModels()
        {
            // Returns an empty sequence when the main configuration is not loaded, so changesets
            // built then see no current state.
            return IsLoaded ? this.ComputerItems.Select(ModelMapping.ToComputerModel) : Enumerable.Empty<ComputerModel>();
        }

        public bool TryGetComputerById(string computerId, out cuComputerTreeItem computerItem)
        {
            // The Computers dictionary is keyed by computer id, unlike the name index.
            return PublicConfiguration.FolderTree.Computers.TryGetValue(computerId, out computerItem);
        }

        public cuComputerTreeItem TryGetComputerByName(string computerName)
        {
            // Returns null when the name is unknown; matching ignores case.
            this._computerItemsByName.TryGetValue(computerName, out var computerItem);
            return computerItem;
        }

        public bool HasAssociatedComputer(string associationKey)
        {
            // Answers through the association index's IsPathExcluded, treating the key as a path.
            return this._associationIndex.IsPathExcluded(associationKey);
        }

        public IEnumerable<cuComputerTreeItem> GetAssociatedComputers(string associationKey)
        {
            List<cuComputerTreeItem> computerItems = new List<cuComputerTreeItem>();

            // Child paths of the key are taken as computer ids, and ids with no matching computer
            // are skipped without error.
            foreach (string computerId in this._associationIndex.GetChildPaths(associationKey))
            {
                if (TryGetComputerById(computerId, out cuComputerTreeItem computerItem))
                {
                    computerItems.Add(computerItem);
                }
            }

            return computerItems;
        }

        /// <summary>
        /// Submits the changes of computers to the MasterService
        /// </summary>
        /// <param name="computersForAdding">The computers to add</param>
        /// <param name="computersForUpdating">The computers to override</param>
        /// <param name="computersForRemoving">The computers to remove</param>
        /// <param name="backgroundOperation">Indicates whether the computer management operation (add/delete/override) will be reverted on error in client. If this parameter is set to true - errors of computer management operation (add/delete/override) will IGNORED (operations will remain in tree)</param>
        /// <param name="syncMode">Indicates whether current thread should be blocked while waiting for the action completion or not</param>
        public Task SubmitChanges(IEnumerable<cuComputerTreeItem> computersForAdding, IEnumerable<cuComputerTreeItem> computersForUpdating, IEnumerable<cuComputerTreeItem> computersForRemoving, bool backgroundOperation, bool syncMode)
        {
            // The two flags are packed into an OperationDescriptor, and the awaitable task is
            // returned unchanged.
            var asyncOptions = new OperationDescriptor(backgroundOperation, syncMode);
            return SubmitChangesAsync(computersForAdding, computersForUpdating, computersForRemoving, asyncOptions);
        }

        /// <summary>
        /// Submits the changes of computers to the MasterService
        /// </summary>
        /// <param name="computersForAdding">The computers to add</param>
        /// <param name="computersForUpdating">The computers to override</param>
        /// <param name="computersForRemoving">The computers to remove</param>
        /// <param name="operationDescriptor">Describes how the operation is executed</param>
        public async Task SubmitChangesAsync(IEnumerable<cuComputerTreeItem> computersForAdding, IEnumerable<cuComputerTreeItem> computersForUpdating, IEnumerable<cuComputerTreeItem> computersForRemoving, OperationDescriptor operationDescriptor)
        {
            // Materialised once, so the caller's sequences are enumerated a single time even
            // though the lists are used several times below.
            var addedComputers = computersForAdding.ToList();
            var updatedComputers = computersForUpdating.ToList();
            var removedComputers = computersForRemoving.ToList();

            var addedOrUpdatedComputers = addedComputers.Concat(updatedComputers).ToList();

            // With nothing to add, update or remove, the method returns before any name is marked
            // or any attributes are touched.
            if (!addedOrUpdatedComputers.Any() && !removedComputers.Any())
            {
                return;
            }

            // Attributes are gathered before submission, skipping computers that have none, so
            // they can be removed after the computers are gone.
            List<cuComputerAttributes> removedComputerAttributes = removedComputers.Select(item => item.ComputerAttributes).Where(attributes => attributes != null).ToList();

            // Names are marked before submitting so that the update produced by this submission
            // can recognise them in NotifyComputersUpdated.
            addedComputers.ForEach(MarkAsNewlyAdded);

            if (IsLegacyMode)
            {
                // Legacy mode makes no distinction between adds and updates; all changes are
                // staged on the controller, then committed once.
                foreach (cuComputerTreeItem item in addedOrUpdatedComputers)
                {
                    ComputerController.AddOrUpdate(item);
                }

                foreach (cuComputerTreeItem item in removedComputers)
                {
                    ComputerController.Remove(item);
                }

                ComputerController.CommitChanges(operationDescriptor.AsyncOptions);
            }
            else
            {
                // The changeset receives the three lists plus a snapshot of the current state and
                // a mapping used to turn tree items into models.
                Changeset<ComputerModel> changeset = Changeset<ComputerModel>.Create(
                    addedComputers,
                    updatedComputers,
                    removedComputers,
                    this.GetCurrentStateModels().ToList(),
                    item => ModelMapping.ToComputerModel(item));

                await base.SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
            }

            // Only reached if the computer change completed without throwing, so attributes of
            // computers that failed to go are kept.
            if (removedComputerAttributes.Any())
            {
                await this._computerAttributesComponent.RemoveComputerAttributes(removedComputerAttributes, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the live collection, so later ClearOrphanComputers or validation runs change
        /// what a caller holding it sees.
        /// </summary>
        public IEnumerable<cuComputerTreeItem> GetOrphanComputers()
        {
            return _orphanComputers;
        }

        public void ClearOrphanComputers()
        {
            _orphanComputers.Clear();
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // The folder tree is applied to the handler before orphan checks read from it.
            this._folderItemHandler.ApplyConfiguration(PublicConfiguration.FolderTree);

            List<cuComputerTreeItem> orphanComputers = new List<cuComputerTreeItem>();
            foreach (var item in ComputerItems)
            {
                // A missing parent or the all-zero GUID means the computer sits at top level and
                // cannot be an orphan.
                if (!string.IsNullOrEmpty(item.ParentGuid) && item.ParentGuid != Guid.Empty.ToString())
                {
                    // A computer is an orphan when its parent GUID names a folder that is absent
                    // from FolderTree.
                    if (!PublicConfiguration.FolderTree.Contains(item.ParentGuid))
                    {
                        Logger.Error($"event_name=OrphanComputerDetected object_guid={item.ObjectGuid} path={item.Path} parent_guid={item.ParentGuid} name={item.sName}");
                        orphanComputers.Add(item);
                        // The local list covers only this run, while the field keeps accumulating
                        // across runs until cleared.
                        this._orphanComputers.Add(item);
                    }
                }
            }

            // Tests the field, not the local list, so the folder dump is also written when only
            // earlier runs found orphans.
            if (_orphanComputers.Any())
            {
                StringBuilder sb = new StringBuilder();
                foreach (cuFolderTreeItem folderItem in PublicConfiguration.FolderTree.GetAllFolderItems())
                {
                    sb.AppendLine($"object_path={folderItem.ObjectPath} name={folderItem.sName} object_guid={folderItem.ObjectGuid} parent_guid={folderItem.ParentGuid} type={folderItem.Type}");
                }

                Logger.Error($"event_name=LogFoldersDueToOrphanComputerDetected {sb}");
            }

            // When the configuration did not come only from the service, orphans cause a throw, so
            // nothing is removed.
            if (!isComponentLoadedFromServiceOnly)
            {
                if (orphanComputers.Any())
                {
                    //24.10: In the new client, we fetch the configuration of computers from the core server.
                    //It is possible that the folder configuration is fetched after the core server has deleted a tree item that is a descendent of the business unit value on the core server
                    //because the delete operation occurred between the two requests
                    //We should NOT delete computers that and have orphan computers
                    //We need to find a solution that can detect this scenario and delete the computers  because above we added computers missing their folder to the orphan computers
                    //which resulted in the client not showing these computers because they have an invalid object path
                    throw new InvalidOperationException("Preventing computers removal for cached configuration");
                }
            }

            // When no orphans were found, SubmitChangesAsync returns at once; removal failures are
            // logged and swallowed so validation still completes.
            try
            {
                await SubmitChangesAsync(Enumerable.Empty<cuComputerTreeItem>(), Enumerable.Empty<cuComputerTreeItem>(), orphanComputers, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // This is beyond our control. We need to log the error and continue
                Logger.Error($"Failed to remove orphan computers: {e}");
            }
        }

        public ComputerConfigurationController ComputerController { get => _computerController; set => _computerController = value; }

        public override long MinSupportedRevision => 2;

        /// <summary>
        /// Yields nothing; legacy computers are loaded from the configuration object in
        /// InitializeLegacyConfiguration instead.
        /// </summary>
        protected override IEnumerable<ComputerModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            yield break;
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            FoldersUpdateData updateData = new FoldersUpdateData();

            // Every computer in the legacy configuration is reported as newly added; a null
            // Computers dictionary yields nothing.
            foreach (cuComputerTreeItem computerItem in (e.ConfigurationObject.FolderTree.Computers?.Values ?? Enumerable.Empty<cuComputerTreeItem>()))
            {
                updateData.AddNewItem(computerItem);
            }

            // The name index is updated before the event, so subscribers that look up by name see
            // the new state.
            UpdateComputerItemsByName(updateData);
            NotifyComputersUpdated(updateData);
        }

        private void UpdateComputerItemsByName(FoldersUpdateData updateData)
        {
            // Removals are applied before additions, so a name that is both removed and re-added
            // in one update stays in the index.
            IEnumerable<cuTreeItem> removedItems = updateData.RemovedItems.ForEach(RemoveFromComputerItemsByName);
            IEnumerable<cuTreeItem> addedItems = updateData.AddedItems.ForEach(AddOrUpdateComputerItemByName);
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Nothing to apply
        }

        private void OnComputerControllerModelChanged(Object sender, ModelChangedEventArgs<cuComputerTreeItem> changes)
        {
            // This event is only expected in legacy mode; any other mode treats it as an error.
            if (!IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(ComputerController)}.{nameof(ComputerConfigurationController.ModelChanged)} event was called for non-legacy mode");
            }

            Logger.Debug("event_name=ComputerControllerModelChanged");

            // The processing is posted to the application runner instead of running on the thread
            // that raised the event, so it happens after this handler returns.
            ApplicationRunner.Current.BeginInvoke(new Action(() =>
            {
                ProcessComputerControllerChanges(changes);
            }));
        }

        private void ProcessComputerControllerChanges(ModelChangedEventArgs<cuComputerTreeItem> changes)
        {
            FoldersUpdateData updateData = new FoldersUpdateData();

            Logger.Debug("event_name=FillingComputersUpdate");

            // Additions become new items, updates are passed to the folder handler as folder
            // moves, and removals become removed items, all in one updateData.
            IEnumerable<cuComputerTreeItem> addedItems = changes.Additions.Values.ForEach(updateData.AddNewItem);
            this._folderItemHandler.ApplyFolderMoves(changes.Updated.Values, updateData);
            changes.Removed.Values.ForEach(updateData.AddRemovedItem);

            Logger.Debug("event_name=ProcessingComputersUpdate");

            UpdateComputerItemsByName(updateData);
            NotifyComputersUpdated(updateData);

            Logger.Debug("event_name=ProcessedComputersUpdate");
        }

        private void MarkAsNewlyAdded(cuComputerTreeItem computerItem)
        {
            // Sets the mark whether or not it already exists, so marking the same name twice has
            // no extra effect.
            this._namesOfNewlyAddedComputers.AddOrUpdate(computerItem.sName, true, (key, oldValue) => true);
        }

        private void RemoveFromComputerItemsByName(cuTreeItem item)
        {
            // A name missing from the index is ignored.
            this._computerItemsByName.TryRemove(item.sName, out _);
        }

        private void AddOrUpdateComputerItemByName(cuTreeItem item)
        {
            // Adds and updates store the same instance, so the most recent item for a name,
            // compared case-insensitively, replaces any earlier one.
            var computerItem = this._computerItemsByName.AddOrUpdate(
                item.sName,
                key => (cuComputerTreeItem)item, // Add new item
                (key, oldValue) => (cuComputerTreeItem)item); // Update existing item
        }
    }
}
