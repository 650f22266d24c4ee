/*
 * Converts services-monitoring rule settings between a legacy object, stored under the public
 * configuration's dynamic agent configurations, and a core model, and keeps the two in step. The
 * extension methods map rules in both directions, carrying each rule's id and name and the
 * last-modified value. The component reads the legacy settings through getLegacyConfig, which
 * falls back to a mapped default when nothing usable is stored. Legacy update events that touch
 * services settings are turned into UpdateObject calls. UpdateConfig updates the in-memory object
 * before it submits the same object to the core configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class LegacyServicesMonitoringConfigurationExtensions
    {
        public static ServicesConfigurationModel ToModel(this ServicesConfigurationSettings legacyConfigurationSettings)
        {

            // Only the values of the keyed Rules collection are taken, and each becomes a model
            // holding just RuleId and Name, so any other rule fields are not carried over.
            var ruleModels = legacyConfigurationSettings.Rules.Values.ToList().ConvertAll(
                converter: m => new AgentConfigurationRuleModel(m.RuleId, m.Name));

            return new ServicesConfigurationModel(rules: ruleModels, lastModified: legacyConfigurationSettings.LastModified);
        }

        public static ServicesConfigurationSettings Map(this ServicesConfigurationModel model)
        {
            var keyedConfigurationCollection = new KeyedConfigurationCollection<AgentConfigurationRule>();

            var ruleModels = model.Rules.Select(m => new AgentConfigurationRule(m.RuleId, m.Name));
            // ToDictionary keys by RuleId and throws an ArgumentException if two model rules share
            // an id.
            keyedConfigurationCollection.AddMany(ruleModels.ToDictionary(m => m.RuleId));

            var legacyConfigurationSettings =
                new ServicesConfigurationSettings
                {
                    Type = AgentConfigurationType.ServicesMonitoring,
                    Rules = keyedConfigurationCollection,
                    LastModified = model.LastModified
                };
            return legacyConfigurationSettings;
        }

        public static void FillFromModel(this ServicesConfigurationSettings legacyConfiguration, ServicesConfigurationModel coreModel)
        {
            // A whole settings object is built, but only Rules and LastModified are copied, so the
            // target keeps its Type and other members, and its rule collection is replaced rather
            // than merged.
            var configurationSettingsFromModel = coreModel.Map();
            legacyConfiguration.Rules = configurationSettingsFromModel.Rules;
            legacyConfiguration.LastModified = configurationSettingsFromModel.LastModified;
        }

    }

    public class ServicesMonitoringConfigurationComponent : SingleObjectComponent<ServicesConfigurationModel>, IServicesMonitoringConfigurationComponent
    {
        private const string DynamicAgentConfigurationCategory = "DynamicAgentConfiguration";

        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = ModuleNames.ServicesMonitoring,
            Priority = FolderTreeSync.IndexSequence.MinIndex,
        };

        public ServicesMonitoringConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision => 4;

        private Func<PublicConfiguration, ServicesConfigurationSettings> getLegacyConfig =>
            (c) =>
            {
                BaseAgentConfiguration configuration;
                c.DynamicAgentConfigurations.ConfigurationSettings.TryGetValue(AgentConfigurationType.ServicesMonitoring.ToString(), out configuration);
                // A missing key leaves configuration null, and an entry of another type also gives
                // null from the as cast. In both cases the default model is mapped to a new
                // settings object, which is not added to the dictionary.
                return configuration as ServicesConfigurationSettings ?? GetDefaultCoreObject().Map();
            };

        protected override ServicesConfigurationModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return this.getLegacyConfig(publicConfig).ToModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(ServicesConfigurationModel obj)
        {
            // The lookup runs before the null check. When no services entry exists, the object
            // that gets filled is the new default-based object from getLegacyConfig.
            var legacyConfig = this.getLegacyConfig(this.PublicConfiguration);
            if (obj == null)
                return;

            legacyConfig.FillFromModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return getLegacyConfig(publicConfig);
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>()
            {
                DynamicAgentConfigurationCategory
            };
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Two filters apply: the update must touch the DynamicAgentConfiguration category, and
            // at least one element update must resolve to a ServicesConfigurationSettings
            // instance. Updates to other agent configuration types in the same category cause no
            // reload.
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates))
            {
                var modifiedConfigFields = e.ElementUpdates.Where(eu =>
                    ConfigurationAdapter<PublicConfiguration>.FindElementInstance(eu, nameof(PublicConfiguration.DynamicAgentConfigurations), typeof(ServicesConfigurationSettings))
                        is ServicesConfigurationSettings).ToList();

                if (modifiedConfigFields.Any())
                {
                    // The models are reread from the current PublicConfiguration, not taken from
                    // the event payload.
                    var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
                    UpdateObject(models);
                }
            }
        }
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => 1;

        protected override ServicesConfigurationModel GetDefaultCoreObject()
        {
            return ServicesConfigurationModel.Default;
        }

        /// <summary>
        /// Each call maps the current Object to a new settings object, so edits to the result do
        /// not reach the component.
        /// </summary>
        public ServicesConfigurationSettings MapModel()
        {
            return this.Object.Map();
        }

        public void UpdateConfig(ServicesConfigurationModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            // A null argument falls back to the current Object and then to the default, so
            // UpdateObject never receives null from this method.
            var objToUpdate = newObject ?? Object ?? ServicesConfigurationModel.Default;
            UpdateObject(objToUpdate); //update first the in-memory config
            // The returned task is discarded, so UpdateConfig returns without waiting for the core
            // submission to finish.
            _ = SubmitChanges(objToUpdate, callback: null, anonymizeData: false); //and then update the core config
        }
    }
}
