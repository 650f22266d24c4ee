/*
 * Builds the audit configuration for browser URL settings. It registers the monitoring flag and
 * the unchanged-URL threshold as custom properties, plus an appender for the URL rules. The
 * appender renders the old and new UrlRules with StringifyRules and passes both strings to
 * AuditDetailsBuilder.BuildProperty under the key "Url Rules". StringifyRules pairs each rule's
 * Url with a type description taken from BrowserURLRule.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    internal class BrowserUrlsSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentBrowserUrlsSettingsModel> GetAuditConfig()
        {
            return new AuditDetailsBuilderConfig<AgentBrowserUrlsSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Browser URLs Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.EnableMonitoring, "Monitor Urls for browser processes", addInDiff: false)
                .WithCustomAuditProperty(model => model.Threshold, "Url needs to remain unchanged for a minimum of X seconds", addInDiff: false)
                .WithCustomAuditDetailsAppender(CustomAuditDetailsAppenderFunction)
                ;
        }

        private IDictionary<string, object> CustomAuditDetailsAppenderFunction(
           AgentBrowserUrlsSettingsModel oldModel, 
           AgentBrowserUrlsSettingsModel newModel,
           out bool doneAppending
           )
        {
            doneAppending = true;

            return new Dictionary<string, object>
            {
                { "Url Rules", AuditDetailsBuilder.BuildProperty(
                   StringifyRules(oldModel.UrlRules),
                   StringifyRules(newModel.UrlRules)) },
            };
        }

        private static string StringifyRules(IEnumerable<AgentBrowserUrlsRule> rules)
        {
            // Each rule becomes its Url followed by its description in parentheses, so a rule with
            // Url "x" and description "d" yields "x (d)".
            return rules
                .Select(rule => rule.Url + " (" + GetRuleTypeDescription(rule) + ")")
                .ConcatToString(", ");
        }

        /// <summary>
        /// Creates a new BrowserURLRule on every call and fills it from the agent rule. The
        /// description text therefore comes from that class rather than from this config.
        /// </summary>
        internal static string GetRuleTypeDescription(AgentBrowserUrlsRule rule)
        {
            return new BrowserURLRule().FillFromAgentBrowserUrlsRule(rule).TypeDescription;
        }
    }
}
