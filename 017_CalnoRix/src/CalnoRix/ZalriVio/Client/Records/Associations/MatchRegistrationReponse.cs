/*
 * Reply to a match registration. It adds the matched association to the base response fields,
 * using field number 5.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class MatchRegistrationReponse : AssociationBaseResponse
    {
        public MatchRegistrationReponse()
        {

        }
        [DataMember, ProtoMember(5)]
        public AssociationIdInfo Assoication { get; set; }

    }
}
