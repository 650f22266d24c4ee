/*
 * Query request that both the data contract serializer and protobuf-net can serialize, so one
 * object can travel over either. It carries the target scheme and table, the field list, sort
 * pairs, a filter string, paging values, search settings, an enum-translation flag, an export file
 * name and format, and a node id.
 */
using System;
using System.Runtime.Serialization;

using ProtoBuf;
using ZalriVio.Common;
using ZalriVio.Common.Enums;
namespace ZalriVio.PowerShell.Common
{
    [DataContract] [ProtoContract]
    public class MonitorQueryRequest
    {
        /// <summary>
        /// Protobuf tag numbers are each field's identity on the wire; renumbering or reusing one
        /// breaks exchange with peers built against the current numbers.
        /// </summary>
        [DataMember] [ProtoMember(1)]
        public string           Scheme { get; set; }

        [DataMember] [ProtoMember(2)]
        public string           Table { get; set; }

        [DataMember] [ProtoMember(3)]
        public string[]         Fields { get; set; }

        [DataMember] [ProtoMember(4)]
        public Tuple<string, SortDirection>[] Sort { get; set; }

        [DataMember] [ProtoMember(5)]
        public string           Where { get; set; }

        [DataMember] [ProtoMember(6)]
        public int              Take { get; set; }

        [DataMember] [ProtoMember(7)]
        public int              Skip { get; set; }

        [DataMember] [ProtoMember(8)]
        public bool             TakeAll { get; set; }

        [DataMember] [ProtoMember(9)]
        public string            Focus { get; set; }

        [DataMember] [ProtoMember(10)]
        public string           Search { get; set; }

        [DataMember] [ProtoMember(11)]
        public string           SearchField { get; set; }

        [DataMember] [ProtoMember(12)]
        public bool             TranslateEnums { get; set; }

        [DataMember] [ProtoMember(13)]
        public string           ExportFileName { get; set; }

        /// <summary>
        /// Tag 14 is not used in this class; the numbering jumps from 13 to 15.
        /// </summary>
        [DataMember] [ProtoMember(15)]
        public FormatType     ExportFileFormat { get; set; }

        [DataMember] [ProtoMember(16)]
        public string           NodeId { get; set; }
    }
}
