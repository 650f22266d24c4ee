namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{
    /// <summary>
    /// The browser tab collection settings as the configuration service stores them: the same
    /// values as the agent configuration, stamped with the sequence of their last change.
    /// </summary>
    public class ChromiumDataCollectionSettingsModel
    {
        public long ModifiedDateUtcSqn { get; set; }

        public bool EnableBrowserTabsCollection { get; set; }

        public uint ListenerPortNumber { get; set; }

        public string ListenerUrl { get; set; }

        public int TabDataCollectionPeriodInSeconds { get; set; }

        public string ChromeExtensionId { get; set; }

        public string EdgeExtensionId { get; set; }
    }
}
