/*
 * Defines a message request record that can be serialized both as protocol buffers, through
 * protobuf-net's ProtoContract and ProtoMember attributes, and through the DataContract
 * serializer. It carries identifiers, an update time, a started flag, the node, and a result or
 * error.
 */
using ProtoBuf;
using Calnorix.ZalriVio.Master.Client.Protos;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Each ProtoMember number is the field's tag on the wire, so changing or reusing one breaks
    /// reading data written with the old tags.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class MessageRequestEntry
    {
        /// <summary>
        /// Id
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public string Id { get; set; }
        [ProtoMember(2)]
        [DataMember]
        public string RequestId { get; set; }
        [ProtoMember(3)]
        [DataMember]
        public string OperationId { get; set; }
        /// <summary>
        /// Last Update Time
        /// </summary>
        [ProtoMember(4)]
        [DataMember]
        public double UpdateTime { get; set; }
        [ProtoMember(5)]
        [DataMember]
        public bool Started { get; set; }
        [ProtoMember(6)]
        [DataMember]
        public string NodeId{ get; set; }
        [ProtoMember(7)]
        [DataMember]
        public string Result { get; set; }
        [ProtoMember(8)]
        [DataMember]
        public string ErrorMessage { get; set; }
        [ProtoMember(9)]
        [DataMember]
        public int ErrorCode { get; set; }
    }
}
