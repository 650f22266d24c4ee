using CalnoRix.Collections;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.AgentConfiguration.Models
{
    /// <summary>
    /// The legacy dynamic agent configuration section: the settings of each kind of agent
    /// configuration (services monitoring, process reduction, ...), keyed by the kind's name.
    /// </summary>
    public class cuDynamicAgentConfiguration
    {
        public cuDynamicAgentConfiguration()
        {
            this.ConfigurationSettings = new SynchronizedDictionary<string, BaseAgentConfiguration>();
        }

        [ConfigElement(IsCollection = true)]
        public SynchronizedDictionary<string, BaseAgentConfiguration> ConfigurationSettings { get; set; }

        /// <summary>A section with no settings stored, so every component falls back to its default.</summary>
        public static cuDynamicAgentConfiguration Default
        {
            get { return new cuDynamicAgentConfiguration(); }
        }
    }
}
