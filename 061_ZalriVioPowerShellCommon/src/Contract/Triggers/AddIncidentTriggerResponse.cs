/*
 * Single-field response contract carrying a trigger id as a string in protobuf field 1.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    [DataContract]
    [ProtoContract]
    public class AddIncidentTriggerResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string TriggerId { get; set; }
    }
}
