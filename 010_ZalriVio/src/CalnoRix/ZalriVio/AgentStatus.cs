/*
 * Agent states serialized by data contract under their member names; None is 0.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{

    [DataContract]
    public enum AgentStatus
    {
        [EnumMember]
        None,
        [EnumMember]
        Initializing,
        [EnumMember]
        Ready,
        [EnumMember]
        Error
    }
}
