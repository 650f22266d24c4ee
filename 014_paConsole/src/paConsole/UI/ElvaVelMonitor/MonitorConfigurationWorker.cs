/*
 * Runs monitor configuration and login calls against BelmeZoManager on separate threads and
 * reports each outcome through events. Each entry point builds a request object from its
 * arguments, starts a new thread with it and returns at once. The matching Inner method then calls
 * the manager with m_client.ClientId and raises an event carrying the response. Because the events
 * are raised on those worker threads, subscribers run off the caller's thread. TryLogin adds a
 * polling loop that updates m_client.State until the monitor connects, reports messages, is
 * aborted or five minutes pass. Whether an event still fires after an exception differs per
 * method, as noted on each.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using paConsole.UI.ElvaVelMonitor.MonitorEventArgs;
using System.Threading;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Communication;
using System.ServiceModel;
using CalnoRix.General;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using log4net;

namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// Holds no per-call state of its own: every operation passes its data to its thread as the
    /// Thread.Start argument, so concurrent calls only share the three injected collaborators.
    /// </summary>
    public class MonitorConfigurationWorker
    {
        /// <summary>
        /// Errors caught on worker threads are logged here by some methods and traced through
        /// sxTrace by all of them.
        /// </summary>
        private ILog log = LogManager.GetLogger("MonitorConfigurationWorker");
        /// <summary>
        /// Receives every configuration and login request; each call is paired with the client id
        /// taken from m_client.
        /// </summary>
        private BelmeZoManager m_monitorManager;
        /// <summary>
        /// Read only by TryLoginInner, which takes the current user's id and organisation id from
        /// it for the monitor login.
        /// </summary>
        private paConsoleEngine m_parentEngine;
        /// <summary>
        /// Supplies the client id for every manager call, and is where TryLoginInner reads the
        /// Aborted flag and writes the resulting State.
        /// </summary>
        private WcfDorveTiaClientManager m_client;


        #region Constructor

        /// <summary>
        /// Stores the three collaborators without checking them; a null here surfaces later as an
        /// exception inside a worker thread.
        /// </summary>
        public MonitorConfigurationWorker(paConsoleEngine consoleEngine, WcfDorveTiaClientManager client, BelmeZoManager monitorManager)
        {
            m_parentEngine = consoleEngine;
            m_client = client;
            m_monitorManager = monitorManager;
        }

       

        #endregion

        #region PrivateConfigurationResponse
        /// <summary>
        /// Occurs after setting private configuration.
        /// </summary>
        public event EventHandler<PrivateConfigurationResponseEventArgs> PrivateConfigurationResponse;

        /// <summary>
        /// Raises the <see cref="E:PrivateConfigurationResponse"/> event.
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.PrivateConfigurationResponseEventArgs"/> instance containing the event data.</param>
        private void OnPrivateConfigurationResponse (PrivateConfigurationResponseEventArgs e)
        {
            // With no subscribers the event is null and nothing happens, so results are silently
            // dropped if no handler is attached before the worker finishes.
            if (PrivateConfigurationResponse!=null)
            {
                PrivateConfigurationResponse(this, e);
            }
        }
        #endregion

        #region AfterSetDomainIdentity
        /// <summary>
        /// Occurs after setting domain identity.
        /// </summary>
        public event EventHandler<LoginInfoResponseEventArgs> AfterSetDomainIdentity;

        /// <summary>
        /// Called when [after set domain identity].
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.LoginInfoResponseEventArgs"/> instance containing the event data.</param>
        private void OnAfterSetDomainIdentity(LoginInfoResponseEventArgs e)
        {
            if (AfterSetDomainIdentity != null)
            {
                AfterSetDomainIdentity(this, e);
            }
        }
        #endregion

        #region AfterSetOnlineLoginMode
        /// <summary>
        /// Occurs after setting online login mode
        /// </summary>
        public event EventHandler<LoginInfoResponseEventArgs> AfterSetOnlineLoginMode;

        /// <summary>
        /// Called when [after set online login mode].
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.LoginInfoResponseEventArgs"/> instance containing the event data.</param>
        private void OnAfterSetOnlineLoginMode(LoginInfoResponseEventArgs e)
        {
            if (AfterSetOnlineLoginMode != null)
            {
                AfterSetOnlineLoginMode(this, e);
            }
        }
        #endregion

        #region AfterSetLoginSettings
        /// <summary>
        /// occurs after setting login settings like proxy or approve certificates.
        /// </summary>
        public event EventHandler<LoginSettingsResponseEventArgs> AfterSetLoginSettings;

        /// <summary>
        /// Raises the <see cref="E:AfterSetLoginSettings"/> event.
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.LoginSettingsResponseEventArgs"/> instance containing the event data.</param>
        private void OnAfterSetLoginSettings(LoginSettingsResponseEventArgs e)
        {
            if (AfterSetLoginSettings != null)
            {
                AfterSetLoginSettings(this, e);
            }
        }
        #endregion

        #region AfterLogin
        /// <summary>
        /// Occurs After login
        /// </summary>
        public event EventHandler<LoginInfoResponseEventArgs> AfterLogin;

        /// <summary>
        /// Raises the <see cref="E:AfterLogin"/> event.
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.LoginInfoResponseEventArgs"/> instance containing the event data.</param>
        private void OnAfterLogin(LoginInfoResponseEventArgs e)
        {
            if (AfterLogin != null)
            {
                AfterLogin(this, e);
            }
        }
        #endregion

        #region LoginResponsed
        public event EventHandler<LoginStateChangedEventArgs> LoginResponsed;

        /// <summary>
        /// Raises the <see cref="E:LoginResponsed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="paConsole.UI.ElvaVelMonitor.MonitorEventArgs.LoginStateChangedEventArgs"/> instance containing the event data.</param>
        private void OnLoginResponsed(LoginStateChangedEventArgs e)
        {
            if (LoginResponsed != null)
            {
                LoginResponsed(this, e);
            }
        }
        #endregion

        #region ImportOfflineFileEnded

        public event EventHandler<ImportOfflineFileEndedEventArgs> ImportOfflineFileEnded;

        /// <summary>
        /// Unlike the other raisers, this one takes the raw response and wraps it in the event
        /// arguments itself.
        /// </summary>
        private void OnImportOfflineFileEnded(ImportOfflineResponse response)
        {
            if (ImportOfflineFileEnded != null)
            {
                ImportOfflineFileEnded(this, new ImportOfflineFileEndedEventArgs(response));
            }
        }

        #endregion

        #region AfterDomainIdentity

        /// <summary>
        /// Returns immediately; the result arrives later through AfterSetDomainIdentity, raised on
        /// the new thread.
        /// </summary>
        internal void AfterDomainIdentity(MonitorDomainIdentity identity, bool isOnline)
        {
            Thread thAfterDomainIdentity = new Thread(AfterDomainIdentityInner);
            // Identity and flag are bundled because Thread.Start passes a single object to the
            // thread method.
            DomainIdentityRequest request = new DomainIdentityRequest(identity, isOnline);
            thAfterDomainIdentity.Start(request); 
        }

        /// <summary>
        /// Sets the domain identity as login info and raises <see cref="E:AfterSetDomainIdentity"/>.
        /// </summary>
        /// <param name="obj">The domain identity request.</param>
        private void AfterDomainIdentityInner(object obj)
        {
            try
            {
                log.Debug("start AfterDomainIdentityInner ");
                GeneralLoginInfo info = new GeneralLoginInfo();

                // If the argument is not a DomainIdentityRequest, no call is made and the event
                // still fires with the empty LoginInfoResponse created on the next line.
                DomainIdentityRequest request = obj as DomainIdentityRequest;
                LoginInfoResponse setloginResponse = new LoginInfoResponse();
                if (request != null)
                {
                    info.PrimaryIdentity = request.Identity;
                    info.IsOnlineMode = request.IsOnline;

                    // Sends the identity as the primary identity together with the online flag in
                    // one SetLoginInfo call.
                    setloginResponse =
                        m_monitorManager.SetLoginInfo(
                            new SetLoginInfoRequest { LoginInfo = info },
                            m_client.ClientId);

                }

                // Send results
                OnAfterSetDomainIdentity(new LoginInfoResponseEventArgs(setloginResponse));
                log.Debug("End AfterDomainIdentityInner ");
            }
            catch (Exception ex)
            {
                // On an exception the error is logged and traced, and AfterSetDomainIdentity is
                // not raised at all.
                log.Error(ex);
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during set login info.
" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        #endregion

        #region AfterSetLoginInfo
        /// <summary>
        /// The key chain items are converted here on the caller's thread, so a null list or a
        /// failing cast throws to the caller before any thread is started.
        /// </summary>
        internal void AfterSetLoginInfo(List<MonitorDomainIdentity> identeties, List<KeyChainItem> keychain)
        {
            Thread th = new Thread(AfterSetLoginInfoInner);
            PrivateConfigurationSettingRequest request = new PrivateConfigurationSettingRequest();
            // Replaces the empty list created by the request's constructor with the caller's list
            // itself.
            request.Identeties = identeties;
            foreach (KeyChainItem item in keychain)
            {
                log.Debug(String.Format("item:{0}", item));
                request.Items.Add((MonitorKeyChainItem)item);
            }

            // The result is reported later through PrivateConfigurationResponse, raised on the
            // worker thread.
            th.Start(request);

        }

        /// <summary>
        /// Sets the private configuration and raises <see cref="E:PrivateConfigurationResponse"/>.
        /// </summary>
        /// <param name="obj">The private configuration setting request.</param>
        private void AfterSetLoginInfoInner(object obj)
        {
            try
            {
                log.Debug("AfterSetLoginInfoInner");
                PrivateConfigurationSettingRequest request = obj  as PrivateConfigurationSettingRequest;
                // Request for Configuration
                PrivateConfigurationSettingsRequest privateRequest = new PrivateConfigurationSettingsRequest();
                // Reads the current settings first so the later set call keeps every setting the
                // caller did not supply and replaces only the key chain items and identities.
                PrivateConfigurationSettingsResponse monitorResponse = m_monitorManager.GetPrivateConfigurationSettings(
                    new PrivateConfigurationSettingsRequest(),
                    m_client.ClientId);
                // The early exit requires both messages and errors; a response with messages but
                // no errors continues on to the set call.
                if (monitorResponse==null || (monitorResponse.HasMessages && monitorResponse.HasErrors))
                {
                    log.Debug(
                    String.Format("monitorResponse returned {0}", monitorResponse != null && monitorResponse.HasErrors));

                    // The event may carry null here when the read returned nothing.
                    OnPrivateConfigurationResponse(
                    new PrivateConfigurationResponseEventArgs(monitorResponse));

                    return;
                }

                privateRequest.Settings = monitorResponse.Settings;
                // Both collections are built from the request's lists and overwrite whatever the
                // read returned for those two settings.
                privateRequest.Settings.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(request.Items);
                privateRequest.Settings.AllIdentities = new Collection<MonitorDomainIdentity>(request.Identeties);
                log.Debug("sending private settings request");
                monitorResponse =
                    m_monitorManager.SetPrivateConfigurationSettings(privateRequest, m_client.ClientId);

                // Reports the response of the set call, not of the earlier read.
                OnPrivateConfigurationResponse(
                    new PrivateConfigurationResponseEventArgs(monitorResponse));

            }
            catch (Exception ex)
            {
                // An exception skips the event, so subscribers get no notice of a failure thrown
                // during either call.
                log.Error(ex);
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during Set Private Configuration.
" + sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        #endregion

        #region AfterLoginSettings
        /// <summary>
        /// Only certificate approval is sent; the proxy settings path is AfterSetProxy, and both
        /// report through AfterSetLoginSettings.
        /// </summary>
        internal void AfterLoginSettings(Collection<CertificateInfo> certificates)
        {
            Thread th = new Thread(AfterSetLoginSettingsInner);

            th.Start(certificates);

        }

        /// <summary>
        /// Approves the certificates and raises the <see cref="E:AfterSetLoginSettings"/> event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void AfterSetLoginSettingsInner(object obj)
        {
            // Starts as null so the finally block can report even when the call throws.
            LoginSettingsResponse resposne = null;
            try
            {
                // A non-matching argument yields null for the certificates, which is passed on
                // unchanged in the request.
                Collection<CertificateInfo>  certificates = obj as Collection<CertificateInfo>;

                // Request for settingconfiguration
                SetLoginSettingsRequest request = new SetLoginSettingsRequest
                {
                    SetProxySettings = false,
                    ApproveCertificates = certificates
                };

                // SetProxySettings is false above, so this call approves certificates without
                // touching the proxy configuration.
                resposne =
                    m_monitorManager.SetLoginSettings(request, m_client.ClientId);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during proxy settings.
" + sxEventLog.GetExceptionDescription(ex, true));

            }
            finally
            {
                // Raised in finally, so subscribers always get the event; after an exception its
                // response is null.
                OnAfterSetLoginSettings(
                                new LoginSettingsResponseEventArgs(resposne));
            }

        }

        /// <summary>
        /// The request is fixed to online mode; the thread method uses m_client.ClientId for the
        /// call.
        /// </summary>
        public void SetOnlineLoginModeAsync(MonitorDomainIdentity primaryIdentity, string clientId)
        {
            SetLoginInfoRequest request = new SetLoginInfoRequest();
            request.LoginInfo = new GeneralLoginInfo();
            request.LoginInfo.IsOnlineMode = true;
            request.LoginInfo.PrimaryIdentity = primaryIdentity;
            
            Thread thAfterSetLoginInfo = new Thread(SetOnlineLoginModeAsyncInner);
            thAfterSetLoginInfo.Start(request);
        }


        /// <summary>
        /// Sets the login info and raises the <see cref="E:AfterSetOnlineLoginMode"/> event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void SetOnlineLoginModeAsyncInner(object obj)
        {
            LoginInfoResponse response = null;
            try
            {
                SetLoginInfoRequest request = obj as SetLoginInfoRequest;
                // If the argument is not a SetLoginInfoRequest the cast yields null and that null
                // is sent as the request.
                response =
                    m_monitorManager.SetLoginInfo(request, m_client.ClientId);

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during login mode settings.
" + sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                // Always raised, with a null response when the call threw.
                OnAfterSetOnlineLoginMode(
                    new LoginInfoResponseEventArgs(response));
            }

        }
        #endregion

        #region AfterSetProxy
        /// <summary>
        /// Results come back through AfterSetLoginSettings, the same event used for certificate
        /// approval.
        /// </summary>
        internal void AfterSetProxy(ProxySettings proxy)
        {
            Thread th = new Thread(AfterSetProxySettingsInner);

            th.Start(proxy);


        }

        /// <summary>
        /// Sets the proxy settings and raises the <see cref="E:AfterSetLoginSettings"/> event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void AfterSetProxySettingsInner(object obj)
        {
            try
            {
                ProxySettings proxySettings = obj as ProxySettings;

                // SetProxySettings true tells the manager to apply the supplied proxy settings.
                LoginSettingsResponse resposne =
                    m_monitorManager.SetLoginSettings(new SetLoginSettingsRequest { SetProxySettings = true, ProxySettings = proxySettings }, m_client.ClientId);

                OnAfterSetLoginSettings(
                    new LoginSettingsResponseEventArgs(resposne));
            }
            catch (Exception ex)
            {
                // Unlike the certificate path, an exception here means AfterSetLoginSettings is
                // not raised.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during proxy settings.
" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }
        #endregion

        #region TryLogin

        /// <summary>
        /// Tries the login.
        /// </summary>
        internal void TryLogin()
        {
            // Started without an argument, so TryLoginInner receives null and ignores it.
            Thread th = new Thread(TryLoginInner);

            th.Start();


        }

        /// <summary>
        /// Tries the login inner.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void TryLoginInner(object obj)
        {
            LoginInfoResponse loginResponse = null;
            try
            {

                // The deadline starts before the first GetLoginInfo and MonitorLogin calls, so
                // their duration counts toward the five minutes.
                TimeSpan timeOut = TimeSpan.FromMinutes(5);
                DateTime dtTimeOut = DateTime.Now;


                GetLoginInfoRequest request = new GetLoginInfoRequest();
                // This first read only feeds CleanMonitorErrors; its status is not used to decide
                // the outcome.
                LoginInfoResponse response = m_monitorManager.GetLoginInfo(request, m_client.ClientId);
                // relevant only when we try to reconnect after zalrivio-be auto reset
                CleanMonitorErrors(response);
                // The organisation id is sent as a string, converted with ToString.
                m_monitorManager.MonitorLogin(new MonitorLoginRequest() { UserId = m_parentEngine.CurrentUserInfo.UserId, OrgId = m_parentEngine.CurrentUserInfo.OrgId.ToString() }, m_client.ClientId);
                // Polls every 5000 ms, so a five minute limit allows about 60 polls; if the status
                // reaches ConnectedToCloudService on the third poll, about 10 seconds of sleep
                // have passed.
                while (!m_client.Aborted && dtTimeOut.Add(timeOut) > DateTime.Now)
                {
                    loginResponse =
                        m_monitorManager.GetLoginInfo(request, m_client.ClientId);

                    // Messages end the wait at once and are reported through LoginResponsed with
                    // the status and the error details, before AfterLogin fires.
                    if (loginResponse.HasMessages)
                    {
                        // Sending to exit the login login form.
                        m_client.State = loginResponse.MonitorStatus;
                        OnLoginResponsed(new LoginStateChangedEventArgs(loginResponse.MonitorStatus, loginResponse.MonitorErrorsInfo));
                        break;
                    }

                    // A successful connection ends the wait without raising LoginResponsed; only
                    // AfterLogin reports it.
                    if (loginResponse.MonitorStatus == eMonitorStatus.ConnectedToCloudService || loginResponse.HasMessages)
                    {
                        // Sending to exit the login login form.
                        m_client.State = loginResponse.MonitorStatus;
                        break;
                    }
                    Thread.Sleep(5000);
                }

                // Abort takes precedence: even if the last poll returned a status, the client
                // state becomes Aborted.
                if (m_client.Aborted)
                {
                    m_client.State = eMonitorStatus.Aborted;
                }
                else
                {
                    // On timeout this is the status from the last poll, whatever it was.
                    m_client.State = loginResponse.MonitorStatus;
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, @"Unexpected error occurred during try login.
" + sxEventLog.GetExceptionDescription(ex, true));
            }
            // Sits outside the try, so AfterLogin is raised after every attempt, including
            // failures, with loginResponse null if no poll completed.
            OnAfterLogin(new LoginInfoResponseEventArgs(loginResponse));


        }

        /// <summary>
        /// In case we already got monitor errors we tell BE to remove those errors from our error queue
        /// </summary>
        /// <param name="response"></param>
        private void CleanMonitorErrors(MonitorBaseResponse response)
        {
            // Runs only when the response exists and has messages; otherwise no clean request is
            // sent.
            if (response != null && response.HasMessages)
            {
                List<Guid> errorsIdsToRemove = new List<Guid>();
                // Every error id in the response is collected, so the whole reported queue is
                // removed in one request.
                foreach (ErrorInfo errorInfo in response.MonitorErrorsInfo.AllErrors)
                {
                    errorsIdsToRemove.Add(errorInfo.ID);
                }
                // Sent through the client manager rather than the monitor manager, and not tied to
                // a client id argument.
                m_client.CleanErrors(new CleanErrorsRequest() { ErrorsToRemove = errorsIdsToRemove });
            }
        }
        #endregion
        /// <summary>
        /// Bundles the identity and online flag so AfterDomainIdentity can pass both through the
        /// single Thread.Start argument.
        /// </summary>
        private class DomainIdentityRequest
        {
            private MonitorDomainIdentity identity;

            private bool isOnline;

            public DomainIdentityRequest(MonitorDomainIdentity identity, bool isOnline)
            {
                Identity = identity;
                IsOnline = isOnline;
            }


            public MonitorDomainIdentity Identity
            {
                get { return identity; }
                set { identity = value; }
            }

            public bool IsOnline
            {
                get { return isOnline; }
                set { isOnline = value; }
            }

        }

        /// <summary>
        /// Carries identities and converted key chain items from AfterSetLoginInfo to its worker
        /// thread in one object.
        /// </summary>
        private class PrivateConfigurationSettingRequest
        {
            private List<MonitorDomainIdentity> identeties;
            private List<MonitorKeyChainItem> items;

            /// <summary>
            /// CTOR
            /// </summary>
            public PrivateConfigurationSettingRequest()
            {
                // Both lists start empty so AfterSetLoginInfo can call Items.Add directly;
                // Identeties is then replaced by the caller's list.
                Identeties = new List<MonitorDomainIdentity>();
                Items = new List<MonitorKeyChainItem>();
            }

            public List<MonitorDomainIdentity> Identeties
            {
                get { return identeties; }
                set { identeties = value; }
            }

            public List<MonitorKeyChainItem> Items
            {
                get { return items; }
                set { items = value; }
            }
        }
    }

}
