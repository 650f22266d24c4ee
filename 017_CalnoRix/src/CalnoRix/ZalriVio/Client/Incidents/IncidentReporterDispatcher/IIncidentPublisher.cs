/*
 * Contract for asynchronously publishing one IncidentDataBatch, with completion signalled by the
 * returned Task.
 */
using global::ZalriVio.IncidentsReporter.Contracts;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public interface IIncidentPublisher
    {
        Task PublishIncidentAsync(IncidentDataBatch incidents);
    }
}
