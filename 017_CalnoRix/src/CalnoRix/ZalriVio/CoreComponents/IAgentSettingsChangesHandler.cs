/*
 * Callback contract that receives an instance descriptor and the agent settings model when agent
 * settings change.
 */
using CalnoRix.Configuration;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAgentSettingsChangesHandler
    {
        void OnAgentSettingsChanged(
            ConfigurationInstanceDescriptor configurationInstanceDescriptor,
            AgentSettingsModel agentSettings);
    }
}
