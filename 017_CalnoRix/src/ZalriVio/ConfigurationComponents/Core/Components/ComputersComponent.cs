/*
 * Keeps a case-insensitive name lookup and an association index of computers in step with the
 * configuration's folder tree, and publishes each batch of computer changes through the
 * ComputersUpdated event. Updates arrive in one of two ways: from the config service outside
 * legacy mode, where each item passes through the folder item handler, or from the
 * ComputerConfigurationController in legacy mode, where they are queued onto the application
 * runner. Either way, they collect in a FoldersUpdateData before ProcessComputersUpdate raises the
 * event. SubmitChangesInternal writes additions, updates and removals through the controller or as
 * a changeset to the config service. Names submitted as additions are remembered in a cache, so
 * that the later update bringing them in can flag them as added by the current user.
 * ValidateConfiguration finds computers whose parent folder is absent from the tree and submits
 * them for removal.
 */
#pragma warning disable SA1402

using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.General;
using CalnoRix.Serialization;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.Configuration;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FolderTreeSync;

namespace ZalriVio.ConfigurationComponents.Core.Components
{
    /// <summary>
    /// Computers component.
    /// </summary>
    internal class ComputersComponent : CoreComponentsBaseWithLegacyModeSupport<ComputerModel>, IComputersComponent
    {
        /// <summary>
        /// Raised by ProcessComputersUpdate once per processed batch, after the batch has been
        /// tagged with the computers this client itself added.
        /// </summary>
        public event EventHandler<FolderTreeUpdatedEventArgs> ComputersUpdated;

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ComputersComponent");
        /// <summary>
        /// Turns config-service items into folder update data; activation hands it the name
        /// dictionary, and deactivation clears its state.
        /// </summary>
        private readonly FolderItemHandler _folderItemHandler;
        /// <summary>
        /// Filled by ValidateConfiguration and kept until activation, deactivation or
        /// ClearOrphanComputers empties it, so results from several validations can pile up.
        /// </summary>
        private readonly List<cuComputerTreeItem> _orphanComputers;
        /// <summary>
        /// Keyed by sName with case-insensitive comparison, so "PC1" and "pc1" share one entry and
        /// the last write wins.
        /// </summary>
        private readonly ConcurrentDictionary<string, cuComputerTreeItem> _computerItemsByName;
        /// <summary>
        /// Holds names of computers this client submitted as additions; the value is always true
        /// and only the presence of a key matters.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _isSharedFolderCache;
        /// <summary>
        /// Used only after a submission, to delete the attributes of removed computers.
        /// </summary>
        private readonly IComputerAttributesComponent _computerAttributesComponent;
        /// <summary>
        /// Maps association keys to computer ids; it is rebuilt from the folder tree on activation.
        /// </summary>
        private readonly ComputerAssociationIndex _associationIndex;

        /// <summary>
        /// Dependencies are checked for null only after the collections and ModelDescriptor are
        /// set, so a null argument throws before any further use.
        /// </summary>
        public ComputersComponent(
            IPublicConfiguration publicConfigurationInterface,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient configServiceClient,
            IJsonSerializer jsonSerializer,
            IComputerAttributesComponent computerAttributesComponent,
            FolderItemHandler folderItemHandler,
            ComputerAssociationIndex associationIndex) :
            base(publicConfigurationInterface, legacyConfigurationAdapter, configServiceClient, jsonSerializer)
        {
            _orphanComputers = new List<cuComputerTreeItem>();
            _computerItemsByName = new ConcurrentDictionary<string, cuComputerTreeItem>(StringComparer.OrdinalIgnoreCase);
            _isSharedFolderCache = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            // The "computers" model name identifies this component's data in the configuration.
            this.ModelDescriptor = new ModelDescriptor { ModelName = "computers", Priority = ModelDescriptorPriority.Normal };

            _computerAttributesComponent = computerAttributesComponent ?? throw new ArgumentNullException(nameof(computerAttributesComponent));
            _folderItemHandler = folderItemHandler ?? throw new ArgumentNullException(nameof(folderItemHandler));
            _associationIndex = associationIndex ?? throw new ArgumentNullException(nameof(associationIndex));
        }

        /// <summary>
        /// Every read of the tree below relies on this flag; before the public configuration has
        /// loaded, the tree is not read.
        /// </summary>
        public bool IsLoaded => this.PublicConfigurationInterface.IsPublicConfigurationLoaded;

