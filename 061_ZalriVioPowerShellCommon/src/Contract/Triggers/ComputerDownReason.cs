/*
 * Reasons a computer is reported down, valued 0 to 2 and serialized by name.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum ComputerDownReason
    {
        [EnumMember]
        AgentStopped,
        [EnumMember]
        MachineGracefullyShutdown,
        [EnumMember]
        ComputerUnreachable
    }
}
