/*
 * WCF contract that returns a topology description for drilldown parameters. It inherits the
 * keep-alive contract.
 */
using System.ServiceModel;
using ZalriVio.ClusterMonitor;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    [ServiceContract]
    public interface ITopologyService : IKeepAlive
    {
        /// <summary>
        /// ProtoBehavior makes this operation serialize its messages with protobuf-net instead of
        /// the default serializer.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        TopologyResponse DescribeTopology(DrilldownParams ddParams);
    }
}
