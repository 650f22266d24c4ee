using Grpc.Core;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Core.Grpc.Callback
{
    internal static class TodoHelper
    {
        /// <summary>
        /// The session headers (token and computer name) plus the connection id that the monitor
        /// reads back from "connection-id" to find the agent's connection.
        /// </summary>
        public static Metadata CreateWithConnectionIdMetadata(string pat, string computerName, string connectionId)
        {
            var metadata = GrpcExtensions.CreateMetadata(pat, computerName);
            metadata.Add("connection-id", connectionId.ToGrpcString());
            return metadata;
        }
    }
}
