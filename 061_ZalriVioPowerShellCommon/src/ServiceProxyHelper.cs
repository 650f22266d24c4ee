/*
 * Builds WCF endpoints for a contract type T at a given address. They use a named pipe binding
 * with ten-minute open, close, receive and send timeouts and size limits raised to int.MaxValue.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace ZalriVio.PowerShell.Common
{
    public static class ServiceProxyHelper
    {
        public static ServiceEndpoint CreateDefaultServiceEndpoint<T>(string address)
        {
            NetNamedPipeBinding b = CreateDefaultNetNamedPipeBinding();
            // T must be a type WCF can describe as a service contract, otherwise GetContract
            // throws.
            var contract = ContractDescription.GetContract(typeof(T));
            var endPoint = new ServiceEndpoint(contract, b, new EndpointAddress(address));
            return endPoint;
        }

        /// <summary>
        /// Unlike PowerShellUtils.PipeBinding, this binding sets timeouts and leaves MaxConnections
        /// and MaxBytesPerRead at their defaults.
        /// </summary>
        private static NetNamedPipeBinding CreateDefaultNetNamedPipeBinding()
        {
            var nb = new NetNamedPipeBinding();

            var timeout = TimeSpan.FromMinutes(10);
            nb.OpenTimeout = timeout;
            nb.CloseTimeout = timeout;
            nb.ReceiveTimeout = timeout;
            nb.SendTimeout = timeout;
            nb.MaxReceivedMessageSize = int.MaxValue;
            nb.MaxBufferSize = int.MaxValue;
            nb.MaxBufferPoolSize = int.MaxValue;
            nb.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            nb.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;

            return nb;
        }
    }
}
