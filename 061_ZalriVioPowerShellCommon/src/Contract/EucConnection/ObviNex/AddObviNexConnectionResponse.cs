/*
 * Answers a request to add an ObviNex connection with only its ConnectionId string under protobuf
 * tag 1.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex
{
    [DataContract][ProtoContract]
    public class AddObviNexConnectionResponse
    {
        [DataMember][ProtoMember(1)]
        public string ConnectionId { get; set; }
    }
}
