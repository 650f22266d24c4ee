/*
 * Request to register an external match. It carries the transaction info and the match details as
 * protobuf fields 1 and 2.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class MatchRegistrationReqeust : AssociationBaseRequest
    {
        public MatchRegistrationReqeust()
            : base()
        { }


        /// <summary>
        /// The override lets this class place the serialisation attributes on the inherited
        /// property.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }

        [DataMember, ProtoMember(2)]
        public ExternalMatchInfo MatchInfo { get; set; }
    }
}
