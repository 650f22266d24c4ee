/*
 * Builds the audit configuration for active application title settings. GetAuditConfig registers
 * an entity name, an Edit prefix, the monitoring flag as a custom property, and
 * CustomAuditDetailsAppenderFunction as the appender. The appender turns the old and new
 * TitleRules into strings with StringifyRules and passes both to AuditDetailsBuilder.BuildProperty
 * under the key "Rules".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Helpers;
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    internal class ActiveAppTitleSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentActiveAppSettingsModel> GetAuditConfig()
        {
            return new AuditDetailsBuilderConfig<AgentActiveAppSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Active Application Title Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.EnableMonitoring, "Show Active Application Title", addInDiff: false)
                .WithCustomAuditDetailsAppender(CustomAuditDetailsAppenderFunction)
                ;
        }

        private IDictionary<string, object> CustomAuditDetailsAppenderFunction(
           AgentActiveAppSettingsModel oldModel, 
           AgentActiveAppSettingsModel newModel,
           out bool doneAppending
           )
        {
            // The appender sets this to true on every call, since it has no path that leaves the
            // flag false.
            doneAppending = true;

            return new Dictionary<string, object>
            {
                { "Rules", AuditDetailsBuilder.BuildProperty(
                   StringifyRules(oldModel.TitleRules),
                   StringifyRules(newModel.TitleRules)) },
            };
        }

        private static string StringifyRules(IEnumerable<AgentActiveAppRule> rules)
        {
            var ignored = new StringBuilder("Ignore: ");
            var displayed = new StringBuilder("Display: ");

            // Rules whose type is neither Ignore nor Display fall through the switch and are left
            // out, and a null sequence throws here.
            foreach (var rule in rules)
            {
                switch (rule.Type)
                {
                    case AgentActiveAppRuleType.Ignore:
                        ignored.Append(rule.Title + "; ");
                        break;
                    case AgentActiveAppRuleType.Display:
                        displayed.Append(rule.Title + "; ");
                        break;
                }
            }

            // Both prefixes are always present, even when no rules match. For example, Ignore "A",
            // Display "B" and Ignore "C" give "Ignore: A; C; Display: B; ", and no rules give
            // "Ignore: Display: ".
            return ignored.ToString() + displayed;
        }

    }
}
