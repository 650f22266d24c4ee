/*
 * Wraps one HttpClient for a single service, whose base URL is looked up by key in the session's
 * organization service table. Session callbacks and proxy-change events all rebuild the client
 * through InitHttp, which disposes the previous client, resolves the base URL, applies the proxy
 * and timeout, and sets IsConfigured. Requests are built by GetMessage, which can add a bearer
 * token from the current session, and are sent through SendAsync. On failure, PostData returns
 * "Failed", CompressJsonAndPost returns false and GetResponse returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Net.Http.Headers;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client
{
    public class WebClient : IWebClient, IDisposable, ICloudServicesConsumer
    {
        private HttpClient              _httpClient;
        private ILog                    logger = LogManager.GetLogger("WebClient");
        private SessionContext          m_session;
        private string                  _urlBase;
        private IWebServicesController  _controller;
        private readonly string         _urlKey;
        /// <summary>
        /// Set true by the constructor, then set true or false by InitHttp. Only the two post
        /// methods check it; GetResponse does not.
        /// </summary>
        private bool                    IsConfigured;
        /// <summary>
        /// Only for this key does the looked-up base URL go through HandleAlternativeUrl.
        /// </summary>
        private const string            IdentitiesMgmtServiceUrlKey = "IdentitiesMgmtService";

        public WebClient(string urlKey, IWebServicesController controller, TimeSpan? requestTimeout = null)
        {
            _controller = controller;
            _urlKey = urlKey;
            // Unsubscribed in Dispose, so the handler is removed when this instance is disposed.
            controller.OnProxySettingsConfigurationUpdate += OnControllerProxySettingsConfigurationUpdate; ;
            // Applied to every HttpClient that InitHttp builds; 30 seconds when no timeout is
            // given.
            DefaultTimeout = requestTimeout ?? TimeSpan.FromSeconds(30);
            IsConfigured = true;
        }

        public async Task<string> PostData(string relative, string postContent)
        {
            if (!IsConfigured)
                return "Failed";

            // A bearer header is always added. The returned body is read whatever the status code
            // is.
            var request = GetMessage(HttpMethod.Post, _urlBase + relative, true);
            request.Content = new StringContent(postContent);
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await SendAsync(request).ConfigureAwait(false);
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Post content compressed with gzip
        /// </summary>
        public async Task<bool> CompressJsonAndPost(string relative, string postContent, bool authorizeWithJWT = true)
        {
            bool retVal = false;
            try
            {
                if(IsConfigured)
                {
                    var request = GetMessage(HttpMethod.Post, _urlBase + relative, !authorizeWithJWT);
                    var requestDataContent = CompressRequestContent(postContent);
                    requestDataContent.Headers.Add("Content-Type", "application/json");
                    requestDataContent.Headers.Add("Content-Encoding", "gzip");

                    if(authorizeWithJWT)
                    {
                        // A null at any level of the chain is logged and returns false before
                        // anything is sent.
                        if(ZalriVioSession.Current?.SessionContext?.JWTMeta?.JwtToken == null)
                        {
                            logger.Warn("event_name=JwtTokenIsNull");
                            return retVal;
                        }
                        request.Headers.Add("Authorization", ZalriVioSession.Current.SessionContext.JWTMeta.JwtToken);
                    }

                    request.Content = requestDataContent;

                    using (var result = await SendAsync(request).ConfigureAwait(false))
                    {
                        if (result.IsSuccessStatusCode)
                        {
                            // Only a success status returns true. Other statuses log the status,
                            // the request body and the response body, then fall through to false.
                            return result.IsSuccessStatusCode;
                        }
                        string strResult = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        logger.Warn($"event_name=StatusCodeIsNotSuccess status_code={result.StatusCode} request_content={postContent} response_content={strResult}");
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception from building, compressing or sending is logged and reported as
                // false.
                logger.Error("Failed to commit data to " + _urlBase, e);
            }

            return retVal;
        }

        private HttpContent CompressRequestContent(string stringContent)
        {
            var ms = new MemoryStream();
            using (MemoryStream msInput =
                    new MemoryStream(Encoding.UTF8.GetBytes(stringContent)))
            using (GZipStream gZipStream = new GZipStream(ms, CompressionMode.Compress))
            {
                // ToArray is called only after the using block disposes the GZipStream, so its
                // final block is written. MemoryStream.ToArray still works after the gzip stream
                // closes it.
                msInput.CopyTo(gZipStream);
            }
            return new ByteArrayContent(ms.ToArray());
        }

        private HttpRequestMessage GetMessage(HttpMethod method, string relative, bool withToken = true)
        {
            // Callers pass the full URL, with _urlBase already prepended.
            HttpRequestMessage message = new HttpRequestMessage(method, relative);

            if (withToken)
            {
                message.Headers.Add("Authorization", "Bearer " + ZalriVioSession.Current.Jwt);
            }

            return message;
        }

        private Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            return _httpClient.SendAsync(request);
        }

        public async Task<HttpResponseMessage> GetResponse(string serviceUrl, Tuple<string, string>[] paramStrings)
        {
            return await GetResponse(serviceUrl, null, paramStrings);
        }

        public async Task<HttpResponseMessage> GetResponse(string serviceUrl, Tuple<string, string>[] headers, Tuple<string, string>[] paramStrings)
        {
            HttpRequestMessage httpRequest = null;
            try
            {
                // Pairs whose value is null or empty are dropped, and names and values are escaped
                // before joining. Example: ("id","7"),("q","") gives "id=7".
                string queryString = System.Uri.EscapeUriString(string.Join("&", paramStrings.Where(p => !string.IsNullOrEmpty(p.Item2)).Select(p => Uri.EscapeDataString(p.Item1) + "=" + Uri.EscapeDataString(p.Item2))));

                // The "?" is appended even when the query string is empty.
                httpRequest = GetMessage(HttpMethod.Get, _urlBase + "/" + serviceUrl + "?" + queryString, true);
                // Extra headers are optional; the two-argument overload passes null here.
                if (headers != null)
                {
                    foreach (Tuple<string, string> header in headers)
                    {
                        httpRequest.Headers.Add(header.Item1, header.Item2);
                    }
                }

                return await SendAsync(httpRequest);
            }
            catch (Exception exception)
            {
                logger?.Error("Failed to get response from " + serviceUrl + ", request: " + httpRequest?.Content?.ReadAsStringAsync().Result, exception);
                // Callers must handle a null response for any exception during building or
                // sending.
                return null;
            }
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
            _controller.OnProxySettingsConfigurationUpdate -= OnControllerProxySettingsConfigurationUpdate; ;
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            // InitHttp sets m_session again; the call rebuilds the client against the new server
            // list.
            m_session = session.SessionContext;
            InitHttp(session);
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
            InitHttp(session);
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
            InitHttp(session);
        }

        private void InitHttp(ZalriVioSession session)
        {
            // A null session is ignored, leaving the current client, URL and IsConfigured
            // unchanged.
            if (session == null)
                return;
            try
            {
                m_session = session.SessionContext;

                // The old client is disposed before the key lookup, so this happens even when the
                // lookup then fails.
                _httpClient?.Dispose();

                // Configuration needs ServicesUrl to be a SynchronizedDictionary that contains a
                // non-empty _urlKey; anything else goes to the error branch.
                if (session.OrganizationContext?.OrgInfo?.ServicesUrl is CalnoRix.Collections.SynchronizedDictionary<string, string> dict &&
                    !string.IsNullOrEmpty(_urlKey) && dict.ContainsKey(_urlKey))
                {
                    // This sets a process-wide limit on concurrent connections per endpoint, not
                    // one limited to this client.
                    ServicePointManager.DefaultConnectionLimit = 100;
                    _urlBase = session.OrganizationContext.OrgInfo.ServicesUrl[_urlKey];

                    if(_urlKey.Equals(IdentitiesMgmtServiceUrlKey))
                    {
                        _urlBase = global::ZalriVio.WCFConnector.Engines.LogInEngine.HandleAlternativeUrl(_urlBase, IdentitiesMgmtServiceUrlKey);
                    }

                    HttpClientHandler httpClientHandler = new HttpClientHandler();
                    httpClientHandler.UseCookies = true;
                    httpClientHandler.AllowAutoRedirect = true;
                    // The proxy is chosen by the controller for the resolved base URL, so a URL
                    // change can also change the proxy.
                    IWebProxy proxySettings = _controller.ApplyProxySettings(_urlBase);
                    httpClientHandler.Proxy = proxySettings;
                    _httpClient = CustomHttpClientFactory.CreateClient(httpClientHandler);
                    _httpClient.Timeout = DefaultTimeout;

                    IsConfigured = true;
                }
                else
                {
                    logger.Error("Error:" + _urlKey + " was not fount in services list");
                    // Marking the client unconfigured makes later posts return "Failed" or false
                    // without sending.
                    IsConfigured = false;
                }
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Error during InitHttp: {0}  Exception: {1}", e.Message, e));
                IsConfigured = false;
            }
        }

        private void OnControllerProxySettingsConfigurationUpdate(object sender, Core.Security.ProxySettingsChangedEventArgs e)
        {
            // Before any session has been seen there is nothing to rebuild, so proxy changes are
            // ignored.
            if (m_session != null)
            {
                // Rebuilds the client from the session behind the last stored context, so the new
                // proxy settings apply.
                InitHttp(m_session.Session);
            }
        }

        #region ICloudServicesConsumer
        /// <summary>
        /// Ending a session leaves the client and its configuration as they are.
        /// </summary>
        public void OnSessionEnded(ZalriVioSession session)
        {
        }
        #endregion

        /// <summary>
        /// Set only in the constructor; later changes need a new instance.
        /// </summary>
        public TimeSpan DefaultTimeout { get; }
    }
}
