/*
 * Builds SbaStoreClient instances. The ServiceClientFactory base supplies the address and proxy
 * and recreates the client when the JWT or address changes.
 */
using System;
using System.Net;
using ZalriVio.SBA.Store.Client;
using CalnoRix.Core.Services;
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class SbaStoreClientFactory : ServiceClientFactory<ISbaStoreClient, SbaStoreClient>
    {
        public SbaStoreClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        /// <summary>
        /// Called by the base under its lock only when no client is cached or the cached one is
        /// stale.
        /// </summary>
        protected override SbaStoreClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new SbaStoreClient(address, proxy);
        }
    }
}
