/*
 * Multiple-object component of drilldown rule models, looked up by configuration type and table
 * name, and for rules also by item id. The Try methods return a bool and hand the result back
 * through an out parameter. Changes are submitted asynchronously with syncMode false by default.
 * Default, custom and expand objects are exposed as separate enumerables.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IBaseDrilldownConfigurationComponent : IMultipleObjectsComponent<DrilldownConfigurationRuleModel>
    {
        bool ContainsTable(DrilldownConfigurationType configurationType, string tableName);
        Task SubmitChanges(DrilldownConfigurationRulesUpdate changes, bool syncMode = false);
        bool TryGetConfig(DrilldownConfigurationType configurationType, string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel);
        bool TryGetRule(DrilldownConfigurationType configurationType, string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig);

        IEnumerable<DrilldownConfigurationRuleModel> DefaultObjects { get; }
        IEnumerable<DrilldownConfigurationRuleModel> CustomObjects { get; }
        IEnumerable<DrilldownConfigurationRuleModel> ExpandObjects { get; }
    }
}
