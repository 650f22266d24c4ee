/*
 * Builds the audit setup for AgentEventLogSettingsModel under the entity name "Agent Event Log
 * Settings": the default audit properties are cleared, the three send-event flags are added with
 * display labels, and CustomDetailsAppender is registered as a delegate. That delegate receives
 * the old and new models and reports the custom event log names, using an out flag to say whether
 * those names changed.
 */
namespace ZalriVio.Client.Common.AuditDetailsBuilders
{
    using ZalriVio.Auditing.Models;
    using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
    using System.Collections.Generic;
    using System.Linq;

    class AgentEventLogSettingsAuditConfigCreator
    {
        public AuditDetailsBuilderConfig<AgentEventLogSettingsModel> CreateConfig()
        {
            var auditDetailsBuilderConfig = new AuditDetailsBuilderConfig<AgentEventLogSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Agent Event Log Settings")
                .WithCustomAuditProperty(x => x.SendErrorEvents, "Send Error Events")
                .WithCustomAuditProperty(x => x.SendWarningEvents, "Send Warning Events")
                .WithCustomAuditProperty(x => x.SendAuditFailureEvents, "Send Audit Failure Events")
                .WithCustomAuditDetailsAppender(CustomDetailsAppender);

            return auditDetailsBuilderConfig;
        }

        /// <summary>
        /// Adds exactly one "Custom Event Logs" entry on every path. It is a nested dictionary when
        /// the name lists differ, and a single comma-joined string when they match.
        /// </summary>
        private IDictionary<string, object> CustomDetailsAppender(AgentEventLogSettingsModel oldModel, AgentEventLogSettingsModel newModel, out bool hasRelevantChanges)
        {
            var customProperties = new Dictionary<string, object>();
            hasRelevantChanges = false;

            // SequenceEqual compares keys in enumeration order, so {A,B} against {B,A} counts as a
            // change; two empty key sets match and produce an empty string.
            if (!oldModel.CustomEventLogs.Keys.SequenceEqual(newModel.CustomEventLogs.Keys))
            {
                var logs = new Dictionary<string, object>
                {
                    { "Before", string.Join(",", newModel.CustomEventLogs.Keys) },
                    { "After", string.Join(",", oldModel.CustomEventLogs.Keys) }
                };
                customProperties.Add("Custom Event Logs", logs);
                hasRelevantChanges = true;
            }
            else
            {
                // Matching names are still recorded for context, but hasRelevantChanges stays
                // false.
                customProperties.Add("Custom Event Logs", string.Join(",", newModel.CustomEventLogs.Keys));
            }

            return customProperties;
        }
    }
}
