/*
 * These are the gRPC server handlers through which a remote computer connects, connects an
 * extension or reconnects. Each handler forwards the request to the injected
 * IAgentConnectionService. The caller's computer FQDN is read from the call context rather than
 * from the request. Known domain exceptions become RPC exceptions whose metadata carries an
 * OutboundConnectionError code, and any other exception goes through the generic ToRpcException
 * conversion.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal class AgentConnectionServer : AgentConnectionService.AgentConnectionServiceBase
    {
        private readonly IAgentConnectionService outboundConnectionsManager;
        
        public AgentConnectionServer(IAgentConnectionService outboundConnectionsManager)
        {
            // A null manager is rejected at construction, so the handlers below never need to
            // check it.
            this.outboundConnectionsManager = outboundConnectionsManager ?? 
                                                     throw new ArgumentNullException(nameof(outboundConnectionsManager));
        }
        
        public override async Task<ConnectToAgentConnectionServiceResponse> Connect(ConnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                // The computer is identified by the FQDN taken from the call context, while the
                // reservation and subscription ids come from the request body.
                var result = await this.outboundConnectionsManager.ConnectComputer(request.ReservationId, request.SubscriptionId, CallContextExtensions.GetComputerFqdn(context));
                return new ConnectToAgentConnectionServiceResponse { ConnectionInfo = new ConnectionInfo { ConnectionId = result.ConnectionId } };
            }
            catch (ComputerNotFoundInConfigurationException ex)
            {
                // This catch must stay ahead of catch (Exception), so that a missing configuration
                // reaches the client as SubscriptionIdNotFound and not as a generic error.
                throw RpcErrorExtensions.ToRpcExceptionWithMetadata(ex, OutboundConnectionError.SubscriptionIdNotFound);
            }
            catch (Exception ex)
            {
                throw RpcErrorExtensions.ToRpcException(ex);
            }
        }

        public override async Task<ConnectExtensionToAgentConnectionServiceResponse> ConnectExtension(ConnectExtensionToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                // ExecuteCommand returns the connection id itself, and it is copied straight into
                // the response with no ConnectionInfo wrapper.
                var result = await this.outboundConnectionsManager.ExecuteCommand(request.ExtensionId, request.SubscriptionId, CallContextExtensions.GetComputerFqdn(context));
                return new ConnectExtensionToAgentConnectionServiceResponse { ConnectionId = result };
            }
            catch (Exception ex)
            {
                throw RpcErrorExtensions.ToRpcException(ex);
            }
        }

        public override async Task<ReconnectToAgentConnectionServiceResponce> Reconnect(ReconnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                // ReconnectComputer takes the FQDN first and the subscription id second, which is
                // the reverse of the order used by ConnectComputer.
                var result = await this.outboundConnectionsManager.ReconnectComputer(CallContextExtensions.GetComputerFqdn(context), request.SubscriptionId);
                return new ReconnectToAgentConnectionServiceResponce() { ConnectionInfo = new ConnectionInfo { ConnectionId = result.ConnectionId } };
            }
            catch (ComputerNotReconnectingException ex)
            {
                // Each of the three known reconnect failures maps to its own error code, so a
                // client can tell them apart.
                throw RpcErrorExtensions.ToRpcExceptionWithMetadata(ex, OutboundConnectionError.ComputerNotDuringReconnection);
            }
            catch (ComputerNotFoundInConfigurationException ex)
            {
                throw RpcErrorExtensions.ToRpcExceptionWithMetadata(ex, OutboundConnectionError.SubscriptionIdNotFound);
            }
            catch (ComputerNotMarkedAsOutboundReadyException ex)
            {
                throw RpcErrorExtensions.ToRpcExceptionWithMetadata(ex, OutboundConnectionError.NotMarkedAsOutboundReady);
            }
            catch (Exception ex)
            {
                // Exceptions with no specific mapping are converted without an
                // OutboundConnectionError code.
                throw RpcErrorExtensions.ToRpcException(ex);
            }
        }
    }

}
