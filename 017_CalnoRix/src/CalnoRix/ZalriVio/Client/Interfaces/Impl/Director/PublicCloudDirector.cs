/*
 * Picks the servers a public cloud client talks to: the download, documentation and purchase
 * lookups all prefer the current session's AffectiveLoginServer and fall back to the base
 * CloudDirector value when it is null or empty. The constructor registers three SOAP extensions
 * with HttpClientSecurityFactory. GetLogonServer reuses the known login server unless
 * ResetLogonServer has been called or no server is known. In those cases it runs
 * DetermineLoginServerUrl and reads the server again. GetServiceUrl and GetServiceUrls post the
 * app version and local host name as JSON to a handshake URL through a proxy-aware handler and
 * deserialize the redirect reply.
 */
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.ServiceDiscovery.Common;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using CalnoRix.WebServices;
using paClient.Core.Identities;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.SBA.Store.Client;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.AgentState.Client;
using ZalriVio.IndependentSites.Client;
using ZalriVio.StreamingSchema.Clients;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public class PublicCloudDirector : CloudDirector
    {

        private bool _isMonitorConfiguration;

        public PublicCloudDirector(paConsoleEngine engine) : base(engine, null)
        {
            // Stores the engine in the inherited field, which GetSessionProvider later passes to
            // the session provider.
            this.engine = engine;
            // The method is virtual, so a subclass override replaces this registration.
            this.EnableSoapExtensions();
        }

        public bool IsMonitorConfiguration
        {
            get { return this._isMonitorConfiguration; }
            set { this._isMonitorConfiguration = value; }
        }

        #region Begin Class Implementation


        protected virtual void EnableSoapExtensions()
        {
            log.DebugFormat("Init HttpClientSecurityFactory");
            HttpClientSecurityFactory.EnableSoapExtension<ClientSessionSoapExtension>();
            HttpClientSecurityFactory.EnableSoapExtension<ClientEncryptedSessionSoapExtension>();
            HttpClientSecurityFactory.EnableSoapExtension<SimpleClientSoapExtension>();
            log.DebugFormat("End paConsoleEngine ctor");
        }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            return new CalnoRix.ZalriVio.SessionProviders.PublicCloudSessionProvider(this.engine);
        }

        /// <summary>
        /// The login server wins whenever it has text, so "" or null falls through to the base
        /// value. A server of "login.host" is returned as is.
        /// </summary>
        public override string GetDownloadServer()
        {
            var loginServer = GetLoginServer();
            if (!string.IsNullOrEmpty(loginServer))
            {
                return loginServer;
            }

            return base.GetDownloadServer();
        }

        /// <summary>
        /// Same precedence as GetDownloadServer: a non-empty login server first, then the base
        /// documentation server.
        /// </summary>
        public override string GetDocumentationServer()
        {
            var loginServer = GetLoginServer();
            if (!string.IsNullOrEmpty(loginServer))
            {
                return loginServer;
            }

            return base.GetDocumentationServer();
        }

        /// <summary>
        /// Same precedence as GetDownloadServer: a non-empty login server first, then the base
        /// purchase server.
        /// </summary>
        public override string GetPurchaseServer()
        {
            var loginServer = GetLoginServer();
            if (!string.IsNullOrEmpty(loginServer))
            {
                return loginServer;
            }

            return base.GetPurchaseServer();
        }

        /// <summary>
        /// Read on every call rather than cached, so a new value from DetermineLoginServerUrl is
        /// seen at once.
        /// </summary>
        private static string GetLoginServer()
        {
            return ClientSessionFactory.Current.AffectiveLoginServer;
        }

        /// <summary>
        /// Set by ResetLogonServer so the next GetLogonServer skips the known server and determines
        /// it again.
        /// </summary>
        private bool _isAfterLogout;
        public override string GetLogonServer()
        {
            string result = null;
            // After a reset, result stays null, which forces the determination branch below.
            if (!this._isAfterLogout)
            {
                result = GetLoginServer();
            }
            // This branch also runs without a reset whenever the session has no login server yet.
            if (string.IsNullOrEmpty(result))
            {
                var sw = Stopwatch.StartNew();
                log.DebugFormat("Start DetermineLoginServerUrl");
                // Returns nothing used here; the value is picked up by reading the login server
                // again below.
                ClientSessionFactory.Current.DetermineLoginServerUrl();
                sw.Stop();
                log.DebugFormat("Completed DetermineLoginServerUrl. Time: {0}", sw.ElapsedMilliseconds);
                // May still be null or empty if determination found nothing, and that is what the
                // caller receives.
                result = GetLoginServer();
            }
            // Cleared on both paths, so one ResetLogonServer affects only the next lookup.
            this._isAfterLogout = false;

            // Cloud logger reporting is switched on by every call, whichever branch ran.
            CalnoRix.ZalriVio.Client.CloudLogger.Logger.ReportingEnabled = true;

            return result;
        }

        public override void ResetLogonServer()
        {
            this._isAfterLogout = true;
        }
        
        public override bool IsUsingCloudServices()
        {
            return true;
        }

        public override string GetServiceUrl(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            try
            {
                string computerName = string.Empty;
                // An empty host name makes Dns return the entry for the local machine. A DNS
                // failure lands in the generic catch below, which logs and rethrows it.
                var hostEntry = Dns.GetHostEntry(string.Empty);
                if (hostEntry != null)
                {
                    computerName = hostEntry.HostName;
                }
                log.Debug("GetServiceUrl - computer name " + computerName);
                using (var handler = CreateHandler(handshakeUrl, controller))
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        var requestString = JsonConvert.SerializeObject(new RedirectBaseServiceRequest { AppVersion = appVersion, ComputerName= computerName });

                        var content = new StringContent(requestString, Encoding.UTF8, "application/json");

                        // Blocks the calling thread until the POST and the body read finish. The
                        // body is read whatever the HTTP status is.
                        var redirectServiceResponse = httpClient
                            .PostAsync(handshakeUrl, content).Result
                            .Content.ReadAsStringAsync().Result;

                        // An empty or "null" body deserializes to null, and the Url access then
                        // throws into the generic catch.
                        return JsonConvert.DeserializeObject<RedirectServiceResponse>(redirectServiceResponse).Url;
                    }
                  }
                
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is logged as a warning rather than an error. The plain throw keeps
                // the original stack.
                log.Warn("GetServiceUrl operation has been canceled", ex);
                throw;
            }
            catch (Exception ex)
            {
                log.Error("GetServiceUrl failed", ex);
                throw;
            }
        }
        /// <summary>
        /// Sends the same request as GetServiceUrl but returns the whole deserialized response
        /// instead of just its Url. The log lines reuse the GetServiceUrl name.
        /// </summary>
        public override RedirectServicesResponse GetServiceUrls(string handshakeUrl, string appVersion, IWebServicesController controller)
        {
            try
            {
                string computerName = string.Empty;
                var hostEntry = Dns.GetHostEntry(string.Empty);
                if (hostEntry != null)
                {
                    computerName = hostEntry.HostName;
                }
                log.Debug("GetServiceUrl - computer name " + computerName);
                using (var handler = CreateHandler(handshakeUrl, controller))
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        var requestString = JsonConvert.SerializeObject(new RedirectBaseServiceRequest{AppVersion = appVersion, ComputerName = computerName });

                        var content = new StringContent(requestString, Encoding.UTF8, "application/json");

                        var redirectServicesResponse = httpClient
                            .PostAsync(handshakeUrl, content).Result
                            .Content.ReadAsStringAsync().Result;

                        // Returns null when the body is empty or the literal null.
                        return JsonConvert.DeserializeObject<RedirectServicesResponse>(redirectServicesResponse);
                    }
                }

            }
            catch (OperationCanceledException ex)
            {
                log.Warn("GetServiceUrl operation has been canceled", ex);
                throw;
            }
            catch (Exception ex)
            {
                log.Error("GetServiceUrl failed", ex);
                throw;
            }
        }

        /// <summary>
        /// The controller picks the proxy for the handshake URL. Redirects are followed so a
        /// redirecting endpoint still yields the final reply, and cookies are kept for the life of
        /// this handler.
        /// </summary>
        private HttpClientHandler CreateHandler(string handshakeUrl, IWebServicesController controller)
        {
            var proxy = controller.ApplyProxySettings(handshakeUrl);
            var handler = new HttpClientHandler
            {
                UseCookies = true,
                AllowAutoRedirect = true,
                UseProxy = true,
                Proxy = proxy
            };
            return handler;
        }

        /// <summary>
        /// Comes from the session's default director server, not the login server used by the other
        /// lookups.
        /// </summary>
        public override string GetServiceDirectorServer()
        {
            return ClientSessionFactory.Current.DefaultDirectorServer;
        }
        #endregion
    }
}
