using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The active application (window title) monitoring settings of the agents.
    /// </summary>
    public interface IAgentActiveAppSettingsComponent : ISingleObjectComponent<AgentActiveAppSettingsModel>
    {
    }
}
