/*
 * Looks up and stores drilldown rules in a dictionary of per-table entries, each holding a
 * dictionary of rules keyed by item id. Lookups build their key with
 * configurationType.GetKey(tableName), while SetRule keys directly by the rule's display table
 * name. TryGetRule also falls back between the Computers and Machines entries.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    class DrilldownRulesManager : IDrilldownConfigurationRulesManager
    {
        public bool TryGetRule(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            var key = configurationType.GetKey(tableName);
            drilldownConfig = null;
            if (rules.TryGetValue(key, out var drilldownConfigurationRuleModel))
            {
                // If the table entry exists but lacks the item, control falls through to the
                // Computers and Machines fallbacks below.
                if (drilldownConfigurationRuleModel.Rules.TryGetValue(itemId, out drilldownConfig))
                {
                    return true;
                }
            }
            // Machines drilldown configuration shares the same UI with Computers drilldowns
            if (tableName == nameof(DrilldownConfig.TableName.Computers) && rules.TryGetValue(nameof(DrilldownConfig.TableName.Machines), out drilldownConfigurationRuleModel))
            {
                // The fallback looks up the bare name Machines instead of a GetKey result. Once
                // that entry is found, its answer is final, even if the item is missing.
                return drilldownConfigurationRuleModel.Rules.TryGetValue(itemId, out drilldownConfig);
            }
            // A Machines request that missed its own entry tries the Computers entry, again keyed
            // by the bare name.
            if (tableName == nameof(DrilldownConfig.TableName.Machines))
            {
                if (rules.TryGetValue(nameof(DrilldownConfig.TableName.Computers), out drilldownConfigurationRuleModel))
                {
                    return drilldownConfigurationRuleModel.Rules.TryGetValue(itemId, out drilldownConfig);
                }
            }
            // Here drilldownConfig is null, either from its initial value or from the failed
            // TryGetValue.
            return false;
        }

        public bool TryGetConfig(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            var key = configurationType.GetKey(tableName);
            return rules.TryGetValue(key, out drilldownConfigurationRuleModel);
        }

        public bool ContainsTable(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName)
        {
            var key = configurationType.GetKey(tableName);
            return rules.ContainsKey(key);
        }

        public void SetRule(IDictionary<string, DrilldownConfigurationRuleModel> ruleConfigurations, DrilldownConfigurationType configurationType, ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules.DrilldownRuleConfigModel rule)
        {
            var tableName = rule.From.TableNameDisplay;
            // An entry is created only when the display table name is absent. configurationType is
            // used only in that new entry, not in the key.
            if (!ruleConfigurations.TryGetValue(tableName, out var _))
            {
                ruleConfigurations[tableName] = new DrilldownConfigurationRuleModel(configurationType, tableName);
            }
            // A rule with the same DrillDownRuleID replaces the one already stored.
            ruleConfigurations[tableName].Rules[rule.DrillDownRuleID] = rule;
        }


    }
}
