/*
 * Converts settings models into agent configuration types through extension methods, each building
 * a fresh target object from the source's properties. Outbound settings come either from an
 * OutboundConnectionAgentConfigurationModel or from AgentSettingsModel, and Chromium settings come
 * from either of two Chromium model types. The two sources differ in which fields they carry, so
 * the results from each path are not field-for-field identical.
 */
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels;

using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents.Extentions
{
    public static class AgentConfigurationExtensions
    {
        /// <summary>
        /// Copies the timestamp, the enabled flag and Type; there is no null check, so a null
        /// receiver throws NullReferenceException on the first property read.
        /// </summary>
        public static OutboundConnectionSettings ToAgentConfiguration(this OutboundConnectionAgentConfigurationModel outboundConnectionAgentConfigurationModel)
        {
            return new OutboundConnectionSettings()
            {
                LastModified = outboundConnectionAgentConfigurationModel.LastModified,
                OutboundEnabled = outboundConnectionAgentConfigurationModel.IsOutboundEnabled,
                Type = outboundConnectionAgentConfigurationModel.Type,
            };
        }

        /// <summary>
        /// Maps every listener, extension-id and collection-period field along with Type, so the
        /// result mirrors the configuration model one to one.
        /// </summary>
        public static ChromiumDataCollectionConnectionSettings ToAgentConfiguration(this ChromiumDataCollectionAgentConfigurationModel chromiumDataCollectionAgentConfigurationModel)
        {
            return new ChromiumDataCollectionConnectionSettings()
            {
                LastModified = chromiumDataCollectionAgentConfigurationModel.LastModified,
                Type = chromiumDataCollectionAgentConfigurationModel.Type,
                EnableBrowserTabsCollection = chromiumDataCollectionAgentConfigurationModel.EnableBrowserTabsCollection,
                ListenerPortNumber = chromiumDataCollectionAgentConfigurationModel.ListenerPortNumber,
                ListenerUrl = chromiumDataCollectionAgentConfigurationModel.ListenerUrl,
                TabDataCollectionPeriodInSeconds = chromiumDataCollectionAgentConfigurationModel.TabDataCollectionPeriodInSeconds,
                ChromeExtensionId = chromiumDataCollectionAgentConfigurationModel.ChromeExtensionId,
                EdgeExtensionId = chromiumDataCollectionAgentConfigurationModel.EdgeExtensionId,
            };
        }

        /// <summary>
        /// Takes LastModified from ModifiedDateUtcSqn and sets no Type, so Type keeps whatever
        /// default ChromiumDataCollectionConnectionSettings gives it.
        /// </summary>
        public static ChromiumDataCollectionConnectionSettings ToAgentConfiguration(this ChromiumDataCollectionSettingsModel chromiumDataCollectionSettingsModel)
        {
            return new ChromiumDataCollectionConnectionSettings()
            {
                LastModified = chromiumDataCollectionSettingsModel.ModifiedDateUtcSqn,
                EnableBrowserTabsCollection = chromiumDataCollectionSettingsModel.EnableBrowserTabsCollection,
                ListenerPortNumber = chromiumDataCollectionSettingsModel.ListenerPortNumber,
                ListenerUrl = chromiumDataCollectionSettingsModel.ListenerUrl,
                TabDataCollectionPeriodInSeconds = chromiumDataCollectionSettingsModel.TabDataCollectionPeriodInSeconds,
                ChromeExtensionId = chromiumDataCollectionSettingsModel.ChromeExtensionId,
                EdgeExtensionId = chromiumDataCollectionSettingsModel.EdgeExtensionId,
            };
        }

        /// <summary>
        /// Reads only the outbound flag and its change sequence from the broader agent settings;
        /// Type is left unset here, unlike the overload that takes the configuration model.
        /// </summary>
        public static OutboundConnectionSettings ToAgentConfiguration(this AgentSettingsModel agentSettingsModel)
        {
            return new OutboundConnectionSettings()
            {
                LastModified = agentSettingsModel.EnableOutboundLastChangeSqn,
                OutboundEnabled = agentSettingsModel.EnableOutboundCommunication,
            };
        }

        /// <summary>
        /// Builds the configuration model instead of the settings object, using the same two source
        /// fields as the overload above, so both paths agree on timestamp and flag.
        /// </summary>
        public static OutboundConnectionAgentConfigurationModel ToAgentConfigurationModel(this AgentSettingsModel agentSettingsModel)
        {
            return new OutboundConnectionAgentConfigurationModel(
                lastModified: agentSettingsModel.EnableOutboundLastChangeSqn,
                isOutboundEnabled: agentSettingsModel.EnableOutboundCommunication);
        }
    }
}
