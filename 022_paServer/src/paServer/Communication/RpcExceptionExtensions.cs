using System.Linq;
using Grpc.Core;
using paServer.Communication.Abstractions.Exceptions;

namespace paServer.Communication
{
    internal static class RpcExceptionExtensions
    {
        /// <summary>
        /// The failure of a call as the agent reports it: the call, the status and, when the
        /// server refused the call for a known reason, that reason from the "error" trailer.
        /// </summary>
        public static ServiceCallFailedException ToSmartException(this RpcException exception, string callName)
        {
            var error = exception.Trailers?.FirstOrDefault(entry => entry.Key == "error")?.Value;
            var reason = string.IsNullOrEmpty(error) ? exception.Status.Detail : $"{error}: {exception.Status.Detail}";
            return new ServiceCallFailedException($"gRPC service call {callName} has failed with {exception.StatusCode} ({reason})", null);
        }

        public static ServiceCallFailedException ToServiceCallUnavailableException(this RpcException exception, string callName)
        {
            return new ServiceCallFailedException($"gRPC service call {callName} is unavailable: {exception.StatusCode} ({exception.Status.Detail})", null);
        }
    }
}
