/*
 * Creates common-configuration clients through the ServiceClientFactory base and, unlike the plain
 * factories, stamps each new client with the caller's user name taken from a provider delegate.
 */
using System;
using System.Net;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class CommonConfigurationServiceClientFactory : ServiceClientFactory<ICommonConfigurationServiceClient, CommonConfigurationServiceClient>
    {
        private readonly Func<string> _userNameProvider;

        public CommonConfigurationServiceClientFactory(
            IExtendedWebServicesController webServicesController,
            Guid organizationId,
            Func<string> addressProvider,
            Func<string> jwtProvider,
            Func<string> userNameProvider
        )
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
            // The provider is mandatory; a null one fails at construction rather than on the first
            // client.
            _userNameProvider = userNameProvider ?? throw new ArgumentNullException(nameof(userNameProvider));
        }

        protected override CommonConfigurationServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            var serviceClient = new CommonConfigurationServiceClient(address, proxy);
            // The user name is read once per client, so a later change only shows after the base
            // rebuilds the client on a JWT, address or proxy change.
            serviceClient.CallerUserName = _userNameProvider();
            return serviceClient;
        }
    }
}
