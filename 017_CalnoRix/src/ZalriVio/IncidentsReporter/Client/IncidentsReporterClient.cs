using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.IncidentsReporter.Contracts;

namespace ZalriVio.IncidentsReporter.Client
{
    /// <summary>
    /// The incidents reporter service's protobuf client: posts each batch of incidents to the
    /// service.
    /// </summary>
    public class IncidentsReporterClient : BaseProtobufClient, IIncidentsReporterClient
    {
        public IncidentsReporterClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }

        public Task<ServiceResponse> SendIncidents(IncidentDataBatch incidents, CancellationToken cancellationToken)
        {
            return SendApiCallAsync(incidents, "incidents", cancellationToken: cancellationToken);
        }
    }
}
