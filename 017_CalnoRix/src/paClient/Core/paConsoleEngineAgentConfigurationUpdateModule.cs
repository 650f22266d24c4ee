/*
 * Supplies the process-reduction part of agent configuration to the engine, reporting its type as
 * ProcessReduction and its supported version as 0.0.0.0. Settings can arrive three ways: mapped
 * from a ProcessReductionModel revision, copied from another update module, or loaded from a
 * ProcessReductionSettings object, with inputs of other types ignored by the first and last.
 * Settings is then served back as a freshly built update module whenever a folder's configuration
 * is requested, so such a request fails until one of the three paths has run.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents;

namespace paClient.Core
{
    internal class paConsoleEngineAgentConfigurationUpdateModule : IEngineAgentConfigurationProvider
    {
        private long m_modified;
        private readonly Version supportedVersion = new Version(0, 0, 0, 0);

        public paConsoleEngineAgentConfigurationUpdateModule()
        {
            this.ConfigurationModule = new AgentConfigurationUpdateModule();
        }

        public AgentConfigurationType AgentConfigurationType
        {
            get { return AgentConfigurationType.ProcessReduction; }
        }

        public long LastModified
        {
            get { return this.m_modified; }
            set { this.m_modified = value; }
        }

        public AgentConfigurationUpdateModule ConfigurationModule { get; set; }

        public ProcessReductionSettings Settings { get; private set; }
        
        public void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig)
        {
            // Any config that is not a ProcessReductionModel, null included, leaves Settings and
            // LastModified unchanged; unlike LoadConfiguration, this path does not touch
            // ConfigurationModule.
            if (!(newConfig is ProcessReductionModel legacyReductionModel)) {
                return;
            }

            Settings = legacyReductionModel.Map();
            LastModified = legacyReductionModel.LastModified;
        }

        public Version SupportedVersion
        {
            get { return this.supportedVersion; }
        }

        public void UpdateConfiguration(AgentConfigurationUpdateModule module)
        {
            ConfigurationModule.LastModified = module.LastModified;
            ConfigurationModule.ConfigurationElement = module.ConfigurationElement;
            // The explicit cast throws InvalidCastException when the element is of another type; a
            // null element passes through and leaves Settings null.
            Settings = (ProcessReductionSettings)module.ConfigurationElement;
        }

        public void LoadConfiguration(BaseAgentConfiguration config)
        {
            if (!(config is ProcessReductionSettings processReductionSettings))
                return;
            // The chained assignment keeps the module's timestamp and this object's timestamp
            // equal to the loaded settings.
            this.ConfigurationModule.LastModified = this.LastModified = processReductionSettings.LastModified;
            this.ConfigurationModule.ConfigurationElement = processReductionSettings;
            this.Settings = processReductionSettings;
        }
        
        public AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId)
        {
            // The folder id is not used, so every folder gets the same settings, rebuilt from
            // Settings, which must already be set or the rebuild throws on its first dereference.
            return GetLegacyProcessReductionModule(Settings);
        }

        private AgentConfigurationUpdateModule GetLegacyProcessReductionModule(ProcessReductionSettings settings)
        {
            // The new lists are filled from settings rather than reused, so adding or removing
            // rules in the returned module does not change the lists held in Settings.
            var processReductionClientSettings = new ProcessReductionSettings()
            {
                LastModified = Settings.LastModified,
                Enable = settings.Enable,
                InclusionList = new KeyedConfigurationCollection<AgentConfigurationRule>(),
                ExclusionList = new KeyedConfigurationCollection<AgentConfigurationRule>()
            };
           
            foreach (var agentConfigurationRule in settings.InclusionList)
            {
                processReductionClientSettings.InclusionList.Add(agentConfigurationRule);
            }

            foreach (var agentConfigurationRule in settings.ExclusionList)
            {
                processReductionClientSettings.ExclusionList.Add(agentConfigurationRule);
            }

            // settings.ThresholdRule must be non-null; its four values are copied into a new rule
            // object.
            processReductionClientSettings.ThresholdRule = new ProcessReductionThresholdRule
            {
                CPU = settings.ThresholdRule.CPU,
                RAM = settings.ThresholdRule.RAM,
                DiskIOPS = settings.ThresholdRule.DiskIOPS,
                ConsistencyDurationInSeconds = settings.ThresholdRule.ConsistencyDurationInSeconds
            };

            return new AgentConfigurationUpdateModule()
            {
                ConfigurationElement = processReductionClientSettings,
                LastModified = processReductionClientSettings.LastModified,
                Type = AgentConfigurationType.ProcessReduction
            };
        }
    }
}