        /// <summary>
        /// Returns all computers that are known by actual client.
        /// </summary>
        public IReadOnlyCollection<cuComputerTreeItem> ComputerItems => PublicConfiguration.FolderTree.Computers.Values.ToList();

        /// <summary>
        /// Static, so it refers to whichever instance was activated last; it is null again after
        /// deactivation.
        /// </summary>
        public static IComputersComponent Instance { get; private set; }

        public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.Computer;

        /// <inheritdoc />
        public override ModelDescriptor ModelDescriptor { get; }

        /// <inheritdoc />
        public override int ConfigurationVersion => ComputerModel.ConfigurationVersion;

        /// <inheritdoc />
        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // All caches are cleared before being rebuilt, so nothing from a previous activation
            // survives.
            _orphanComputers.Clear();
            _isSharedFolderCache.Clear();
            _computerItemsByName.Clear();
            _associationIndex.Clear();
            // we do initial update right here
            if (this.IsLoaded)
            {
                // ComputerItems copies the tree's values into a new list on each access, so this
                // line and the loop below each take their own snapshot.
                _computerItemsByName.AddMany(ComputerItems.Select(c => new KeyValuePair<string, cuComputerTreeItem>(c.sName, c)));
                _log.Info($"The {this._computerItemsByName.Count} computers were added to the _computerItemsByName");
                foreach (var computerItem in ComputerItems ?? Enumerable.Empty<cuComputerTreeItem>())
                {
                    _associationIndex.AddToIndex(computerItem);
                }
            }

            // Called even when nothing is loaded, in which case the handler receives the empty
            // dictionary.
            _folderItemHandler.SetComputersState(_computerItemsByName);

            // Instance is published before the controller exists, so ComputerController is briefly
            // null for callers who reach it through Instance.
            Instance = this;
            this.ComputerController = new ComputerConfigurationController(this.PublicConfigurationInterface, this.LegacyConfigurationAdapter);
            this.ComputerController.Register();
            // The handler is attached after Register, so changes raised during registration itself
            // are not received.
            this.ComputerController.ModelChanged += this.ComputerControllerOnModelChanged;
        }

        /// <inheritdoc />
        protected override void DeactivateComponent()
        {
            // Mirrors activation: the caches and the handler state are dropped, then the
            // controller is unhooked if one was created.
            _orphanComputers.Clear();
            _isSharedFolderCache.Clear();
            _computerItemsByName.Clear();
            _associationIndex.Clear();
            _folderItemHandler.ClearState();

            Instance = null;
            // The null check allows deactivation without a prior activation, and allows a second
            // deactivation.
            if (this.ComputerController != null)
            {
                this.ComputerController.Unregister();
                this.ComputerController.ModelChanged -= this.ComputerControllerOnModelChanged;
                this.ComputerController = null;
            }
        }

