/*
 * Agent configuration kinds with explicit values 1 to 4, so default(AgentConfigurationType) is 0
 * and names no member.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{

    [DataContract]
    public enum AgentConfigurationType
    {
        [EnumMember]
        ProcessReduction = 1,
        [EnumMember]
        ServicesMonitoring = 2,
        [EnumMember]
        OutboundConnection = 3,
        [EnumMember]
        ChromiumDataCollection = 4
    }
}
