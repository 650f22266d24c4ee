using System;
using System.Net;
using ZalriVio.Configuration.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    /// <summary>
    /// Client factory for <see cref="IConfigurationServiceClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    public class ConfigurationServiceClientFactory : ServiceClientFactory<IConfigurationServiceClient, ConfigurationServiceClient>
    {
        private readonly Func<string> userNameProvider;

        public ConfigurationServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider, Func<string> userNameProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
            // Rejected here because CreateServiceClient calls it unguarded.
            this.userNameProvider = userNameProvider ?? throw new ArgumentNullException(nameof(userNameProvider));
        }

        protected override ConfigurationServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            var result = new ConfigurationServiceClient(address, proxy);
            // Fixed per client instance; a changed user name alone does not rebuild it.
            result.CallerUserName = userNameProvider();
            return result;
        }
    }
}
