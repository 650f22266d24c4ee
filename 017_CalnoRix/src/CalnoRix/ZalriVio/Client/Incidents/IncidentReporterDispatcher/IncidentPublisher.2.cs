/*
 * Sends a batch of incident upserts through the incidents reporter REST client and logs the
 * response status. A missing client and any exception are logged rather than thrown.
 */
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.Configuration.Lib.Interfaces;
using System;
using ZalriVio.ConfigurationModels.ApiModels.Incident;
using System.Threading.Tasks;
using ZalriVio.IncidentsReporter.Client;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client.ProgramRuntime;
using ZalriVio.ConfigurationModels.Models.Options;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public partial class IncidentPublisher : IIncidentPublisher
    {
        public async Task Publish (IncidentUpserts incidentUpserts)
        {
            try
            {
                var client = GetRestClient();
                // With no client there is nothing to send, so the method returns without trying,
                // and the caller cannot tell this from success.
                if (client == null)
                {
                    _log.Error("Failed to find Incidents Reporter Client");
                    return;
                }

                var response = await client.SendIncidents(incidentUpserts);
                _log.Debug($@"Publish Incidents, Response: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                // Errors from getting the client or sending are logged with the configured
                // incident endpoint, and the task still completes normally.
                _log.Error($@"Failed to send request to {_incidentEndpoint}", ex);
            }
        }
    }
}
