/*
 * Exposes the agent's browser URL rules as rows of the virtual table "BrowserUrlSettings", one row
 * per rule, each carrying the shared threshold.
 */
using System;
using System.Collections;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;


namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class BrowserUrlSettingsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Row shape read by the getters in DefineFields; Threshold is copied from the settings,
        /// not taken from the rule.
        /// </summary>
        private class UrlRuleRow
        {
            public int Threshold { get; set; }

            public string Url { get; set; }

            public AgentBrowserUrlsRuleType Type { get; set; }

            public int Value { get; set; }
        }

        public override string Name => "BrowserUrlSettings";

        public BrowserUrlSettingsVirtualTable()
        {
        }

        public override IEnumerable Discover()
        {
            var settings = ServiceDirector.GetService<IAgentBrowserUrlsSettingsComponent>().Object;
            if (settings.EnableMonitoring)
            {
                // Read once here, so every row gets the same threshold; the query is deferred, so
                // UrlRules is walked only when the caller enumerates.
                var threshold = settings.Threshold;
                var records = from rule in settings.UrlRules select new UrlRuleRow { Threshold = threshold, Type = rule.Type, Url = rule.Url, Value = rule.Value };
                return records;
            }

            // With monitoring off, the table is empty instead of failing.
            return Enumerable.Empty<UrlRuleRow>();
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<UrlRuleRow, int>(builder, nameof(UrlRuleRow.Threshold), x => x.Threshold);
            Define<UrlRuleRow, string>(builder, nameof(UrlRuleRow.Url), x => x.Url);
            // Stored as the enum member's name rather than its number; Enum.GetName gives null for
            // an undefined value.
            Define<UrlRuleRow, string>(builder, nameof(UrlRuleRow.Type), x => Enum.GetName(typeof(AgentBrowserUrlsRuleType), x.Type));
            Define<UrlRuleRow, int>(builder, nameof(UrlRuleRow.Value), x => x.Value);
        }
    }
}
