using System;
using System.Net;
using ZalriVio.Client.Base;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Core.Security;
using log4net;
using CalnoRix.Configuration.Services;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories
{

    /// <summary>
    /// Base implementation for typical ZalriVio service clients factory
    /// </summary>
    /// <typeparam name="TClientInterface">client interface</typeparam>
    /// <typeparam name="TClientImplementation">client implementation</typeparam>
    /// <remarks>
    /// Protobuf service clients such as <see cref="IAgentStateServiceClient"/> supports generic proxy usage via the <see cref="IWebProxy"/> interface.
    /// The flow of getting the client is
    /// 1. <see cref="IZalriVioSessionProvider"/> provides current user's session, containing Jwt token, organization details, service urls etc.
    /// 2. Create <see cref="ServiceClientFactory{TClientInterface, TClientImplementation}"/> derivative. This class lazily initializes the service clients and applies proxy settings via with the <see cref="IWebServicesController"/>, re-initializing the client when needed
    /// 3. Use service client factory as <see cref="IServiceClientFactory{TClientInterface}"/> to safely get specific service client from <see cref="BaseProtobufClient"/> derivative.
    /// </remarks>
    public abstract class ServiceClientFactory<TClientInterface, TClientImplementation> : IServiceClientFactory<TClientInterface>, IDisposable
        where TClientInterface : class
        where TClientImplementation : BaseProtobufClient, TClientInterface
    {
        private readonly IExtendedWebServicesController _webServicesController;
        private readonly Func<string> _addressProvider;
        private readonly Func<string> _jwtProvider;
        private TClientImplementation _client;
        private readonly Guid _organizationId;
        private static readonly ILog _logger = LogManager.GetLogger("ServiceClientFactory");

        private readonly object _lockObject = new object();
        /// <summary>
        /// One id per factory, shared by the controller and every client it builds, so their
        /// requests can be correlated.
        /// </summary>
        private readonly string _callerId = Guid.NewGuid().ToString("D");

        protected ServiceClientFactory(IExtendedWebServicesController webServicesController, Guid organizationId, Func<string> addressProvider, Func<string> jwtProvider)
        {
            _webServicesController = webServicesController ?? throw new ArgumentNullException(nameof(webServicesController));
            _organizationId = organizationId;
            _addressProvider = addressProvider;
            _jwtProvider = jwtProvider;
            // Subscribed for the factory's lifetime; Dispose unsubscribes so the controller does
            // not keep this factory alive.
            _webServicesController.OnProxySettingsConfigurationUpdate += _webServicesController_OnProxySettingsConfigurationUpdate;
            _webServicesController.CallerId = _callerId;
        }

        /// <summary>
        /// Read on every access, so the address may change between calls; an invalid or null string
        /// makes the Uri constructor throw.
        /// </summary>
        public Uri Address => new Uri(_addressProvider());

        public string Jwt => _jwtProvider();

        /// <summary>
        /// Currently selected organization
        /// </summary>
        public Guid OrganizationId => _organizationId;

        /// <summary>
        /// A proxy change throws away the current client; the next GetServiceClient builds one with
        /// the new proxy.
        /// </summary>
        private void _webServicesController_OnProxySettingsConfigurationUpdate(object sender, ProxySettingsChangedEventArgs e)
        {
            lock (_lockObject)
            {
                DisposeServiceClient();
            }
        }

        /// <summary>
        /// Gets the corresponding service client.
        /// In case of any changes to url, jwt or proxy settings, the service client will be recreated.
        /// Make sure to call <see cref="IDisposable.Dispose"/> when <see cref="IServiceClientFactory{TClientInterface}"/> instance will no longer be needed
        /// </summary>
        /// <returns></returns>
        public TClientInterface GetServiceClient()
        {
            lock (_lockObject)
            {
                // Compares against fresh provider values each time: a new token or address
                // rebuilds the client. Example: a token refreshed after SimulateLogin differs from
                // _client.Jwt, so the next call creates a new client.
                if (_client == null || _client.Jwt != Jwt || _client.ServiceUri != this.Address)
                {
                    this.DisposeServiceClient();
                    _logger.Debug($"event_name=GetServiceClientFactory URL={this.Address}");
                    // The proxy is resolved for this exact address, so each service can use a
                    // different proxy.
                    _client = this.CreateServiceClient(Address, _webServicesController.ApplyProxySettings(Address.ToString()));
                    _client.Jwt = this.Jwt;
                    _client.OrganizationId = this.OrganizationId;
                    _client.CallerId = _callerId;
                    _client.OnFailedResponse += UmClient_OnFailedResponse;

                }
            }

            // Returned outside the lock, so a proxy event may dispose this instance while the
            // caller still holds it.
            return _client;
        }

        /// <summary>
        /// A 401 triggers a simulated login to get a new token and marks the failure handled; the
        /// rebuilt client comes from the next GetServiceClient call.
        /// </summary>
        private void UmClient_OnFailedResponse(object sender, FailedResponseEventArgs e)
        {
            if (e.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                _logger.Warn("Request was failed on authorization. Simulating login to generate new Jwt");
                ZalriVioSession.Current.SimulateLogin();
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Creates the service client
        /// </summary>
        /// <param name="address"></param>
        /// <param name="proxy"></param>
        /// <returns></returns>
        protected abstract TClientImplementation CreateServiceClient(Uri address, IWebProxy proxy);

        /// <summary>
        /// Disposes the service client, if it was created
        /// </summary>
        public void DisposeServiceClient()
        {
            _client?.Dispose();
            _client = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeServiceClient();
                _webServicesController.OnProxySettingsConfigurationUpdate -= _webServicesController_OnProxySettingsConfigurationUpdate;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
