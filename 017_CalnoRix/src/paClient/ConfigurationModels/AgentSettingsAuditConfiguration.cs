/*
 * Builds the audit configuration for the agent settings model as a single fluent chain. The chain
 * clears the default audit properties, fixes the object GUID and entity name, then pairs each
 * tracked property with a readable label. The tracked properties include fields of the nested
 * ChromiumDataCollectionAgentConfiguration object. The class holds no state, so no order of calls
 * is needed beyond calling Build.
 */
using System.Linq.Expressions;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace paClient.ConfigurationModels
{
    /// <summary>
    /// Holds no fields; all of its output comes from Build.
    /// </summary>
    internal class AgentSettingsAuditConfiguration
    {
        /// <summary>
        /// Empty constructor, so an instance can be created and Build called on it at once.
        /// </summary>
        public AgentSettingsAuditConfiguration()
        {
        }

        /// <summary>
        /// Each call creates and returns a new config object, so callers do not share one built
        /// instance.
        /// </summary>
        public AuditDetailsBuilderConfig<AgentSettingsModel> Build()
        {
            // The GUID is a fixed literal, so every built config carries the same object
            // identifier. The last six property expressions go through
            // ChromiumDataCollectionAgentConfiguration to reach its members, and each keeps its
            // own label.
            return new AuditDetailsBuilderConfig<AgentSettingsModel>().ClearDefaultAuditProperties()
                .WithExplicitObjectGuid("1C5E8A30-6443-474D-B7CA-5DEE23ED20DB")
                .WithEntityName("Agent Settings").WithCustomAuditProperty(x => x.DefaultPort,
                    "Agents will listen on this TCP port")
                .WithCustomAuditProperty(x => x.CheckPing,
                    "Check if machine answers a ping before deploying agent")
                .WithCustomAuditProperty(x => x.CheckPreRequisites,
                    "Check if machine has all necessary components installed before deploying agent")
                .WithCustomAuditProperty(x => x.IsTemporaryMode,
                    "Agents will be uninstalled automatically when not used")
                .WithCustomAuditProperty(x => x.IsAutoDeploy,
                    "Deploy agents automatically (from console only)")
                .WithCustomAuditProperty(x => x.IsAutoDeployFromMonitor,
                    "Deploy agents automatically (from monitor only)")
                .WithCustomAuditProperty(x => x.ForceEncryption, "Use only encrypted communication")
                .WithCustomAuditProperty(x => x.ExtractLocal, "Extract Local")
                .WithCustomAuditProperty(x => x.EnableAgentManager, "Enable ZalriVio Real Time Agent Manager")
                .WithCustomAuditProperty(x => x.EnableOutboundCommunication, "Enable agent outbound communication")
                .WithCustomAuditProperty(x => x.EnableOutboundLastChangeSqn,
                    "Enable outbound last change SQN")
                .WithCustomAuditProperty(x => x.ChromiumDataCollectionAgentConfiguration.EnableBrowserTabsCollection,
                    "Enable Browser Tabs Collection")
                .WithCustomAuditProperty(x => x.ChromiumDataCollectionAgentConfiguration.ListenerPortNumber,
                    "Listener Port Number").WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.ListenerUrl, "Listener Url")
                .WithCustomAuditProperty(x => x.ChromiumDataCollectionAgentConfiguration.TabDataCollectionPeriodInSeconds,
                    "Tab Data Collection Period In Seconds").WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.ChromeExtensionId, "Chrome Extension Id").WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.EdgeExtensionId, "Edge Extension Id");
        }
    }
}
