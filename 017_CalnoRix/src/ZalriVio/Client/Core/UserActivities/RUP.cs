/*
 * Produces the audit configuration for drilldown configuration rules and turns each rule into
 * nested dictionaries of readable values. Six translators come lazily from the resolver given to
 * the constructor, and each is cached in its field after it is first resolved.
 * DrilldownConfigurationRulesBuilderConfig picks the entity name from the table name and keeps
 * only table and configuration type as plain properties. It also adds an appender that writes the
 * rule lists before and after a change, using RuleProperties, where the translators are first
 * read.
 */
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Core.Auditing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Client.Core.UserActivities
{
    internal class RUP
    {
        private IDrilldownRuleIndexTranslator _translateRuleIdx;
        private TranslateSource _translateSource;
        private ISBATranslator _translateSba;
        private EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes> _translateNoYes;
        private YesNoTranslator _translateYesNo;
        private IFilterNodeDescriptorTranslator _translateFilter;

        /// <summary>
        /// Only stores the resolver, so no translator is resolved until a rule is first formatted.
        /// </summary>
        internal RUP(ITranslatorResolver translatorResolver)
        {
            _translatorResolver = translatorResolver;
        }
        private ITranslatorResolver _translatorResolver;

        internal IFilterNodeDescriptorTranslator TranslateFilter
        {
            // The resolver's result is cast and stored only when the field is null; a null result
            // stays null, so the next read resolves again, and a result of another type makes the
            // cast throw.
            get => _translateFilter ?? (_translateFilter = (IFilterNodeDescriptorTranslator)_translatorResolver.Resolve(typeof(IFilterNodeDescriptorTranslator)));
            // Each setter injects a translator and bypasses the resolver; setting null makes the
            // next read resolve again.
            set => _translateFilter = value;
        }
        internal ISBATranslator TranslateSba
        {
            get => _translateSba ?? (_translateSba = (ISBATranslator)_translatorResolver.Resolve(typeof(ISBATranslator)));
            set => _translateSba = value;
        }
        internal EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes> TranslateNoYes
        {
            get => _translateNoYes ?? (_translateNoYes = (EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes>)_translatorResolver.Resolve(typeof(EnumValTranslator<CalnoRix.ZalriVio.XenDesktop.NoYes>)));
            set => _translateNoYes = value;
        }
        internal YesNoTranslator TranslateYesNo
        {
            get => _translateYesNo ?? (_translateYesNo = (YesNoTranslator)_translatorResolver.Resolve(typeof(YesNoTranslator)));
            set => _translateYesNo = value;
        }
        internal TranslateSource TranslateSource
        {
            get => _translateSource ?? (_translateSource = (TranslateSource)_translatorResolver.Resolve(typeof(TranslateSource)));
            set => _translateSource = value;
        }
        internal IDrilldownRuleIndexTranslator TranslateRuleIdx
        {
            get => _translateRuleIdx ?? (_translateRuleIdx = (IDrilldownRuleIndexTranslator)_translatorResolver.Resolve(typeof(IDrilldownRuleIndexTranslator)));
            set => _translateRuleIdx = value;
        }

        /// <summary>
        /// Example: "script-action-rules" gives "Script Action Rules"; any other name, null
        /// included, gives "Action Rule".
        /// </summary>
        public AuditDetailsBuilderConfig<DrilldownConfigurationRuleModel> DrilldownConfigurationRulesBuilderConfig()
        {
            var builderCfg = new AuditDetailsBuilderConfig<DrilldownConfigurationRuleModel>()
                .WithEntityName(tableName => tableName == "contextual-navigation-rules" ? "Contextual Navigation Rules"
                    : tableName == "script-action-rules" ? "Script Action Rules" : "Action Rule")
                .ClearDefaultAuditProperties()
                .WithCustomAuditProperty(p => p.TableDisplayName, "Table")
                .WithCustomAuditProperty(p => p.ConfigurationType, "ConfigurationType")
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<DrilldownConfigurationRuleModel>((DrilldownConfigurationRuleModel after, DrilldownConfigurationRuleModel before, out bool includeOnlyChanged) =>
                    {
                        var result = new Dictionary<string, object>();
                        includeOnlyChanged = false;

                        var rules = new Dictionary<string, object>();
                        // With no previous model or no rules, Before is an empty object
                        // placeholder, while After below stays null in that case. Select is
                        // deferred, so RuleProperties and translator resolution run only when the
                        // audit output is enumerated.
                        rules["Before"] = before?.Rules?.Values.Select(RuleProperties) ?? new object();
                        rules["After"] = after?.Rules?.Values.Select(RuleProperties);
                        result.Add("Rules", rules);

                        includeOnlyChanged = true;
                        return result;
                    }
                ));
            return builderCfg;
        }

        /// <summary>
        /// Each rule sits under a single "Rule" key. Priority is shown as "Order". The source and
        /// target parts read rule.From and rule.To directly, so a null there throws once
        /// enumerated.
        /// </summary>
        private object RuleProperties(DrilldownRuleConfigModel rule) => new Dictionary<string, object>
        {
            {
                "Rule",
                new Dictionary<string, object>
                {
                    { "DrillDownRuleID", rule.DrillDownRuleID },
                    { "Rule Source",  TranslateSource.GetVal(rule.IsCommon) },
                    { "Enabled", TranslateNoYes.GetVal(rule.Enabled) },
                    { "Order", TranslateRuleIdx.GetVal(rule.Priority) },
                    { "Ignore by Virtual Expert", TranslateYesNo.GetVal(rule.IsIgnoreVirtualExpert) },
                    { "VirtualExpertRuleSource", new Dictionary<string, object>
                    {
                        { "ColumnOrPreset", rule.From.ColumnOrPreset },
                        { "View", rule.From.TableNameDisplay }
                    } },
                    { "VirtualExpertRuleTarget", new Dictionary<string, object>
                    {
                        { "Sort type", rule.To.SortedType },
                        { "Sort By", rule.To.SortByColumnHeader },
                        { "Filter", TranslateFilter.GetVal(rule.To.Filter) },
                        { "Script Action", TranslateSba.GetVal(rule.To.SbaId) }
                    } }
                }
            }
        };
    }
}
