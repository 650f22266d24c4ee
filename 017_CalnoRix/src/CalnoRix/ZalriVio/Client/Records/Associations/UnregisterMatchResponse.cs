/*
 * Reply to unregistering a match. It reports the association, the owner flag, the last-match flag,
 * the member list and the deleted flag as fields 5 to 9.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [ProtoContract, DataContract]
    public class UnregisterMatchResponse : AssociationBaseResponse
    {
        public UnregisterMatchResponse() { }
        [DataMember, ProtoMember(5)]
        public AssociationIdInfo Association { get; set; }
        [DataMember, ProtoMember(6)]
        public bool IsAssociationOwner { get; set; }
        /// <summary>
        /// Attribute order makes no difference here. The field number alone sets the wire position.
        /// </summary>
        [ProtoMember(7), DataMember]
        public bool LastMatch { get; set; }

        [DataMember, ProtoMember(8)]
        public AssociationIdInfo[] Members { get; set; }

        [DataMember, ProtoMember(9)]
        public bool Deleted { get; set; }
    }
}
