using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// One rule of an agent configuration list (a monitored service, a process to include or
    /// exclude): its name, under an id of its own that keys it in the settings' collection.
    /// </summary>
    [Serializable]
    public class AgentConfigurationRule : IKeyedItem, ICloneable
    {
        public AgentConfigurationRule()
        {
            RuleId = Guid.NewGuid().ToString();
        }

        public AgentConfigurationRule(string ruleId, string name)
        {
            RuleId = ruleId;
            Name = name;
        }

        public string RuleId { get; set; }

        public string Name { get; set; }

        public string GetKey()
        {
            return RuleId;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
