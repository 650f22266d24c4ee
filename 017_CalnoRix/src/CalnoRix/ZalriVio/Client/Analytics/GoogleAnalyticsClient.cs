/*
 * Talks to an analytics web service over HTTP: it reads settings with a GET to
 * serviceUrl/GetSettings and posts report entries as JSON to serviceUrl/Collect. Both calls send a
 * bearer token taken from the session's Jwt at call time. The two-argument constructor builds the
 * HttpClient, both URLs, a fixed timeout value sent as a query parameter, and a correlation id
 * header for the instance. The address-only constructor sets none of these. CheckConnection counts
 * the service as reachable only when a settings response comes back with IsEnabled set. Failures
 * are logged and turned into an empty response instead of being thrown.
 */
using log4net;
using Newtonsoft.Json.Linq;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Definitions;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    public class GoogleAnalyticsClient : CalnoRix.ZalriVio.WsWrapper, IAnalyticService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GoogleAnalyticsClient));
        /// <summary>
        /// Stays null when the address-only constructor is used, which is why GetAnalyticSettings
        /// checks it before use.
        /// </summary>
        private System.Net.Http.HttpClient _httpClient;

        private readonly string _getSettingsUrl;
        private readonly string _collectUrl;
        private readonly int _timeout;
        private readonly ZalriVioSession _session;
        /// <summary>
        /// Generated once per instance, so every request this client sends carries the same
        /// X-Correlation-ID.
        /// </summary>
        private Guid _correlationId;

        public GoogleAnalyticsClient(string address) : base(address)
        {
        }

        public GoogleAnalyticsClient(string serviceUrl, ZalriVioSession session)
        {
            _session = session;
            _httpClient = CustomHttpClientFactory.CreateClient(null);
            _getSettingsUrl = $"{serviceUrl}/GetSettings";
            _collectUrl = $"{serviceUrl}/Collect";
            // Used only as the "timeout" query parameter in both URLs and never applied to the
            // HttpClient itself.
            _timeout = 60000;
            _correlationId = Guid.NewGuid();
            // Added to DefaultRequestHeaders, so the header goes out with every later GET and
            // POST, not just one request.
            _httpClient.DefaultRequestHeaders.Add("X-Correlation-ID", _correlationId.ToString("D"));
        }        

        public override bool CheckConnection() {
            // A null result, for example from a body that is the JSON literal null, is treated
            // like a disabled service.
            GetAnalyticSettingsResponse status = GetAnalyticSettings(new GetAnalyticSettingsRequest());
            if (status == null || !status.IsEnabled)
                return false;
            return true;
        }       

        public GetAnalyticSettingsResponse GetAnalyticSettings(GetAnalyticSettingsRequest request)
        {
            try
            {
                if (_httpClient == null)
                    return new GetAnalyticSettingsResponse();

                // The header is set again before each call so a token refreshed in the session is
                // picked up; it lives in the shared default headers.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", GetToken());
                var response = _httpClient.GetAsync($"{_getSettingsUrl}/?timeout={_timeout}");
                // Reading Result blocks the calling thread until the response arrives.
                if (!response.Result.IsSuccessStatusCode)
                {
                    logger.Error($"Failed to send {_getSettingsUrl} request. Recieved StatusCode:{response.Result.StatusCode}");
                    return new GetAnalyticSettingsResponse();
                }
                // The body is read synchronously, parsed with Json.NET and mapped onto the
                // response type by property name.
                return JToken.Parse(response.Result.Content.ReadAsStringAsync().Result).ToObject<GetAnalyticSettingsResponse>();
                
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to send {_getSettingsUrl} request", ex);
                return new GetAnalyticSettingsResponse();
            }       
        }     

        public void ReportEntry(ReportEntryRequest request)
        {
            try
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", GetToken());
                var content = GetStringContent(request.Data);                       
                // The task is not awaited, so ReportEntry returns without waiting for the post,
                // and the catch only sees exceptions raised while building the request.
                var response = _httpClient.PostAsync($"{_collectUrl}/?timeout={_timeout}", content);
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to send {_collectUrl} request", ex);
            }
            
        }

        private StringContent GetStringContent(object item)
        {
            // Serializes any object with Json.NET and wraps it as a UTF-8 application/json body.
            return new StringContent(JToken.FromObject(item).ToString(), Encoding.UTF8, "application/json");
        }

        private string GetToken()
        {
            return _session.Jwt;
        }

      

    }
}
