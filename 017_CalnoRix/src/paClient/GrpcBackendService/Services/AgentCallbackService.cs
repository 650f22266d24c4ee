/*
 * Handles an agent's reply to a command. The request's subscription id goes to the communication
 * commands manager, together with a command object that wraps the logger, the server response
 * stream and the call's cancellation token. This gives the handler a way to write further
 * AgentCommand messages to the caller and to stop when the call is cancelled.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using CalnoRix.ZalriVio.Client.AgentsManagement.Inbound.Contracts;
using CalnoRix.ZalriVio.Client.OutboundCommunication.Contracts.CommunicationCommands;
using CalnoRix.ZalriVio.Client.OutboundCommunication.Contracts.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paClient.GrpcBackendService.Services
{
    internal partial class AgentCallbackService : AgentCallbackServiceBase
    {
        public override async Task CommandResponded(CommandRespondedRequest request,
            IServerStreamWriter<AgentCommand> responseStream, ServerCallContext context)
        {
            try
            {
                var command = new HandleCommunicationCommandResponseCommand(_logger, responseStream,
                    context.CancellationToken);
                await _communicationCommandsManager.HandleCommandResponse(request.SubscriptionId, command);
            }
            catch (Exception e)
            {
                // Every failure, including those raised inside the manager, is turned into the
                // exception returned to the gRPC caller by RpcExceptionsFactory, with no specific
                // error code here.
                throw RpcExceptionsFactory.Create(e);
            }
        }
    }
}
