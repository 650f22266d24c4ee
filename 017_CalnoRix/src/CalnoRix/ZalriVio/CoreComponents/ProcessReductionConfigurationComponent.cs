/*
 * Converts process reduction settings between the legacy ProcessReductionSettings, held in the
 * public configuration's dynamic agent configurations, and the core ProcessReductionModel, and
 * keeps the two in step through a component. Extension methods map both ways: ToModel turns rule
 * collections into plain name lists, and Map rebuilds keyed rule collections from those names. The
 * component looks up the legacy entry under the ProcessReduction type name and falls back to the
 * mapped default model when that entry is absent. When a configuration update touches a
 * ProcessReductionSettings element, the component rebuilds the core model, and UpdateConfig stores
 * a model locally and then submits it.
 */
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class LegacyProcessReductionConfigurationExtensions
    {
        public static ProcessReductionModel ToModel(this ProcessReductionSettings legacyProcessReductionSettings)
        {
            var legacyInclusionList = legacyProcessReductionSettings.InclusionList.Values;
            var legacyExclusionList = legacyProcessReductionSettings.ExclusionList.Values;
            var legacyThresholdRule = legacyProcessReductionSettings.ThresholdRule;


            // Only each rule's Name reaches the model, so any other rule data in the legacy
            // collections is lost in the round trip through Map.
            return new ProcessReductionModel(legacyInclusionList.Select(x => x.Name).ToList(),
                legacyExclusionList.Select(x => x.Name).ToList(),
                legacyThresholdRule.ToModel(),
                legacyProcessReductionSettings.Enable,
                legacyProcessReductionSettings.LastModified);
        }
        public static ProcessReductionThresholdRuleModel ToModel(this ProcessReductionThresholdRule legacyThresholdRule)
        {
            return new ProcessReductionThresholdRuleModel(legacyThresholdRule.CPU,
                legacyThresholdRule.RAM,
                legacyThresholdRule.DiskIOPS,
                legacyThresholdRule.ConsistencyDurationInSeconds);
        }
        public static ProcessReductionSettings Map(this ProcessReductionModel model)
        {
            var incllistDict = new KeyedConfigurationCollection<AgentConfigurationRule>();
            // The dictionary is keyed by each new rule's RuleId, so two rules with the same RuleId
            // make ToDictionary throw before anything is added.
            incllistDict.AddMany(model.InclusionList.ToList()
                .ConvertAll((x) => new AgentConfigurationRule() { Name = x })
                .ToDictionary((x) => x.RuleId));

            var excllistDict = new KeyedConfigurationCollection<AgentConfigurationRule>();
            excllistDict.AddMany(model.ExclusionList.ToList()
                .ConvertAll((x) => new AgentConfigurationRule() { Name = x })
                .ToDictionary((x) => x.RuleId));

            // Type is set to ProcessReduction so the object matches the key that
            // GetLegacyFromConfigurationFunc uses for its lookup.
            var legacyConfiguration = new ProcessReductionSettings()
            {
                Enable = model.Enable,
                ThresholdRule = new ProcessReductionThresholdRule()
                {
                    CPU = model.ThresholdRuleModel.CPU,
                    RAM = model.ThresholdRuleModel.RAM,
                    DiskIOPS = model.ThresholdRuleModel.DiskIOPS,
                    ConsistencyDurationInSeconds = model.ThresholdRuleModel.ConsistencyDurationInSeconds
                },
                InclusionList = incllistDict,
                ExclusionList = excllistDict,
                Type = global::ZalriVio.Common.Enums.AgentConfigurationType.ProcessReduction,
                LastModified = model.LastModified
            };
            return legacyConfiguration;
        }
        /// <summary>
        /// Writes into the existing legacy instance instead of returning a new one, so whatever
        /// holds that instance sees the change. Threshold values are copied field by field onto the
        /// existing ThresholdRule, which must not be null, while both rule collections are replaced
        /// with the freshly mapped ones.
        /// </summary>
        public static void FillFromModel(this ProcessReductionSettings legacyConfiguration, ProcessReductionModel coreModel)
        {
            var mapped = coreModel.Map();
            legacyConfiguration.Enable = mapped.Enable;
            legacyConfiguration.ThresholdRule.CPU = mapped.ThresholdRule.CPU;
            legacyConfiguration.ThresholdRule.RAM = mapped.ThresholdRule.RAM;
            legacyConfiguration.ThresholdRule.DiskIOPS = mapped.ThresholdRule.DiskIOPS;
            legacyConfiguration.ThresholdRule.ConsistencyDurationInSeconds = mapped.ThresholdRule.ConsistencyDurationInSeconds;
            legacyConfiguration.InclusionList = mapped.InclusionList;
            legacyConfiguration.ExclusionList = mapped.ExclusionList;
            legacyConfiguration.LastModified = mapped.LastModified;
        }
    }
    public class ProcessReductionConfigurationComponent : SingleObjectComponent<ProcessReductionModel>, IProcessReductionConfigurationComponent
    {
        /// <summary>
        /// MinIndex is used as this model's priority in the folder tree sync order.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor()
        {
            ModelName = ModuleNames.ProcessReduction,
            Priority = FolderTreeSync.IndexSequence.MinIndex
        };
        
        public ProcessReductionConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision => 4;

        /// <summary>
        /// TryGetValue leaves conf null when the key is missing, and the as cast yields null for an
        /// entry of another type. In both cases a freshly mapped default is returned, and that
        /// object is not placed in the dictionary.
        /// </summary>
        private System.Func<PublicConfiguration, ProcessReductionSettings> GetLegacyFromConfigurationFunc =>
            (publicConfig) =>
            {
                publicConfig.DynamicAgentConfigurations.ConfigurationSettings.TryGetValue(global::ZalriVio.Common.Enums.AgentConfigurationType.ProcessReduction.ToString(), out BaseAgentConfiguration conf);
                return conf as ProcessReductionSettings ?? GetDefaultCoreObject().Map();
            };

        protected override ProcessReductionModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var legacyConfiguration = GetLegacyFromConfigurationFunc.Invoke(publicConfig);
            return legacyConfiguration.ToModel();
        }

        /// <summary>
        /// A null model leaves the legacy settings unchanged.
        /// </summary>
        protected override void FillLegacyConfigurationFromCoreObject(ProcessReductionModel obj)
        {
            var legacyConfiguration = GetLegacyFromConfigurationFunc.Invoke(this.PublicConfiguration);
            if (obj != null)
                legacyConfiguration.FillFromModel(obj);
        }
        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return GetLegacyFromConfigurationFunc.Invoke(publicConfig);
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>() { "DynamicAgentConfiguration" };
        }

        /// <summary>
        /// Filters in two steps: first the update must touch the DynamicAgentConfiguration
        /// category, then at least one element update must resolve to a ProcessReductionSettings
        /// instance. Only then is the core model rebuilt from the current public configuration.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            if (GetLegacyConfigurationCategories().Any(c => e.HasCategotyUpdates(c)))
            {
                if (e.ElementUpdates.Any(u => (ConfigurationAdapter<PublicConfiguration>.FindElementInstance(u, "DynamicAgentConfiguration", typeof(ProcessReductionSettings)) as ProcessReductionSettings) != null))
                {
                    var coreModel = GetModelsFromLegacyConfiguration(PublicConfiguration);
                    UpdateObject(coreModel);
                }
            }
        }

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion { get; } = 1;

        /// <summary>
        /// Builds a new ProcessReductionSettings from the current core object instead of returning
        /// the instance stored in the configuration.
        /// </summary>
        public ProcessReductionSettings MapModel()
        {
            return Object.Map();
        }

        public void UpdateConfig(ProcessReductionModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            // Falls back in order: the given model, then the current object, then the default. For
            // example, UpdateConfig(null) with no current object stores and submits
            // ProcessReductionModel.Default.
            var prrm = newObject ?? Object ?? ProcessReductionModel.Default;
            UpdateObject(new[] { prrm });
            var changesboard = this.SubmitChanges(prrm);
        }

        protected override ProcessReductionModel GetDefaultCoreObject()
        {
            return ProcessReductionModel.Default;
        }

    }
}
