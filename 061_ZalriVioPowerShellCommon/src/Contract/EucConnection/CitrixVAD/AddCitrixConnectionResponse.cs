/*
 * Answers a request to add a Citrix connection with only a ConnectionId string under protobuf tag
 * 1.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD

{
    [DataContract][ProtoContract]
    public class AddCitrixConnectionResponse
    {
        [DataMember][ProtoMember(1)]
        public string ConnectionId { get; set; }
    }
}
