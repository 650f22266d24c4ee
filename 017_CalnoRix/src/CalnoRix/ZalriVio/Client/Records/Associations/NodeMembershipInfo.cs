/*
 * Pairs a node identifier with a membership identifier, serializable by protobuf-net and data
 * contracts.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [ProtoContract]
    [DataContract]
    public class NodeMembershipInfo
    {
        /// <summary>
        /// Protobuf tag numbers identify fields on the wire, so renumbering breaks already
        /// serialized data.
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public string NodeId { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string MembershipId { get; set; }
    }
}
