/*
 * Supplies independent-sites clients to the ServiceClientFactory base, which owns caching, proxy
 * lookup and JWT setup; this subclass only decides how one client instance is constructed.
 */
using System;
using System.Net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.Core.Services;
using ZalriVio.IndependentSites.Client;
namespace A
{
    internal class IndependentSitesClientFactory : ServiceClientFactory<IIndependentSitesClient, IndependentSitesClient>
    {
        public IndependentSitesClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
                    : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override IndependentSitesClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // Called by the base under its lock whenever it has no client or the JWT or address
            // has changed.
            return new IndependentSitesClient(address, proxy) ; 

        }
    }
}
