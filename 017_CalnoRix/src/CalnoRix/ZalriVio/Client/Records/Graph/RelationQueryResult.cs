/*
 * Carries the outcome of a relation query as a message readable by both protobuf and DataContract
 * serializers, with the matched records, error text and paths.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;
// ReSharper disable ConvertToNullCoalescingCompoundAssignment

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    [ProtoContract]
    [DataContract]
    public class RelationQueryResult
    {
        public RelationQueryResult()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public bool Success { get; set; }

        /// <summary>
        /// The constructor creates no lists, so Data, Errors and Paths stay null until a sender
        /// assigns them.
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public List<ZalriVioRecordData> Data { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public bool HasError { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public List<string> Errors { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public List<string> Paths { get; set; }
    }
}
