/*
 * Keeps the outbound connection setting for an agent, and the only setting value it copies is
 * OutboundEnabled. LoadConfiguration, UpdateConfiguration and
 * EngineUpdateConfigurationFromRevision each replace Settings from a different input shape.
 * GetAgentConfigurationByFolderId then returns a new module built from whatever Settings holds at
 * the time of the call.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels;
using CalnoRix.ZalriVio.CoreComponents.Extentions;
using System;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public class OutboundEngineAgentConfigurationProvider : IEngineAgentConfigurationProvider, ICommonAgentConfigurationProvider
    {
        public AgentConfigurationType AgentConfigurationType => AgentConfigurationType.OutboundConnection;

        public OutboundEngineAgentConfigurationProvider()
        {
        }

        public long LastModified { get; set; }

        public AgentConfigurationUpdateModule ConfigurationModule { get; set; } = new AgentConfigurationUpdateModule();

        public OutboundConnectionSettings Settings { get; private set; }

        /// <summary>
        /// The direct cast throws InvalidCastException if the element is not
        /// OutboundConnectionSettings. LastModified on the provider itself is not touched, only the
        /// module's copy.
        /// </summary>
        public void UpdateConfiguration(AgentConfigurationUpdateModule module)
        {
            ConfigurationModule.LastModified = module.LastModified;
            ConfigurationModule.ConfigurationElement = module.ConfigurationElement;
            Settings = (OutboundConnectionSettings)module.ConfigurationElement;
        }

        public void LoadConfiguration(BaseAgentConfiguration config)
        {
            // Inputs of any other type return early, so a mismatched config is silently skipped.
            if (config is not OutboundConnectionSettings settings)
                return;

            ConfigurationModule.LastModified = LastModified = settings.LastModified;
            ConfigurationModule.ConfigurationElement = settings;
            Settings = settings;
        }

        public AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId)
        {
            // Needs Settings to be set already; a null Settings throws NullReferenceException. The
            // result is a separate object, so changes to it do not reach the stored Settings.
            var result = new AgentConfigurationUpdateModule()
            {
                ConfigurationElement = new OutboundConnectionSettings()
                {
                    OutboundEnabled = Settings.OutboundEnabled,
                    LastModified = Settings.LastModified,
                    Type = Settings.Type
                },
                LastModified = Settings.LastModified,
                Type = Settings.Type
            };
            return result;
        }

        public void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig)
        {
            if (newConfig is not OutboundConnectionAgentConfigurationModel outboundConnectionAgentConfigurationModel)
                return;

            // Unlike the two methods above, this leaves ConfigurationModule untouched and updates
            // only Settings and LastModified.
            Settings = outboundConnectionAgentConfigurationModel.ToAgentConfiguration();
            LastModified = outboundConnectionAgentConfigurationModel.LastModified;
        }

        public Version SupportedVersion { get; } = new Version(9, 0, 5, 0);
    }
}
