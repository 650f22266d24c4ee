/*
 * Serves three gRPC calls that create or restore an outbound connection: connecting a computer by
 * reservation, connecting an extension, and reconnecting the caller. Each call reads the caller's
 * internal id from the server call context and delegates to the outbound connection queries
 * manager. It returns the resulting connection id and converts exceptions through
 * RpcExceptionsFactory, adding an OutboundConnectionError code for the exception types it
 * recognizes.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using paClient.GrpcBackendService.Authentication;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.OutboundCommunication.Contracts.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc.Converters;
using System;
using System.Threading.Tasks;

namespace paClient.GrpcBackendService.Services
{
    internal partial class AgentConnectionService : AgentConnectionServiceBase
    {
        /// <summary>
        /// Connects the computer named by the request's reservation and subscription on behalf of
        /// the authenticated backend caller.
        /// </summary>
        public override async Task<ConnectToAgentConnectionServiceResponse>
            ConnectToAgentConnectionService(ConnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                var result =
                    await _outboundConnectionQueriesManager.ConnectComputer(request.ReservationId,
                        request.SubscriptionId, ServerCallContextExtensions.GetBackendCallerInternalId(context));
                var response = new ConnectToAgentConnectionServiceResponse
                {
                    ConnectionInfo = new ConnectionInfo
                    {
                        ConnectionId = result.ConnectionId
                    }
                };
                return response;
            }
            catch (ComputerNotFoundInConfigurationException e)
            {
                // Specific catch clauses must come before the general Exception clause. This code
                // lets the caller tell a missing computer configuration apart from other failures.
                throw RpcExceptionsFactory.Create(e, OutboundConnectionError.ComputerNotFoundInConfiguration);
            }
            catch (Exception e)
            {
                throw RpcExceptionsFactory.Create(e);
            }
        }

        public override async Task<ConnectExtensionToAgentConnectionServiceResponse> ConnectExtensionToAgentConnectionService(
            ConnectExtensionToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                // Unlike the computer path, the manager returns the connection id itself rather
                // than a result object, and no failure gets a dedicated error code.
                var connectionId =
                    await _outboundConnectionQueriesManager.ConnectExtension(request.ExtensionId, request.SubscriptionId,
                        ServerCallContextExtensions.GetBackendCallerInternalId(context));
                var response = new ConnectExtensionToAgentConnectionServiceResponse
                {
                    ConnectionId = connectionId
                };
                return response;
            }
            catch (Exception e)
            {
                throw RpcExceptionsFactory.Create(e);
            }
        }

        public override async Task<ReconnectToAgentConnectionServiceResponce> ReconnectToAgentConnectionService(
            ReconnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            try
            {
                // The id used for reconnection is the caller's internal id from the call context,
                // not a value supplied in the request.
                var connectionId = ServerCallContextExtensions.GetBackendCallerInternalId(context);
                var result = await
                    _outboundConnectionQueriesManager.Reconnect(connectionId, request.SubscriptionId);
                var response = new ReconnectToAgentConnectionServiceResponce
                {
                    ConnectionInfo = new ConnectionInfo
                    {
                        ConnectionId = result.ConnectionId
                    }
                };
                return response;
            }
            catch (ComputerNotReconnectingException e)
            {
                // A computer that is not reconnecting is reported as ComputerDisconnected. Missing
                // configuration and not being marked outbound-ready get their own codes below.
                throw RpcExceptionsFactory.Create(e, OutboundConnectionError.ComputerDisconnected);
            }
            catch (ComputerNotFoundInConfigurationException e)
            {
                throw RpcExceptionsFactory.Create(e, OutboundConnectionError.ComputerNotFoundInConfiguration);
            }
            catch (ComputerNotMarkedAsOutboundReadyException e)
            {
                throw RpcExceptionsFactory.Create(e, OutboundConnectionError.ComputerNotMarkedAsOutboundReady);
            }
            catch (Exception e)
            {
                throw RpcExceptionsFactory.Create(e);
            }
        }
    }
}
