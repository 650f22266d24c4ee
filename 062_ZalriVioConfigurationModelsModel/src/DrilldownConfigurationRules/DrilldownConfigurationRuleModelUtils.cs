using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules
{
    public static class DrilldownConfigurationRuleModelUtils
    {
        /// <summary>
        /// The key of a table's rule set: rule sets of the same table but another configuration
        /// type are kept apart.
        /// </summary>
        public static string GetKey(this DrilldownConfigurationType configurationType, string tableDisplayName)
        {
            return configurationType + "_" + tableDisplayName;
        }
    }
}
