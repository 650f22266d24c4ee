/*
 * Keeps incident trigger models in step with two keyed trigger collections in PublicConfiguration
 * and raises events when triggers change. Each model's IsCommon flag picks its collection:
 * IncidentsCustomConfiguration when true, IncidentsConfiguration otherwise. Outgoing changes go
 * through SubmitChanges, which either edits the collections and pushes each changed configuration
 * through the legacy adapter, or hands the changeset to the config service. Incoming changes
 * arrive two ways: config-service model wrappers, applied under _syncObject and diffed against the
 * previous state, or legacy configuration update events, mapped to the same events by category.
 * ValidateConfiguration rewrites computer-down reasons below 8 and submits the result as updates.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.LibCalnoRixCommon.UiCommon;

#endregion

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Readers see the merged view from getCurrentModelStates, while writers and incoming updates
    /// touch the two underlying collections directly.
    /// </summary>
    public class IncidentTriggersComponent : CoreComponentsBaseWithLegacyModeSupport<IncidentTriggerModel>, IIncidentTriggersComponent
    {
        /// <summary>
        /// Added, Updated and Removed are raised by both incoming paths: from model wrappers in the
        /// config-service path and from legacy update types in the other path.
        /// </summary>
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerAdded;
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerUpdated;
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerRemoved;
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScheduleSettingsUpdated;
        public event EventHandler<IncidentTriggerFilterEventArgs> IncidentTriggerFilterUpdated;
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScopeFoldersUpdated;
        public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerEnabledUpdated;
        #region Constructors
                              
        public IncidentTriggersComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : 
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        #endregion

        #region IncidentsComponentBase

        public override long MinSupportedRevision => 4;
        
        #endregion
        
        #region CoreComponentsWithLegacyModeSupport

        /// <summary>
        /// Compared ordinally and case-sensitively with the element name of a legacy update to spot
        /// Enabled toggles.
        /// </summary>
        private const string ENABLE_PROPERTY_NAME = "Enabled";
        public override ModelDescriptor ModelDescriptor { get; } = new ModelDescriptor { ModelName = "incident-triggers", Priority = FolderTreeSync.IndexSequence.MirrorCapacity };
        
        public override int ConfigurationVersion => IncidentTriggerModel.ConfigurationVersion;
        /// <summary>
        /// Guards batch edits of both trigger collections. Events from the config-service path are
        /// raised while this lock is held, so their handlers run inside it.
        /// </summary>
        private readonly object _syncObject = new object();

        /// <summary>
        /// Returns all triggers
        /// </summary>
        /// <returns>All triggers</returns>
        public IReadOnlyCollection<IncidentTriggerModel> GetAllTriggers()
        {
            // ToList takes a snapshot, so the returned collection does not follow later edits to
            // the trigger collections.
            return GetCurrentStateModels().ToList().AsReadOnly();
        }

        /// <summary>
        /// Submit the changes to the modified triggers to the server
        /// </summary>
        /// <param name="changeset">The changes to submit</param>
        /// <param name="isBackgroundOperation">Indicates whether this operation is background operation, which should not raise progress events</param>
        /// <param name="isSyncMode">Indicates whether this operation is done in sync mode</param>
        public async Task SubmitChanges(Changeset<IncidentTriggerModel> changeset, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // The two flags only travel inside the descriptor; they are not read here.
            var operationDescriptor = new OperationDescriptor(isBackgroundOperation, isSyncMode);
            if (IsLegacyMode)
            {
                await SubmitChangesLegacy(changeset, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Works in two phases: all collection edits happen under the lock, then each changed
        /// configuration is submitted whole, outside the lock, because an await cannot sit inside a
        /// lock block.
        /// </summary>
        private async Task SubmitChangesLegacy(Changeset<IncidentTriggerModel> changeset, OperationDescriptor operationDescriptor)
        {
            var incidentTriggers = PublicConfiguration.IncidentsConfiguration.Triggers;
            bool isIncidentsConfigurationChanged = false;
            var customTriggers = PublicConfiguration.IncidentsCustomConfiguration.Triggers;
            bool isCustomConfigurationChanged = false;

            lock (_syncObject)
            {
                // Adds write through the indexer, so an added trigger whose key already exists
                // replaces the stored entry instead of failing.
                foreach (var addedModel in changeset.Added)
                {
                    var newTrigger = new IncidentTriggerConfig();
                    newTrigger.FillFromCoreModel(addedModel);
                    if (newTrigger.IsCommon)
                    {
                        customTriggers[newTrigger.GetKey()] = newTrigger;
                        isCustomConfigurationChanged = true;
                    }
                    else
                    {
                        incidentTriggers[newTrigger.GetKey()] = newTrigger;
                        isIncidentsConfigurationChanged = true;
                    }
                }

                // The collection is chosen and the entry is found only from the Modified model's
                // IsCommon flag and key.
                foreach (var updatedItem in changeset.Updated)
                {
                    IncidentTriggerConfig existingTrigger;
                    if (updatedItem.Modified.IsCommon)
                    {
                        customTriggers.TryGetValue(updatedItem.Modified.GetKey(), out existingTrigger);
                        isCustomConfigurationChanged = true;
                    }
                    else
                    {
                        incidentTriggers.TryGetValue(updatedItem.Modified.GetKey(), out existingTrigger);
                        isIncidentsConfigurationChanged = true;
                    }
                    // Fills the looked-up trigger in place; no entry is re-added to the
                    // collection.
                    existingTrigger.FillFromCoreModel(updatedItem.Modified);
                }

                // A delete flags its configuration as changed even when the key was not present,
                // so that configuration is still resubmitted.
                foreach (var deletedModel in changeset.Deleted)
                {
                    if (deletedModel.IsCommon)
                    {
                        customTriggers.Remove(deletedModel.GetKey());
                        isCustomConfigurationChanged = true;
                    }
                    else
                    {
                        incidentTriggers.Remove(deletedModel.GetKey());
                        isIncidentsConfigurationChanged = true;
                    }
                }
            }

            // When both configurations changed, the custom one is submitted first and the
            // incidents one second.
            if (isCustomConfigurationChanged)
            {
                await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.IncidentsCustomConfiguration, operationDescriptor).ConfigureAwait(false);
            }

            if (isIncidentsConfigurationChanged)
            {
                await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.IncidentsConfiguration, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Applies config-service updates one wrapper at a time. Deleted wrappers remove, others
        /// insert or update, and each outcome raises its matching event.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<IncidentTriggerModel>> updatedObjects)
        {
            // Missing configurations are replaced with Default first, so SelectDictionaryFor can
            // read Triggers from either one.
            PublicConfiguration.IncidentsCustomConfiguration = PublicConfiguration.IncidentsCustomConfiguration ?? IncidentsConfiguration.Default;
            PublicConfiguration.IncidentsConfiguration = PublicConfiguration.IncidentsConfiguration ?? IncidentsConfiguration.Default;
            lock (_syncObject)
            {
                foreach (var modelWrapper in updatedObjects)
                {
                    var changedElement = modelWrapper.Model;
                    var incidentTriggerDictionary = SelectDictionaryFor(changedElement);

                    if (modelWrapper.IsDeleted)
                    {
                        processConfigServiceDeleteType(changedElement, incidentTriggerDictionary);
                    }
                    else
                    {
                        processConfigServiceUpdatedAndModifiedType(changedElement, incidentTriggerDictionary);
                    }
                }

            }
        }

        private void processConfigServiceDeleteType(IncidentTriggerModel changedElement, KeyedConfigurationCollection<IncidentTriggerConfig> incidentTriggerDictionary)
        {
            // The bool from Remove gates the event, so deleting a key that is not stored raises
            // nothing.
            bool isRemove = incidentTriggerDictionary.Remove(changedElement.GetKey());

            if (isRemove)
            {
                IncidentTriggerRemoved?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
            }
        }

        private void processConfigServiceUpdatedAndModifiedType(IncidentTriggerModel changedElement, KeyedConfigurationCollection<IncidentTriggerConfig> incidentTriggerDictionary)
        {
            if (incidentTriggerDictionary.TryGetValue(changedElement.GetKey(), out var incidentTrigger))
            {
                // The old state is captured before FillFromCoreModel overwrites the stored
                // trigger; without it notifyUpdatedProperties would compare the new state with
                // itself.
                IncidentTriggerModel previousValueModel = incidentTrigger.ToCoreModel();
                incidentTrigger.FillFromCoreModel(changedElement);
                // The general Updated event fires before the finer per-property events.
                IncidentTriggerUpdated?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
                notifyUpdatedProperties(changedElement, previousValueModel);
            }
            else
            {
                // An unknown key becomes a new entry, and only Added is raised; no per-property
                // events follow.
                var newTrigger = new IncidentTriggerConfig();
                newTrigger.FillFromCoreModel(changedElement);
                incidentTriggerDictionary.Add(newTrigger);
                IncidentTriggerAdded?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
            }
        }

        private KeyedConfigurationCollection<IncidentTriggerConfig> SelectDictionaryFor(IncidentTriggerModel changedElement)
        {
            // For example, a model with IsCommon false maps to IncidentsConfiguration.Triggers,
            // and one with IsCommon true maps to IncidentsCustomConfiguration.Triggers.
            return !changedElement.IsCommon ? PublicConfiguration.IncidentsConfiguration.Triggers : PublicConfiguration.IncidentsCustomConfiguration.Triggers;
        }

        /// <summary>
        /// The four checks are independent, so one update can raise several events, always in the
        /// order schedule, scope folders, filter, enabled.
        /// </summary>
        private void notifyUpdatedProperties(IncidentTriggerModel currentState, IncidentTriggerModel previousState)
        {
            if (isUpdatedScheduleSettings(currentState, previousState))
            {
                IncidentTriggerScheduleSettingsUpdated?.Invoke(this, new IncidentTriggerEventArgs(currentState));
            }

            if (isUpdatedScopeFolders(currentState, previousState))
            {
                IncidentTriggerScopeFoldersUpdated?.Invoke(this, new IncidentTriggerEventArgs(currentState));
            }

            if (isUpdatedFilter(currentState, previousState))
            {
                IncidentTriggerFilterUpdated?.Invoke(this, new IncidentTriggerFilterEventArgs(currentState, currentState.Filter, previousState.Filter));
            }

            if (isEnablePropertyUpdated(currentState, previousState))
            {
                IncidentTriggerEnabledUpdated?.Invoke(this, new IncidentTriggerEventArgs(currentState));
            }
        }

        private bool isEnablePropertyUpdated(IncidentTriggerModel currentState, IncidentTriggerModel previousState)
        {
            // Compares nullable values, so for example previous true and current false yields
            // true, and two null states yield false.
            return previousState?.Enabled != currentState?.Enabled;
        }

        private bool isUpdatedFilter(IncidentTriggerModel currentState, IncidentTriggerModel previousState)
        {
            // Case-insensitive, so "Level>2" and "level>2" count as unchanged, and two null
            // filters count as equal.
            return !string.Equals(previousState?.Filter, currentState?.Filter, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reports a change when either the included list or the excluded list differs. Elements
        /// are compared with their default equality after sorting.
        /// </summary>
        private bool isUpdatedScopeFolders(IncidentTriggerModel currentState, IncidentTriggerModel previousState)
        {
            //Both ordered by to make sure that elements are in same indexes
            return !Enumerable.SequenceEqual(previousState?.TriggerScopeIncludedFolders.OrderBy(x => x.FolderGuid), currentState?.TriggerScopeIncludedFolders.OrderBy(x => x.FolderGuid)) ||
                   !Enumerable.SequenceEqual(previousState?.TriggerScopeExcludedFolders.OrderBy(x => x.FolderGuid), currentState?.TriggerScopeExcludedFolders.OrderBy(x => x.FolderGuid));
        }

        private bool isUpdatedScheduleSettings(IncidentTriggerModel currentState, IncidentTriggerModel previousState)
        {
            // Two missing settings mean unchanged. If only the previous one is missing, the Equals
            // call below yields null, which is not true, so it counts as changed.
            if (previousState?.TriggerScheduleSettings == null && currentState?.TriggerScheduleSettings == null) return false;
            return previousState?.TriggerScheduleSettings?.Equals(currentState?.TriggerScheduleSettings) != true;
        }

        protected override IEnumerable<IncidentTriggerModel> GetCurrentStateModels()
        {
            return getCurrentModelStates(PublicConfiguration);
        }

        /// <summary>
        /// Builds the merged view. Custom entries with IsCommon set are keyed by TriggerId, then
        /// every preconfigured trigger is written over that dictionary. On a shared TriggerId the
        /// IncidentsConfiguration entry therefore wins, for example ids A and B in custom plus B in
        /// preconfigured give A from custom and B from preconfigured.
        /// </summary>
        private IReadOnlyCollection<IncidentTriggerModel> getCurrentModelStates(PublicConfiguration publicConfiguration)
        {
            // A null configuration or null Triggers falls back to an empty collection, giving an
            // empty result instead of an exception.
            var preconfiguredIncidents = ((publicConfiguration?.IncidentsConfiguration?.Triggers) ?? new KeyedConfigurationCollection<IncidentTriggerConfig>()).Values.ToCoreModels();
            // Custom entries without IsCommon are left out. ToDictionary throws if two kept custom
            // entries share a TriggerId.
            var triggers = ((IEnumerable<IncidentTriggerConfig>)((publicConfiguration?.IncidentsCustomConfiguration?.Triggers) ?? new KeyedConfigurationCollection<IncidentTriggerConfig>()).Values).
                Where(x=>x.IsCommon).ToCoreModels().ToDictionary(x => x.TriggerId);
            preconfiguredIncidents.ForEach(x => triggers[x.TriggerId] = x);
            
            return triggers.Values;
        }

        /// <summary>
        /// Runs the same merge on the given configuration object instead of the current
        /// PublicConfiguration.
        /// </summary>
        protected override IEnumerable<IncidentTriggerModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return getCurrentModelStates(publicConfig);
        }

        /// <summary>
        /// Makes both configurations non-null, then lets getLegacyTriggers rewrite stored
        /// computer-down reasons. Any rewritten triggers go out as one update changeset built from
        /// the new and old models, sent through whichever mode is active.
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            PublicConfiguration.IncidentsConfiguration = PublicConfiguration.IncidentsConfiguration ?? IncidentsConfiguration.Default;
            PublicConfiguration.IncidentsCustomConfiguration = PublicConfiguration.IncidentsCustomConfiguration ?? IncidentsConfiguration.Default;
            List<IncidentTriggerModel> updatedValues = getLegacyTriggers(out var previousTriggers).ToList();
            if (updatedValues.Any())
            {
                var updatedItem = Changeset<IncidentTriggerModel>.CreateUpdated(updatedValues, previousTriggers);
                if (IsLegacyMode)
                {
                    await SubmitChangesLegacy(updatedItem,
                            OperationDescriptorForValidateConfiguration)
                        .ConfigureAwait(false);
                    return;
                }

                await SubmitChangesViaConfigService(updatedItem, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Scans only IncidentsConfiguration, not the custom configuration, and only computer-down
        /// triggers that have properties. For each trigger it rewrites, the old model goes into
        /// previousTriggers and the new one into the returned list, so both lists stay
        /// index-aligned.
        /// </summary>
        private IList<IncidentTriggerModel> getLegacyTriggers(out IList<IncidentTriggerModel> previousTriggers)
        {
            var legacyTriggers = new List<IncidentTriggerModel>();
            previousTriggers = new List<IncidentTriggerModel>();

            var computerDownTriggers = PublicConfiguration.IncidentsConfiguration.Triggers.
                Where(x => x.Value.TriggerTypeEnum == eIncidentType.IncidentWhenComputerDown && x.Value.ComputerDownProperties != null).Select(x => x.Value).ToList();
            foreach (var computerDownTrigger in computerDownTriggers)
            {
                // Values of 8 or more are left as they are. 0, 1 and 2 each map to their own flag,
                // and any other value below 8, negatives included, maps to All; for example 5
                // becomes All.
                if (computerDownTrigger.ComputerDownProperties.Reason < 8)
                {
                    // The snapshot is taken before Reason is overwritten, which is what lets the
                    // changeset carry the old value.
                    previousTriggers.Add(computerDownTrigger.ToCoreModel());
                    if (computerDownTrigger.ComputerDownProperties.Reason == 0)
                    {
                        computerDownTrigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.REConnect);
                    }
                    else if (computerDownTrigger.ComputerDownProperties.Reason == 1)
                    {
                        computerDownTrigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.Request);
                    }
                    else if (computerDownTrigger.ComputerDownProperties.Reason == 2)
                    {
                        computerDownTrigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.DL);
                    }
                    else
                    {
                        computerDownTrigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.All);
                    }
                    legacyTriggers.Add(computerDownTrigger.ToCoreModel());
                }
            }

            return legacyTriggers;
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        { ; }

        /// <summary>
        /// Each pass reads its own categories from the same event, so this call order is the order
        /// in which the event kinds reach subscribers.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            processTriggerConfigurationChanged(e);
            processTriggerSchedulingChanged(e);
            processTriggerFilterChanged(e);
            processTriggerScopeFoldersChanged(e);
        }

        private void processTriggerConfigurationChanged(ConfigurationUpdateEventsArgs e)
        {
            // Union merges updates from both trigger configurations and drops duplicates by the
            // update objects' equality.
            var updates = e.GetCategoryUpdates(nameof(PublicConfiguration.IncidentsConfiguration)).Union(e.GetCategoryUpdates(nameof(PublicConfiguration.IncidentsCustomConfiguration))).ToList();
            var affectedTriggers = new HashSet<string>();
            foreach (ConfigurationElementUpdateEventArgs item in updates)
            {
                if (item.ElementObject is IncidentTriggerConfig trigger)
                {
                    var changedTrigger = trigger.ToCoreModel();
                    // Raised for every Enabled property update, even when the deduplication below
                    // skips this update's general event.
                    if (item.UpdateType == UpdateRequestType.Update && string.Equals(item.Name, ENABLE_PROPERTY_NAME))
                    {
                        IncidentTriggerEnabledUpdated?.Invoke(this, new IncidentTriggerEventArgs(changedTrigger));
                    }

                    // Only the first update seen for a TriggerId in this batch decides the general
                    // event. For example, three property updates of one trigger raise a single
                    // Updated.
                    if (!affectedTriggers.Contains(changedTrigger.TriggerId))
                    {
                        affectedTriggers.Add(changedTrigger.TriggerId);
                        notifyTriggerConfigurationChanged(item, changedTrigger);
                    }
                }
            }
        }

        private void notifyTriggerConfigurationChanged(ConfigurationElementUpdateEventArgs eventArgs, IncidentTriggerModel changedElement)
        {
            // Update types other than Add, Update and Remove raise nothing.
            switch (eventArgs.UpdateType)
            {
                case UpdateRequestType.Add:
                    IncidentTriggerAdded?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
                    break;

                case UpdateRequestType.Update:
                    IncidentTriggerUpdated?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
                    break;

                case UpdateRequestType.Remove:
                    IncidentTriggerRemoved?.Invoke(this, new IncidentTriggerEventArgs(changedElement));
                    break;
            }
        }

        private void processTriggerSchedulingChanged(ConfigurationUpdateEventsArgs e)
        {
            foreach (var eventArgs in e.GetCategoryUpdates("ScheduledTriggersSettings"))
            {
                // Needs both a schedule settings element and a trigger as its owner. There is no
                // deduplication here, so each matching update raises its own event.
                if (eventArgs.ElementObject is ScheduleTriggerSettings && eventArgs.ParentElementInfo.InstanceOwner is IncidentTriggerConfig parentTrigger)  
                {
                    IncidentTriggerScheduleSettingsUpdated?.Invoke(this, new IncidentTriggerEventArgs(parentTrigger.ToCoreModel()));    
                }
            }
        }

        private void processTriggerScopeFoldersChanged(ConfigurationUpdateEventsArgs e)
        {
            var affectedTriggers = new HashSet<string>();
            foreach (var eventArgs in e.GetCategoryUpdates("TriggerScopeFolders"))
            {
                // Updates whose grandparent instance is not a trigger are skipped.
                if (!(eventArgs.ParentElementInfo.ParentElement.Instance is IncidentTriggerConfig trigger))
                {
                    continue;
                }
                // The HashSet limits the batch to one scope-folders event per TriggerID, however
                // many folder entries changed.
                if (!affectedTriggers.Contains(trigger.TriggerID))
                {
                    _ = affectedTriggers.Add(trigger.TriggerID);
                    IncidentTriggerScopeFoldersUpdated?.Invoke(this, new IncidentTriggerEventArgs(trigger.ToCoreModel()));
                }
            }
        }

        private void processTriggerFilterChanged(ConfigurationUpdateEventsArgs e)
        {
            foreach (var eventArgs in e.GetCategoryUpdates("IncidentFilter"))
            {
                // Only property-level updates count. The new and old values are passed as strings,
                // and a null value stays null.
                if (!eventArgs.IsProperty)
                {
                    continue;
                }
                if (eventArgs.ParentElementObject is IncidentTriggerConfig trigger)
                {
                    IncidentTriggerFilterUpdated?.Invoke(this, new IncidentTriggerFilterEventArgs(trigger.ToCoreModel(), eventArgs.Value?.ToString(), eventArgs.OldValue?.ToString()));
                }
            }
        }
        #endregion

    }
}
