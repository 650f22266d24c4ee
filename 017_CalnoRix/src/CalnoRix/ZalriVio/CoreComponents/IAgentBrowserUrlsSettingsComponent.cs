using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The browser URL monitoring settings of the agents.
    /// </summary>
    public interface IAgentBrowserUrlsSettingsComponent : ISingleObjectComponent<AgentBrowserUrlsSettingsModel>
    {
    }
}
