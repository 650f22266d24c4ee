/*
 * Implements the analytics service over SOAP and builds a new AnalyticsServiceWSClient for each
 * call, pointed at Address with DefaultTimeout. Calls use default credentials unless the
 * WebServicesController supplies its own. CheckConnection treats the service as reachable when a
 * settings request gets a response.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Exceptions;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Analytics.WsClients
{
    public class AnalyticServiceWsClientWrapper : WsWrapper, IAnalyticService
    {
        
        private int _defaultTimeout;

        public AnalyticServiceWsClientWrapper(string address)
        {
            Address = address;
            // 10 * 1000 * 1000 gives 10,000,000, which each client takes as its Timeout.
            DefaultTimeout = 10 * 1000 * 1000;
        }

        public int DefaultTimeout { get => _defaultTimeout; set => _defaultTimeout = value; }
        
        private AnalyticsServiceWSClient GetClient()
        {
            var client = new AnalyticsServiceWSClient
            {
                Url = Address,
                UseDefaultCredentials = true,
                Timeout = DefaultTimeout
            };
            // Credentials from the controller, when set, replace the default ones on this client.
            if (WebServicesController.Controller.ServiceCredentials != null)
            {
                client.Credentials = WebServicesController.Controller.ServiceCredentials;
            }
            return client;
        }

        public void ReportEntry(ReportEntryRequest request)
        {
            using (AnalyticsServiceWSClient client = GetClient())
            {
                // The report is started through ReportEntryAsync and not awaited, so the caller
                // gets no result from the send.
                client.ReportEntryAsync(request);
            }
        }

        public GetAnalyticSettingsResponse GetAnalyticSettings(GetAnalyticSettingsRequest request)
        {
            using (var client = GetClient())
            {
                return client.GetAnalyticSettings(request);
            }
        }

        public override bool CheckConnection()
        {
            // An empty request is sent: a null response gives false, and an exception from the
            // call reaches the caller.
            return null != GetAnalyticSettings(new GetAnalyticSettingsRequest());
        }
    }
}
