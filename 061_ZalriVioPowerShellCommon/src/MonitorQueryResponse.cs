/*
 * Result of a monitor query, serializable by the data contract serializer and protobuf-net. It
 * returns the data inline or as a file path, plus success and error details, total and returned
 * counts, timing stats, the current time and a request id.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;


namespace ZalriVio.PowerShell.Common
{
    [DataContract] [ProtoContract]
    public class MonitorQueryResponse
    {
        /// <summary>
        /// Tags 1 to 10 run without gaps and fix the protobuf layout.
        /// </summary>
        [DataMember] [ProtoMember(1)]
        public string           Data { get; set; }
        [DataMember] [ProtoMember(2)]
        public string           DataFilePath { get; set; }
        [DataMember] [ProtoMember(3)]
        public bool             Success { get; set; }
        [DataMember] [ProtoMember(4)]
        public string           Error { get; set; }
        [DataMember] [ProtoMember(5)]
        public int              ErrorCode { get; set; }
        [DataMember] [ProtoMember(6)]
        public int              Total { get; set; }
        [DataMember] [ProtoMember(7)]
        public int              Returned { get; set; }
        [DataMember] [ProtoMember(8)]
        public MonitorQueryStats Stats { get; set; }
        [DataMember] [ProtoMember(9)]
        public DateTimeOffset   CurrentTime { get; set; }
        [DataMember] [ProtoMember(10)]
        public string           RequestId { get; set; }
    }
}
