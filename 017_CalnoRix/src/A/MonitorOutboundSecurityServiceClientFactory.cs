/*
 * Creates outbound-security monitoring clients for the ServiceClientFactory base, which caches a
 * single instance per factory and reapplies the JWT, organization id and caller id each time it
 * rebuilds one.
 */
using System;
using System.Net;
using ZalriVio.Client.Base;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.Core.Services;
using ZalriVio.OutboundSecurity.Client;
namespace A
{
    internal class MonitorOutboundSecurityServiceClientFactory : ServiceClientFactory<IMonitorOutboundSecurityServiceClient, MonitorOutboundSecurityServiceClient>
    {
        public MonitorOutboundSecurityServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
                    : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override MonitorOutboundSecurityServiceClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // Receives the address and the proxy that the web services controller chose for that
            // address.
            return new MonitorOutboundSecurityServiceClient(address, proxy); 
        }
    }
}
