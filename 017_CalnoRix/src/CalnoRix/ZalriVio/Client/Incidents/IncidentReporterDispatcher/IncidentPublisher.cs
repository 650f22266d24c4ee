/*
 * Sends incident batches to the incidents reporter service through a client obtained from the
 * current session. The endpoint is read from the organization's service URL map the first time it
 * is needed and kept in a field. The client factory is created once and reused, and each publish
 * asks it for a client. Failures are logged rather than thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using log4net;
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.IncidentsReporter.Contracts;
using ZalriVio.Client.Base;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public partial class IncidentPublisher : IIncidentPublisher
    {
        /// <summary>
        /// GetIncidentEndpoint fills this field through TryGetValue's out argument. The lookup is
        /// repeated on later calls while the field is null or empty.
        /// </summary>
        string _incidentEndpoint;
        private IIncidentsReporterClient _IncidentsReporterClient;
        private IServiceClientFactory<IIncidentsReporterClient> _incidentsReporterClientFactory;
        private readonly ILog _log = LogManager.GetLogger("IncidentReporterDispatcher");

        public IncidentPublisher()
        {
        }

        private IIncidentsReporterClient GetRestClient()
        {
            var currentSession = ZalriVioSession.Current;
            if (currentSession == null)
            {
                _log.Error("Failed to find the current session");
                return null;
            }

            if (string.IsNullOrEmpty(_incidentEndpoint))
            {
                GetIncidentEndpoint();
            }

            // The factory is created only once, with the endpoint held at that moment. Later
            // changes to the endpoint do not reach it.
            _incidentsReporterClientFactory = _incidentsReporterClientFactory ?? CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.GetIncidentReporterClientFactory(currentSession, _incidentEndpoint);
            var incidentsReporterClient = _incidentsReporterClientFactory.GetServiceClient();
            _log.Info("IncidentPublisher created with endpoint: " + _incidentEndpoint);

            return incidentsReporterClient;
        }

        public async Task PublishIncidentAsync(IncidentDataBatch incidents)
        {
            try
            {
                var incidentsReporterClient = GetRestClient();
                if (incidentsReporterClient == null)
                {
                    _log.Error("Failed to find Incidents Reporter Client");
                    return;
                }

                // Exceptions from creating the client or from the send are caught below, so the
                // returned task completes normally after logging.
                var responce = await incidentsReporterClient.SendIncidents(incidents, default(System.Threading.CancellationToken));
                _log.Debug(System.String.Format("Publish Incidents, Response: {0}", responce.StatusCode));
            }
            catch (Exception ex)
            {
                _log.Error("Failed to send request to " + this._incidentEndpoint, ex);
            }
        }

        public void GetIncidentEndpoint()
        {
            var currentSession = ZalriVioSession.Current;
            if (currentSession == null)
            {
                _log.Error("Failed to find the current session");
                return;
            }
            
            var organizationContext = currentSession.OrganizationContext;
            // If OrganizationContext or OrgInfo is null, the ?. chain yields null, and the != true
            // test treats that as a failure.
            var gotIncidentReporterUrl = organizationContext?.OrgInfo?.ServicesUrl.TryGetValue("IncidentsReporterK8sService",
                out _incidentEndpoint);
            if (gotIncidentReporterUrl != true)
            {
                _log.Error("Failed to get incident endpoint from organization context");
            }
        }
    }
}
