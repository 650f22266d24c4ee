using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The application load time settings of the agents.
    /// </summary>
    public interface IAgentAppLoadTimeSettingsComponent : ISingleObjectComponent<AgentAppLoadTimeSettingsModel>
    {
    }
}
