using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts;

namespace CalnoRix.ZalriVio.Client.Incidents.WSClient
{
    /// <summary>
    /// Incidents service used when no incidents server is reachable or cloud services are off.
    /// Every call answers with an empty successful response; the dispatcher reports its answers as
    /// offline.
    /// </summary>
    public class IncidentOfflineService : IIncidentDispatcher
    {
        public CheckClientStatusResponse CheckClientStatus(CheckClientStatusRequest request)
        {
            return new CheckClientStatusResponse();
        }

        public CheckIncidentsStatusResponse CheckIncidentsStatus(CheckIncidentsStatusRequest request)
        {
            return new CheckIncidentsStatusResponse();
        }

        public ReportIncidentResponse ReportIncidents(ReportIncidentRequest request)
        {
            return new ReportIncidentResponse();
        }

        public GetOldIncidentsResponse GetOldIncidents(GetOldIncidentsRequest request)
        {
            return new GetOldIncidentsResponse();
        }

        public void IncidentNotifierCheckout(CheckClientStatusRequest request)
        {
        }

        public BaseIncidentResponse CheckIncidentsServiceStatus(BaseIncidentRequest request)
        {
            return new BaseIncidentResponse();
        }

        public GetDefaultTemplatesResponse GetDefaultTemplates(GetDefaultTemplatesRequest request)
        {
            return new GetDefaultTemplatesResponse();
        }

        public void HandleFollowUpActions(ReportIncidentRequest request)
        {
        }

        public override string ToString()
        {
            return "Offline";
        }
    }
}