        /// <inheritdoc />
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ComputerModel>> updatedObjects)
        {
            // Legacy mode receives its updates only through the controller's ModelChanged event.
            if (this.IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(ProcessUpdateFromConfigService)} should not be called for ComputersComponent in legacy mode");
            }

            var foldersUpdateData = new FoldersUpdateData();
            foreach (var objWrapper in updatedObjects)
            {
                // Any non-computer item aborts the whole batch; items handled before it have
                // already reached the handler, but no event is raised.
                if (objWrapper.Model.ItemType != FolderItemType.Computer)
                {
                    throw new NotSupportedException($"Tree item type is not supported: {objWrapper.Model.ItemType}");
                }

                // Wrap carries the deletion flag, which lets the handler record the item as added,
                // updated or removed in foldersUpdateData.
                _folderItemHandler.ProcessItem(((FolderItemModel)objWrapper.Model).Wrap(objWrapper.IsDeleted), foldersUpdateData);
            }

            ProcessComputersUpdate(foldersUpdateData);
        }

        private void ProcessComputersUpdate(FoldersUpdateData updatedFolders)
        {
            _log.Debug($"event_name=UpdatingComputers " +
                       $"added_computers={updatedFolders.AddedItems.Count()} " +
                       $"removed_computers={updatedFolders.RemovedItems.Count()}");

            var computersAddedByCurrentUser = new List<cuComputerTreeItem>();
            foreach (cuTreeItem computer in updatedFolders.AddedItems)
            {
                string computerName = computer.sName;

                // TryRemove uses up the mark, so only the first later addition with that name
                // counts as the user's own; for example, submitting "PC1" marks it, and the next
                // batch adding "PC1" flags it and clears the mark.
                bool computerFoundInSet = _isSharedFolderCache.TryRemove(computerName, out _);
                if (computerFoundInSet)
                {
                    computersAddedByCurrentUser.Add((cuComputerTreeItem)computer);
                }
            }

            // Recorded on the update data itself, so subscribers read it from the event arguments.
            updatedFolders.AddComputersAddedByCurrentUser(computersAddedByCurrentUser);

            this.ComputersUpdated?.Invoke(this, new FolderTreeUpdatedEventArgs(updatedFolders));
        }

        /// <inheritdoc />
        protected override IEnumerable<ComputerModel> GetCurrentStateModels()
        {
            // Gives an empty sequence before loading, so a changeset built then has no current
            // state.
            return this.IsLoaded ? this.ComputerItems.Select(c => c.ToComputerModel()) : Enumerable.Empty<ComputerModel>();
        }

        /// <summary>
        /// Returns computer by <c>computerId</c>.
        /// </summary>
        /// <param name="computerId">Id of the computer.</param>
        /// <param name="computerItem">Compouter item found.</param>
        /// <returns>true, if computer found, otherwise returns false.</returns>
        public bool TryGetComputerById(string computerId, out cuComputerTreeItem computerItem)
        {
            // Looks up the tree's Computers dictionary directly rather than a local cache, so the
            // result always reflects the current tree.
            return this.PublicConfiguration.FolderTree.Computers.TryGetValue(computerId, out computerItem);
        }

        /// <summary>
        /// Returns computer by <c>computerName</c>.
        /// </summary>
        /// <param name="computerName">The name of the computer.</param>
        /// <returns>Computer item, if computer exists, otherwise returns null.</returns>
        public cuComputerTreeItem TryGetComputerByName(string computerName)
        {
            // Case-insensitive, and returns null on a miss; a null name throws, as
            // ConcurrentDictionary does not accept null keys.
            _computerItemsByName.TryGetValue(computerName, out cuComputerTreeItem result);
            return result;
        }

        /// <summary>
        /// Returns a value that indicates whether there are any computers associated with the given key.
        /// </summary>
        /// <param name="associationKey">The key to check for associated computers.</param>
        /// <returns>A value that indicates whether there are any computers associated with the given key.</returns>
        public bool HasAssociatedComputer(string associationKey)
        {
            // Answers from the index alone, without checking that the listed ids still exist in
            // the tree.
            return _associationIndex.Exists(associationKey);
        }

        /// <summary>
        /// Retrieves a collection of available computers according to a given association key.
        /// </summary>
        /// <param name="associationKey">Association key</param>
        /// <returns>Collection of computers</returns>
        public IEnumerable<cuComputerTreeItem> GetAssociatedComputers(string associationKey)
        {
            var computers = new List<cuComputerTreeItem>();

            // Ids that the tree no longer contains are skipped quietly, so the result can be
            // shorter than the index entry.
            foreach (var computerId in _associationIndex.GetByKey(associationKey))
            {
                if (this.TryGetComputerById(computerId, out var computer))
                    computers.Add(computer);
            }

            return computers;
        }

        /// <summary>
        /// Apply changes for the <paramref name="computersForAdding"/>, <paramref name="computersForUpdating"/> and <paramref name="computersForRemoving"/>.
        /// </summary>
        /// <param name="computersForAdding">Computers Items, that will be added.</param>
        /// <param name="computersForUpdating">Computers Items, that will be updated.</param>
        /// <param name="computersForRemoving">Computers Items, that will be removed.</param>
        /// <param name="backgroundOperation">Flag, that indicates whether to mark operation as background operation. Is useful if any progress indicator is used.</param>
        /// <param name="syncMode">Flag, that indicates whether to do operation synchronously.</param>
        /// <returns>Task, that could be used for the asynchronous operation.</returns>
        public Task SubmitChanges(IEnumerable<cuComputerTreeItem> computersForAdding,
            IEnumerable<cuComputerTreeItem> computersForUpdating,
            IEnumerable<cuComputerTreeItem> computersForRemoving,
            bool backgroundOperation,
            bool syncMode)
        {
            // Packs the two flags into the descriptor that both the legacy and service paths
            // consume.
            var options = new OperationDescriptor(backgroundOperation, syncMode);
            return SubmitChangesInternal(computersForAdding, computersForUpdating, computersForRemoving, options);
        }


        public async Task SubmitChangesInternal(IEnumerable<cuComputerTreeItem> computersForAdding,
            IEnumerable<cuComputerTreeItem> computersForUpdating,
            IEnumerable<cuComputerTreeItem> computersForRemoving,
            OperationDescriptor options)
        {
            // Each input is enumerated exactly once here, so lazy sequences are not re-run; a null
            // argument throws at this point.
            List<cuComputerTreeItem> computersForAdd = computersForAdding.ToList();
            List<cuComputerTreeItem> computersForUpdate = computersForUpdating.ToList();
            List<cuComputerTreeItem> computersForRemove = computersForRemoving.ToList();

            List<cuComputerTreeItem> computersForAddOrUpdate = computersForAdd.Concat(computersForUpdate).ToList();
            // With nothing to add, update or remove, the method returns before marking names or
            // touching attributes.
            if (!computersForAddOrUpdate.Any() && !computersForRemove.Any())
                return;

            // Find which computers to remove the attributes for.
            List<cuComputerAttributes> computerAttributes = computersForRemove
                .Select(c => c.ComputerAttributes)
                .Where(a => a != null)
                .ToList();

            // Only new computers are marked, so their arrival in a later update is flagged as
            // added by this client; updated ones are not marked.
            computersForAdd.ForEach(this.MarkSharedComputer);

            // In legacy mode the changes are staged on the controller one by one, and
            // CommitChanges then writes them all at once.
            if (this.IsLegacyMode)
            {
                foreach (var cuTreeItem in computersForAddOrUpdate)
                {
                    this.ComputerController.AddOrUpdate(cuTreeItem);
                }
                foreach (var cuTreeItem in computersForRemove)
                {
                    this.ComputerController.Remove(cuTreeItem);
                }

                this.ComputerController.CommitChanges(options.AsyncOptions);
            }
            else
            {
                // The changeset gets a fresh snapshot of current models, plus the converter, to
                // compare against the submitted items.
                var changeset = Changeset<ComputerModel>.Create(
                    computersForAdd,
                    computersForUpdate,
                    computersForRemove,
                    this.GetCurrentStateModels().ToList(),
                    t => t.ToComputerModel());

                await SubmitChangesViaConfigService(changeset, options).ConfigureAwait(false);
            }

            // Attributes are removed only after the computer change succeeds; if the submission
            // throws, they are left in place.
            if (computerAttributes.Any())
                await this._computerAttributesComponent.RemoveComputerAttributes(computerAttributes, options).ConfigureAwait(false);
        }

        /// <summary>
        /// Get all of orphan computers.
        /// </summary>
        /// <returns>>Collection of orphan computers.</returns>
        public IEnumerable<cuComputerTreeItem> GetOrphanComputers()
        {
            // Returns the live list, so callers see later additions and clears.
            return _orphanComputers;
        }

        /// <summary>
        /// Delete orphan computers from orphan collection.
        /// </summary>
        /// <returns>Void</returns>
        public void ClearOrphanComputers()
        {
            _orphanComputers.Clear();
        }

        /// <inheritdoc />
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Runs the handler's validation on the whole tree before the orphan scan.
            this._folderItemHandler.InternalValidator(this.PublicConfiguration.FolderTree);

            var orphanComputerList = new List<cuComputerTreeItem>();

            foreach (var computer in this.ComputerItems)
            {
                // A computer counts as an orphan only if it names a parent that the tree does not
                // contain; an empty ParentGuid or the Guid.Empty string is not checked.
                if (!string.IsNullOrEmpty(computer.ParentGuid) && computer.ParentGuid != Guid.Empty.ToString() &&
                    !this.PublicConfiguration.FolderTree.Contains(computer.ParentGuid))
                {
                    _log.Error($"event_name=OrphanComputerDetected object_guid={computer.ObjectGuid} path={computer.Path} parent_guid={computer.ParentGuid} name={computer.sName}");
                    orphanComputerList.Add(computer);
                    // The local list drives this run's removal, while the field keeps orphans for
                    // GetOrphanComputers.
                    this._orphanComputers.Add(computer);
                }
            }

            // Tests the field rather than the local list, so orphans kept from an earlier run also
            // trigger the folder dump.
            if (this._orphanComputers.Any())
            {
                var orphanFolderDesc = new StringBuilder();
                foreach (var folder in this.PublicConfiguration.FolderTree.GetAllFolderItems())
                {
                    // Every folder is logged on its own line, giving context for why the parent
                    // lookups failed.
                    orphanFolderDesc.AppendLine($"object_path={folder.ObjectPath} name={folder.sName} object_guid={folder.ObjectGuid} parent_guid={folder.ParentGuid} type={folder.Type}");
                }

                _log.Error($"event_name=LogFoldersDueToOrphanComputerDetected {orphanFolderDesc}");
            }

            // If the configuration did not come only from the service, orphans are reported by
            // throwing instead of being deleted.
            if (!isComponentLoadedFromServiceOnly && orphanComputerList.Any())
            {
                throw new InvalidOperationException("Preventing computers removal for cached configuration");
            }

            try
            {
                // Submits a removal-only change; with no orphans it returns early without doing
                // anything.
                await this.SubmitChangesInternal(Enumerable.Empty<cuComputerTreeItem>(), Enumerable.Empty<cuComputerTreeItem>(), orphanComputerList, this.OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Failure is only logged, so validation still completes after an unsuccessful
                // removal.
                _log.Error($"Failed to remove orphan computers: {e}");
            }
        }

        public ComputerConfigurationController ComputerController { get; set; }

        /// <inheritdoc />
        public override long MinSupportedRevision => 2;

        /// <inheritdoc />
        protected override IEnumerable<ComputerModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // An empty iterator: this component reads no models from the legacy configuration.
            yield break;
        }

        /// <inheritdoc />
        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            var updatedFolders = new FoldersUpdateData();
            // Computers may be null, and the fallback below then yields an empty batch.
            var computerItems = e.ConfigurationObject.FolderTree.Computers?.Values;
            foreach (var computerItem in computerItems ?? Enumerable.Empty<cuComputerTreeItem>())
            {
                updatedFolders.AddNewItem(computerItem);
            }

            // Every computer is treated as newly added, so the name cache is filled and
            // ComputersUpdated fires with the full set.
            this.ProcessStructureUpdate(updatedFolders);
            this.ProcessComputersUpdate(updatedFolders);
        }

        private void ProcessStructureUpdate(FoldersUpdateData updatedFolders)
        {
            // Removals come before additions, so a name that is both removed and added in one
            // batch stays in the dictionary.
            updatedFolders.RemovedItems.ForEach(this.RemoveItemFromCollection);
            updatedFolders.AddedItems.ForEach(this.AddComputerItem);
        }

        /// <inheritdoc / >
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
        }

        /// <summary>
        /// Runs only in legacy mode; the work is queued on ApplicationRunner.Current instead of
        /// running on the raising thread.
        /// </summary>
        private void ComputerControllerOnModelChanged(object sender, ModelChangedEventArgs<cuComputerTreeItem> modelChangedEventArgs)
        {
            if (!this.IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(ComputerController)}.{nameof(ComputerConfigurationController.ModelChanged)} event was called for non-legacy mode");
            }

            _log.Debug($"event_name=ComputerControllerModelChanged");
            ApplicationRunner.Current.BeginInvoke(
                new Action(
                () =>
                {
                    FillComputersUpdate(modelChangedEventArgs);
                }));
        }

        private void FillComputersUpdate(ModelChangedEventArgs<cuComputerTreeItem> modelChangedEventArgs)
        {
            var computersUpdate = new FoldersUpdateData();
            _log.Debug($"event_name=FillingComputersUpdate");
            // Additions and removals go straight into the update data, while updated items go
            // through the handler, which decides how to record them.
            modelChangedEventArgs.Additions.Values.ForEach(computersUpdate.AddNewItem);
            _folderItemHandler.FillUpdatedComputers(modelChangedEventArgs.Updated.Values, computersUpdate);
            modelChangedEventArgs.Removed.Values.ForEach(computersUpdate.AddRemovedItem);

            _log.Debug($"event_name=ProcessingComputersUpdate");

            // The name dictionary is updated before subscribers hear of the change, so lookups
            // inside their handlers already see it.
            this.ProcessStructureUpdate(computersUpdate);
            this.ProcessComputersUpdate(computersUpdate);

            _log.Debug($"event_name=ProcessedComputersUpdate");
        }

        private void MarkSharedComputer(cuComputerTreeItem computer)
        {
            // Both the add and the update set true, so marking a name twice has no further effect.
            _ = this._isSharedFolderCache.AddOrUpdate(computer.sName, true, (x, y) => true);
        }

        private void RemoveItemFromCollection(cuTreeItem item)
        {
            // A missing name is ignored.
            _computerItemsByName.TryRemove(item.sName, out _);
        }

        private void AddComputerItem(cuTreeItem item)
        {
            // The cast throws if the item is not a computer tree item; an existing entry for the
            // same case-insensitive name is replaced.
            _computerItemsByName.AddOrUpdate(item.sName, x => (cuComputerTreeItem)item, (x, _) => (cuComputerTreeItem)item);
        }
    }
}
