using System;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// The services monitoring settings sent to agents: the services to watch, keyed by rule id.
    /// </summary>
    [Serializable]
    public class ServicesConfigurationSettings : BaseAgentConfiguration
    {
        public ServicesConfigurationSettings()
        {
            Type = AgentConfigurationType.ServicesMonitoring;
            Rules = new KeyedConfigurationCollection<AgentConfigurationRule>();
        }

        /// <summary>
        /// Settings with no rules, for when no configuration has been stored.
        /// </summary>
        public static ServicesConfigurationSettings Default => new ServicesConfigurationSettings();

        public KeyedConfigurationCollection<AgentConfigurationRule> Rules { get; set; }
    }
}
