using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// Holds the current configuration of one kind for the agents.
    /// </summary>
    public interface ICommonAgentConfigurationProvider
    {
        AgentConfigurationType AgentConfigurationType { get; }

        long LastModified { get; set; }

        AgentConfigurationUpdateModule ConfigurationModule { get; set; }

        void UpdateConfiguration(AgentConfigurationUpdateModule module);
    }
}
