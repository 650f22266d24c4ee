/*
 * Directs a console client that talks only to the public cloud site. Construction registers three
 * SOAP extensions with the HTTP client security factory. Download, documentation and purchase
 * server lookups prefer the effective login server held by the current client session and fall
 * back to the base director. GetLogonServer relies on that session value and can be forced to
 * rediscover it through ResetLogonServer. GetServiceUrl and GetServiceUrls post a JSON handshake
 * carrying the app version and host name to a redirect endpoint, through a proxy chosen by the
 * caller's web services controller.
 */
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.SBA.Store.Client;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.AgentState.Client;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Security.Sessions;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using ZalriVio.IndependentSites.Client;
using Newtonsoft.Json.Serialization;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director {
    /// <summary>
    /// Public cloud of ZalriVio - clients connect only to ZalriVio site
    /// </summary>
    public class PublicCloudDirector : CloudDirector {

        private bool isMonitorConfiguration;
        /// <summary>
        /// Set by ResetLogonServer and cleared by the next GetLogonServer, which then ignores the
        /// session's login server once and rediscovers it.
        /// </summary>
        private bool forceUpdateLogonServer;

        public PublicCloudDirector(paConsoleEngine engine) : base(engine) {

            this.engine = engine;
            
            // Called from the constructor, so a subclass override runs before the subclass's own
            // constructor body.
            EnableSoapExtensions();
        }

        public bool IsMonitorConfiguration { get => isMonitorConfiguration; set => isMonitorConfiguration = value; }

        #region Protected Methods

        /// <summary>
        /// this method enable soap extensions which wrap all soap requests->responses with
        /// special headers with encryption and checksum
        /// </summary>
        protected virtual void EnableSoapExtensions() {

            log.DebugFormat("Init HttpClientSecurityFactory");

            // Three extensions are enabled in this order: session, encrypted session, then simple
            // client.
            CalnoRix.WebServices.HttpClientSecurityFactory.EnableSoapExtension<CalnoRix.WebServices.ClientSessionSoapExtension>();
            CalnoRix.WebServices.HttpClientSecurityFactory.EnableSoapExtension<CalnoRix.WebServices.ClientEncryptedSessionSoapExtension>();
            CalnoRix.WebServices.HttpClientSecurityFactory.EnableSoapExtension<CalnoRix.WebServices.SimpleClientSoapExtension>();

            
            log.DebugFormat("End paConsoleEngine ctor");
        }


        #endregion

        #region IConsoleLoginDirector Methods

        public override IZalriVioSessionProvider GetSessionProvider() {
            return new CalnoRix.ZalriVio.SessionProviders.PublicCloudSessionProvider(engine);
        }
        #endregion

        #region IDirector Methods

        public override string GetDownloadServer() {

            // A null or empty effective login server falls back to the base director's value;
            // otherwise all three of these lookups return that same server.
            var affectedLoginServer = ClientSessionFactory.Current.AffectiveLoginServer;
            if (!String.IsNullOrEmpty(affectedLoginServer))
                return affectedLoginServer;

            return base.GetDownloadServer();
        }

        public override string GetDocumentationServer() {

            var affectedLoginServer = ClientSessionFactory.Current.AffectiveLoginServer;
            if (!String.IsNullOrEmpty(affectedLoginServer))
                return affectedLoginServer;

            return base.GetDocumentationServer();
        }


        public override string GetPurchaseServer() {

            var affectedLoginServer = ClientSessionFactory.Current.AffectiveLoginServer;
            if (!String.IsNullOrEmpty(affectedLoginServer))
                return affectedLoginServer;

            return base.GetPurchaseServer();
        }

        public override string GetLogonServer() {

            // With the force flag set, the session's server is ignored, so discovery runs even
            // when the session already holds one.
            var affectedLoginServer = forceUpdateLogonServer ? null : ClientSessionFactory.Current.AffectiveLoginServer;

            if (String.IsNullOrEmpty(affectedLoginServer)) {

                var sw = Stopwatch.StartNew();
                log.DebugFormat("Start DetermineLoginServerUrl");

                // Discovery is timed and logged in milliseconds; it updates the session, which is
                // read again below for the result.
                ClientSessionFactory.Current.DetermineLoginServerUrl();
                sw.Stop();
                log.DebugFormat("Completed DetermineLoginServerUrl. Time: {0}", sw.ElapsedMilliseconds);

                affectedLoginServer = ClientSessionFactory.Current.AffectiveLoginServer;
            }

            // The flag is cleared after every call, whether or not it was set, so one
            // ResetLogonServer forces exactly one rediscovery.
            forceUpdateLogonServer = false;

            // Cloud logger reporting is switched on each time a logon server is handed out.
            CalnoRix.ZalriVio.Client.CloudLogger.Logger.ReportingEnabled = true;

            return affectedLoginServer;
        }

        public override void ResetLogonServer() {
            // Leaves the session's value in place; the rediscovery happens lazily on the next
            // GetLogonServer.
            forceUpdateLogonServer = true;
        }

        public override bool IsUsingCloudServices() {
            return true;
        }

        #endregion
        
        public override string GetServiceUrl(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            try
            {
                var computerName = string.Empty;
                // The host name from Dns.GetHostEntry is sent as ComputerName; it stays empty only
                // if the call returns null.
                var hostEntry = Dns.GetHostEntry(string.Empty);
                if (hostEntry != null)
                    computerName = hostEntry.HostName;

                log.Debug($"GetServiceUrl - computer name {computerName}");
                // Both the handler and the client are disposed when the call ends, and a new pair
                // is built for every request.
                using (var clientHandler = CreateProxyClientHandler(handshakeUrl, controller))
                using (var httpClient = new HttpClient(clientHandler))
                {
                    var requestObject = new RedirectBaseServiceRequest()
                    {
                        AppVersion = appVersion,
                        ComputerName = computerName
                    };
                    var serviceContent = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
                    // Blocks on Result for both the POST and the body read, so the whole handshake
                    // runs synchronously on the calling thread.
                    var responseContent = httpClient.PostAsync(handshakeUrl, serviceContent).Result.Content.ReadAsStringAsync().Result;
                    // Only the Url of the redirect response is returned.
                    return JsonConvert.DeserializeObject<RedirectServiceResponse>(responseContent).Url;
                }
                
            }
            catch (OperationCanceledException ex)
            {
                // Cancellations are logged as warnings and other failures as errors; both are
                // rethrown unchanged to the caller.
                log.Warn($"GetServiceUrl operation has been canceled", ex);
                throw;
            }
            catch(Exception ex)
            {
                log.Error("GetServiceUrl failed", ex);
                throw;
            }
           
        }

        /// <summary>
        /// Same handshake as GetServiceUrl, but the whole RedirectServicesResponse is returned
        /// instead of one Url.
        /// </summary>
        public override RedirectServicesResponse GetServiceUrls(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            try
            {
                var computerName = string.Empty;
                var hostEntry = Dns.GetHostEntry(string.Empty);
                if (hostEntry != null)
                    computerName = hostEntry.HostName;

                log.Debug($"GetServiceUrl - computer name {computerName}");
                using (var clientHandler = CreateProxyClientHandler(handshakeUrl, controller))
                using (var httpClient = new HttpClient(clientHandler))
                {
                    var requestObject = new RedirectBaseServiceRequest()
                    {
                        AppVersion = appVersion,
                        ComputerName = computerName
                    };
                    var serviceContent = new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json");
                    var responseContent = httpClient.PostAsync(handshakeUrl, serviceContent).Result.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<RedirectServicesResponse>(responseContent);
                }

            }
            catch (OperationCanceledException ex)
            {
                log.Warn($"GetServiceUrl operation has been canceled", ex);
                throw;
            }
            catch (Exception ex)
            {
                log.Error("GetServiceUrl failed", ex);
                throw;
            }
        }

        private HttpClientHandler CreateProxyClientHandler(string urlString, IWebServicesController webServicesController)
        {
            // The controller chooses the proxy for the handshake URL itself.
            var proxy = webServicesController.ApplyProxySettings(urlString);
            var httpClientHandler = new HttpClientHandler();
            httpClientHandler.UseCookies = true;
            // Cookies and automatic redirects are on, so a redirect from the handshake URL is
            // followed without extra code.
            httpClientHandler.AllowAutoRedirect = true;
            httpClientHandler.UseProxy = true;
            httpClientHandler.Proxy = proxy;

            return httpClientHandler;
        }

        public override string GetServiceDirectorServer()
        {
            // Comes straight from the current client session, with no fallback.
            return ClientSessionFactory.Current.DefaultDirectorServer;
        }
    }
}
