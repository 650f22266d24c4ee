/*
 * Translates between the server message and the gRPC AgentMessage in both directions, passing
 * every text field through ToGrpcString or FromGrpcString and copying the numeric Code unchanged.
 */
using CalnoRix.ZalriVio;
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    static class AgentMessageMapping
    {
        /// <summary>
        /// The six fields mirror those read back in ToServerMessage, so a field added to one method
        /// must be added to the other for a round trip to keep it.
        /// </summary>
        public static AgentMessage ToAgentMessage(this paServerMessage message)
        {
            return new AgentMessage
            {
                ComputerName = message.ComputerName.ToGrpcString(),
                OrganizationName = message.OrganizationName.ToGrpcString(),
                Code = message.Code,
                Message = message.Message.ToGrpcString(),
                ConnectionPrivateData = message.ConnectionPrivateData.ToGrpcString(),
                ConnectionId = message.ConnectionId.ToGrpcString()
            };
        }

        /// <summary>
        /// Reverses ToAgentMessage field for field, using FromGrpcString on each text field.
        /// </summary>
        public static paServerMessage ToServerMessage(this AgentMessage message)
        {
            return new paServerMessage()
            {
                ComputerName = message.ComputerName.FromGrpcString(),
                OrganizationName = message.OrganizationName.FromGrpcString(),
                Code = message.Code,
                Message = message.Message.FromGrpcString(),
                ConnectionPrivateData = message.ConnectionPrivateData.FromGrpcString(),
                ConnectionId = message.ConnectionId.FromGrpcString()
            };
        }
    }
}
