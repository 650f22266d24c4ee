/*
 * Reply to a member removal. It returns the MSA association and the deleted nodes, as strings, in
 * fields 5 and 6 after the base response.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class RemoveMembersResponse : AssociationBaseResponse
    {
        public RemoveMembersResponse()
        {

        }

        [DataMember, ProtoMember(5)]
        public AssociationIdInfo MSA { get; set; }

        [DataMember, ProtoMember(6)]
        public string[] DeletegedNodes { get; set; }
    }
}
