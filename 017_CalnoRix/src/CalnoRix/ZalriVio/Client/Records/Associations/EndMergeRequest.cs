using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class EndMergeRequest : AssociationBaseRequest
    {
        /// <summary>
        /// Field numbers 1 to 3 form the protobuf wire contract; renumbering breaks peers already
        /// deployed.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }
        /// <summary>
        /// This is the MSA that should recive all the members of the children
        /// </summary>
        [DataMember, ProtoMember(2)]
        public AssociationIdInfo MSA { get; set; }

        /// <summary>
        /// Members are the assoications that should be associated
        /// </summary>
        [DataMember, ProtoMember(3)]
        public AssociationIdInfo[] Members { get; set; }
    }
}
