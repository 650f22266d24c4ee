using Grpc.Core;
using System;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    /// <summary>
    /// Helper class to make it easier to throw RpcException with specific error info.
    /// </summary>
    internal static class RpcErrorExtensions
    {
        /// <summary>
        /// Every exception becomes StatusCode.Internal and only its message reaches the caller.
        /// </summary>
        public static RpcException ToRpcException(this Exception ex)
        {
            return new RpcException(new Status(StatusCode.Internal, ex.Message));
        }

        /// <summary>
        /// Converts an exception to RpcException with error metadata.
        /// </summary>
        /// <param name="ex">The exception to convert</param>
        /// <param name="error">Error type to include in metadata</param>
        public static RpcException ToRpcExceptionWithMetadata(this Exception ex, OutboundConnectionError error, Guid? correlationId = null)
        {
            // A missing correlation id is sent as an empty string, so the header is always
            // present.
            var metadata = new Metadata
            {
                { "error", error.ToString() },
                { "correlationId", correlationId?.ToString() ?? string.Empty}
            };
            return new RpcException(new Status(StatusCode.Internal, ex.Message), metadata);
        }
    }
}
