using System;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// The settings of one kind of agent configuration (services, process reduction, outbound
    /// connection, ...): which kind it is and when it last changed.
    /// </summary>
    [Serializable]
    public abstract class BaseAgentConfiguration
    {
        public AgentConfigurationType Type { get; set; }

        public long LastModified { get; set; }
    }
}
