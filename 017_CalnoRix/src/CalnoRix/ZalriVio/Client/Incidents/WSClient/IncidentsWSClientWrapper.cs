using System;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Incidents.WSClient
{
    /// <summary>
    /// Implements the incidents service contract by forwarding each call to a fresh
    /// IncidentsWSClient at Address, so no SOAP client state outlives a single call.
    /// </summary>
    public class IncidentsWSClientWrapper : IIncidentDispatcher
    {
        public IncidentsWSClientWrapper(string address)
        {
            Address = address;
            DefaultTimeout = 100000;
        }

        public string Address { get; private set; }

        public int DefaultTimeout { get; set; }

        private T Call<T>(Func<IncidentsWSClient, T> call)
        {
            using (var client = new IncidentsWSClient())
            {
                client.Url = Address;
                client.UseDefaultCredentials = true;
                client.Timeout = DefaultTimeout;
                var credentials = ((IWebServicesController)WebServicesController.Controller).ServiceCredentials;
                if (credentials != null)
                    client.Credentials = credentials;
                return call(client);
            }
        }

        public CheckClientStatusResponse CheckClientStatus(CheckClientStatusRequest request)
        {
            return Call(c => c.CheckClientStatus(request));
        }

        public CheckIncidentsStatusResponse CheckIncidentsStatus(CheckIncidentsStatusRequest request)
        {
            return Call(c => c.CheckIncidentsStatus(request));
        }

        public ReportIncidentResponse ReportIncidents(ReportIncidentRequest request)
        {
            return Call(c => c.ReportIncidents(request));
        }

        public GetOldIncidentsResponse GetOldIncidents(GetOldIncidentsRequest request)
        {
            return Call(c => c.GetOldIncidents(request));
        }

        public void IncidentNotifierCheckout(CheckClientStatusRequest request)
        {
            Call(c => { c.IncidentNotifierCheckout(request); return 0; });
        }

        public BaseIncidentResponse CheckIncidentsServiceStatus(BaseIncidentRequest request)
        {
            return Call(c => c.CheckIncidentsServiceStatus(request));
        }

        public GetDefaultTemplatesResponse GetDefaultTemplates(GetDefaultTemplatesRequest request)
        {
            return Call(c => c.GetDefaultTemplates(request));
        }

        public void HandleFollowUpActions(ReportIncidentRequest request)
        {
            Call(c => { c.HandleFollowUpActions(request); return 0; });
        }

        public override string ToString()
        {
            return $"WS - {Address}";
        }
    }
}
