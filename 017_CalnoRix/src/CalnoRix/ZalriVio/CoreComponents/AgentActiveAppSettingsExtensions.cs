/*
 * Converts between the core AgentActiveAppSettingsModel and the legacy AppLoadTimeConfigElement,
 * passing through AppLoadTimeMonitoringConfig in both directions. Reading builds a new model.
 * Writing overlays the model onto the contract read from the element and stores it back. Rule
 * types map one-to-one for Wildcard and Regex, and any other value throws.
 */
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using CalnoRix.ZalriVio.Client;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AgentActiveAppSettingsExtensions
    {
        /// <summary>
        /// Recomputed from AppLoadTimeConfigElement.Default on every access.
        /// </summary>
        public static AgentActiveAppSettingsModel DefaultModel => AppLoadTimeConfigElement.Default.ToAgentActiveAppSettingsModel();

        public static AgentActiveAppSettingsModel ToAgentActiveAppSettingsModel(this AppLoadTimeConfigElement config) => config.ToAppLoadTimeMonitoringConfig().ToAgentActiveAppSettingsModel();
        public static AppLoadTimeConfigElement FillFromAgentActiveAppSettingsModel(this AppLoadTimeConfigElement config, AgentActiveAppSettingsModel model)
        {
            // Reads the element's contract, overlays the model, then writes the result back into
            // the same element.
            config.FillFromAppLoadTimeMonitoringConfig(config.ToAppLoadTimeMonitoringConfig().FillFromAgentActiveAppSettingsModel(model));
            return config;
        }

        /// <summary>
        /// With no ActiveWindowSettings, monitoring is false and the rules are null. The Select is
        /// lazy, so rule conversion runs only when the sequence is enumerated.
        /// </summary>
        public static AgentActiveAppSettingsModel ToAgentActiveAppSettingsModel(this AppLoadTimeMonitoringConfig contract) => new AgentActiveAppSettingsModel(
            contract.Timestamp,
            contract.ActiveWindowSettings?.EnableMonitoring ?? false,
            contract.ActiveWindowSettings?.TitleRules?.Select(rule => rule.ToAgentActiveAppRule()));

        private static AgentActiveAppRule ToAgentActiveAppRule(this ActiveWindowRule rule) => new AgentActiveAppRule(rule.Title, rule.Type.ToAgentActiveAppRuleType());

        public static AppLoadTimeMonitoringConfig FillFromAgentActiveAppSettingsModel(this AppLoadTimeMonitoringConfig contract, AgentActiveAppSettingsModel model)
        {
            // Keeps the later timestamp. For example, a contract at T2 and a model at an earlier
            // T1 stays at T2.
            contract.Timestamp = model.Timestamp > contract.Timestamp ? model.Timestamp : contract.Timestamp;

            contract.ActiveWindowSettings.EnableMonitoring = model.EnableMonitoring;
            // Replaces the whole rule list with new ActiveWindowRule instances instead of editing
            // existing ones.
            contract.ActiveWindowSettings.TitleRules = model.TitleRules.Select(rule => new ActiveWindowRule().FillFromAgentActiveAppRule(rule)).ToList();

            return contract;
        }
        
        private static ActiveWindowRule FillFromAgentActiveAppRule(this ActiveWindowRule rule, AgentActiveAppRule agentRule)
        {
            rule.Title = agentRule.Title;
            rule.Type = agentRule.Type.ToActiveWindowRuleType();
            return rule;
        }

        private static ActiveWindowRuleType ToActiveWindowRuleType(this AgentActiveAppRuleType core)
        {
            switch (core)
            {
                case AgentActiveAppRuleType.Wildcard: return ActiveWindowRuleType.Wildcard;
                case AgentActiveAppRuleType.Regex: return ActiveWindowRuleType.Regex;
                default:
                    // An unmapped enum value throws instead of picking a default.
                    throw new ArgumentOutOfRangeException(nameof(core), core, null);
            }
        }

        private static AgentActiveAppRuleType ToAgentActiveAppRuleType(this ActiveWindowRuleType legacy)
        {
            switch (legacy)
            {
                case ActiveWindowRuleType.Wildcard: return AgentActiveAppRuleType.Wildcard;
                case ActiveWindowRuleType.Regex: return AgentActiveAppRuleType.Regex;
                default:
                    throw new ArgumentOutOfRangeException(nameof(legacy), legacy, null);
            }
        }

        public static AgentActiveAppSettingsModel WithEnableMonitoring(this AgentActiveAppSettingsModel model, bool enableMonitoring)
        {
            // The fresh UTC timestamp lets this copy win the later-timestamp merge in
            // FillFromAgentActiveAppSettingsModel. The rule sequence is reused as is.
            return new AgentActiveAppSettingsModel(DateTime.UtcNow, enableMonitoring, model.TitleRules);
        }
    }
}
