/*
 * Builds catalog clients on demand: each CreateService call reads the current address and token
 * from the supplied delegates, then wraps a freshly configured core client.
 */
using ZalriVio.CuCatalog.Client;
using System;

namespace CalnoRix.ZalriVio.Client.CUCatalogService.Core
{
    public class CoreCuCatalogClientFactory : ICuCatalogClientFactory
    {
        private readonly Func<string> m_addressProvider;
        private readonly Func<string> m_jwtProvider;

        public CoreCuCatalogClientFactory(Func<string> addressProvider, Func<string> jwtProvider)
        {
            m_addressProvider = addressProvider;
            m_jwtProvider = jwtProvider;
        }

        public ICuCatalogClient CreateService()
        {
            // The address delegate is called twice here, once for the client and once for the
            // proxy settings, so both calls should return the same value.
            var client = new CoreCuCatalogClient(m_addressProvider(), CalnoRix.Core.Services.WebServicesController.Controller.ApplyProxySettings(m_addressProvider()));
            client.Jwt = m_jwtProvider();
            return new CoreCuCatalogClientWrapper(client);
        }
    }
}
