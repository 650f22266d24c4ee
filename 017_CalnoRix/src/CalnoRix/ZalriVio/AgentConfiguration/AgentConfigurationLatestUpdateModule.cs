using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// When each kind of agent configuration last changed (ticks), as the monitor knows it or as an
    /// agent last received it; the monitor sends an agent the kinds that are newer than its own.
    /// </summary>
    [Serializable]
    public class AgentConfigurationLatestUpdateModule
    {
        public Dictionary<AgentConfigurationType, long> UpdatesDictionary { get; set; } = new Dictionary<AgentConfigurationType, long>();
    }
}
