/*
 * Request and response records that begin a merge between the associations named MSA and LSA. They
 * carry DataContract and protobuf tags; the response returns an MSA and the DeletegedNodes array.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract]
    [ProtoContract]
    public class BeginMergeRequest : AssociationBaseRequest
    {
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }
        [ProtoMember(2), DataMember]
        public AssociationIdInfo MSA { get; set; }
        [DataMember, ProtoMember(3)]
        public AssociationIdInfo LSA { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class BeginMergeResponse : AssociationBaseResponse
    {
        [DataMember, ProtoMember(5)]
        public AssociationIdInfo MSA { get; set; }
        /// <summary>
        /// Tag 6 follows the response's MSA at tag 5, so neither can reuse the other's number.
        /// </summary>
        [ProtoMember(6), DataMember]
        public string[] DeletegedNodes { get; set; }
    }
}
