using System;
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{
    /// <summary>
    /// Agent settings for collecting browser tab data through the Chrome and Edge extensions.
    /// </summary>
    public class ChromiumDataCollectionAgentConfigurationModel : BaseDynamicAgentConfigurationModel, IEquatable<ChromiumDataCollectionAgentConfigurationModel>
    {
        public ChromiumDataCollectionAgentConfigurationModel(long lastModified, bool enableBrowserTabsCollection, uint listenerPortNumber, string listenerUrl, int tabDataCollectionPeriodInSeconds, string chromeExtensionId, string edgeExtensionId)
        {
            LastModified = lastModified;
            EnableBrowserTabsCollection = enableBrowserTabsCollection;
            ListenerPortNumber = listenerPortNumber;
            ListenerUrl = listenerUrl;
            TabDataCollectionPeriodInSeconds = tabDataCollectionPeriodInSeconds;
            ChromeExtensionId = chromeExtensionId;
            EdgeExtensionId = edgeExtensionId;
        }

        public override AgentConfigurationType Type => AgentConfigurationType.ChromiumDataCollection;

        public bool EnableBrowserTabsCollection { get; }

        public uint ListenerPortNumber { get; }

        public string ListenerUrl { get; }

        public int TabDataCollectionPeriodInSeconds { get; }

        public string ChromeExtensionId { get; }

        public string EdgeExtensionId { get; }

        public ChromiumDataCollectionAgentConfigurationModel Clone()
        {
            return new ChromiumDataCollectionAgentConfigurationModel(LastModified, EnableBrowserTabsCollection, ListenerPortNumber, ListenerUrl, TabDataCollectionPeriodInSeconds, ChromeExtensionId, EdgeExtensionId);
        }

        /// <summary>
        /// LastModified is not compared, as in the other agent configuration models.
        /// </summary>
        public bool Equals(ChromiumDataCollectionAgentConfigurationModel other)
        {
            return other != null
                   && EnableBrowserTabsCollection == other.EnableBrowserTabsCollection
                   && ListenerPortNumber == other.ListenerPortNumber
                   && ListenerUrl == other.ListenerUrl
                   && TabDataCollectionPeriodInSeconds == other.TabDataCollectionPeriodInSeconds
                   && ChromeExtensionId == other.ChromeExtensionId
                   && EdgeExtensionId == other.EdgeExtensionId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ChromiumDataCollectionAgentConfigurationModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = EnableBrowserTabsCollection.GetHashCode();
                hashCode = hashCode * -1521134295 + (int)ListenerPortNumber;
                hashCode = hashCode * -1521134295 + (ListenerUrl != null ? ListenerUrl.GetHashCode() : 0);
                hashCode = hashCode * -1521134295 + TabDataCollectionPeriodInSeconds;
                hashCode = hashCode * -1521134295 + (ChromeExtensionId != null ? ChromeExtensionId.GetHashCode() : 0);
                return hashCode * -1521134295 + (EdgeExtensionId != null ? EdgeExtensionId.GetHashCode() : 0);
            }
        }
    }
}
