/*
 * Connects process-reduction settings held in the legacy dynamic agent configuration dictionary to
 * a core `ProcessReductionModel`. Reads look up one dictionary entry and fall back to the default
 * model mapped to settings. A legacy update reloads the object only when both of these hold: the
 * "DynamicAgentConfiguration" category changed, and an element update resolves to
 * `ProcessReductionSettings`. `UpdateConfig` lets callers push a model: it updates the held object
 * first and then submits that same model.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ProcessReductionConfigurationComponent : SingleObjectComponent<ProcessReductionModel>
    {
        public ProcessReductionConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            ModelDescriptor = new ModelDescriptor { ModelName = ModuleNames.ProcessReduction, Priority = PublicConfigurationCoreComponent.DefaultConfigurationComonentPriority };
        }

        public override long MinSupportedRevision => 4;

        private Func<PublicConfiguration, ProcessReductionSettings> GetLegacyConfiguration => GetProcessReductionSettings;

        protected override ProcessReductionModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig) => GetLegacyConfiguration(publicConfig).ToModel();

        protected override void FillLegacyConfigurationFromCoreObject(ProcessReductionModel obj)
        {
            // The settings are fetched before the null check. A null model returns early and
            // leaves the legacy settings as they were.
            var localConfiguration = GetLegacyConfiguration(PublicConfiguration);
            if (obj == null)
            {
                return;
            }

            localConfiguration.FillFromModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig) => GetLegacyConfiguration(publicConfig);

        protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { LegacyConfigurationCategoryName() };

        /// <summary>
        /// One method supplies this name, so the category list and the element lookup in
        /// `IsProcessReductionUpdate` cannot drift apart.
        /// </summary>
        private string LegacyConfigurationCategoryName() => "DynamicAgentConfiguration";

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // A change to the category alone is not enough. At least one element update must also
            // resolve to `ProcessReductionSettings` before the models are reread and applied.
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates) &&
                e.ElementUpdates.Any(IsProcessReductionUpdate))
            {
                var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
                UpdateObject(models);
            }
        }

        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => 1;

        public ProcessReductionSettings MapModel() => Object.Map();

        public void UpdateConfig(ProcessReductionModel newObject, Boolean syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            // The fallback order is argument, then current `Object`, then `Default`. For example,
            // `UpdateConfig(null)` with a loaded object resubmits that object.
            var model = newObject ?? Object ?? ProcessReductionModel.Default;

            // The object is updated before submitting, so the held state already matches what is
            // sent.
            UpdateObject(new[] { model });

            SubmitChanges(model, null, false);
        }

        protected override ProcessReductionModel GetDefaultCoreObject() => ProcessReductionModel.Default;

        private ProcessReductionSettings GetProcessReductionSettings(PublicConfiguration publicConfig)
        {
            // The return value of `TryGetValue` is ignored. A missing key leaves `configuration`
            // null, and the key is the string "DynamicAgentConfigurationType".
            publicConfig.DynamicAgentConfigurations.ConfigurationSettings.TryGetValue(nameof(AgentConfigurationType.DynamicAgentConfigurationType), out var configuration);
            // The `as` cast sends both a missing entry and an entry of another type to the default
            // model mapped to settings.
            return configuration as ProcessReductionSettings ?? GetDefaultCoreObject().Map();
        }

        /// <summary>
        /// An `is` pattern is false for null, so an element that cannot be found counts as no
        /// match.
        /// </summary>
        private bool IsProcessReductionUpdate(ConfigurationElementUpdateEventArgs elementUpdate) =>
            ConfigurationAdapter<PublicConfiguration>.FindElementInstance(elementUpdate, LegacyConfigurationCategoryName(), typeof(ProcessReductionSettings)) is ProcessReductionSettings;
    }
}
