/*
 * Builds the audit configuration for browser URL settings. Default audit properties are cleared,
 * the monitoring flag and threshold are audited under readable labels, and the rule list is
 * audited through a custom appender. That appender renders the old and new rule lists as text with
 * GetUrlRulesString, which tags each rule with the type description that DescribeUrlRule gets from
 * a BrowserURLRule.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class AgentBrowserUrlsAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentBrowserUrlsSettingsModel> CreateAuditConfig()
        {
            var config = new AuditDetailsBuilderConfig<AgentBrowserUrlsSettingsModel>()
            .ClearDefaultAuditProperties()
            .WithEntityName("Browser URLs Settings")
            .WithUpdateActivityPrefix("Edit")
            .WithCustomAuditProperty(model => model.EnableMonitoring, "Monitor Urls for browser processes")
            .WithCustomAuditProperty(model => model.Threshold, "Url needs to remain unchanged for a minimum of X seconds")
            .WithCustomAuditDetailsAppender((AgentBrowserUrlsSettingsModel model, AgentBrowserUrlsSettingsModel updatedModel, out bool cancelAudit) =>
            {
                // Set to true on every call, so each audit produced through this appender carries
                // the flag as true.
                cancelAudit = true;
                return new Dictionary<string, object>
                {
                    {"Url Rules", AuditDetailsBuilder.BuildProperty(GetUrlRulesString(model.UrlRules), GetUrlRulesString(updatedModel.UrlRules)) }
                };
            });

            return config;
        }

        private static string GetUrlRulesString(IEnumerable<AgentBrowserUrlsRule> urlRules)
        {
            // A rule with Url "a.com" becomes "a.com (" plus its type description plus ")", and
            // the entries are joined with ", ".
            return urlRules.Select(x => x.Url + " (" + DescribeUrlRule(x) + ")").ConcatToString(", ");
        }

        internal static string DescribeUrlRule(AgentBrowserUrlsRule agentBrowserUrlsRule)
        {
            return new BrowserURLRule().FillFromAgentBrowserUrlsRule(agentBrowserUrlsRule).TypeDescription;
        }
    }
}
