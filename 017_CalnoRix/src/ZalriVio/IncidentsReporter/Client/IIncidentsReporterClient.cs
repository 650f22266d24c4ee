using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.IncidentsReporter.Contracts;

namespace ZalriVio.IncidentsReporter.Client
{
    /// <summary>
    /// The incidents reporter service: takes batches of incidents.
    /// </summary>
    public interface IIncidentsReporterClient
    {
        Task<ServiceResponse> SendIncidents(IncidentDataBatch incidents, CancellationToken cancellationToken);
    }
}
