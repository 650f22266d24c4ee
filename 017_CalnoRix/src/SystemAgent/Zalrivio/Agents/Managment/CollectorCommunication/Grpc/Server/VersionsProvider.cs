/*
 * Answers a gRPC version query by listing six fixed service names, each advertised with the single
 * version "v1". The reply is built fresh on every call and returned as an already-completed task,
 * so neither the request nor the call context affects it.
 */
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc;
using Grpc.Core;
using log4net;

namespace SystemAgent.Zalrivio.Agents.Managment.CollectorCommunication.Grpc.Server
{
    internal class VersionsProvider: global::ZalriVio.Communication.Grpc.VersionsProvider.VersionsProviderBase
    {
        public override Task<GetServerVersionsResponse> GetServiceVersions(GetServerVersionsRequest request, ServerCallContext context)
        {
            // Entries are appended in a fixed order, so callers receive the six services in the
            // order they are added below. Adding a service means another name-plus-version block
            // before the return.
            var response = new GetServerVersionsResponse();

            var agentCallbackService = new ServiceVersions {ServiceName = "AgentCallbackService"};
            agentCallbackService.Versions.Add("v1");
            response.ServiceVersions.Add(agentCallbackService);

            var brokerProviderService = new ServiceVersions {ServiceName = "BrokerProviderService"};
            brokerProviderService.Versions.Add("v1");
            response.ServiceVersions.Add(brokerProviderService);
            
            var connectionBrokerService = new ServiceVersions {ServiceName = "ConnectionBrokerService"};
            connectionBrokerService.Versions.Add("v1");
            response.ServiceVersions.Add(connectionBrokerService);
            
            var agentConnectionService = new ServiceVersions {ServiceName = "AgentConnectionService"};
            agentConnectionService.Versions.Add("v1");
            response.ServiceVersions.Add(agentConnectionService);
            
            var agentOperationsService = new ServiceVersions {ServiceName = "AgentOperationsService"};
            agentOperationsService.Versions.Add("v1");
            response.ServiceVersions.Add(agentOperationsService);
            
            var securityService = new ServiceVersions {ServiceName = "SecurityService"};
            securityService.Versions.Add("v1");
            response.ServiceVersions.Add(securityService);
            
            // No asynchronous work happens here, so the handler completes synchronously.
            return Task.FromResult(response);
        }
    }
}
