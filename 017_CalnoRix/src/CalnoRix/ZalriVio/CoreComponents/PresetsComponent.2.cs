/*
 * Keeps an in-memory map of view presets, keyed by table name and then by preset name, in step
 * with one of two backing stores: the legacy public configuration object or the config service,
 * chosen by the base class's IsLegacyMode. Incoming data from either side is turned into wrapped
 * PresetModel items that carry a deleted flag, and UpdatePresets applies them to the map and then
 * raises added, updated or removed events. Outgoing Add, Update and Remove calls go through
 * SubmitNewPreset, which either edits the legacy per-table collection and submits it, or builds a
 * changeset for the config service. The map is empty until ActivateComponent fills it with the
 * built-in presets, and updates for tables missing from the map are dropped. Only presets that
 * differ from their built-in counterpart are reported as changed models.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using global::ZalriVio.Client.Base.WS.Shared.Contracts.ViewOperations;
    using global::ZalriVio.ConfigurationModels.Abstractions;
    using global::ZalriVio.ConfigurationModels.Models.Presets;
    using CalnoRix.Collections;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.Configuration.Events;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Core.Configuration.Extensions;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents.Extensions;
    using CalnoRix.ZalriVio.Schema;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class PresetsComponent : CoreComponentsBaseWithLegacyModeSupport<PresetChangesModel>, IPresetsComponent
    {
        /// <summary>
        /// Describes the model as "presets" with medium priority; the ModelDescriptor override
        /// returns this same instance.
        /// </summary>
        private readonly ModelDescriptor descriptor;

        /// <summary>
        /// Outer key is the table name, inner key the preset name. ActivateComponent replaces the
        /// whole map and DeactivateComponent empties it, so the set of known tables comes only from
        /// the built-in presets.
        /// </summary>
        private IDictionary<string, IDictionary<string, PresetModel>> presets;

        public PresetsComponent(IPublicConfiguration publicConfiguration,
                                   IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
                                   IWriteCoreConfigurationClient coreConfigurationClient,
                                   IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            this.descriptor = new ModelDescriptor
            {
                ModelName = "presets",
                Priority = Priority.Medium
            };

            this.presets = new Dictionary<string, IDictionary<string, PresetModel>>();
        }

        public override long MinSupportedRevision => 4;

        #region Legacy-Support-Methods

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // Feeds every non-custom preset from the full legacy configuration as not deleted, so
            // existing entries become updates and new ones become adds. Presets that are in the
            // map but absent from the legacy configuration are left as they are.
            this.UpdatePresets(GetPresetsFromLegacyConfiguration(e.ConfigurationObject));
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Applies only the presets named in this update event, not the whole configuration.
            UpdatePresets(GetUpdatedPresetsFromLegacy(e));
        }

        protected override IEnumerable<PresetChangesModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Uses the same reading as initialization, then keeps only the presets that differ
            // from their built-in versions.
            return this.GetChangedModels(GetPresetsFromLegacyConfiguration(publicConfig)
                .Select(x => x.Model));
        }

        /// <summary>
        /// Reads each table in ConsoleSchemaFactory.PresetsSupported. Because
        /// GetTablePresetsConfiguration creates missing table entries, this call can add empty
        /// table collections to the passed configuration.
        /// </summary>
        private static IReadOnlyCollection<ModelWrapper<PresetModel>> GetPresetsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var presets = new List<PresetModel>();
            foreach (string supportedTable in ConsoleSchemaFactory.PresetsSupported)
            {
                var tablePresets = GetTablePresetsConfiguration(publicConfig, supportedTable);
                // Skips presets named "Custom" in any letter case as well as those flagged
                // IsCustomPreset; ToCore attaches the table name, which the map uses as its outer
                // key.
                presets.AddRange(tablePresets.Presets.Values.Where(x => !x.PresetName.Equals("Custom", StringComparison.OrdinalIgnoreCase) && !x.IsCustomPreset).Select(x => x.ToCore(supportedTable)));
            }

            // Every preset read this way is marked as present, never deleted.
            return presets.Select(x => x.Wrap(false)).ToList();
        }

        /// <summary>
        /// The two categories place the preset at different depths. In "TableViewCollection" the
        /// whole preset is the update's Value and the table is its parent. In "TableViewContent" a
        /// change happens inside a preset, the preset is the ElementObject, and the table sits two
        /// levels up.
        /// </summary>
        private static IReadOnlyCollection<ModelWrapper<PresetModel>> GetUpdatedPresetsFromLegacy(ConfigurationUpdateEventsArgs updates)
        {
            var presets = new List<ModelWrapper<PresetModel>>();

            if (updates.HasCategotyUpdates("TableViewCollection"))
            {
                foreach (var preset in updates.GetCategoryUpdates("TableViewCollection"))
                {
                    if (preset.Value is ViewPresetConfiguration legacyPreset)
                    {
                        var tableName = ((TablePresetsConfiguration)preset.ParentElementInfo.ParentElement.Instance).TableName;
                        // Only a Remove update yields a deleted wrapper; every other update type
                        // is passed on as present, and UpdatePresets decides between add and
                        // replace.
                        presets.Add(legacyPreset.ToCore(tableName).Wrap(preset.UpdateType == UpdateRequestType.Remove));
                    }
                }
            }

            if (updates.HasCategotyUpdates("TableViewContent"))
            {
                foreach (var preset in updates.GetCategoryUpdates("TableViewContent"))
                {
                    if (preset.ElementObject is ViewPresetConfiguration updatedPreset)
                    {
                        var tableName = ((TablePresetsConfiguration)preset.ParentElementInfo.ParentElement.ParentElement.Instance).TableName;
                        presets.Add(updatedPreset.ToCore(tableName).Wrap(preset.UpdateType == UpdateRequestType.Remove));
                    }
                }
            }

            return presets;
        }

        /// <summary>
        /// Edits the table collection held by the shared PublicConfiguration in place and then
        /// submits that whole table collection. The in-memory map is not touched here; it changes
        /// only through UpdatePresets.
        /// </summary>
        private async Task SubmitPresetViaLegacyConfigurationAdapter(PresetModel preset, UpdateRequestType type, OperationDescriptor operation)
        {
            var tablePresets = GetTablePresetsConfiguration(PublicConfiguration, preset.TableName);
            switch (type)
            {
                case UpdateRequestType.Remove:
                    {
                        // Removal is by preset name only; the rest of the passed model is ignored.
                        tablePresets.Presets.Remove(preset.PresetName);
                        break;
                    }
                case UpdateRequestType.Add:
                    {
                        tablePresets.Presets.Add(preset.ToLegacy());
                        break;
                    }
                case UpdateRequestType.Update:
                    {
                        // On this path Update also acts as an insert: a preset not yet in the
                        // table is added rather than rejected.
                        if (tablePresets.Presets.TryGetValue(preset.PresetName, out var matchingPreset))
                        {
                            // Copies the new values into the existing legacy object, so the
                            // collection keeps the same instance.
                            matchingPreset.FillLegacy(preset);
                        }
                        else
                        {
                            tablePresets.Presets.Add(preset.ToLegacy());
                        }

                        break;
                    }
                default:
                    // Any other request type returns without submitting anything.
                    return;
            }

            await SubmitChangesViaLegacyConfigurationAdapter(tablePresets, operation).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps a table name to its property on the configuration and creates that entry lazily.
        /// For example, "Hosts" with HostsViewPresets null creates a collection with TableName
        /// "Hosts", stores it on the configuration and returns it, and later calls return that same
        /// instance. The string switch is case-sensitive, and any unlisted name throws
        /// InvalidOperationException.
        /// </summary>
        private static TablePresetsConfiguration GetTablePresetsConfiguration(PublicConfiguration publicConfig, string tableName)
        {
            // Builds an empty table entry whose TableName is the name that was looked up.
            TablePresetsConfiguration createTablePresetsConfiguration(string name)
            {
                return new TablePresetsConfiguration
                {
                    TableName = name,
                    Presets = new KeyedConfigurationCollection<ViewPresetConfiguration>()
                };
            }

            switch (tableName)
            {
                case "Computers":
                    return publicConfig.ComputersViewPresets ?? (publicConfig.ComputersViewPresets = createTablePresetsConfiguration(tableName));
                case "Hosts":
                    return publicConfig.HostsViewPresets ?? (publicConfig.HostsViewPresets = createTablePresetsConfiguration(tableName));
                case "Sessions":
                    return publicConfig.SessionsViewPresets ?? (publicConfig.SessionsViewPresets = createTablePresetsConfiguration(tableName));
                case "Processes":
                    return publicConfig.ProcessesViewPresets ?? (publicConfig.ProcessesViewPresets = createTablePresetsConfiguration(tableName));
                case "Folders":
                    return publicConfig.FoldersViewPresets ?? (publicConfig.FoldersViewPresets = createTablePresetsConfiguration(tableName));
                case "Datastores":
                    return publicConfig.DatastoresViewPresets ?? (publicConfig.DatastoresViewPresets = createTablePresetsConfiguration(tableName));
                case "Datastores on Hosts":
                    return publicConfig.DSHAsViewPresets ?? (publicConfig.DSHAsViewPresets = createTablePresetsConfiguration(tableName));
                case "vDisks":
                    return publicConfig.VDisksViewPresets ?? (publicConfig.VDisksViewPresets = createTablePresetsConfiguration(tableName));
                case "LogicalDisks":
                    return publicConfig.LogicalDisksViewPresets ?? (publicConfig.LogicalDisksViewPresets = createTablePresetsConfiguration(tableName));
                case "FsLogixDisks":
                    return publicConfig.FsLogixDisksViewPresets ?? (publicConfig.FsLogixDisksViewPresets = createTablePresetsConfiguration(tableName));
                case "ProcessGroups":
                    // The table name and property name differ here: "ProcessGroups" is stored in
                    // ApplicationsViewPresets.
                    return publicConfig.ApplicationsViewPresets ?? (publicConfig.ApplicationsViewPresets = createTablePresetsConfiguration(tableName));
                case "Accounts":
                    return publicConfig.AccountsViewPresets ?? (publicConfig.AccountsViewPresets = createTablePresetsConfiguration(tableName));
                case "NetScalers":
                    return publicConfig.NetScalersViewPresets ?? (publicConfig.NetScalersViewPresets = createTablePresetsConfiguration(tableName));
                case "LoadBalancers":
                    return publicConfig.LoadBalancersViewPresets ?? (publicConfig.LoadBalancersViewPresets = createTablePresetsConfiguration(tableName));
                case "LBServiceGroups":
                    return publicConfig.LBServiceGroupsViewPresets ?? (publicConfig.LBServiceGroupsViewPresets = createTablePresetsConfiguration(tableName));
                case "LBServices":
                    return publicConfig.LBServicesViewPresets ?? (publicConfig.LBServicesViewPresets = createTablePresetsConfiguration(tableName));
                case "HDXSessions":
                    return publicConfig.HDXSessionsViewPresets ?? (publicConfig.HDXSessionsViewPresets = createTablePresetsConfiguration(tableName));
                case "Gateways":
                    return publicConfig.GatewaysViewPresets ?? (publicConfig.GatewaysViewPresets = createTablePresetsConfiguration(tableName));
                case "STAs":
                    return publicConfig.STAsViewPresets ?? (publicConfig.STAsViewPresets = createTablePresetsConfiguration(tableName));
                case "NICs":
                    return publicConfig.NICsViewPresets ?? (publicConfig.NICsViewPresets = createTablePresetsConfiguration(tableName));
                case "Citrix Licenses":
                    return publicConfig.CitrixLicensePresets ?? (publicConfig.CitrixLicensePresets = createTablePresetsConfiguration(tableName));
                case "AvdApplicationGroups":
                    return publicConfig.AvdApplicationGroups ?? (publicConfig.AvdApplicationGroups = createTablePresetsConfiguration(tableName));
                case "AvdHostPools":
                    return publicConfig.AvdHostPools ?? (publicConfig.AvdHostPools = createTablePresetsConfiguration(tableName));
                case "AvdWorkspaces":
                    return publicConfig.AvdWorkspaces ?? (publicConfig.AvdWorkspaces = createTablePresetsConfiguration(tableName));
                case "AzureComputer":
                    // The table name and property name differ here: "AzureComputer" is stored in
                    // AvdMachines.
                    return publicConfig.AvdMachines ?? (publicConfig.AvdMachines = createTablePresetsConfiguration(tableName));
                case "AvdUserSessions":
                    return publicConfig.AvdSessions ?? (publicConfig.AvdSessions = createTablePresetsConfiguration(tableName));
                case "GPUs":
                    return publicConfig.GPUs ?? (publicConfig.GPUs = createTablePresetsConfiguration(tableName));
                case "vGPUs":
                    return publicConfig.vGPUs ?? (publicConfig.vGPUs = createTablePresetsConfiguration(tableName));
                default:
                    throw new InvalidOperationException("Table doesn't support presets. Table Name - " + tableName);
            }
        }

        #endregion Legacy-Support-Methods

        public override ModelDescriptor ModelDescriptor => this.descriptor;

        public override int ConfigurationVersion => PresetChangesModel.ConfigurationVersion;

        /// <summary>
        /// Flattens all tables into a new list on each read, so callers get a snapshot that later
        /// map changes do not alter.
        /// </summary>
        public IReadOnlyCollection<PresetModel> Presets => this.presets.Values.SelectMany(x => x.Values).ToList();

        /// <summary>
        /// Returns null when either the table or the preset name is unknown instead of throwing.
        /// </summary>
        public PresetModel GetPreset(string tableName, string presetName)
        {
            if (this.presets.ContainsKey(tableName) && this.presets[tableName].ContainsKey(presetName))
            {
                return this.presets[tableName][presetName];
            }

            return null;
        }

        /// <summary>
        /// These three events are raised by UpdatePresets only after a whole batch has been applied
        /// to the map.
        /// </summary>
        public event EventHandler<PresetEventArgs> PresetAdded;

        public event EventHandler<PresetEventArgs> PresetUpdated;

        public event EventHandler<PresetEventArgs> PresetRemoved;

        /// <summary>
        /// Add, Update and Remove differ only in the request type they pass to SubmitNewPreset.
        /// </summary>
        public Task Add(PresetModel preset)
        {
            return this.SubmitNewPreset(preset, UpdateRequestType.Add);
        }

        public Task Update(PresetModel preset)
        {
            return this.SubmitNewPreset(preset, UpdateRequestType.Update);
        }

        public Task Remove(PresetModel preset)
        {
            return this.SubmitNewPreset(preset, UpdateRequestType.Remove);
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Any entries held before activation are discarded and replaced by the built-in set.
            this.presets = PresetComponentExtensions.GetBuiltInPresets();
        }

        protected override void DeactivateComponent()
        {
            // Once the outer map is empty, UpdatePresets drops every update until the component is
            // activated again.
            this.presets.Clear();
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<PresetChangesModel>> updatedObjects)
        {
            // Keeps each item's deleted flag, so removals from the config service reach
            // UpdatePresets as deletions.
            var updatedPresets = this.ConvertPresetsFromCoreToModel(updatedObjects);
            this.UpdatePresets(updatedPresets);
        }

        private Task SubmitNewPreset(PresetModel preset, UpdateRequestType type)
        {
            // Every public entry point passes a new OperationDescriptor built with false.
            return this.SubmitNewPreset(preset, type, new OperationDescriptor(false));
        }

        private async Task SubmitNewPreset(PresetModel preset, UpdateRequestType type, OperationDescriptor operation)
        {
            // The route is chosen on each call, so a change of IsLegacyMode affects the next
            // submission.
            if (this.IsLegacyMode)
            {
                await this.SubmitPresetViaLegacyConfigurationAdapter(preset, type, operation)
                    .ConfigureAwait(false);
            }
            else
            {
                await this.SubmitNewPresetViaConfigService(preset, type, operation)
                    .ConfigureAwait(false);
            }
        }

        private async Task SubmitNewPresetViaConfigService(PresetModel preset, UpdateRequestType type, OperationDescriptor operation)
        {
            var corePreset = preset.ToCoreChanges();

            Changeset<PresetChangesModel> changeset;
            switch (type)
            {
                case UpdateRequestType.Remove:
                    changeset = Changeset<PresetChangesModel>.CreateRemoved(corePreset);
                    break;

                case UpdateRequestType.Add:
                    changeset = Changeset<PresetChangesModel>.CreateAdded(corePreset);
                    break;

                case UpdateRequestType.Update:
                    // Compares against the preset currently in the map. If nothing changed,
                    // nothing is submitted; otherwise the changeset carries both the new and the
                    // existing version.
                    var existingPreset = this.GetPreset(preset.TableName, preset.PresetName).ToCoreChanges();
                    if (corePreset.Equals(existingPreset))
                    {
                        return;
                    }

                    changeset = Changeset<PresetChangesModel>.CreateUpdated(corePreset, existingPreset);
                    break;
                default:
                    // Any other request type submits nothing.
                    return;
            }

            await this.SubmitChangesViaConfigService(changeset, operation)
                .ConfigureAwait(false);
        }

        protected override IEnumerable<PresetChangesModel> GetCurrentStateModels()
        {
            // Reports the current map as a delta from the built-in presets, using a snapshot taken
            // through Presets.
            return this.GetChangedModels(this.Presets);
        }

        private IReadOnlyCollection<ModelWrapper<PresetModel>> ConvertPresetsFromCoreToModel(IEnumerable<ModelWrapper<PresetChangesModel>> models)
        {
            return models
                .Select(x => x.Model.ToCorePreset().Wrap(x.IsDeleted))
                .ToList();
        }

        /// <summary>
        /// Lazy iterator: each preset is compared with its built-in counterpart, and those equal to
        /// it are skipped. For example, a built-in preset left unchanged yields nothing, while the
        /// same preset with an edited field is yielded as a change model.
        /// </summary>
        private IEnumerable<PresetChangesModel> GetChangedModels(IEnumerable<PresetModel> presets)
        {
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
        /// Applies the whole batch to the map first and then raises events, so handlers see the
        /// final state. For example, a batch of [A deleted, B new] for a known table removes A,
        /// adds B, and then raises PresetRemoved(A) followed by PresetAdded(B).
        /// </summary>
        private void UpdatePresets(IReadOnlyCollection<ModelWrapper<PresetModel>> updatedPresets)
        {
            var eventsToRaise = new List<Action>();
            foreach (var msg in updatedPresets)
            {
                // Tables the map does not know are skipped silently, with no event.
                if (!this.presets.ContainsKey(msg.Model.TableName))
                {
                    continue;
                }

                if (msg.IsDeleted)
                {
                    this.presets[msg.Model.TableName].Remove(msg.Model.PresetName);
                    // The removed event is queued even when the name was not in the table, because
                    // the result of Remove is not checked.
                    eventsToRaise.Add(() => this.PresetRemoved?.Invoke(this, new PresetEventArgs(msg.Model)));
                }
                else if (this.presets[msg.Model.TableName].ContainsKey(msg.Model.PresetName))
                {
                    // Replaces the stored model by reference with the incoming one.
                    this.presets[msg.Model.TableName][msg.Model.PresetName] = msg.Model;
                    eventsToRaise.Add(() => this.PresetUpdated?.Invoke(this, new PresetEventArgs(msg.Model)));
                }
                else
                {
                    this.presets[msg.Model.TableName].Add(msg.Model.PresetName, msg.Model);
                    eventsToRaise.Add(() => this.PresetAdded?.Invoke(this, new PresetEventArgs(msg.Model)));
                }
            }

            // Events fire in the same order as the incoming items.
            eventsToRaise.ForEach(x => x());
        }
    }
}
