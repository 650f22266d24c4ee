using System.Runtime.Serialization;
using CalnoRix.ZalriVio.AgentConfiguration;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// Asks an agent for the events it buffered since the last call, telling it which agent
    /// configuration the monitor last saw; a heavy update is one that extension sources ask for.
    /// </summary>
    [DataContract]
    public class GetBufferedEventsRequest
    {
        [DataMember]
        public AgentConfigurationLatestUpdateModule ConfigurationLatestUpdate { get; set; }

        [DataMember]
        public bool IsHeavyUpdate { get; set; }
    }
}
