/*
 * Produces broker-discovery clients for the generic ServiceClientFactory, which caches one client
 * per factory and sets its JWT, organization id and caller id after this subclass constructs it.
 */
using System;
using System.Net;
using ZalriVio.BrokerDiscovery.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class BrokerDiscoveryServiceClientFactory : ServiceClientFactory<IBrokerDiscoveryServiceClient, BrokerDiscoveryServiceClient>
    {
        public BrokerDiscoveryServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override BrokerDiscoveryServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // Only the address and the proxy chosen by the controller are passed in.
            return new BrokerDiscoveryServiceClient(address, proxy);
        }
    }
}
