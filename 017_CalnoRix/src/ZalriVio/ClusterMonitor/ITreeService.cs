/*
 * WCF contract for fetching tree nodes. ProtoBehavior makes protobuf-net serialize this
 * operation's request and response in place of the default serializer.
 */
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceContract]
    public interface ITreeService
    {
        [ProtoBehavior]
        [OperationContract]
        GetTreeNodesResponse GetTreeNodes(GetTreeNodesRequest request);
    }
}
