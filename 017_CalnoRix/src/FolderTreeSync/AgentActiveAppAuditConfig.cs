/*
 * Builds the audit configuration for active application title settings. A fluent builder chain
 * sets the entity label, the edit prefix and one audited flag, then attaches BuildRulesDetails as
 * a custom appender. That appender renders the old and new TitleRules lists through GetRules into
 * two summary strings and pairs them under a single "Rules" entry.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Auditing.Models.AuditDetails;
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FolderTreeSync
{
    internal class AgentActiveAppAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentActiveAppSettingsModel> BuildAuditDetailsConfig()
        {
            return new AuditDetailsBuilderConfig<AgentActiveAppSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Active Application Title Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.EnableMonitoring, "Show Active Application Title", false)
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<AgentActiveAppSettingsModel>(BuildRulesDetails));
        }

        private static IDictionary<string, object> BuildRulesDetails(AgentActiveAppSettingsModel oldModel, AgentActiveAppSettingsModel newModel, out bool ignoreDefaults)
        {
            // The out flag is set to true on every call, whatever the two models hold.
            ignoreDefaults = true;

            return new Dictionary<string, object>
            {
                {"Rules", CalnoRix.ZalriVio.CoreComponents.Auditing.AuditDetailsBuilder.BuildProperty(
                    GetRules(oldModel.TitleRules),
                    GetRules(newModel.TitleRules)) }
            };
        }

        private static string GetRules(IEnumerable<AgentActiveAppRule> rules)
        {
            var ignore = new StringBuilder("Ignore: ");
            var display = new StringBuilder("Display: ");

            // Rules are sorted into the two buckets by Type in a single pass, keeping input order
            // within each bucket; a type other than Ignore or Display matches no case and is
            // dropped.
            foreach (var rule in rules)
            {
                switch (rule.Type)
                {
                    case AgentActiveAppRuleType.Ignore: ignore.Append($"{rule.Title}; "); break;
                    case AgentActiveAppRuleType.Display: display.Append($"{rule.Title}; "); break;
                }
            }

            // Example: Ignore "A", Display "B", Ignore "C" gives "Ignore: A; C; Display: B; ". An
            // empty list gives "Ignore: Display: ", so both labels always appear.
            return $"{ignore}{display}";
        }
    }
}
