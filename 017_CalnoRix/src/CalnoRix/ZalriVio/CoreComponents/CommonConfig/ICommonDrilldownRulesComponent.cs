/*
 * Read-only contract for a string-keyed map of drilldown rule configuration models with change
 * notification. CommonRules exposes the whole map; ContainsTable, TryGetConfig and TryGetRule
 * query it, the last by table and item id; three events report added, updated and removed models.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    public interface ICommonDrilldownRulesComponent
    {
        IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> CommonRules { get; }

        event EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>> ObjectAdded;
        event EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>> ObjectUpdated;
        event EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>> ObjectRemoved;

        bool ContainsTable(string tableName);
        bool TryGetConfig(string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel);
        bool TryGetRule(string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig);
    }
}
