/*
 * Creates SBA store clients for the ServiceClientFactory base, which handles caching, proxy
 * selection and credential setup.
 */
using ZalriVio.SBA.Store.Client;
using CalnoRix.Core.Services;
using System;
using System.Net;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class SbaStoreClientFactory : ServiceClientFactory<ISbaStoreClient, SbaStoreClient>
    {
        public SbaStoreClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override SbaStoreClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // Plain construction; the base configures the rest of the client.
            return new SbaStoreClient(address, proxy);
        }
    }
}
