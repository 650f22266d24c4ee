/*
 * Sends JSON notifications over HTTP to the URL held in an ActionApiNotificatonData, and sends
 * that object's JWT, operation, site and message-type values as default headers on every request.
 * The constructor only stores the options, a camelCase serializer and the proxy. InitClient must
 * run before PostJSON because it creates the HTTP client that PostJSON uses. PostJSON either
 * returns true or throws, and Dispose releases the client.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class NotificationClient : IDisposable
    {
        /// <summary>
        /// These are the header names under which the four ActionApiNotificatonData values are
        /// sent.
        /// </summary>
        private const string _jwtHeaderKey = "jwt-token";
        private const string _operationIdHeaderKey = "operationId";
        private const string _siteIdHeaderKey = "siteId";
        private const string _messageTypeHeaderKey = "messageType";
        private readonly ActionApiNotificatonData _apiNotificatonData;
        private readonly IWebProxy _webProxy;

        private ICustomHttpClient _httpClient;
        private JsonSerializer _jsonSerializer;

        public NotificationClient(ActionApiNotificatonData options, IWebProxy webProxy)
        {
            _apiNotificatonData = options ?? throw new ArgumentNullException(nameof(options));
            _jsonSerializer = new JsonSerializer
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            _webProxy = webProxy;
        }

        public ActionApiNotificatonData NotificatonData => _apiNotificatonData;

        /// <summary>
        /// Each call builds a fresh client and reapplies the default headers. An Authorization
        /// header such as "Bearer abc" is added only when token is non-empty.
        /// </summary>
        public void InitClient(string token = null, string tokenSchema = "Bearer")
        {
            _httpClient = CustomHttpClientFactory.CreateCustomClient(_webProxy, 3);
            setNotificationsDefaultHeaders();
            if (!string.IsNullOrEmpty(token))
            {
                _httpClient.SetAuthorizationHeader(new System.Net.Http.Headers.AuthenticationHeaderValue(tokenSchema, token));
            }
        }
        private void setNotificationsDefaultHeaders()
        {
            _httpClient.SetDefaultHeaders(_jwtHeaderKey, NotificatonData.JwtToken);
            _httpClient.SetDefaultHeaders(_operationIdHeaderKey, NotificatonData.OperationId);
            _httpClient.SetDefaultHeaders(_siteIdHeaderKey, NotificatonData.SiteId);
            _httpClient.SetDefaultHeaders(_messageTypeHeaderKey, NotificatonData.MessageType);
        }

        public async Task<bool> PostJSON(object data, CancellationToken token)
        {
            try
            {
                // Going through a JToken applies the camelCase resolver, so a property named
                // OperationId is sent as operationId.
                string jsonData = Newtonsoft.Json.Linq.JToken.FromObject(data, _jsonSerializer).ToString();
                var httpData = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var result = await _httpClient.PostAsync(NotificatonData.NotificationUrl, httpData, token);
                // A 401 surfaces as UnauthorizedAccessException carrying the reason phrase. Other
                // non-success codes throw HttpRequestException from EnsureSuccessStatusCode, so
                // the method returns true whenever it returns at all.
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new UnauthorizedAccessException(result.ReasonPhrase);
                }

                result.EnsureSuccessStatusCode();
                return result.IsSuccessStatusCode;

            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
            // Does nothing if InitClient was never called.
            _httpClient?.Dispose();
        }
    }
}
