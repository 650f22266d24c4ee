using System;
using System.Net;
using ZalriVio.BrokerDiscovery.Client;
using CalnoRix.Core.Services;
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    /// <summary>
    /// Client factory for <see cref="IBrokerDiscoveryServiceClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    public class BrokerDiscoveryServiceClientFactory : ServiceClientFactory<IBrokerDiscoveryServiceClient, BrokerDiscoveryServiceClient>
    {
        public BrokerDiscoveryServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override BrokerDiscoveryServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new BrokerDiscoveryServiceClient(address, proxy);
        }
    }
}
