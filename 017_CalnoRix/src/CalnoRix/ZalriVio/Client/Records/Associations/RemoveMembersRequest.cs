/*
 * Request to remove a set of member associations from the association named by MSA, as part of a
 * transaction.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class RemoveMembersRequest : AssociationBaseRequest
    {
        /// <summary>
        /// The parameterless constructor lets serialisers create the object before they fill in its
        /// properties.
        /// </summary>
        public RemoveMembersRequest() { }
        public RemoveMembersRequest(TransactionInfo trans, AssociationIdInfo msa, AssociationIdInfo[] members)
        {
            TransactionInfo = trans;
            MSA = msa;
            Members = members;
        }
        /// <summary>
        /// Field numbers 1 to 3 fix the wire order. Changing them breaks compatibility with
        /// messages already encoded.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }

        [DataMember(), ProtoMember(2)]
        public AssociationIdInfo MSA { get; set; }

        [DataMember(), ProtoMember(3)]
        public AssociationIdInfo[] Members { get; set; }
    }
}
