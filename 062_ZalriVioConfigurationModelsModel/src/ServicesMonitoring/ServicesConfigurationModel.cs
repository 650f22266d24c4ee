/*
 * Wraps the services-monitoring rules and a last-modified stamp as one agent configuration of type
 * ServicesMonitoring. Default gives an empty rule list with stamp 0. Equality looks only at the
 * rules, in order.
 */
namespace ZalriVio.ConfigurationModels.Models.ServicesMonitoring
{
    using ZalriVio.ConfigurationModels.Abstractions;
    using ZalriVio.ConfigurationModels.Models.AgentSettings;
    using System;
    using System.Collections.Generic;
    using ZalriVio.Common.Enums;
    using System.Linq;

    public class ServicesConfigurationModel : BaseDynamicAgentConfigurationModel, ICoreKeyedModel, IEquatable<ServicesConfigurationModel>
    {
        private readonly IEnumerable<AgentConfigurationRuleModel> rules;

        public ServicesConfigurationModel(IEnumerable<AgentConfigurationRuleModel> rules, long lastModified)
        {
            // The sequence is stored as passed, not copied, so Rules and Equals enumerate it each
            // time they run.
            this.rules = rules;
            this.LastModified = lastModified;
        }

        public override AgentConfigurationType Type => AgentConfigurationType.ServicesMonitoring;

        public IEnumerable<AgentConfigurationRuleModel> Rules => this.rules;

        /// <summary>
        /// A new instance is built on every read, so callers never share one default object.
        /// </summary>
        public static ServicesConfigurationModel Default => new ServicesConfigurationModel(new List<AgentConfigurationRuleModel>(), 0);

        /// <summary>
        /// Keyed by configuration type, giving one record per type. ServicesMonitoring becomes "ServicesMonitoring".
        /// </summary>
        public string GetKey() => Type.ToString();

        public bool Equals(ServicesConfigurationModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The comparison is order-sensitive and goes element by element through
            // AgentConfigurationRuleModel equality. LastModified takes no part, and a null Rules
            // on either side makes SequenceEqual throw ArgumentNullException.
            return Rules.SequenceEqual(other.Rules);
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

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ServicesConfigurationModel)obj);
        }

        public override int GetHashCode()
        {
            // This uses the collection object's own hash, not the hashes of its elements.
            return Rules is null
                ? 0
                : Rules.GetHashCode();
        }
    }
}
