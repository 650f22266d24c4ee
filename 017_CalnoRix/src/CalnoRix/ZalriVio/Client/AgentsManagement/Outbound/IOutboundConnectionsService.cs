/*
 * WCF contract with one protobuf-serialized operation that asks for outbound agents to be
 * disconnected toward a desired usage given as a float. The operation returns nothing.
 */
using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    [ServiceContract]
    public interface IOutboundConnectionsService
    {
        [OperationContract]
        [ProtoBehavior]
        void DisconnectOutboundAgents(float desiredUsage);
    }
}
