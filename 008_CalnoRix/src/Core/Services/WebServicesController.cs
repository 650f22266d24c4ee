/*
 * Manages proxy selection and credentials for outgoing web requests and decides whether TLS
 * certificate errors are accepted. Certificate checks consult a per-issuer cache of earlier error
 * arguments and a set of approved issuers, and otherwise raise OnCertificateError so a handler can
 * approve; approvals are remembered by issuer name. Proxy authentication failures are found by
 * walking an exception's inner chain for 407 or 502 responses. The first such failure under
 * default settings silently switches authentication on, and later ones raise
 * OnProxyCredentialNeeded. Handled results go through SetProxySettings, which clears the cached
 * proxy, saves the settings to the path given to InitProxySettings(string) and raises
 * OnProxySettingsConfigurationUpdate when they changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web.Services;
using log4net;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using CalnoRix.Configuration;
using CalnoRix.Services;
using CalnoRix.Core;
using CalnoRix.Core.Security;
using CalnoRix.Core.Parameters;
using CalnoRix.Communication;
using ZalriVio.Common.Enums;

namespace CalnoRix.Core.Services
{
    public class WebServicesController : IExtendedWebServicesController, IWebServicesController
    {
        static ILog log = LogManager.GetLogger("CalnoRix.Core.Services.WebServicesController");
        
        /// <summary>
        /// Thread-static, so the instance properties IsCertificateError and LastCertificateError
        /// are shared by every controller instance on one thread but separate for each thread; a
        /// validation result is only visible on the thread that ran it.
        /// </summary>
        [ThreadStatic]
        private static bool m_bIsCertificateError = false;
        [ThreadStatic]
        private static CertificateErrorEventArgs m_lastCertificateErrorArgs = null;        
        
        /// <summary>
        /// Resolves whichever controller is registered with ServiceDirector; GetProxy reads its
        /// settings through this rather than through the current instance.
        /// </summary>
        public static IExtendedWebServicesController Controller { get
        {
            return ServiceDirector.GetService<IExtendedWebServicesController>();
        } }

        public WebServicesController()
        {
            // Starts from the default settings; InitProxySettings(string) later replaces them with
            // loaded ones and records the save path.
            this.InitProxySettings();
        }

        protected virtual void InitProxySettings()
        {
            this.ProxySettings = global::CalnoRix.Communication.ProxySettings.Default;
        }

        public event EventHandler<ProxySettingsChangedEventArgs> OnProxySettingsConfigurationUpdate;

        public bool IsCertificateError 
        {
            get 
            {
                return m_bIsCertificateError;
            }
            set 
            {
                m_bIsCertificateError = value;
            }
        }
        public CertificateErrorEventArgs LastCertificateError
        {
            get
            {
                return m_lastCertificateErrorArgs;
            }
            set
            {
                m_lastCertificateErrorArgs = value;
            }
        }

        /// <summary>
        /// Returns true for no policy errors and false for a missing remote certificate. For other
        /// errors it reuses the cached decision for the certificate's issuer, accepts issuers
        /// already approved, and otherwise raises OnCertificateError and returns whatever Approved
        /// the handler left.
        /// </summary>
        public bool ValidateCertificateError(CertificateValidationErrorEventArgs err)
        {
            IsCertificateError = false;
            if (err.SslPolicyErrors == SslPolicyErrors.None) return true;
            else if (err.SslPolicyErrors == SslPolicyErrors.RemoteCertificateNotAvailable)
            {
                // Only logs, and only once per instance; the request is still rejected.
                if (err.Certificate == null) CertificateNotAvailable();
                return false;
            }

            CertificateErrorEventArgs arg;
            lock (allIssuerErrors)
            {
                // A cached entry answers without asking again and records that entry as this
                // thread's last error.
                if (allIssuerErrors.TryGetValue(err.Certificate.Issuer, out arg))
                {
                    IsCertificateError = !arg.Approved;
                    m_lastCertificateErrorArgs = arg;
                    return arg.Approved;
                }
                else
                arg = new CertificateErrorEventArgs(err.Certificate, err.SslPolicyErrors);
            }
            m_lastCertificateErrorArgs = arg;
            // An approved issuer is accepted without notifying, although a fresh argument object
            // is still stored as the last error.
            if (allApprovedIssuers.TryGetValue(arg.Issuer, out bool approved))
                return true;

            NotifyCertificateError(m_lastCertificateErrorArgs);

            IsCertificateError = !m_lastCertificateErrorArgs.Approved;
            return m_lastCertificateErrorArgs.Approved;
        }

        /// <summary>
        /// Asks again about the last error recorded on this thread, so a caller can retry after a
        /// rejection; with no recorded error it returns false.
        /// </summary>
        public bool ApproveCertificateError()
        {
            if (m_lastCertificateErrorArgs != null && allApprovedIssuers.TryGetValue(m_lastCertificateErrorArgs.Issuer, out bool approved))
                return true;
            if (m_lastCertificateErrorArgs != null && !m_lastCertificateErrorArgs.Approved)
            {
	            NotifyCertificateError(m_lastCertificateErrorArgs);
                return m_lastCertificateErrorArgs.Approved;
            }
            return false;
        }

        /// <summary>
        /// Same as the parameterless overload but for supplied arguments, and it logs the error
        /// before notifying.
        /// </summary>
        public bool ApproveCertificateError(CertificateErrorEventArgs e)
        {
            if (e != null)
            {
                if (!e.Approved)
                {
                    if (allApprovedIssuers.TryGetValue(e.Issuer, out bool appoved))
                        return true;

                    log.Error("Certificate error discovered.");

                    NotifyCertificateError(e);

                    return e.Approved;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the exception chain holds a proxy authentication failure and a
        /// notification handled it, telling the caller a retry may succeed.
        /// </summary>
        public bool CheckIfProxyError(WebException exp)
        {
            ProxyCredentialsEventArgs e;
            if (IsProxyAuthenticationError(exp, out e))
            {
                if (NotifyOfProxyAuthenticationProblem(e))
                    return true;
            }
            return false;
        }

        public bool ObtainNewProxySettings(ProxyCredentialsEventArgs e)
        {
           return NotifyOfProxyAuthenticationProblem(e);
        }

        /// <summary>
        /// Searches from the outermost exception inward and stops at the first WebException whose
        /// HTTP response is 407 or 502; responses that are not HTTP are skipped. e stays null when
        /// false is returned.
        /// </summary>
        public bool IsProxyAuthenticationError(Exception exp, out ProxyCredentialsEventArgs e)
        {
            e = null;
            while (exp != null)
            {
                if (exp is WebException)
                {
                    HttpWebResponse webResponse = ((exp as WebException).Response as HttpWebResponse);
                    if (webResponse != null)
                        log.Warn(string.Format("Examining http web exception.\r\nResponse headers: {0}", webResponse.Headers));

                    if (webResponse != null)
                        if (webResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired
                            || webResponse.StatusCode == HttpStatusCode.BadGateway)
                        {
                            log.Error("Proxy authenication error was discovered.");
                            e = new ProxyCredentialsEventArgs(this.ProxySettings, webResponse);
                            return true;
                        }
                }
                exp = exp.InnerException;
            }
            return false;
        }

        public void EnableInteractiveProxyQuery(bool enable)
        {
            // Affects certificate notifications too: NotifyCertificateError copies this flag into
            // NonInteractive.
            m_interactiveQueryDisabled = !enable;
        }

        public bool InteractiveProxyQuery { get { return !m_interactiveQueryDisabled; } }

        /// <summary>
        /// Returns false at once when interactive queries are disabled, and returns false when no
        /// handler is subscribed.
        /// </summary>
        private bool NotifyOfProxyAuthenticationProblem(ProxyCredentialsEventArgs e)
        {
            bool retVal = false;
            if (m_interactiveQueryDisabled == true) return retVal;
            
            // The first failure under default settings is answered without any handler:
            // authentication is switched on in both settings objects so the caller retries with
            // the configured credentials, and this happens at most once per instance.
            if (this.ProxySettings.IsDefaultSettings && !m_systemCredentialsUsed)
            {
                e.ProxySettings.bRequiresAuthentication = this.ProxySettings.bRequiresAuthentication = true;
                e.Handled = true;
                m_systemCredentialsUsed = true;
                return true;
            }

            if (this.m_proxyCredentialNeededHandler != null)
            {
                // When the handler is reached after that silent attempt, authentication is
                // switched off once so the handler starts from unauthenticated settings.
                if (m_systemCredentialsUsed && !m_credentialsResetForUser)
                {
                    e.ProxySettings.bRequiresAuthentication = this.ProxySettings.bRequiresAuthentication = false;
                    m_credentialsResetForUser = true;
                }

                // The handler fills in e; only when it marks the arguments handled are its
                // settings applied, which also discards the cached proxy.
                m_proxyCredentialNeededHandler(this, e);                
                retVal |= e.Handled;
                if (e.Handled == true)
                    SetProxySettings(e.ProxySettings);
            }
            return retVal;
        }

        private void NotifyCertificateError(CertificateErrorEventArgs e)
        {
            // Caching happens before the handler runs and only for arguments already marked
            // handled; the cache holds the same object, so anything the handler sets later is seen
            // by later lookups.
            e.NonInteractive = m_interactiveQueryDisabled;
            if (!e.NonInteractive)
                if (e.Handled == true)
                {
                    lock (allIssuerErrors)
                    {
                        allIssuerErrors[e.Issuer] = e;
                    }
                }
            if (m_certificateErrorEventHandler != null)
                m_certificateErrorEventHandler(this, e);
            // After the handler, an approval is recorded by issuer name so later validations for
            // that issuer pass without asking.
            if (e.Approved == true)
                allApprovedIssuers[e.Issuer] = true;
        }


        private void CertificateNotAvailable()
        { 
            DetectMultipleCertificateNotAvailable();
        }


        private bool certNotAvailableFlag = false;
        private readonly object certNotAvailableSyncLock = new object();
        /// <summary>
        /// The lock makes the warning appear once per instance even when several requests fail at
        /// the same time; exceptions are swallowed.
        /// </summary>
        private void DetectMultipleCertificateNotAvailable()
        {
            try
            {
                lock (certNotAvailableSyncLock)
                {
                    if (certNotAvailableFlag)
                        return;
                    certNotAvailableFlag = true;
                }
                log.Warn("At least one https request was responded with null certificate.");
            }
            catch { }
        }


        /// <summary>
        /// Explicit accessors keep the delegates in private fields so the notify methods can invoke
        /// them directly.
        /// </summary>
        private EventHandler<CertificateErrorEventArgs> m_certificateErrorEventHandler;
        public event EventHandler<CertificateErrorEventArgs> OnCertificateError
        {
            add
            {
                m_certificateErrorEventHandler += value;
            }
            remove
            {
                m_certificateErrorEventHandler -= value;
            }
        }

        private EventHandler<ProxyCredentialsEventArgs> m_proxyCredentialNeededHandler;
        public event EventHandler<ProxyCredentialsEventArgs> OnProxyCredentialNeeded
        { 
            add
            {
                m_proxyCredentialNeededHandler += value;
            }
            remove
            {
                m_proxyCredentialNeededHandler -= value;
            }
        }

        /// <summary>
        /// Stays null until InitProxySettings(string) runs, and is the path SetProxySettings saves
        /// to.
        /// </summary>
        string m_settingsPath;        
        public global::CalnoRix.Communication.ProxySettings ProxySettings { get ; set; }

        /// <summary>
        /// Registers the proxy for this destination with WebServices.Instance; the proxy can be
        /// null when settings are missing or set to NoProxy.
        /// </summary>
        public IWebProxy ApplyProxySettings(string destination)
        {
            IWebProxy proxy = RetrieveProxyAndSetCredentialsToProxy(destination);
            WebServices.Instance.SetProxy(destination, proxy);            
            return proxy;
        }

        IWebProxy webProxy = null;

        /// <summary>
        /// The built proxy is cached until SetProxySettings clears it, so every destination shares
        /// the first result. ProxyType.NoProxy leaves the cache empty and returns null.
        /// </summary>
        private IWebProxy RetrieveProxyAndSetCredentialsToProxy(string destination)
        {
            if (webProxy != null)
                return webProxy;

            IWebProxy proxy = null;
            Uri uri = null;
            if (ProxySettings != null)
            {
                if (ProxySettings.eProxyType != ProxyType.NoProxy)
                {
                    switch (ProxySettings.eProxyType)
                    {
                        // The system proxy always gets credentials below, whatever
                        // bRequiresAuthentication says.
                        case ProxyType.SystemProxySettings:
                            proxy = WebRequest.GetSystemWebProxy();
                            break;
                        case ProxyType.Manual:
                            uri = new UriBuilder()
                            {
                                Host = ProxySettings.sProxyAddress,
                                Port = ProxySettings.iProxyPort
                            }.Uri;

                            LogInfo(string.Format("Manual proxy settings {0}", uri.ToString()));
                            proxy = new WebProxy(uri, true);
                            break;
                    }

                    if (proxy != null)
                    {
                        // A manual proxy gets credentials only when authentication is required.
                        if (ProxySettings.bRequiresAuthentication || ProxySettings.eProxyType == ProxyType.SystemProxySettings)
                        {
                            uri = SetCredentialsToProxy(destination, proxy, uri);
                        }
                    }
                    LogInfo("Proxy settings were updated. Proxy type: " + ProxySettings.eProxyType);
                    this.webProxy = proxy;
                }
            }
            return proxy;
        }

        /// <summary>
        /// For the system proxy, uri is null and is taken from the proxy's choice for the
        /// destination, which must be an absolute URI string. Credentials are keyed by that proxy
        /// address and scheme, so they are offered only to that proxy.
        /// </summary>
        private Uri SetCredentialsToProxy(string destination, IWebProxy proxy, Uri uri)
        {
            LogInfo("Settings authentication details.");
            CredentialCache cache = new CredentialCache();
            if (uri == null)
                uri = proxy.GetProxy(new Uri(destination));

            string authScheme = ProxySettings.GetAuthenticationScheme();
            LogInfo(string.Format("Settings credentials cache. Uri {0}, Authentication scheme {1}", uri, authScheme));
            cache.Add(uri, authScheme, ProxySettings.GetCredentials());
            proxy.Credentials = cache;
            return uri;
        }

        /// <summary>
        /// Returns null when no authentication is needed; without an address it returns the bare
        /// credentials, otherwise a cache keyed by address and scheme.
        /// </summary>
        public ICredentials GetProxyCredentials(Uri proxyAddress)
        {
            if (ProxySettings.bRequiresAuthentication || ProxySettings.eProxyType == ProxyType.SystemProxySettings)
            {
                if (proxyAddress == null)
                    return ProxySettings.GetCredentials();

                CredentialCache cache = new CredentialCache();
                string authScheme = ProxySettings.GetAuthenticationScheme();
                cache.Add(proxyAddress, authScheme, ProxySettings.GetCredentials());
                return cache;
            }
            return null;
        }

        public WebProxy GetProxyFromUri(Uri proxyAddress)
        {
            // Credentials are keyed by the proxy's own address.
            WebProxy proxy = new WebProxy(proxyAddress);
            if (proxy != null)
            {
                proxy.Credentials = GetProxyCredentials(proxyAddress);
            }
            return proxy;
        }

        /// <summary>
        /// With system settings it returns null when the default proxy bypasses the address;
        /// otherwise it builds a proxy from the system choice or the manual host and port.
        /// Credentials are keyed by the address passed in.
        /// </summary>
        public WebProxy GetProxy(Uri proxyAddress)
        {
            global::CalnoRix.Communication.ProxySettings settings = WebServicesController.Controller.ProxySettings;
            WebProxy proxy = null;

            if (settings != null)
            {
                if (settings.eProxyType != ProxyType.NoProxy)
                {
                    if (settings.eProxyType == ProxyType.SystemProxySettings)
                    {
                        IWebProxy webProxy = System.Net.WebRequest.DefaultWebProxy;
                        if (webProxy != null)
                        {
                            if (!webProxy.IsBypassed(proxyAddress))
                            {
                                proxy = new WebProxy(webProxy.GetProxy(proxyAddress));
                            }
                        }
                    }
                    else
                    {
                        proxy = new WebProxy(settings.sProxyAddress, settings.iProxyPort);
                    }                    
                    if (proxy != null)
                    {
                        proxy.Credentials = GetProxyCredentials(proxyAddress);
                    }
                }
            }
            return proxy;
        }

        private void LogInfo(string message)
        {
            // Writes at debug level, whatever the method's name suggests.
            log.DebugFormat(message);
        }
        
        public void SetProxySettings(global::CalnoRix.Communication.ProxySettings settings)
        {
            // Clearing first makes the next ApplyProxySettings build a new proxy from the new
            // settings.
            this.webProxy = null;
            // Compared before assignment, since afterwards both sides would be the same object.
            bool proxySettingsChanged = !global::CalnoRix.Communication.ProxySettings.Equals(this.ProxySettings, settings);
            this.ProxySettings = settings;
            if (this.ProxySettings == null)
            {
                // Null input falls back to the defaults, and the defaults are what gets saved.
                this.ProxySettings = global::CalnoRix.Communication.ProxySettings.Default;
            }            
            this.ProxySettings.Save(m_settingsPath);

            if (this.ProxySettings.eProxyType == ProxyType.NoProxy)
            {
                LogInfo("Proxy settings were updated. proxyType: " + this.ProxySettings.eProxyType.ToString());
            }
            // Listeners hear only about real changes; re-applying equal settings still clears the
            // cache and saves.
            if (proxySettingsChanged && this.OnProxySettingsConfigurationUpdate != null)
            {
                this.OnProxySettingsConfigurationUpdate(this, new ProxySettingsChangedEventArgs(this.ProxySettings));
            }
        }

        /// <summary>
        /// Unlike SetProxySettings, loading neither clears the cached proxy nor raises
        /// OnProxySettingsConfigurationUpdate.
        /// </summary>
        public void InitProxySettings(string sProxySettingsPath)
        {
            m_settingsPath = sProxySettingsPath;
            IConfigurationLoader loader = global::CalnoRix.Services.ServiceDirector.GetService<global::CalnoRix.Configuration.IConfigurationLoader>();
            this.ProxySettings = loader.LoadProxySettings(sProxySettingsPath);
        }

        public ICredentials ServiceCredentials
        {
            get;
            set;
        }

        /// <summary>
        /// Exposes the live dictionary, so entries changed through it affect validation directly.
        /// </summary>
        public Dictionary<string, bool> ApprovedCertificate 
        {
            get { return allApprovedIssuers; } 
        }
        /// <summary>
        /// Keyed by issuer name; a true entry makes every certificate from that issuer pass.
        /// </summary>
        Dictionary<string, bool> allApprovedIssuers = new Dictionary<string, bool>();
        /// <summary>
        /// Last error arguments per issuer, read and written under a lock on this dictionary.
        /// </summary>
        Dictionary<string, CertificateErrorEventArgs> allIssuerErrors = new Dictionary<string, CertificateErrorEventArgs>();
        bool m_interactiveQueryDisabled = false;
        /// <summary>
        /// Set after the silent authentication attempt so it is made only once.
        /// </summary>
        bool m_systemCredentialsUsed = false;
        /// <summary>
        /// Set after authentication has been switched off once for the handler.
        /// </summary>
        bool m_credentialsResetForUser = false;
        public string CallerId
        {
            get;
            set;
        }
    }
}
