/*
 * Builds configuration service clients via the ServiceClientFactory base and sets each one's
 * CallerUserName from a delegate supplied at construction.
 */
using System;
using System.Net;
using ZalriVio.Configuration.Client;
using CalnoRix.Core.Services;
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class ConfigurationServiceClientFactory :
        ServiceClientFactory<IConfigurationServiceClient, ConfigurationServiceClient>
    {
        private readonly Func<string> _userNameProvider;

        public ConfigurationServiceClientFactory(
            IExtendedWebServicesController webServicesController,
            Guid organizationId,
            Func<string> addressProvider,
            Func<string> jwtProvider,
            Func<string> userNameProvider
        )
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
            // Null is rejected here, so CreateServiceClient can call the delegate without a check.
            _userNameProvider = userNameProvider ?? throw new ArgumentNullException(nameof(userNameProvider));
        }

        protected override ConfigurationServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            var serviceClient = new ConfigurationServiceClient(address, proxy);
            // Evaluated only when a client is created; the cached client keeps this name until the
            // base replaces it.
            serviceClient.CallerUserName = _userNameProvider();
            return serviceClient;
        }
    }
}
