/*
 * Keeps the stress settings of folder tree items (alert settings plus per-table, per-counter
 * stress descriptors) in step between the in-memory folder tree and a backing store, which is
 * either the legacy configuration adapter or the config service depending on IsLegacyMode.
 * Incoming changes, whether legacy "CounterStressSettings" category updates or config-service
 * model wrappers, are turned into one StressSettingsUpdatedEventsArgs per batch. That args object
 * records added, updated and removed alert settings and counters per folder item and is raised
 * only when it is non-empty. Outgoing changes go through the SubmitChanges overloads and
 * RemoveStressSettings, which either change folder items and submit them through the legacy
 * adapter or build a Changeset of StressModel for the config service. While active, the component
 * listens for the adapter's auto-rollback event so that a rolled-back stress change raises
 * StressSettingsUpdateFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Infrastructure.Configuration;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    internal class StressComponent : CoreComponentsBaseWithLegacyModeSupport<StressModel>,IStressComponent
    {
        /// <summary>
        /// Used only when applying config-service updates, to decide whether a folder's alert
        /// settings changed; any difference registers the folder as added-or-updated.
        /// </summary>
        private readonly FolderAlertSettingsComparer alertSettingsEqualityComparer;
        /// <summary>
        /// Compares one counter's old and new descriptor when the same DescriptorPath exists on
        /// both sides of a config-service update.
        /// </summary>
        private readonly CounterStressDescriptorComparer counterStressDescriptorEqualityComparer;

        public StressComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, 
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration,legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
            alertSettingsEqualityComparer = new FolderAlertSettingsComparer();
            counterStressDescriptorEqualityComparer = new CounterStressDescriptorComparer();
            // ModelDescriptor is a get-only auto property, so this constructor is the only place
            // it can be assigned.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "stress",
                Priority = IndexSequence.AltCapacityPlusOne
            };
        }

        public override long MinSupportedRevision => 2;

        /// <summary>
        /// Yields one StressModel per folder item that has custom stress settings, tagged with the
        /// item's ObjectGuid; a null FolderTree gives an empty sequence. The query is lazy, so it
        /// reflects the tree as it is when enumerated, not when this method is called.
        /// </summary>
        protected override IEnumerable<StressModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return publicConfig.FolderTree == null
                ? Enumerable.Empty<StressModel>()
                : publicConfig.FolderTree.GetAllFolderItems()
                    .Where(folderItem => folderItem.CustomStressSettings != null)
                    .Select(folderItem => folderItem.CustomStressSettings.ToStressModel(folderItem.ObjectGuid));
        }

        private async Task SubmitStressSettingsLegacy(StressUpdate update, OperationDescriptor operationDescriptor)
        {
            // An item with no settings gets an empty descriptor first, so SynchronizeChanges
            // always has an existing instance to merge into.
            if (update.FolderItem.CustomStressSettings == null)
            {
                update.FolderItem.CustomStressSettings = new RecordStressDescriptor();
            }

            // Merges into the item's existing descriptor instance instead of replacing it, so
            // other holders of that instance see the new values.
            update.FolderItem.CustomStressSettings.SynchronizeChanges(update.StressDescriptor);

            await SubmitChangesViaLegacyConfigurationAdapter(update.FolderItem,operationDescriptor).ConfigureAwait(false);

        }

        private async Task SubmitClearAllStressSettingsLegacy(BatchStressRemoval batchStressRemoval,
            OperationDescriptor operationDescriptor)
        {
            // Clears every item in memory first, then submits a single change rooted at UpdateRoot
            // instead of one submission per item.
            foreach (var folderItem in batchStressRemoval.FolderItems)
            {
                folderItem.CustomStressSettings = null;
            }

            await SubmitChangesViaLegacyConfigurationAdapter(batchStressRemoval.UpdateRoot, operationDescriptor).ConfigureAwait(false);
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
        }

        /// <summary>
        /// Builds one event for all legacy updates in the stress category, finding the owning
        /// folder item of each changed element by walking its ParentElement chain.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            var updateEvent = new StressSettingsUpdatedEventsArgs();

            foreach (var configurationUpdateEvent in e.GetCategoryUpdates("CounterStressSettings"))
            {
                var updateRequestType = configurationUpdateEvent.UpdateType;
                var elementObject = configurationUpdateEvent.ElementObject;
                var elementObjectInfo = configurationUpdateEvent.ElementObjectInfo;

                // Removing a whole record descriptor is reported against its direct parent, the
                // folder item. There is no continue here, but the later type checks target other
                // descriptor types.
                if (elementObject is RecordStressDescriptor && updateRequestType==UpdateRequestType.Remove)
                {
                    var folderItem = elementObjectInfo?.ParentElement?.Instance as cuFolderTreeItem;

                    if (folderItem == null)
                    {
                        return;
                    }

                    updateEvent.RegisterRemovedStressDescriptor(folderItem);                    
                }

                if (elementObject is FolderAlertSettings)
                {
                    UpdateAlertsState(elementObjectInfo, updateRequestType, updateEvent);
                    continue;
                }

                // Stress level settings sit one level below alert settings, so the parent is
                // passed to keep UpdateAlertsState's two-level walk to the folder item correct.
                if (elementObject is FolderStressLevelSettings)
                {
                    UpdateAlertsState(elementObjectInfo?.ParentElement, updateRequestType, updateEvent);
                    continue;
                }

                if (elementObject is CounterStressDescriptor)
                {
                    UpdateCountersState(elementObjectInfo,updateRequestType, updateEvent);
                    continue;
                }

                // Threshold descriptors sit one level below a counter descriptor, so the parent
                // element is passed and UpdateCountersState resolves the same path as for a direct
                // counter change.
                if (elementObject is CounterThresholdDescriptor)
                {
                    UpdateCountersState(elementObjectInfo?.ParentElement, updateRequestType, updateEvent);
                }
            }

            RaiseStressSettingsUpdated(updateEvent);
        }

        /// <summary>
        /// Expects the element info of an alert settings object and looks for the folder item two
        /// ParentElement levels above it. Any missing link or other instance type means nothing is
        /// registered.
        /// </summary>
        private static void UpdateAlertsState(ConfigurationElementInfo alertsElementInfo, UpdateRequestType updateRequestType,
            StressSettingsUpdatedEventsArgs updateEvent)
        {
            var folderItem = alertsElementInfo?.ParentElement?.ParentElement?.Instance as cuFolderTreeItem;

            if (folderItem == null)
            {
                return;
            }

            // Update and Add are both reported as added-or-updated. Other request types are
            // ignored.
            switch (updateRequestType)
            {
                case UpdateRequestType.Remove:
                    updateEvent.RegisterRemovedAlertSettings(folderItem);
                    break;

                case UpdateRequestType.Update:
                case UpdateRequestType.Add:
                    updateEvent.RegisterAddedOrUpdatedAlertSettings(folderItem);
                    break;
            }
        }

        /// <summary>
        /// Resolves a changed counter's context by climbing fixed steps: two levels to its
        /// CounterStressDescriptorEx, two more to the TableStressDescriptor, two more to the
        /// RecordStressDescriptor, then one to the folder item. If any step is missing or has an
        /// unexpected type, the change is silently skipped.
        /// </summary>
        private static void UpdateCountersState(ConfigurationElementInfo counterElementInfo, UpdateRequestType updateRequestType,
            StressSettingsUpdatedEventsArgs updateEvent)
        {
            var counterDescriptor = counterElementInfo?.Instance as CounterStressDescriptor;
            if (counterDescriptor == null)
            {
                return;
            }

            var counterExElementInfo = counterElementInfo.ParentElement?.ParentElement;
            var counterExDescriptor = counterExElementInfo?.Instance as CounterStressDescriptorEx;
            if (counterExDescriptor == null)
            {
                return;
            }

            var tableElementInfo = counterExElementInfo.ParentElement?.ParentElement;
            var tableDescriptor = tableElementInfo?.Instance as TableStressDescriptor;
            if (tableDescriptor == null)
            {
                return;
            }

            var recordElementInfo = tableElementInfo.ParentElement?.ParentElement;
            var recordDescriptor = recordElementInfo?.Instance as RecordStressDescriptor;
            if (recordDescriptor == null)
            {
                return;
            }

            var folderItem = recordElementInfo.ParentElement?.Instance as cuFolderTreeItem;
            if (folderItem == null)
            {
                return;
            }

            switch (updateRequestType)
            {
                case UpdateRequestType.Remove:
                    // A removal carries only the counter's FilterName, not the whole descriptor,
                    // together with its table and Ex descriptors.
                    updateEvent.RegisterRemovedCounter(new StressCounterRemove(folderItem,tableDescriptor,counterExDescriptor,counterDescriptor.FilterName));
                    break;

                case UpdateRequestType.Update:
                case UpdateRequestType.Add:
                    updateEvent.RegisterAddedOrUpdatedCounter(new StressCounterUpdate(folderItem,tableDescriptor,counterExDescriptor,counterDescriptor));
                    break;
            }
        }

        /// <summary>
        /// Handles the adapter's auto-rollback. It only checks whether the rolled-back updates
        /// include the stress category and, if so, reports a generic failure with no details.
        /// </summary>
        private void OnLegacyConfigurationChanged(object sender, ConfigurationUpdateEventsArgs e)
        {
            var affectsStress = e.GetCategoryUpdates("CounterStressSettings").Any();

            if (affectsStress)
            {
                StressSettingsUpdateFailed?.Invoke(this, EventArgs.Empty);
            }
        }

        public override Config.Interfaces.ConfigurationItemIconType ModuleIconType => Config.Interfaces.ConfigurationItemIconType.Stress;
        public override ModelDescriptor ModelDescriptor { get; }

        public event EventHandler<StressSettingsUpdatedEventsArgs> StressSettingsUpdated;
        public event EventHandler StressSettingsUpdateFailed;
        
        public override int ConfigurationVersion => StressModel.ConfigurationVersion;

        #region Overrides of CoreComponentsBase

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Must stay paired with the unsubscribe in DeactivateComponent, otherwise repeated
            // activation would raise StressSettingsUpdateFailed more than once per rollback.
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks += OnLegacyConfigurationChanged;
        }

        protected override void DeactivateComponent()
        {
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks -= OnLegacyConfigurationChanged;
        }

        /// <summary>
        /// Applies config-service models to the folder tree. A deleted model clears the item's
        /// settings. Any other model is first diffed against the item's current settings and then
        /// merged in.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<StressModel>> updatedObjects)
        {
            var stressSettingsUpdate = new StressSettingsUpdatedEventsArgs();

            foreach (var modelWrapper in updatedObjects)
            {
                var stressModel = modelWrapper.Model;
                // Models whose ParentId does not resolve to a folder item in the tree are skipped
                // without being reported.
                var folderTreeItem = PublicConfiguration.FolderTree.GetItemByGuid(stressModel.ParentId.ToString()) as cuFolderTreeItem;
                if (folderTreeItem == null)
                {
                    continue;
                }

                if (modelWrapper.IsDeleted)
                {
                    folderTreeItem.CustomStressSettings = null;
                    stressSettingsUpdate.RegisterRemovedStressDescriptor(folderTreeItem);
                    continue;
                }

                var currentStressDescriptor = folderTreeItem.CustomStressSettings;
                var updatedStressDescriptor = stressModel.ToRecordDescriptor();

                // The diff must run before the merge below. SynchronizeChanges changes the current
                // descriptor in place, so comparing afterwards would find no differences.
                CalculateUpdatedStressSettings(folderTreeItem, currentStressDescriptor, updatedStressDescriptor, stressSettingsUpdate);

                // With no previous settings, the freshly converted descriptor is attached as is;
                // otherwise it is merged into the existing instance.
                if (currentStressDescriptor == null)
                {
                    folderTreeItem.CustomStressSettings = updatedStressDescriptor;
                }
                else
                {
                    folderTreeItem.CustomStressSettings.SynchronizeChanges(updatedStressDescriptor);
                }
            }

            RaiseStressSettingsUpdated(stressSettingsUpdate);
        }

        private void CalculateUpdatedStressSettings(cuFolderTreeItem folderItem, RecordStressDescriptor currentStressDescriptor, RecordStressDescriptor updatedStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdate)
        {
            ProcessAlerts(folderItem, currentStressDescriptor, updatedStressDescriptor, stressSettingsUpdate);
            ProcessCounters(folderItem, currentStressDescriptor, updatedStressDescriptor, stressSettingsUpdate);
        }

        /// <summary>
        /// A removal is reported only when alert settings existed before and are null now. Every
        /// other case is decided by the comparer, which also receives null for the current side
        /// when the folder had no settings.
        /// </summary>
        private void ProcessAlerts(cuFolderTreeItem folderItem,RecordStressDescriptor currentStressDescriptor, RecordStressDescriptor updatedStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdate)
        {
            if (currentStressDescriptor?.AlertSettings!=null && updatedStressDescriptor.AlertSettings==null)
            {
                stressSettingsUpdate.RegisterRemovedAlertSettings(folderItem);
                return;
            }

            if (!alertSettingsEqualityComparer.Equals(currentStressDescriptor?.AlertSettings,updatedStressDescriptor.AlertSettings))
            {
                stressSettingsUpdate.RegisterAddedOrUpdatedAlertSettings(folderItem);
            }
        }

        /// <summary>
        /// Diffs counters keyed by DescriptorPath. For example, current paths {A, B} and updated
        /// paths {B, C} register C as added, compare B and register it only if it differs, and
        /// register A as removed. ToDictionary throws if one side has two counters with the same
        /// path.
        /// </summary>
        private void ProcessCounters(cuFolderTreeItem folderItem,RecordStressDescriptor currentStressDescriptor, RecordStressDescriptor updatedStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdate)
        {
            var currentCounters = EnumerateCounters(currentStressDescriptor).ToDictionary(x=>x.DescriptorPath, x=>x);
            var updatedCounters = EnumerateCounters(updatedStressDescriptor).ToDictionary(x => x.DescriptorPath, x => x);

            var newCounters = updatedCounters.Keys.Except(currentCounters.Keys);
            foreach (var newCounterId in newCounters)
            {
                var counter = updatedCounters[newCounterId];
                var update = new StressCounterUpdate(folderItem, counter.TableStressDescriptor, counter.CounterStressDescriptorEx, counter.CounterStressDescriptor);
                stressSettingsUpdate.RegisterAddedOrUpdatedCounter(update);
            }
            

            foreach (var counterPair in currentCounters.Keys.Intersect(updatedCounters.Keys)
                                                         .Select(x=>new {Current = currentCounters[x], Updated = updatedCounters[x]}))
            {
                var currentCounter = counterPair.Current;
                var updatedCounter = counterPair.Updated;

                if (!counterStressDescriptorEqualityComparer.Equals(currentCounter.CounterStressDescriptor, updatedCounter.CounterStressDescriptor))
                {
                    // The update uses the new table and Ex descriptors, so listeners see the
                    // context as it will be after the merge.
                    var update = new StressCounterUpdate(folderItem, updatedCounter.TableStressDescriptor, updatedCounter.CounterStressDescriptorEx, updatedCounter.CounterStressDescriptor);
                    stressSettingsUpdate.RegisterAddedOrUpdatedCounter(update);
                }
            }

            var removedCounters = currentCounters.Keys.Except(updatedCounters.Keys);
            foreach (var removedCounterId in removedCounters)
            {
                var counter = currentCounters[removedCounterId];
                // A removed counter exists only on the current side, so its table and Ex
                // descriptors come from the settings held before the update.
                var stressCounterRemove = new StressCounterRemove(folderItem,counter.TableStressDescriptor,counter.CounterStressDescriptorEx,counter.CounterStressDescriptor.FilterName);
                stressSettingsUpdate.RegisterRemovedCounter(stressCounterRemove);
            }
        }

        /// <summary>
        /// Flattens table, counter-group and counter dictionaries into one sequence, treating a
        /// null descriptor or null dictionary at any level as empty. Being an iterator, it runs
        /// only when enumerated, here by ToDictionary.
        /// </summary>
        private static IEnumerable<StressDescriptorGroup> EnumerateCounters(RecordStressDescriptor recordStressDescriptor)
        {
            var tables = recordStressDescriptor?.ByTable?.Values ?? Enumerable.Empty<TableStressDescriptor>();

            foreach (var table in tables)
            {
                var counterEx = table.CountersStress?.Values ?? Enumerable.Empty<CounterStressDescriptorEx>();
                foreach (var counterDescriptorEx in counterEx)
                {
                    var counters = counterDescriptorEx.CountersStressSettings?.Values ?? Enumerable.Empty<CounterStressDescriptor>();
                    foreach (var counter in counters)
                    {
                        yield return new StressDescriptorGroup(table,counterDescriptorEx,counter);                                                
                    }
                }
            }
        }

        /// <summary>
        /// In both modes the current state is rebuilt from the in-memory folder tree, not fetched
        /// from the backing store.
        /// </summary>
        protected override IEnumerable<StressModel> GetCurrentStateModels()
        {
            return GetModelsFromLegacyConfiguration(PublicConfiguration);
        }

        #endregion


        #region Implementation of IStressComponent_

        public async Task SubmitChanges(StressUpdate update)
        {
            // The operation is marked as not foreground.
            var operationDescriptor = OperationDescriptor.ForForegroundOperation(false, null);
            if (IsLegacyMode)
            {
                await SubmitStressSettingsLegacy(update, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                // The changeset pairs the one updated model with the whole current state, taken
                // before anything is submitted, so it still holds the folder item's old settings
                // to compare against.
                var changeSet = Changeset<StressModel>
                                .CreateUpdated(new List<StressModel> { update.StressDescriptor.ToStressModel(update.FolderItem.ObjectGuid) },
                                                            GetCurrentStateModels().ToList());
                await SubmitChangesViaConfigService(changeSet, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The public overload always requests a non-foreground operation.
        /// </summary>
        public Task SubmitChanges(BatchStressRemoval batchStressRemoval)
        {
            return SubmitChanges(batchStressRemoval, false);
        }

        private async Task SubmitChanges(BatchStressRemoval batchStressRemoval, bool requestForegroundOperation)
        {
            // An empty batch submits nothing and completes at once.
            if (!batchStressRemoval.IsEmpty)
            {

                var operationDescriptor = new OperationDescriptor(requestForegroundOperation);
                if (IsLegacyMode)
                {
                    await SubmitClearAllStressSettingsLegacy(batchStressRemoval, operationDescriptor).ConfigureAwait(false);
                }
                else
                {
                    // Removed models are built from each item's current settings, so the items
                    // must still have CustomStressSettings here. This path does not clear them;
                    // ProcessUpdateFromConfigService clears an item's settings when it receives a
                    // deleted model.
                    var changeSet = Changeset<StressModel>
                                    .CreateRemoved(batchStressRemoval.FolderItems.Select(folderItem => folderItem.CustomStressSettings.ToStressModel(folderItem.ObjectGuid))
                                                                            .ToList());
                    await SubmitChangesViaConfigService(changeSet,operationDescriptor).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Empty input returns before the legacy-mode check, so it completes normally even in
        /// legacy mode; non-empty input in legacy mode throws.
        /// </summary>
        public async Task RemoveStressSettings(IReadOnlyCollection<StressModel> removedStressSettings, OperationDescriptor operationDescriptor)
        {
            if (!removedStressSettings.Any())
            {
                return;
            }

            if (IsLegacyMode)
            {
                throw new InvalidOperationException("RemoveStressSettings method should not be called in legacy mode");
            }

            await SubmitChangesViaConfigService(Changeset<StressModel>.CreateRemoved(removedStressSettings), operationDescriptor).ConfigureAwait(false);
        }

        #endregion

        /// <summary>
        /// Both update paths raise through here, so subscribers never receive an event with nothing
        /// registered.
        /// </summary>
        private void RaiseStressSettingsUpdated(StressSettingsUpdatedEventsArgs updateEvent)
        {
            if (!updateEvent.IsEmpty)
            {
                StressSettingsUpdated?.Invoke(this, updateEvent);
            }
        }
    }
}
