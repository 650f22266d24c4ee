/*
 * Request to promote a candidate association within an existing association, with an optional list
 * of members. It is built empty for deserialisers, or filled through the second constructor.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class PromoteMemberRequest : AssociationBaseRequest
    {
        public PromoteMemberRequest()
        { }
        /// <summary>
        /// Members defaults to null when the argument is omitted. The transactionId parameter sets
        /// TransactionInfo, and existingAssoc is stored as CurrentAssoc.
        /// </summary>
        public PromoteMemberRequest(TransactionInfo transactionId, AssociationIdInfo candidate, AssociationIdInfo existingAssoc, AssociationIdInfo[] members = null)
        {
            TransactionInfo = transactionId;
            Candidate = candidate;
            CurrentAssoc = existingAssoc;
            Members = members;
        }
        /// <summary>
        /// Field numbers 1 to 4 set the wire positions. Renumbering them breaks existing messages.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }

        [DataMember(), ProtoMember(2)]
        public AssociationIdInfo Candidate { get; set; }

        [DataMember(), ProtoMember(3)]
        public AssociationIdInfo CurrentAssoc { get; set; }

        [DataMember(), ProtoMember(4)]
        public AssociationIdInfo[] Members { get; set; }
    }
}
