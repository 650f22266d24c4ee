using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
    /// <summary>
    /// Protobuf field numbers identify fields on the wire; renumbering or reusing one breaks
    /// compatibility with existing peers.
    /// </summary>
    [ProtoContractAttribute]
    [DataContract]
    public class ChildTreeNodeDataContract
    {
        /// <summary>
        /// Amount of children this node has
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public int ChildrenCount { get; set; }

        /// <summary>
        /// Name to display in the navigator 
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// Node identifier, sent as a string.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public string Id { get; set; }

        /// <summary>
        /// The node type
        /// </summary>
        [ProtoMember(4)]
        [DataMember]
        public long Type { get; set; }

        /// <summary>
        /// The node container type
        /// </summary>
        [ProtoMember(5)]
        [DataMember]
        public long ContainerType { get; set; }

        /// <summary>
        /// The node path 
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public string Path { get; set; }

        /// <summary>
        /// Error code to fail drilldown actions
        /// </summary>
        [ProtoMember(7)]
        [DataMember]
        public string ErrorCode { get; set; }
    }
}
