/*
 * Produces UM shadow accounts clients for the ServiceClientFactory base, which owns caching, proxy
 * lookup and credential setup.
 */
using System;
using System.Net;
using ZalriVio.UM.ShadowAccounts.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class UmShadowAccountsClientFactory : ServiceClientFactory<IUmShadowAccountsClient, UmShadowAccountsClient>
    {
        public UmShadowAccountsClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override UmShadowAccountsClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // Called under the base's lock; the JWT and ids are assigned after construction.
            return new UmShadowAccountsClient(address, proxy);
        }
    }
}
