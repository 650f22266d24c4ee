/*
 * Response contract carrying a trigger filter as one string in protobuf field 1.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    [ProtoContract]
    public class ConvertCuTriggerFilterToStringResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string Filter { get; set; }
    }
}
