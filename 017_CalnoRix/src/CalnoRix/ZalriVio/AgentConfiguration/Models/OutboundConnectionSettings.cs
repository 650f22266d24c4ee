using System;

namespace CalnoRix.ZalriVio.AgentConfiguration.Models
{
    /// <summary>
    /// The outbound connection settings sent to agents: whether agents open the connection to the
    /// monitor themselves.
    /// </summary>
    [Serializable]
    public class OutboundConnectionSettings : BaseAgentConfiguration
    {
        public bool OutboundEnabled { get; set; }
    }
}
