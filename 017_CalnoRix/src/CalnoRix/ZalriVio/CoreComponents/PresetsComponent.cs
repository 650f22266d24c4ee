/*
 * Keeps an in-memory map of view presets grouped by table name, filled either from a legacy
 * PublicConfiguration or from config-service change models, and raises added, updated and removed
 * events for what changes. Incoming data from both sources is turned into wrapped PresetModel
 * items and passed to SetPresetsState, which edits localPresetsState and fires events only after
 * the whole batch is applied. Outgoing Add, Update and Remove calls go through SetState, which
 * checks IsLegacyMode on each call. In legacy mode it edits the table's preset collection inside
 * PublicConfiguration and submits it. Otherwise it builds a changeset for the config service.
 * Until ActivateComponent seeds the map with built-in presets, incoming presets are dropped,
 * because SetPresetsState skips any table the map does not contain.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Presets;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Synced model type is PresetChangesModel; the base class takes care of choosing between
    /// legacy and config-service paths and calls the overrides below.
    /// </summary>
    public class PresetsComponent : CoreComponentsBaseWithLegacyModeSupport<PresetChangesModel>, IPresetsComponent
   {
        #region Events

        /// <summary>
        /// Raised from SetPresetsState only after the whole batch has been applied; each carries
        /// the incoming model, even for removals, rather than the instance that was stored.
        /// </summary>
        public event EventHandler<PresetEventArgs> PresetAdded;
        public event EventHandler<PresetEventArgs> PresetUpdated;
        public event EventHandler<PresetEventArgs> PresetRemoved;

        #endregion Events

        /// <summary>
        /// Returned unchanged by the ModelDescriptor property; the model name is "presets" and its
        /// priority is FolderTreeSync.IndexSequence.MinIndex.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor()
        {
            ModelName = "presets",
            Priority = FolderTreeSync.IndexSequence.MinIndex
        };

        /// <summary>
        /// Outer key is table name, inner key preset name. It starts empty, is replaced wholesale
        /// in ActivateComponent and cleared in DeactivateComponent.
        /// </summary>
        private IDictionary<String, IDictionary<string, PresetModel>> localPresetsState = new Dictionary<String, IDictionary<string, PresetModel>>();

        public PresetsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }
        #region Abstract members

        public override long MinSupportedRevision => 4;

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // Full legacy load: every supported table's presets are read and applied, so existing
            // entries are replaced and new ones added.
            SetPresetsState(GetPresetConfigurationsFromUnderlyingConfigurationInternal(e.ConfigurationObject));
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Incremental legacy load: only presets touched by the update event are applied, and
            // removals arrive flagged as deleted.
            SetPresetsState(GetPresetConfigurationsFromModifedConfigurationInternal(e));
        }

        protected override IEnumerable<PresetChangesModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The same legacy read as the initial load, then filtered so presets equal to their
            // built-in counterpart are not returned.
            return InitializePresets(GetPresetConfigurationsFromUnderlyingConfigurationInternal(publicConfig).Select(item => item.Model));
        }

        /// <summary>
        /// Reads the presets of each table listed in ConsoleSchemaFactory.PresetsSupported. It
        /// writes to the configuration as it reads, because any missing table container is created
        /// and stored on publicConfiguration.
        /// </summary>
        private static IReadOnlyCollection<ModelWrapper<PresetModel>> GetPresetConfigurationsFromUnderlyingConfigurationInternal(PublicConfiguration publicConfiguration)
        {
            var configurationOperationModels = new List<PresetModel>();

            foreach (var presetConfigurationName in ConsoleSchemaFactory.PresetsSupported)
            {
                // Throws InvalidOperationException if PresetsSupported lists a name the switch
                // below does not handle.
                var legacyPresets = GetPresetConfigurationByTableName(publicConfiguration, presetConfigurationName);

                configurationOperationModels.AddRange(
                    legacyPresets
                        .Presets
                        .Values
                        .Where(preset => !preset.PresetName.Equals("Custom", StringComparison.OrdinalIgnoreCase) && !preset.IsCustomPreset)
                        .Select(item => item.ToCore(presetConfigurationName))
                );
            }

            return configurationOperationModels.Select(item => item.Wrap()).ToList();
        }

        private static IReadOnlyCollection<ModelWrapper<PresetModel>> GetPresetConfigurationsFromModifedConfigurationInternal(
            ConfigurationUpdateEventsArgs configurationUpdateEvents)
        {
            var configurationOperationModels = new List<ModelWrapper<PresetModel>>();

            // Two update categories carry presets. "TableViewCollection" holds the preset itself
            // in Value, and its table is the direct parent element.
            if (configurationUpdateEvents.HasCategotyUpdates("TableViewCollection"))
            {
                var presetsUpdates = configurationUpdateEvents.GetCategoryUpdates("TableViewCollection");

                foreach (var presetUpdate in presetsUpdates)
                {
                    // Updates whose value is not a ViewPresetConfiguration are ignored instead of
                    // failing the batch.
                    var preset = presetUpdate.Value as ViewPresetConfiguration;
                    if (preset == null)
                    {
                        continue;
                    }

                    // The cast throws InvalidCastException if the parent instance is not a
                    // TablePresetsConfiguration.
                    var tableName = ((TablePresetsConfiguration)presetUpdate.ParentElementInfo.ParentElement.Instance).TableName;

                    // Only Remove sets the deleted flag. Add and Update both become non-deleted
                    // wrappers, and SetPresetsState decides between add and replace by whether the
                    // key is present.
                    configurationOperationModels.Add(preset.ToCore(tableName).Wrap(presetUpdate.UpdateType == UpdateRequestType.Remove));
                }
            }

            // "TableViewContent" updates read the preset from ElementObject, and the owning table
            // sits one level higher, at ParentElement.ParentElement.
            if (configurationUpdateEvents.HasCategotyUpdates("TableViewContent"))
            {
                var presetsUpdates = configurationUpdateEvents.GetCategoryUpdates("TableViewContent");

                foreach (var presetUpdate in presetsUpdates)
                {
                    var preset = presetUpdate.ElementObject as ViewPresetConfiguration;
                    if (preset == null)
                    {
                        continue;
                    }

                    var tableName = ((TablePresetsConfiguration)presetUpdate.ParentElementInfo.ParentElement.ParentElement.Instance).TableName;

                    configurationOperationModels.Add(preset.ToCore(tableName).Wrap(presetUpdate.UpdateType == UpdateRequestType.Remove));
                }
            }

            return configurationOperationModels;
        }

        /// <summary>
        /// Returns the preset container for a table name, creating and storing an empty one on the
        /// configuration when the property is null. Matching is exact and case-sensitive, and
        /// several names map to properties named differently.
        /// </summary>
        private static TablePresetsConfiguration GetPresetConfigurationByTableName(PublicConfiguration publicConfiguration, string presetConfigurationName)
        {
            switch (presetConfigurationName)
            {
                case "Computers":
                    return
                        publicConfiguration.ComputersViewPresets ?? (publicConfiguration.ComputersViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Hosts":
                    return
                        publicConfiguration.HostsViewPresets ?? (publicConfiguration.HostsViewPresets = CreateNewTablePresets(presetConfigurationName));

                case "Processes":
                    return
                        publicConfiguration.ProcessesViewPresets ?? (publicConfiguration.ProcessesViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Sessions":
                    return
                        publicConfiguration.SessionsViewPresets ?? (publicConfiguration.SessionsViewPresets = CreateNewTablePresets(presetConfigurationName));

                case "Folders":
                    return
                        publicConfiguration.FoldersViewPresets ?? (publicConfiguration.FoldersViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Datastores":
                    return
                        publicConfiguration.DatastoresViewPresets ?? (publicConfiguration.DatastoresViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Datastores on Hosts":
                    return
                        publicConfiguration.DSHAsViewPresets ?? (publicConfiguration.DSHAsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "vDisks":
                    return
                        publicConfiguration.VDisksViewPresets ?? (publicConfiguration.VDisksViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "FsLogixDisks":
                    return
                        publicConfiguration.FsLogixDisksViewPresets ?? (publicConfiguration.FsLogixDisksViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "LogicalDisks":
                    return
                        publicConfiguration.LogicalDisksViewPresets ?? (publicConfiguration.LogicalDisksViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "ProcessGroups":
                    // "ProcessGroups" maps to ApplicationsViewPresets.
                    return
                        publicConfiguration.ApplicationsViewPresets ?? (publicConfiguration.ApplicationsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "AvdHostPools":
                    return
                        publicConfiguration.AvdHostPools ?? (publicConfiguration.AvdHostPools = CreateNewTablePresets(presetConfigurationName));
                
                case "vGPUs":
                    return
                        publicConfiguration.vGPUs ?? (publicConfiguration.vGPUs = CreateNewTablePresets(presetConfigurationName));
                
                case "Accounts":
                    return
                        publicConfiguration.AccountsViewPresets ?? (publicConfiguration.AccountsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "NetScalers":
                    return
                        publicConfiguration.NetScalersViewPresets ?? (publicConfiguration.NetScalersViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "LoadBalancers":
                    return
                        publicConfiguration.LoadBalancersViewPresets ?? (publicConfiguration.LoadBalancersViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "LBServiceGroups":
                    return
                        publicConfiguration.LBServiceGroupsViewPresets ?? (publicConfiguration.LBServiceGroupsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "LBServices":
                    return
                        publicConfiguration.LBServicesViewPresets ?? (publicConfiguration.LBServicesViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "HDXSessions":
                    return
                        publicConfiguration.HDXSessionsViewPresets ?? (publicConfiguration.HDXSessionsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Gateways":
                    return
                        publicConfiguration.GatewaysViewPresets ?? (publicConfiguration.GatewaysViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "STAs":
                    return
                        publicConfiguration.STAsViewPresets ?? (publicConfiguration.STAsViewPresets = CreateNewTablePresets(presetConfigurationName));

                case "AvdApplicationGroups":
                    return
                        publicConfiguration.AvdApplicationGroups ?? (publicConfiguration.AvdApplicationGroups = CreateNewTablePresets(presetConfigurationName));
                case "AvdWorkspaces":
                    return
                        publicConfiguration.AvdWorkspaces ?? (publicConfiguration.AvdWorkspaces = CreateNewTablePresets(presetConfigurationName));
                case "AzureComputer":
                    // "AzureComputer" maps to AvdMachines.
                    return
                        publicConfiguration.AvdMachines ?? (publicConfiguration.AvdMachines = CreateNewTablePresets(presetConfigurationName));
                case "AvdUserSessions":
                    return
                        publicConfiguration.AvdSessions ?? (publicConfiguration.AvdSessions = CreateNewTablePresets(presetConfigurationName));
                case "GPUs":
                    return
                        publicConfiguration.GPUs ?? (publicConfiguration.GPUs = CreateNewTablePresets(presetConfigurationName));
                case "NICs":
                    return
                        publicConfiguration.NICsViewPresets ?? (publicConfiguration.NICsViewPresets = CreateNewTablePresets(presetConfigurationName));
                case "Citrix Licenses":
                    return
                        publicConfiguration.CitrixLicensePresets ?? (publicConfiguration.CitrixLicensePresets = CreateNewTablePresets(presetConfigurationName));
                default:
                    // Reached for any table name not listed. That includes the legacy submit path,
                    // where the name comes from the preset's TableName.
                    throw new InvalidOperationException("Table doesn't support presets. Table Name - " + presetConfigurationName);
            }
        }
        #endregion Abstract members

        #region Public members

        public override ModelDescriptor ModelDescriptor
        {
            get
            {
                return _modelDescriptor;
            }
        }

        public override int ConfigurationVersion => PresetChangesModel.ConfigurationVersion;

        /// <summary>
        /// Flattens all tables into a new list on every get, so callers hold a snapshot that later
        /// state changes do not alter.
        /// </summary>
        public IReadOnlyCollection<PresetModel> Presets
        {
            get
            {
                var collectionOfList = localPresetsState.Values;
                return collectionOfList.SelectMany(item => item.Values).ToList();
            }
        }

        /// <summary>
        /// Returns null when either the table or the preset name is missing, and does not throw.
        /// </summary>
        public PresetModel GetPreset(string tableName, string presetName)
        {
            if (!localPresetsState.ContainsKey(tableName))
            {
                return null;
            }

            var tableSpecificPresets = localPresetsState[tableName];

            if (!tableSpecificPresets.ContainsKey(presetName))
            {
                return null;
            }

            return tableSpecificPresets[presetName];
        }

        /// <summary>
        /// Add, Update and Remove only submit changes. None of them edits localPresetsState, which
        /// changes only through SetPresetsState.
        /// </summary>
        public async Task Add(PresetModel preset)
        {
            await SetState(preset, UpdateRequestType.Add);
        }

        public async Task Update(PresetModel preset)
        {
            await SetState(preset, UpdateRequestType.Update);
        }

        public async Task Remove(PresetModel preset)
        {
            await SetState(preset, UpdateRequestType.Remove);
        }
        #endregion Public members

        #region Base members

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Replaces the map, so built-in presets can be looked up before any sync, and only
            // tables present in the built-in set accept incoming presets.
            localPresetsState = PresetComponentExtensions.GetBuiltInPresets();
        }

        protected override void DeactivateComponent()
        {
            // After this every incoming preset is skipped until the component is activated again,
            // because no table keys remain.
            localPresetsState.Clear();
        }

        #endregion Base members

        #region ISychronized<ConfigurationState> members

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<PresetChangesModel>> updatedObjects)
        {
            // Converts config-service change models back into PresetModel and keeps each item's
            // IsDeleted flag, so removals come through as deletions.
            var models = ToModels(updatedObjects);
            SetPresetsState(models);
        }
        protected override IEnumerable<PresetChangesModel> GetCurrentStateModels()
        {
            // The state reported to the base class holds only presets that differ from their
            // built-in version.
            return InitializePresets(Presets);
        }
        #endregion ISychronized<ConfigurationState> members

        #region Private members

        private IReadOnlyCollection<ModelWrapper<PresetModel>> ToModels(IEnumerable<ModelWrapper<PresetChangesModel>> changedObjects)
        {
            return changedObjects.Select(item => item.Model.ToCorePreset().Wrap(item.IsDeleted)).ToList();
        }

        /// <summary>
        /// Runs lazily, only when the result is enumerated. A preset equal to its built-in
        /// counterpart is dropped, while a changed built-in or any other preset is converted and
        /// yielded.
        /// </summary>
        private IEnumerable<PresetChangesModel> InitializePresets(IEnumerable<PresetModel> presets)
        {
            // Synchronize client side built in with those that are on the config service return only custom
            foreach (var preset in presets)
            {
                var builtInPreset = preset.GetBuiltInPreset();
                if (preset.Equals(builtInPreset))
                {
                    continue;
                }

                yield return preset.ToCoreChanges();
            }
        }

        /// <summary>
        /// Applies a batch to local state. For example, the batch [A in "Hosts" marked deleted, new
        /// B in "Hosts", X in an unknown table] removes A, adds B and ignores X. PresetRemoved for
        /// A then fires, followed by PresetAdded for B, in batch order.
        /// </summary>
        private void SetPresetsState(IEnumerable<ModelWrapper<PresetModel>> presets)
        {
            var eventsToFire = new List<Action>();
            foreach (var preset in presets)
            {
                if (!localPresetsState.ContainsKey(preset.Model.TableName))
                {
                    // Presets for tables missing from the map are dropped silently and raise no
                    // event.
                    continue;
                }

                if (preset.IsDeleted)
                {
                    // The return value of Remove is ignored, so PresetRemoved still fires when the
                    // preset was not present.
                    localPresetsState[preset.Model.TableName].Remove(preset.Model.PresetName);

                    // Events are queued, not raised inline, so handlers run only after the whole
                    // batch is applied and see the final state.
                    eventsToFire.Add(() => PresetRemoved?.Invoke(this, new PresetEventArgs(preset.Model)));
                }
                else if (localPresetsState[preset.Model.TableName].ContainsKey(preset.Model.PresetName))
                {
                    //Replace
                    localPresetsState[preset.Model.TableName][preset.Model.PresetName] = preset.Model;

                    eventsToFire.Add(() => PresetUpdated?.Invoke(this, new PresetEventArgs(preset.Model)));
                }
                else
                {
                    //Need to add
                    localPresetsState[preset.Model.TableName].Add(preset.Model.PresetName, preset.Model);

                    eventsToFire.Add(() => PresetAdded?.Invoke(this, new PresetEventArgs(preset.Model)));
                }

            }

            // Queued events run in the order the presets were processed; if a handler throws, the
            // events after it are not raised.
            eventsToFire.ForEach(action => action());
        }

        private async Task SetState(PresetModel preset, UpdateRequestType updateType)
        {
            var operationDescriptor = new OperationDescriptor(false);

            // The mode is checked on each call, so a switch in IsLegacyMode affects the next
            // submission.
            if (IsLegacyMode)
            {
                await SubmitConfigModificationsViaLegacyConfig(preset, updateType, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                await SubmitChangesViaConfigService(preset, updateType, operationDescriptor).ConfigureAwait(false);
            }
        }

        private async Task SubmitChangesViaConfigService(
            PresetModel preset,
            UpdateRequestType requestType,
            OperationDescriptor operationDescriptor)
        {
            // All three request types are sent to the config service as PresetChangesModel.
            var presetCore = preset.ToCoreChanges();

            switch (requestType)
            {
                case UpdateRequestType.Remove:
                    var removeChange = Changeset<PresetChangesModel>.CreateRemoved(presetCore);
                    await SubmitChangesViaConfigService(removeChange, operationDescriptor).ConfigureAwait(false);
                    break;
                case UpdateRequestType.Add:
                    var addChange = Changeset<PresetChangesModel>.CreateAdded(presetCore);
                    await SubmitChangesViaConfigService(addChange, operationDescriptor).ConfigureAwait(false);
                    break;
                case UpdateRequestType.Update:
                    // For an update, the stored local preset is converted and used as the old
                    // value of the changeset.
                    var oldChanges = GetPreset(preset.TableName, preset.PresetName).ToCoreChanges();
                    // An update that matches the stored preset is not sent. For example, calling
                    // Update with unchanged values returns here without submitting anything.
                    if (presetCore.Equals(oldChanges))
                    {
                        return;
                    }

                    var updateChange = Changeset<PresetChangesModel>.CreateUpdated(presetCore, oldChanges);
                    await SubmitChangesViaConfigService(updateChange, operationDescriptor).ConfigureAwait(false);
                    break;
                default:
                    // Other request types return without submitting.
                    return; //No-op
            }
        }

        private async Task SubmitConfigModificationsViaLegacyConfig(
            PresetModel preset,
            UpdateRequestType requestType,
            OperationDescriptor operationDescriptor)
        {
            // Edits the table's container inside the shared PublicConfiguration in place, creating
            // the container if it is missing, and then submits the whole container.
            var locationOperationsConfiguration = GetPresetConfigurationByTableName(PublicConfiguration, preset.TableName);

            switch (requestType)
            {
                case UpdateRequestType.Remove:
                    // The result of Remove is not used; removing a name that is not present still
                    // goes on to submit.
                    var removeResult = locationOperationsConfiguration.Presets.Remove(preset.PresetName);
                    break;
                case UpdateRequestType.Add:
                    locationOperationsConfiguration.Presets.Add(preset.ToLegacy());
                    break;
                case UpdateRequestType.Update:

                    // Update works as an upsert: an existing entry is filled in place from the
                    // preset, and a missing one is added as a new legacy preset.
                    if (locationOperationsConfiguration.Presets.TryGetValue(preset.PresetName, out var existingPreset))
                    {
                        existingPreset.FillLegacy(preset);
                    }
                    else
                    {
                        locationOperationsConfiguration.Presets.Add(preset.ToLegacy());
                    }

                    break;
                default:
                    // Returns before submission, so the configuration is left unchanged.
                    return; //No-op
            }

            // The whole table container is submitted, not just the one preset that changed.
            await SubmitChangesViaLegacyConfigurationAdapter(locationOperationsConfiguration, operationDescriptor).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds an empty container named after the table. Only the lazy creation in
        /// GetPresetConfigurationByTableName uses it.
        /// </summary>
        private static TablePresetsConfiguration CreateNewTablePresets(string tableName)
        {
            return new TablePresetsConfiguration()
            {
                TableName = tableName,
                Presets = new KeyedConfigurationCollection<ViewPresetConfiguration>()
            };
        }

        #endregion Private members
    }
}
