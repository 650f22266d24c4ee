using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
    /// <summary>
    /// This contract stands for requsting a children from the backend of some given nodeId
    /// </summary>
    [ProtoContractAttribute]
    [DataContract]
    public class GetTreeNodesRequest
    {
        /// <summary>
        /// The node id of the requested children
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string[] TreeNodeIds { get; set; }

        /// <summary>
        /// User context sent with the request alongside the requested node ids.
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public PrincipleContext User { get; set; }
    }
}
