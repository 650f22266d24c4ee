/*
 * Holds the services-monitoring settings for the engine and serves them to agents. Settings arrive
 * in one of three ways: as an engine revision mapped from a ServicesConfigurationModel, as an
 * update module, or through LoadConfiguration. GetAgentConfigurationByFolderId packages the
 * current rules into a new update module. Settings stays null until one of those paths has run,
 * and GetAgentConfigurationByFolderId needs it set.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public class ServicesEngineAgentConfigurationProvider : IEngineAgentConfigurationProvider

    {
        private long _lastModified;
        private AgentConfigurationUpdateModule _configurationModule;
        private ServicesConfigurationSettings _settings;
        private readonly Version _supportedVersion = new Version(0, 0, 0, 0);


        public ServicesEngineAgentConfigurationProvider()
        {
            _configurationModule = new AgentConfigurationUpdateModule();
        }

        public AgentConfigurationType AgentConfigurationType => AgentConfigurationType.ServicesMonitoring;

        public long LastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                _lastModified = value;
            }
        }

        public AgentConfigurationUpdateModule ConfigurationModule
        {
            get
            {
                return _configurationModule;
            }
            set
            {
                _configurationModule = value;
            }
        }

        public ServicesConfigurationSettings Settings
        {
            get
            {
                return _settings;
            }
            private set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Inputs of any other model type are ignored. Only Settings and LastModified change here;
        /// ConfigurationModule keeps whatever an earlier UpdateConfiguration or LoadConfiguration
        /// put there.
        /// </summary>
        public void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig)
        {
            if (!(newConfig is ServicesConfigurationModel model))
                return;

            Settings = model.Map();
            LastModified = newConfig.LastModified;
        }

        public Version SupportedVersion => _supportedVersion;

        /// <summary>
        /// Copies values into the existing ConfigurationModule instead of replacing it, so anyone
        /// holding that object sees the change. The cast requires ConfigurationElement to be
        /// ServicesConfigurationSettings and throws otherwise.
        /// </summary>
        public void UpdateConfiguration(AgentConfigurationUpdateModule module)
        {
            ConfigurationModule.LastModified = module.LastModified;
            ConfigurationModule.ConfigurationElement = module.ConfigurationElement;
            Settings = (ServicesConfigurationSettings) module.ConfigurationElement;
        }

        public void LoadConfiguration(BaseAgentConfiguration config)
        {
            if (!(config is ServicesConfigurationSettings model))
                return;

            // The chained assignment sets both the provider's and the module's LastModified from
            // the loaded settings.
            ConfigurationModule.LastModified = LastModified = model.LastModified;
            ConfigurationModule.ConfigurationElement = model;
            Settings = model;
        }

        /// <summary>
        /// folderId is not used, so every folder gets the same rules.
        /// </summary>
        public AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId) => GetServiceConfigByRules(Settings.Rules);

        /// <summary>
        /// A new collection is filled so the returned model does not share its collection instance
        /// with Settings. Its LastModified is taken from Settings.
        /// </summary>
        private AgentConfigurationUpdateModule GetServiceConfigByRules(CalnoRix.Configuration.KeyedConfigurationCollection<AgentConfigurationRule> rules)
        {
            ServicesConfigurationSettings model = new ServicesConfigurationSettings();
            CalnoRix.Configuration.KeyedConfigurationCollection<AgentConfigurationRule> newRules = new CalnoRix.Configuration.KeyedConfigurationCollection<AgentConfigurationRule>();
            foreach (var rule in rules)
                newRules.Add(rule);

            model.Rules = newRules;
            model.LastModified = this.Settings.LastModified;

            return new AgentConfigurationUpdateModule()
            {
                ConfigurationElement = model,
                LastModified = model.LastModified,
                Type = AgentConfigurationType.ServicesMonitoring
            };
        }
    }
}
