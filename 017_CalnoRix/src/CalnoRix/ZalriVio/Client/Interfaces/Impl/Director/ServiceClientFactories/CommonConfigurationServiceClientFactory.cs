using System;
using System.Net;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    /// <summary>
    /// Client factory for <see cref="ICommonConfigurationServiceClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    public class CommonConfigurationServiceClientFactory : ServiceClientFactory<ICommonConfigurationServiceClient, CommonConfigurationServiceClient>
    {
        private readonly Func<string> userNameProvider;

        public CommonConfigurationServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider, Func<string> userNameProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
            // Unlike the address and token providers, a null user-name provider is rejected at
            // construction.
            this.userNameProvider = userNameProvider ?? throw new ArgumentNullException(nameof(userNameProvider));
        }

        protected override CommonConfigurationServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            var client = new CommonConfigurationServiceClient(address, proxy);
            // The user name is taken when the client is built; a later change takes effect only
            // after a token, address or proxy change rebuilds the client.
            client.CallerUserName = userNameProvider();
            return client;
        }
    }
}
