/*
 * Adapts the generated AgentConnectionService gRPC stub to IAgentConnectionServiceClient. Each
 * method packs pat and computer name into call metadata, builds a request, makes a blocking unary
 * call and maps the reply to a plain result. Connect sends a reservation id, ConnectExtension
 * sends an extension id, and Reconnect sends only the subscription id. Any RpcException is logged
 * as a warning and replaced by the exception that ToSmartException builds, tagged with the method
 * name.
 */
using System;
using System.Threading;
using paServer.Communication.Abstractions;
using ZalriVio.Communication.Grpc.v1;
using static ZalriVio.Communication.Grpc.v1.AgentConnectionService;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Grpc
{
    internal class GrpcAgentConnectionServiceClient : IAgentConnectionServiceClient
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcAgentConnectionServiceClientV1");

        /// <summary>
        /// Generated stub that performs the wire calls; GrpcServiceClientFactory builds it on the
        /// factory's shared channel, and this class neither creates nor shuts down that channel.
        /// </summary>
        private readonly AgentConnectionServiceClient _agentConnectionServiceClient;

        public GrpcAgentConnectionServiceClient(
            AgentConnectionServiceClient agentConnectionServiceClient)
        {
            _agentConnectionServiceClient = agentConnectionServiceClient ?? throw new ArgumentNullException(nameof(agentConnectionServiceClient));
        }

        public ConnectResult Connect(
            string pat,
            string computerName,
            string reservationId,
            string subscriptionId,
            CancellationToken cancellationToken)
        {
            // Credentials travel as call metadata, not in the request message, so the request body
            // carries only the reservation and subscription ids.
            var metadata = GrpcExtensions.CreateMetadata(pat, computerName);

            var request = new ConnectToAgentConnectionServiceRequest
                          {
                              ReservationId = reservationId,
                              SubscriptionId = subscriptionId
                          };

            try
            {
                // Blocking unary call; cancelling the token ends the wait with an RpcException
                // whose status is Cancelled, and the catch below converts it like any other
                // failure.
                var response = _agentConnectionServiceClient.Connect(request, metadata, cancellationToken: cancellationToken);

                // Only the connection id from ConnectionInfo is kept; the rest of the reply is
                // dropped.
                return new ConnectResult { ConnectionId = response.ConnectionInfo.ConnectionId };
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(Connect)} has failed", e);
                // The RpcException itself goes only to the log; callers see the converted
                // exception, named after the failed operation.
                throw e.ToSmartException(nameof(Connect));
            }
        }

        public string ConnectExtension(
            string pat,
            string computerName,
            string extensionId,
            string subscriptionId,
            CancellationToken cancellationToken)
        {
            var metadata = GrpcExtensions.CreateMetadata(pat, computerName);

            var request = new ConnectExtensionToAgentConnectionServiceRequest
            {
                ExtensionId = extensionId,
                SubscriptionId = subscriptionId
            };

            try
            {
                var response = _agentConnectionServiceClient.ConnectExtension(request, metadata, cancellationToken: cancellationToken);

                // Unlike Connect and Reconnect, the id is read straight off the reply and returned
                // as a bare string, not wrapped in ConnectResult.
                return response.ConnectionId;
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(ConnectExtension)} has failed", e);
                throw e.ToSmartException(nameof(ConnectExtension));
            }
        }

        public ConnectResult Reconnect(
            string pat,
            string computerName,
            string subscriptionId,
            CancellationToken cancellationToken)
        {
            var metadata = GrpcExtensions.CreateMetadata(pat, computerName);

            // No reservation id is sent here; the caller is identified only by the metadata and
            // the subscription id.
            var request = new ReconnectToAgentConnectionServiceRequest
                          {
                              SubscriptionId = subscriptionId
                          };

            try
            {
                var response = _agentConnectionServiceClient.Reconnect(request, metadata, cancellationToken: cancellationToken);

                return new ConnectResult { ConnectionId = response.ConnectionInfo.ConnectionId };
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(Reconnect)} has failed", e);
                throw e.ToSmartException(nameof(Reconnect));
            }
        }
    }
}
