using System;

namespace CalnoRix.ZalriVio.AgentConfiguration.Models
{
    /// <summary>
    /// The browser tab collection settings sent to agents: where the agent listens for the Chrome
    /// and Edge extensions, which extensions it accepts and how often tab data is collected.
    /// </summary>
    [Serializable]
    public class ChromiumDataCollectionConnectionSettings : BaseAgentConfiguration
    {
        public bool EnableBrowserTabsCollection { get; set; }

        public uint ListenerPortNumber { get; set; }

        public string ListenerUrl { get; set; }

        public int TabDataCollectionPeriodInSeconds { get; set; }

        public string ChromeExtensionId { get; set; }

        public string EdgeExtensionId { get; set; }
    }
}
