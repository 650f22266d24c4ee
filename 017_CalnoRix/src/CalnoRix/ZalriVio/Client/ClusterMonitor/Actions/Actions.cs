/*
 * Two serializable records that travel with cluster monitor actions: one holds identifiers tying
 * an action to its operation, request and user, and the other holds credential fields. Each type
 * carries both DataContract and protobuf-net attributes, so every property serializes under either
 * format.
 */
using System.Net.Http;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    // Data contract for action request correlation info, used to track actions through the system.
    [ProtoContract]
    [DataContract]
    public class ActionRequestCorrelationInfo
    {
        /// <summary>
        /// The protobuf tags 1 to 3 identify these fields on the wire, so renumbering or reusing a
        /// tag breaks reading data written with the old numbers.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string OperationId { get; set; }
        
        [DataMember]
        [ProtoMember(2)]
        public string RequestId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Username { get; set; }
    }
    
    [DataContract]
    [ProtoContract]
    public class ActionCredentialsInfo
    {
        /// <summary>
        /// Tags 1 to 5 follow the same rule and must stay fixed once data is exchanged.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public bool SavedCreds { get; set; }
        
        [DataMember]
        [ProtoMember(2)]
        public string Cyper { get; set; }
        
        [DataMember]
        [ProtoMember(3)]
        public string User { get; set; }
        
        [DataMember]
        [ProtoMember(4)]
        public string Domain { get; set; }
        
        [DataMember]
        [ProtoMember(5)]
        public string KeyId { get; set; }
    }
}
