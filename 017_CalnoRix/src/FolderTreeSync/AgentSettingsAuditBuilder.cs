/*
 * Builds the audit-details configuration for the agent settings model with one fluent chain on
 * AuditDetailsBuilderConfig. The chain sets a fixed object identifier and an entity name, then
 * registers sixteen model properties, each paired with a display label. Six of those properties
 * are reached through the nested ChromiumDataCollectionAgentConfiguration object. The class keeps
 * no state, so each call returns a newly built configuration.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace FolderTreeSync
{
    /// <summary>
    /// Defines the configuration for generating audit details about the agent settings model.
    /// </summary>
    internal class AgentSettingsAuditBuilder
    {
        /// <summary>
        /// Each call runs the whole chain again and returns a new config object, so callers never
        /// share one instance through this method.
        /// </summary>
        public AuditDetailsBuilderConfig<AgentSettingsModel> BuildAuditConfig()
        {
            // The identifier is a literal string, so every config this method builds carries the
            // same identifier. The selectors are lambdas over the model, so the compiler catches a
            // renamed or removed property. The label strings beside them are free text and must be
            // edited by hand. Nested selectors such as the
            // ChromiumDataCollectionAgentConfiguration ones name a path through a child object
            // rather than a top-level property.
            var agentSettingsConfig = new AuditDetailsBuilderConfig<AgentSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithExplicitObjectGuid("1C5E8A30-6443-474D-B7CA-5DEE23ED20DB")
                .WithEntityName("Agent Settings")
                .WithCustomAuditProperty(
                    x => x.DefaultPort,
                    "Agents will listen on this TCP port")
                .WithCustomAuditProperty(
                    x => x.CheckPing,
                    "Check if machine answers a ping before deploying agent")
                .WithCustomAuditProperty(
                    x => x.CheckPreRequisites,
                    "Check if machine has all necessary components installed before deploying agent")
                .WithCustomAuditProperty(
                    x => x.IsTemporaryMode,
                    "Agents will be uninstalled automatically when not used")
                .WithCustomAuditProperty(
                    x => x.IsAutoDeploy,
                    "Deploy agents automatically (from console only)")
                .WithCustomAuditProperty(
                    x => x.IsAutoDeployFromMonitor,
                    "Deploy agents automatically (from monitor only)")
                .WithCustomAuditProperty(
                    x => x.ForceEncryption,
                    "Use only encrypted communication")
                .WithCustomAuditProperty(
                    x => x.ExtractLocal,
                    "Extract Local")
                .WithCustomAuditProperty(
                    x => x.EnableAgentManager,
                    "Enable ZalriVio Real Time Agent Manager")
                .WithCustomAuditProperty(
                    x => x.EnableOutboundCommunication,
                    "Enable agent outbound communication")
                .WithCustomAuditProperty(
                    x => x.EnableOutboundLastChangeSqn,
                    "Enable outbound last change SQN")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.EnableBrowserTabsCollection,
                    "Enable Browser Tabs Collection")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.ListenerPortNumber,
                    "Listener Port Number")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.ListenerUrl,
                    "Listener Url")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.TabDataCollectionPeriodInSeconds,
                    "Tab Data Collection Period In Seconds")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.ChromeExtensionId,
                    "Chrome Extension Id")
                .WithCustomAuditProperty(
                    x => x.ChromiumDataCollectionAgentConfiguration.EdgeExtensionId,
                    "Edge Extension Id");

            // The variable holds the value returned by the last call in the chain, and that value
            // is what callers receive.
            return agentSettingsConfig;
        }
    }
}
