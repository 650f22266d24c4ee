/*
 * Keeps one lazily built protobuf service client per factory and rebuilds it whenever the JWT or
 * address supplied by the provider delegates changes. Subclasses only construct the concrete
 * client; this base applies the proxy from the web services controller, then sets the JWT,
 * organization id and caller id and hooks failed responses. A proxy settings update from the
 * controller disposes the cached client, so the next GetServiceClient builds a fresh one. A 401
 * response triggers a simulated session login. Disposing the factory releases the client and
 * unsubscribes from the controller.
 */
using System;
using System.Net;
using ZalriVio.Client.Base;
using log4net;
using CalnoRix.Core.Security;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{
    public abstract class ServiceClientFactory<TClientInterface, TClientImplementation> : IDisposable
        where TClientInterface : class
        where TClientImplementation : BaseProtobufClient, TClientInterface
    {
        private static readonly ILog Log = LogManager.GetLogger("ServiceClientFactory");
        /// <summary>
        /// Guards creation and disposal of _clientInstance against concurrent GetServiceClient
        /// calls and proxy-update events.
        /// </summary>
        private readonly object _lock = new object();
        private readonly string _callerId;
        private readonly IExtendedWebServicesController _webServicesController;
        private readonly Func<string> _addressProvider;
        private readonly Func<string> _jwtProvider;

        private TClientImplementation _clientInstance;

        protected ServiceClientFactory(
            IExtendedWebServicesController webServicesController,
            Guid organizationId,
            Func<string> addressProvider,
            Func<string> jwtProvider
        )
        {
            // A new caller id per factory, given both to the controller and to every client this
            // factory builds.
            _callerId = Guid.NewGuid().ToString("D");
            _webServicesController = webServicesController ?? throw new ArgumentNullException(nameof(webServicesController));
            OrganizationId = organizationId;
            _addressProvider = addressProvider;
            _jwtProvider = jwtProvider;
            _webServicesController.OnProxySettingsConfigurationUpdate += OnWebServicesControllerProxySettingsConfigurationUpdate;
            _webServicesController.CallerId = _callerId;
        }

        
        /// <summary>
        /// Evaluated on every access, so the provider is called again each time; a malformed
        /// address throws UriFormatException here.
        /// </summary>
        public Uri Address => new Uri(_addressProvider());

        public string Jwt => _jwtProvider();

        public Guid OrganizationId { get; }

        private void OnWebServicesControllerProxySettingsConfigurationUpdate(object sender, ProxySettingsChangedEventArgs e)
        {
            lock (_lock)
            {
                DisposeServiceClient();
            }
        }

        public TClientInterface GetServiceClient()
        {
            lock (_lock)
            {
                // Example: if the provider's JWT changes from token A to token B, the cached
                // client's Jwt no longer matches, so it is disposed and rebuilt with B.
                if (_clientInstance == null || _clientInstance.Jwt != Jwt || _clientInstance.ServiceUri != Address)
                {
                    DisposeServiceClient();

                    Log.Debug($"event_name=GetServiceClientFactory URL={Address}");
                    _clientInstance = CreateServiceClient(Address, _webServicesController.ApplyProxySettings(Address.ToString()));
                    _clientInstance.Jwt = Jwt;
                    _clientInstance.OrganizationId = OrganizationId;
                    _clientInstance.CallerId = _callerId;
                    _clientInstance.OnFailedResponse += ClientInstance_OnFailedResponse;
                }
            }

            return _clientInstance;
        }

        private void ClientInstance_OnFailedResponse(object sender, global::ZalriVio.Client.Base.FailedResponseEventArgs e)
        {
            // Only 401 is handled; for any other status e.IsHandled is left untouched.
            if (e.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                Log.Warn($"Request was failed on authorization. Simulating login to generate new Jwt");
                ZalriVioSession.Current.SimulateLogin();
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Callers inside this class hold _lock around it.
        /// </summary>
        public void DisposeServiceClient()
        {
            _clientInstance?.Dispose();
            _clientInstance = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                DisposeServiceClient();
                _webServicesController.OnProxySettingsConfigurationUpdate -= OnWebServicesControllerProxySettingsConfigurationUpdate;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract TClientImplementation CreateServiceClient(Uri address, IWebProxy proxy);
    }
}
