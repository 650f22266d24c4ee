/*
 * Reply that carries an array of record data, serialised as protobuf field 1 and as a data member.
 */
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [ProtoContract, DataContract]
    public class GatherFeedsResposne
    {
        [ProtoMember(1), DataMember]
        public ZalriVioRecordData[] Buffer { get; set; }
    }
}
