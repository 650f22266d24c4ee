/*
 * Holds the Chromium data collection settings for an agent and hands out copies of them. Settings
 * arrive in one of three ways: LoadConfiguration takes a typed settings object,
 * UpdateConfiguration takes a wrapped update module, and EngineUpdateConfigurationFromRevision
 * converts a revision model. LastModified, ConfigurationModule and Settings are the shared state.
 * GetAgentConfigurationByFolderId reads Settings, so one of the three inputs must have set it
 * first.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.CoreComponents.Extentions;
using System;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public class ChromiumDataCollectionEngineAgentConfigurationProvider : IEngineAgentConfigurationProvider, ICommonAgentConfigurationProvider
    {
        public AgentConfigurationType AgentConfigurationType => AgentConfigurationType.ChromiumDataCollection;

        public ChromiumDataCollectionEngineAgentConfigurationProvider()
        {
        }

        public long LastModified { get; set; }

        public AgentConfigurationUpdateModule ConfigurationModule { get; set; } = new AgentConfigurationUpdateModule();

        public ChromiumDataCollectionConnectionSettings Settings { get; private set; }

        /// <summary>
        /// The element is cast directly, so an element of another settings type throws
        /// InvalidCastException. Only the module's timestamp changes here; the provider's own
        /// LastModified property keeps its old value.
        /// </summary>
        public void UpdateConfiguration(AgentConfigurationUpdateModule module)
        {
            ConfigurationModule.LastModified = module.LastModified;
            ConfigurationModule.ConfigurationElement = module.ConfigurationElement;
            Settings = (ChromiumDataCollectionConnectionSettings)module.ConfigurationElement;
        }

        public void LoadConfiguration(BaseAgentConfiguration config)
        {
            // Any other configuration type is ignored without error and leaves all state as it
            // was.
            if (config is not ChromiumDataCollectionConnectionSettings settings)
                return;

            // The chained assignment gives the property and the module the same timestamp.
            ConfigurationModule.LastModified = LastModified = settings.LastModified;
            ConfigurationModule.ConfigurationElement = settings;
            Settings = settings;
        }

        public AgentConfigurationUpdateModule GetAgentConfigurationByFolderId(string folderId)
        {
            // Builds a fresh settings object field by field, so a caller who edits the returned
            // module does not change the stored Settings. If Settings is still null at this point,
            // reading it throws NullReferenceException.
            var result = new AgentConfigurationUpdateModule()
            {
                ConfigurationElement = new ChromiumDataCollectionConnectionSettings()
                {
                    LastModified = Settings.LastModified,
                    Type = Settings.Type,
                    EnableBrowserTabsCollection = Settings.EnableBrowserTabsCollection,
                    ListenerPortNumber = Settings.ListenerPortNumber,
                    ListenerUrl = Settings.ListenerUrl,
                    TabDataCollectionPeriodInSeconds = Settings.TabDataCollectionPeriodInSeconds,
                    ChromeExtensionId = Settings.ChromeExtensionId,
                    EdgeExtensionId = Settings.EdgeExtensionId,
                },
                LastModified = Settings.LastModified,
                Type = Settings.Type
            };
            return result;
        }

        public void EngineUpdateConfigurationFromRevision(BaseDynamicAgentConfigurationModel newConfig)
        {
            if (newConfig is not ChromiumDataCollectionAgentConfigurationModel chromiumDataCollectionAgentConfigurationModel)
                return;

            // Only Settings and LastModified change here; ConfigurationModule keeps whatever the
            // last load or update put in it.
            Settings = chromiumDataCollectionAgentConfigurationModel.ToAgentConfiguration();
            LastModified = chromiumDataCollectionAgentConfigurationModel.LastModified;
        }

        public Version SupportedVersion { get; } = new Version(9, 0, 5, 0);
    }
}
