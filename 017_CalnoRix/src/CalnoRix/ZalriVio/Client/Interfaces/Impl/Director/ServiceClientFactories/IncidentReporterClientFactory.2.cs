/*
 * Supplies incidents-reporter clients to the ServiceClientFactory base, which reuses one cached
 * instance until the JWT, address or proxy settings change.
 */
using System;
using System.Net;
using CalnoRix.Core.Services;
using ZalriVio.IncidentsReporter.Client;
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public class IncidentReporterClientFactory : ServiceClientFactory<IIncidentsReporterClient, IncidentsReporterClient>
    {
        public IncidentReporterClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
            : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override IncidentsReporterClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            // The JWT, organization id and caller id are set by the base after this returns.
            return new IncidentsReporterClient(address, proxy);
        }
    }
}
