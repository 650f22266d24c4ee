using System;
using System.Net;
using ZalriVio.OutboundSecurity.Client;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;

namespace FolderTreeSync
{
    /// <summary>
    /// Client factory for <see cref="IMonitorOutboundSecurityServiceClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    internal class MonitorOutboundSecurityClientFactory : ServiceClientFactory<IMonitorOutboundSecurityServiceClient, MonitorOutboundSecurityServiceClient>
    {
        public MonitorOutboundSecurityClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider) { }
        protected override MonitorOutboundSecurityServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new MonitorOutboundSecurityServiceClient(address, proxy);
        }
    }
}
