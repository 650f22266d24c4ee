/*
 * Engine-side agent configuration manager with an Init step. It reports the latest configuration
 * update for a given agent version. It then returns the configuration modules for a folder, based
 * on that update description.
 */
using ZalriVio.Common.Serialization.Configuration.Json.Agent;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.AgentConfiguration;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public interface IEngineAgentConfigurationManager
    {
        void Init();
        AgentConfigurationLatestUpdateModule GetConfigurationLatestUpdate(Version agentVersion);
        List<AgentConfigurationUpdateModule> GetLatestConfiguration(string folderId, AgentConfigurationLatestUpdateModule toUpdate);
    }
}
