/*
 * Pairs a rule id with a name as a value that compares and hashes by both fields.
 */
namespace ZalriVio.ConfigurationModels.Models.ServicesMonitoring
{
    using System;

    public class AgentConfigurationRuleModel : IEquatable<AgentConfigurationRuleModel>
    {
        private readonly string ruleId;
        private readonly string name;

        public AgentConfigurationRuleModel(string ruleId, string name)
        {
            this.ruleId = ruleId;
            this.name = name;
        }

        public string RuleId => this.ruleId;

        public string Name => this.name;

        public bool Equals(AgentConfigurationRuleModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings compare by ordinal value, and two null RuleIds count as equal.
            return this.RuleId == other.RuleId && this.Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type is required, so an instance of a derived class never equals a
            // base instance here.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((AgentConfigurationRuleModel)obj);
        }

        public override int GetHashCode()
        {
            // The RuleId hash is multiplied by 397 and XORed with the Name hash, and null strings
            // hash to 0. Unchecked lets the multiplication wrap on overflow instead of throwing.
            unchecked
            {
                return ((this.RuleId != null ? this.RuleId.GetHashCode() : 0) * 397) ^ (this.Name != null ? this.Name.GetHashCode() : 0);
            }
        }
    }
}
