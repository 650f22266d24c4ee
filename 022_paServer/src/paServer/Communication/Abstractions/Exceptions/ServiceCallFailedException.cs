using System;

namespace paServer.Communication.Abstractions.Exceptions
{
    /// <summary>
    /// A call to the monitor's gRPC server failed. The proxy the call went through, if any, is
    /// named in the message.
    /// </summary>
    public class ServiceCallFailedException : Exception
    {
        public ServiceCallFailedException(string message, string proxyAddress)
            : base(proxyAddress == null ? message : $"{message} (proxy {proxyAddress})")
        {
        }
    }
}
