/*
 * Exposes three agent-initiated gRPC calls (connect, connect an extension and reconnect) and
 * passes each request with its call context straight to the shared outbound agents repository.
 * Each method returns the repository's task directly, so all handling, state and errors are owned
 * by that repository.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;

namespace paClient.Core.OutboundAgentConnection
{
    /// <summary>
    /// Handles requests made by agent via one of connection methods (reverse direct or brokered)
    /// </summary>
    internal class AgentConnectionGrpcServiceV1 : AgentConnectionService.AgentConnectionServiceBase
    {
        #region Fields

        private readonly OutboundAgentsRepository _outboundConnectionsManager;

        #endregion

        #region Constructors

        public AgentConnectionGrpcServiceV1(OutboundAgentsRepository outboundConnectionsManager)
        {
            // A null repository fails construction at once, so the forwarding methods below can
            // use the field without checks.
            _outboundConnectionsManager = outboundConnectionsManager ?? throw new ArgumentNullException(nameof(outboundConnectionsManager));
        }

        #endregion


        #region gRPC methods

        /// <summary>
        /// The task is returned without awaiting, so a fault from ConnectAsync reaches the gRPC
        /// runtime as this call's failure.
        /// </summary>
        public override Task<ConnectToAgentConnectionServiceResponse> Connect(ConnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            return _outboundConnectionsManager.ConnectAsync(request, context);
        }

        public override Task<ConnectExtensionToAgentConnectionServiceResponse> ConnectExtension(ConnectExtensionToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            return _outboundConnectionsManager.ConnectExtensionAsync(request, context);
        }

        public override Task<ReconnectToAgentConnectionServiceResponce> Reconnect(ReconnectToAgentConnectionServiceRequest request, ServerCallContext context)
        {
            return _outboundConnectionsManager.ReconnectAsync(request, context);
        }

        #endregion
    }
}
