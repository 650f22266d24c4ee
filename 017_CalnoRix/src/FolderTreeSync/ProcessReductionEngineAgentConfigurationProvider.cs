/*
 * Holds process reduction settings: an enable flag, an inclusion list, an exclusion list and CPU,
 * RAM and disk IOPS thresholds. Load, update and revision inputs each replace Settings, and the
 * first two also refresh ConfigurationModule. GetAgentConfigurationByFolderId hands out a copy
 * through CreateConfigurationModule. That copy has its own rule collections and its own threshold
 * object, so callers can change it without touching the stored settings.
 */
using System;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal class ProcessReductionEngineAgentConfigurationProvider : IEngineAgentConfigurationProvider, ICommonAgentConfigurationProvider
    {
        public ProcessReductionEngineAgentConfigurationProvider()
        {
            // The module is created here so that UpdateConfiguration and LoadConfiguration can
            // write into it straight away without a null check.
            ConfigurationModule = new AgentConfigurationUpdateModule();
        }

        public AgentConfigurationType AgentConfigurationType => AgentConfigurationType.ProcessReduction;

        public long LastModified { get; set; }

        public AgentConfigurationUpdateModule ConfigurationModule { get; set; }

        public ProcessReductionSettings Settings { get; private set; }

        public void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig)
        {
            // Any other revision model type returns early. Map turns the revision model into the
            // settings shape.
            if (newConfig is not ProcessReductionModel processReductionSettings)
                return;

            Settings = processReductionSettings.Map();
            LastModified = processReductionSettings.LastModified;
        }

        public Version SupportedVersion { get; } = new Version(0, 0, 0, 0);

        public void UpdateConfiguration(AgentConfigurationUpdateModule module)
        {
            ConfigurationModule.LastModified = module.LastModified;
            ConfigurationModule.ConfigurationElement = module.ConfigurationElement;
            // A null element casts to null and clears Settings. An element of another type throws
            // InvalidCastException.
            Settings = (ProcessReductionSettings)module.ConfigurationElement;
        }

        public void LoadConfiguration(BaseAgentConfiguration config)
        {
            if (config is not ProcessReductionSettings processReductionSettings)
                return;

            // The property and the module receive the same timestamp through the chained
            // assignment.
            ConfigurationModule.LastModified = LastModified = processReductionSettings.LastModified;
            ConfigurationModule.ConfigurationElement = processReductionSettings;
            Settings = processReductionSettings;
        }

        public AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId)
        {
            // Settings must already be set; a null value throws inside CreateConfigurationModule.
            return CreateConfigurationModule(Settings);
        }

        private AgentConfigurationUpdateModule CreateConfigurationModule(ProcessReductionSettings sourceSettings)
        {
            // LastModified is read from Settings rather than from sourceSettings. The only caller
            // passes Settings, so in practice both refer to the same object.
            var processReductionSettings = new ProcessReductionSettings()
            {
                LastModified = Settings.LastModified,
                Enable = sourceSettings.Enable,
            };

            // New collections are filled from the source lists, so adding or removing rules on the
            // returned copy leaves the stored lists unchanged. A null source list throws
            // NullReferenceException in the foreach.
            var dictionary = new KeyedConfigurationCollection<AgentConfigurationRule>();

            foreach (var keyValuePair in sourceSettings.InclusionList)
            {
                dictionary.Add(keyValuePair);
            }

            processReductionSettings.InclusionList = dictionary;

            var dictionary1 = new KeyedConfigurationCollection<AgentConfigurationRule>();

            foreach (var keyValuePair in sourceSettings.ExclusionList)
            {
                dictionary1.Add(keyValuePair);
            }

            processReductionSettings.ExclusionList = dictionary1;
            // Gives the copy a new threshold object, so editing the returned thresholds does not
            // change the stored rule.
            processReductionSettings.ThresholdRule = new ProcessReductionThresholdRule()
            {
                CPU = sourceSettings.ThresholdRule.CPU,
                RAM = sourceSettings.ThresholdRule.RAM,
                DiskIOPS = sourceSettings.ThresholdRule.DiskIOPS,
                ConsistencyDurationInSeconds = sourceSettings.ThresholdRule.ConsistencyDurationInSeconds
            };
            // Type is always set to ProcessReduction rather than read from the source settings.
            return new AgentConfigurationUpdateModule()
            {
                ConfigurationElement = processReductionSettings,
                LastModified = processReductionSettings.LastModified,
                Type = AgentConfigurationType.ProcessReduction
            };
        }
    }
}
