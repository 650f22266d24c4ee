/*
 * Client for a web login service: each call POSTs a JSON body to the base URI stored by Init plus
 * a fixed path, tagging it with a fresh GUID in a request-id header and routing through the proxy
 * only when one was given. StartLogin and HandleCertificate share HandleRequest, which repeats the
 * POST through WebLoginRetryHandler and then picks the response subtype from the body's
 * response_type field. GetInfraGuidFromOrgId and CreateStartLoginParams post once and deserialize
 * a fixed type. A non-success HTTP status becomes a response object flagged Failed rather than an
 * exception. Init must run first, because every URL is built from the base URI it stores.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using paConsole.UI.LoginWizards.WebLogin;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace paConsole.UI.LoginWizards
{
    /// <inheritdoc />
    public class LoginClient : ILoginClient
    {
        /// <summary>
        /// Header name that carries the per-call GUID on every request; log lines also print it as
        /// a label next to the id.
        /// </summary>
        public const string RequestId = "cu-request-id";
        private const string ContentType = "application/json";

        /// <summary>
        /// Static, so one logger serves all instances.
        /// </summary>
        protected static ILog logger = LogManager.GetLogger(typeof(LoginClient));

        /// <summary>
        /// Set only by Init; each URL is this value, a slash, and the endpoint path.
        /// </summary>
        private string _webAppLoginBaseUri;
        /// <summary>
        /// When null, each handler is built with UseProxy false, so no proxy is used.
        /// </summary>
        private IWebProxy _webProxy;

        public LoginClient()
        {
        }

        /// <inheritdoc />
        public void Init(string loginUrl, IWebProxy webProxy = null)
        {
            _webAppLoginBaseUri = loginUrl;
            _webProxy = webProxy;
        }

        /// <inheritdoc />
        public async Task<BaseApplicationLoginResponse> StartLogin(ApplicationLoginRequest applicationLoginRequest, int timeout, CancellationToken cancellationToken)
        {
            // Serialized through JToken.FromObject, so the JSON follows Newtonsoft's rules for the
            // request type.
            StringContent json = new StringContent(JToken.FromObject(applicationLoginRequest).ToString(), Encoding.UTF8, ContentType);
            // Goes through the retrying path, which may return either a plain or a
            // certificate-query response.
            var result = await HandleRequest("startlogin", json, timeout, cancellationToken);
            return result;
        }

        /// <inheritdoc />
        public async Task<BaseApplicationLoginResponse> HandleCertificate(AdvancedAuthenticationResponse advancedAuthenticationRequest, int timeout, CancellationToken cancellationToken)
        {
            StringContent json = new StringContent(JToken.FromObject(advancedAuthenticationRequest).ToString(), Encoding.UTF8, ContentType);
            var result = await HandleRequest("handlecertificate", json, timeout, cancellationToken);
            return result;
        }

        /// <inheritdoc />
        public async Task<InfraGuidResponse> GetInfraGuidFromOrgId(InfraGuidFromOrgIdRequest infraGuidFromOrgIdRequest, int timeout, CancellationToken cancellationToken)
        {
            StringContent json = new StringContent(JToken.FromObject(infraGuidFromOrgIdRequest).ToString(), Encoding.UTF8, ContentType);
            // A new handler and client are built per call and disposed by the using block below.
            var handler = new HttpClientHandler()
            {
                Proxy = _webProxy,
                UseProxy = (_webProxy != null)
            };

            var path = "getinfraguidfromorgid";
            using (var client = new HttpClient(handler))
            {
                var requestId = Guid.NewGuid();
                // The timeout argument is in minutes, so 2 gives 120 seconds for the whole
                // request.
                client.Timeout = TimeSpan.FromMinutes(timeout);

                var url = string.Format(_webAppLoginBaseUri + "/" + path + "");
                logger.Info($"PostAsync {path} to public service: {url} requestId {requestId}");
                client.DefaultRequestHeaders.Add(RequestId, requestId.ToString());
                // Only HTTP status failures become error objects; transport errors and
                // cancellation propagate as exceptions from PostAsync.
                var response = await client.PostAsync(url, json, cancellationToken);
                logger.Info($"Get response {path} from public service{url} requestId {requestId} code {response.StatusCode} reason {response.ReasonPhrase}");
                if (response.IsSuccessStatusCode)
                {
                    var serializedResponse = await response.Content.ReadAsStringAsync();

                    InfraGuidResponse responseobject = JsonConvert.DeserializeObject<InfraGuidResponse>(serializedResponse);

                    return responseobject;
                }
                else
                {
                    // The caller sees Failed set to true and error code 1011 instead of a thrown
                    // exception.
                    return PrepareErrorResponse<InfraGuidResponse>(response, url, requestId.ToString());
                }
            }
        }

        /// <inheritdoc />
        public async Task<CreateLoginParametersResponse> CreateStartLoginParams(CreateLoginParamsRequest createLoginParamsRequest, int timeout, CancellationToken cancellationToken)
        {
            // The id is created before the client so the header and the log line carry the same
            // value.
            var requestId = Guid.NewGuid();

            var handler = new HttpClientHandler()
            {
                Proxy = _webProxy,
                UseProxy = (_webProxy != null)
            };

            using (var client = new HttpClient(handler))
            {
                client.DefaultRequestHeaders.Add(RequestId, requestId.ToString());
                client.Timeout = TimeSpan.FromMinutes(timeout);
                string path = "CreateLoginParametersForWebLogin";

                var url = string.Format(_webAppLoginBaseUri + "/" + path + "");
                var content = new StringContent(JToken.FromObject(createLoginParamsRequest).ToString(), Encoding.UTF8, ContentType);
                logger.Info($"PostAsync CreateLoginParametersForWebLogin to public service: {url} requestId {requestId}");
                var response = await client.PostAsync(url, content, cancellationToken);

                // Unlike GetInfraGuidFromOrgId, the status code is not logged here; only the
                // outgoing request is.
                if (response.IsSuccessStatusCode)
                {
                    var serializedResponse = await response.Content.ReadAsStringAsync();

                    CreateLoginParametersResponse responseobject = JsonConvert.DeserializeObject<CreateLoginParametersResponse>(serializedResponse);

                    return responseobject;
                }
                else
                {
                    return PrepareErrorResponse<CreateLoginParametersResponse>(response, url, requestId.ToString());
                }
            }
        }

        private async Task<BaseApplicationLoginResponse> HandleRequest(string relativePath, StringContent json, int timeout, CancellationToken cancellationToken)
        {
            // One id is shared by every retry attempt, so all attempts of a login step carry the
            // same header value.
            var requestId = Guid.NewGuid().ToString();
            var requestTimeout = TimeSpan.FromMinutes(timeout);
            string url = $"{_webAppLoginBaseUri}/{relativePath}";
            // The body is read into a string once so each attempt can build its own StringContent;
            // no content object is shared between attempts.
            var stringContent = await json.ReadAsStringAsync();

            // Each call of the lambda is one POST; the retry handler, given the minute timeout and
            // the token, decides whether and when to call it again.
            var httpResponseMessage = await new WebLoginRetryHandler(timeout, cancellationToken).ExecuteAsync(() => HttpRequest(url, new StringContent(stringContent, Encoding.UTF8, ContentType), requestId, requestTimeout), cancellationToken);

            // Built from whichever response the retry handler finally returned.
            BaseApplicationLoginResponse response = await PrepareResponse(httpResponseMessage, url, requestId);
            return response;
        }

        private async Task<HttpResponseMessage> HttpRequest(string url, StringContent json, string requestId, TimeSpan timeout)
        {
            var handler = new HttpClientHandler()
            {
                Proxy = _webProxy,
                UseProxy = (_webProxy != null)
            };

            using (var client = new HttpClient(handler))
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = json,
                };
                request.Headers.Add(RequestId, requestId);

                // Applies per attempt, since each attempt creates its own client.
                client.Timeout = timeout;
                logger.Info($"Contoso Web Login: Sending request to {request.RequestUri} {RequestId}={requestId}");
                // No cancellation token is passed here; cancellation is only seen by the retry
                // handler between attempts.
                var httpResponseMessage = await client.SendAsync(request);
                logger.Info($"Contoso Web Login: response received. status_code={(int)httpResponseMessage.StatusCode} {RequestId}={requestId}");
                return httpResponseMessage;
            }
        }

        private async Task<BaseApplicationLoginResponse> PrepareResponse(HttpResponseMessage httpResponse, string url, string requestId)
        {

            BaseApplicationLoginResponse response;
            if (httpResponse.IsSuccessStatusCode)
            {
                var respnseString = await httpResponse.Content.ReadAsStringAsync();

                JObject joResponseObject = JObject.Parse(respnseString);
                // The enum's numeric value is compared as text, so if it were 5, a body with
                // response_type 5 or "5" would match; a missing field gives null and falls to
                // ApplicationLoginResponse. JObject.Parse throws if the body is not a JSON object.
                if (((int)LoginStatus.CertificateQuery).ToString() == joResponseObject["response_type"]?.ToString())
                {
                    response = JsonConvert.DeserializeObject<AdvancedAuthenticationResponse>(respnseString);
                }
                else
                {
                    response = JsonConvert.DeserializeObject<ApplicationLoginResponse>(respnseString);
                }
            }
            else
            {
                // requestId is already a string, so ToString returns the same text.
                response = PrepareErrorResponse<BaseApplicationLoginResponse>(httpResponse, url, requestId.ToString());
            }

            return response;
        }

        /// <summary>
        /// Activator needs J to have a public parameterless constructor; the class constraint to
        /// ErrorBase does not enforce this, so a type without one fails at run time.
        /// </summary>
        private J PrepareErrorResponse<J>(HttpResponseMessage httpResponse, string url, string requestId)
           where J : ErrorBase
        {
            J response = (J)Activator.CreateInstance(typeof(J));
            response.Failed = true;

            // The same message, code 1011 and "Failed to start login" text are used whichever
            // endpoint failed; the URL, request id, status and reason make the cases
            // distinguishable.
            response.ErrorData = new ErrorData("Error occured during login.")
            {
                ErrorCode = 1011,
                InnerException = $"Failed to start login. Url: {url}, RequestId: {requestId}" + $" Status code: {httpResponse.StatusCode}, Reason: {httpResponse.ReasonPhrase}"
            };

            return response;
        }

        /// <summary>
        /// Fire and check nothing: the response status is only logged, and send failures propagate
        /// to the caller.
        /// </summary>
        public async Task CancelLogin(CancelLoginRequest cancelRequest)
        {
            var handler = new HttpClientHandler()
            {
                Proxy = _webProxy,
                UseProxy = (_webProxy != null)
            };
            string path = _webAppLoginBaseUri + "/cancellogin";
            // Serialized with JsonConvert.SerializeObject rather than JToken.FromObject; both use
            // Newtonsoft's default settings here.
            var json = new StringContent(JsonConvert.SerializeObject(cancelRequest), Encoding.UTF8, ContentType);
            var requestId = Guid.NewGuid().ToString();
            using (var client = new HttpClient(handler))
            {
                var request = new HttpRequestMessage(HttpMethod.Post, path)
                {
                    Content = json,
                };
                request.Headers.Add(RequestId, requestId);
                // Fixed 60-second timeout, independent of the minute timeouts the login calls
                // receive.
                client.Timeout = TimeSpan.FromSeconds(60);
                logger.Info($"Contoso web login: sending a request to {request.RequestUri} {RequestId}={requestId}");
                var response = await client.SendAsync(request);
                logger.Info($"Contoso web login: response received. status_code={(int)response.StatusCode} {RequestId}={requestId}");
            }
        }

        public async Task ReportEvent(ReportEventRequest eventToReport)
        {
            // Reporting an event never throws to the caller; any failure, including a bad base
            // URI, is only logged.
            try
            {
                var handler = new HttpClientHandler()
                {
                    Proxy = _webProxy,
                    UseProxy = (_webProxy != null)
                };
                var requestId = Guid.NewGuid().ToString();

                string path = _webAppLoginBaseUri + "/reportevent";
                var json = new StringContent(JsonConvert.SerializeObject(eventToReport), Encoding.UTF8, ContentType);

                using (var client = new HttpClient(handler))
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, path)
                    {
                        Content = json,
                    };
                    request.Headers.Add(RequestId, requestId);

                    client.Timeout = TimeSpan.FromSeconds(60);
                    // The response is neither checked nor logged, so a non-success status passes
                    // silently.
                    await client.SendAsync(request);
                }
            }
            catch (Exception ex)
            {
                // The exception object is passed too, so the stack trace reaches the log.
                logger.Error($"function=ReportEvent errro_message={ex.Message}", ex);
            }
        }
    }
}
