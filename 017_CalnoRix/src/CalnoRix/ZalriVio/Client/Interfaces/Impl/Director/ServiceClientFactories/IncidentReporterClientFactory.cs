using System;
using System.Net;
using ZalriVio.IncidentsReporter.Client;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    /// <summary>
    /// Client factory for <see cref="IIncidentsReporterClient"/>
    /// </summary>
    /// <remarks>
    /// Pass url provider and token provider delegates. Provider call happens lazily when client instance will be needed
    /// </remarks>
    public class IncidentReporterClientFactory : ServiceClientFactory<IIncidentsReporterClient, IncidentsReporterClient>
    {
        public IncidentReporterClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider) : base(webServicesController, organizationId, addressProvider, jwtProvider)
        {
        }

        protected override IncidentsReporterClient CreateServiceClient(Uri address, IWebProxy proxy)
        {
            return new IncidentsReporterClient(address, proxy);
        }
    }
}
