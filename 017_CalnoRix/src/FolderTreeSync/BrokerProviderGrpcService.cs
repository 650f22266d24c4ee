/*
 * Answers an agent's question of which broker endpoint to use. The caller's FQDN is read from the
 * gRPC call context, IMonitorEndpointProvider resolves it to an endpoint, and the result is
 * returned in gRPC form. A computer missing from configuration is reported with a dedicated
 * OutboundConnectionError code; any other failure becomes a generic RpcException.
 */
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using System;
using System.Threading.Tasks;
using GetBrokerRequest = ZalriVio.Communication.Grpc.v1.GetBrokerRequest;

namespace FolderTreeSync
{
    /// <summary>
    /// Represents the Broker Provider service.
    /// </summary>
    /// <seealso cref="BrokerProviderService.BrokerProviderServiceBase" />
    internal class BrokerProviderGrpcService : BrokerProviderService.BrokerProviderServiceBase
    {
        private readonly IMonitorEndpointProvider _brokerManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrokerProviderGrpcService"/> class.
        /// </summary>
        /// <param name="brokerManager"></param>
        public BrokerProviderGrpcService(IMonitorEndpointProvider brokerManager)
        {
            var endpointProvider = brokerManager;
            // Checked before assignment, so a null provider never reaches the field.
            if (brokerManager == null)
            {
                throw new ArgumentNullException(nameof(brokerManager));
            }

            _brokerManager = endpointProvider;
        }
        /// <summary>
        /// Retrieves for the sender the relevant broker endpoint
        /// </summary>
        public override Task<GetBrokerResponse> GetBroker(GetBrokerRequest request, ServerCallContext context)
        {
            try
            {
                // The caller is identified from the call context, not from the request message,
                // which goes unread.
                var computerFqdn = CallContextExtensions.GetComputerFqdn(context);
                var endpoint = _brokerManager.GetEndpoint(computerFqdn);

                // The lookup is synchronous, so the response is wrapped in an already-completed
                // task.
                var result = Task.FromResult(new GetBrokerResponse {BrokerEndpoint = MonitorEndpointExtensions.ToGrpcEndpoint(endpoint)});

                return result;
            }
            catch (global::CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions.ComputerNotFoundInConfigurationException computerNotFoundInConfigurationException)
            {
                // The AgentNotFoundInConfiguration code lets the client tell a missing
                // configuration entry apart from other faults.
                throw RpcErrorExtensions.ToRpcExceptionWithMetadata(computerNotFoundInConfigurationException, OutboundConnectionError.AgentNotFoundInConfiguration, null);
            }
            catch (Exception e)
            {
                // Every other failure, including from endpoint conversion, becomes a plain
                // RpcException.
                throw RpcErrorExtensions.ToRpcException(e);
            }
        }
    }
}
