/*
 * Adds engine operations to the common agent configuration provider: loading a base configuration,
 * finding the configuration module for a folder id, applying a new dynamic configuration revision,
 * and reporting the supported version.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.AgentConfiguration;
using System;
using ZalriVio.Common.Serialization.Configuration.Json.Agent;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public interface IEngineAgentConfigurationProvider : ICommonAgentConfigurationProvider
    {
        void LoadConfiguration(BaseAgentConfiguration config);

        AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId);

        void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig);

        Version SupportedVersion { get; }

    }
}
