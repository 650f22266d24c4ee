using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Base of the clients of one cloud service: the service's address is looked up under the
    /// client's key in the organisation's services when a session starts, and the HTTP client is
    /// rebuilt then and whenever the proxy settings change.
    /// </summary>
    public abstract class WebClientBase : IDisposable, ICloudServicesConsumer
    {
        private static readonly ILog logger = LogManager.GetLogger("WebClientBase");
        private readonly IWebServicesController _controller;
        private readonly string _urlKey;
        private HttpClient _httpClient;
        private SessionContext _session;

        protected string _url;

        protected WebClientBase(string urlKey, IWebServicesController controller)
        {
            _urlKey = urlKey;
            _controller = controller;
            _controller.OnProxySettingsConfigurationUpdate += OnProxySettingsConfigurationUpdate;
        }

        public TimeSpan DefaultTimeout { get; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// A request to the given address, carrying the session's token when withToken is set.
        /// </summary>
        protected HttpRequestMessage CreateRequest(HttpMethod method, string url, bool withToken)
        {
            var request = new HttpRequestMessage(method, url);
            if (withToken)
            {
                request.Headers.Add("Authorization", "Bearer " + ZalriVioSession.Current.Jwt);
            }
            return request;
        }

        protected Task<HttpResponseMessage> SendHttpRequest(HttpRequestMessage request, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_httpClient == null)
            {
                throw new InvalidOperationException(_urlKey + " was not found in the organisation's services");
            }
            return _httpClient.SendAsync(request, cancellationToken);
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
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

        public void OnSessionEnded(ZalriVioSession session)
        {
        }

        private void InitHttp(ZalriVioSession session)
        {
            if (session == null)
                return;
            try
            {
                _session = session.SessionContext;
                _httpClient?.Dispose();
                _httpClient = null;

                string url = null;
                if (session.OrganizationContext?.OrgInfo?.ServicesUrl?.TryGetValue(_urlKey, out url) == true)
                {
                    _url = url;
                    var handler = new HttpClientHandler
                    {
                        UseCookies = true,
                        AllowAutoRedirect = true,
                        Proxy = _controller.ApplyProxySettings(_url)
                    };
                    _httpClient = CustomHttpClientFactory.CreateClient(handler);
                    _httpClient.Timeout = DefaultTimeout;
                }
                else
                {
                    logger.Error("Error:" + _urlKey + " was not found in services list");
                }
            }
            catch (Exception e)
            {
                logger.Error("Error during InitHttp of " + _urlKey, e);
            }
        }

        private void OnProxySettingsConfigurationUpdate(object sender, global::CalnoRix.Core.Security.ProxySettingsChangedEventArgs e)
        {
            if (_session != null)
            {
                InitHttp(_session.Session);
            }
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
            _controller.OnProxySettingsConfigurationUpdate -= OnProxySettingsConfigurationUpdate;
        }
    }
}
