/*
 * Rule operations that take the rule dictionary as an argument. Lookups by configuration type and
 * table name, and rule lookups by item id, read a read-only dictionary keyed by string. SetRule
 * writes a rule for a configuration type into a dictionary the caller supplies.
 */
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IDrilldownConfigurationRulesManager
    {
        bool ContainsTable(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName);
        bool TryGetConfig(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName,
            out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel);
        bool TryGetRule(IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> rules, DrilldownConfigurationType configurationType, string tableName, string itemId,
            out DrilldownRuleConfigModel drilldownConfig);
        /// <summary>
        /// Takes IDictionary, not IReadOnlyDictionary, so callers must pass a writable map.
        /// </summary>
        void SetRule(IDictionary<string, DrilldownConfigurationRuleModel> ruleConfigurations, DrilldownConfigurationType configurationType,
            DrilldownRuleConfigModel rule);
    }
}
