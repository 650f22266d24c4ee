/*
 * Builds an audit configuration for agent event log settings that pairs three properties with
 * display labels and adds a custom appender for CustomEventLogs. The appender compares the
 * dictionary's keys before and after a change. It returns one "Custom Event Logs" entry and sets a
 * flag saying whether the keys differed.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class AgentEventLogAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentEventLogSettingsModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<AgentEventLogSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Agent Event Log Settings")
                .WithCustomAuditProperty(x => x.SendErrorEvents, "Send Error Events")
                .WithCustomAuditProperty(x => x.SendWarningEvents, "Send Warning Events")
                .WithCustomAuditProperty(x => x.SendAuditFailureEvents, "Send Audit Failure Events")
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<AgentEventLogSettingsModel>((AgentEventLogSettingsModel model, AgentEventLogSettingsModel modelBeforeChange, out bool changedPropertiesFound) =>
                {
                    Dictionary<string, object> result = new Dictionary<string, object>();
                    changedPropertiesFound = false;
                    // SequenceEqual also compares order, so the same keys in a different
                    // enumeration order count as a change. The values under the keys are never
                    // compared, so a change to values alone leaves changedPropertiesFound false.
                    if (!model.CustomEventLogs.Keys.SequenceEqual(modelBeforeChange.CustomEventLogs.Keys))
                    {
                        var customEventLogs = new Dictionary<string, object>
                            {
                                { "Before", string.Join(",", modelBeforeChange.CustomEventLogs.Keys) },
                                { "After", string.Join(",", model.CustomEventLogs.Keys) }
                            };
                        // For example, before keys {App} and after keys {App, Sec} give "Custom
                        // Event Logs" → {Before: "App", After: "App,Sec"}.
                        result.Add("Custom Event Logs", customEventLogs);
                        changedPropertiesFound = true;
                    }
                    else
                        result.Add("Custom Event Logs", string.Join(",", modelBeforeChange.CustomEventLogs.Keys));
                    // The "Custom Event Logs" entry is present in both branches, either as a
                    // Before/After pair or as the unchanged comma-joined keys. Only
                    // changedPropertiesFound tells the caller which case occurred.
                    return result;
                }));
        }

    }
}
