using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules
{
    /// <summary>
    /// The drill-down rules of one table and one configuration type, by rule id.
    /// </summary>
    public class DrilldownConfigurationRuleModel : IEquatable<DrilldownConfigurationRuleModel>, ICoreKeyedModel
    {
        /// <summary>
        /// A null rule map starts empty.
        /// </summary>
        public DrilldownConfigurationRuleModel(DrilldownConfigurationType configurationType, string tableDisplayName, Dictionary<string, DrilldownRuleConfigModel> rules = null)
        {
            ConfigurationType = configurationType;
            TableDisplayName = tableDisplayName;
            Rules = rules ?? new Dictionary<string, DrilldownRuleConfigModel>();
        }

        /// <summary>
        /// This is static, so it is not compared in Equals.
        /// </summary>
        public static int ConfigurationVersion => 1;

        public DrilldownConfigurationType ConfigurationType { get; }

        public string TableDisplayName { get; }

        public Dictionary<string, DrilldownRuleConfigModel> Rules { get; }

        public string GetKey() => DrilldownConfigurationRuleModelUtils.GetKey(ConfigurationType, TableDisplayName);

        public string GetTableNameKey() => TableDisplayName;

        /// <summary>
        /// Puts the rule in under its id, replacing a rule of the same id, and returns this
        /// instance; clone first to keep the original.
        /// </summary>
        public DrilldownConfigurationRuleModel WithRule(DrilldownRuleConfigModel rule)
        {
            Rules[rule.DrillDownRuleID] = rule;
            return this;
        }

        /// <summary>
        /// Takes out the rule of the given rule's id and returns this instance.
        /// </summary>
        public DrilldownConfigurationRuleModel WithoutRule(DrilldownRuleConfigModel rule)
        {
            Rules.Remove(rule.DrillDownRuleID);
            return this;
        }

        /// <summary>
        /// A copy with its own rule map and rule copies.
        /// </summary>
        public DrilldownConfigurationRuleModel Clone()
        {
            return new DrilldownConfigurationRuleModel(ConfigurationType, TableDisplayName,
                Rules.ToDictionary(r => r.Key, r => r.Value?.Clone()));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DrilldownConfigurationRuleModel);
        }

        public bool Equals(DrilldownConfigurationRuleModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return ConfigurationType == other.ConfigurationType &&
                   TableDisplayName == other.TableDisplayName &&
                   Rules.Count == other.Rules.Count &&
                   Rules.All(r => other.Rules.TryGetValue(r.Key, out var o) && Equals(r.Value, o));
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
