/*
 * Runs the monitor's login to the private cloud. Login sets the status to Login, reads the monitor
 * metadata and resolves the primary AD identity, then calls the service user login and passes the
 * response to OnServiceUserLogin. That handler fills the session's account, license and
 * organization context and starts loading configuration. Completion goes through LoginArgs: the
 * success, cancel and exception paths call Set, and Login's finally block waits for that signal,
 * picks Running or Disconnected and may rethrow a stored error. Errors go into
 * MonitorErrorsBuffer, and RetryLogin replays one stored callback only while AllowRetryLogin is
 * true.
 */
using System;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration.Events;
using CalnoRix.Core.Security;
using ZalriVio.ConfigurationModels.Models.CredentialProfiles;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.DS.Cache.Delegates;
using CalnoRix.Security;
using CalnoRix.Services;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.API;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.Exceptions;
using System.Net.Http;
using ZalriVio.ConfigurationModels.Models.Credentials;
using CalnoRix.Common;
using CalnoRix.UMPrivateCloud.Lib.Data;
using static CalnoRix.ZalriVio.Utils;

namespace CalnoRix.ZalriVio.SessionProviders
{
    /// <summary>
    /// Provides sessions of the monitor for the private cloud environment
    /// </summary>
    public class MonitorPrivateCloudSessionProvider : 
        PrivateCloudSessionProvider, IMonitorSessionProvider, IMonitorLogonController
    {
        #region Private Const

        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where OnCertificateError looks up an approval
        /// value named after the certificate issuer; a value that converts to true accepts the
        /// certificate without recording an error.
        /// </summary>
        private const string CERTIFICATE_APPROVED_KEY = @"Software\CalnoRix\ZalriVio\ApprovedCertificate";
        /// <summary>
        /// Upper bound on a stored ClusterNodeCapacity that EnsureMonitorInConfiguration will still
        /// recalculate; a record at 4000 is recalculated, one at 4001 is left unchanged.
        /// </summary>
        private const int MAX_SUPPORTED_NODE_CAPACITY = 4000;

        /// <summary>
        /// Text stored with the proxy sync error added when the proxy answers 407 Proxy
        /// Authentication Required.
        /// </summary>
        private const string CONSTPROXYSENTITIELSERROR = "Could not connect to the public configuration due to a missing password used to connect to the proxy server. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";

        #endregion Private Const

        #region Fields

        /// <summary>
        /// Current login phase, changed by the constructor, Login, the configuration hooks and
        /// OnConfigurationLoadFailure.
        /// </summary>
        private eMonitorStatus _monitorStatus;
        /// <summary>
        /// Gate for RetryLogin; it is set on service login errors and on configuration failures
        /// other than MonitorNotInConfigurationException.
        /// </summary>
        private bool _allowRetryLogin;
        private bool _isOfflineFileRequired;
        private MonitorErrorsBuffer _monitorErrorsBuffer;
        /// <summary>
        /// Single stored callback; RetryLogin clears it before invoking it, so each registration
        /// runs at most once.
        /// </summary>
        private Action _retryLoginCallBack;

        #endregion Fields

        #region Ctor(s)

        public MonitorPrivateCloudSessionProvider(paConsoleEngine engine) : base(engine)
        {
            // The provider starts logged off until Login is called.
            MonitorStatus = eMonitorStatus.Loggedoff;
        }

        #endregion Ctor(s)

        #region Public Const

        /// <summary>
        /// The format call yields SOFTWARE\CalnoRix\ZalriVio\MonitorSvc.
        /// </summary>
        public static readonly string CONST_MonitorSvcInfo = string.Format(@"SOFTWARE\CalnoRix\{0}\MonitorSvc", "ZalriVio");

        #endregion Public Const

        #region Protected Methods


        /// <summary>
        /// The errors buffer is created here after the base components, and the handlers below
        /// write to it without a null check.
        /// </summary>
        protected override void InitComponents()
        {
            base.InitComponents();
            MonitorErrorsBuffer = new MonitorErrorsBuffer();
        }

        public override void Login(ZalriVioSession session)
        {
            // Clears the completion signal so the wait in the finally block tracks this attempt
            // rather than an earlier one.
            LoginArgs.Reset();

            try
            {
                MonitorStatus = eMonitorStatus.Login;

                var monitorMetadata = ServiceMonitorInfo.Provider.GetMetadata();
                // Runs before the service call so the primary AD connection and any network
                // credentials are in place when ServiceUserLogin executes.
                SetPrimaryIdentity(monitorMetadata);

                if (monitorMetadata == null)
                    throw new Exception("The monitor service login information is missing.");

                // Only online metadata is accepted; offline metadata throws into the catch block,
                // which flags the error and signals completion.
                if (monitorMetadata.IsOnline)
                {
                    log.Debug("Monitor Online Login");
                    // The response goes to OnServiceUserLogin, which ends either in
                    // LoadConfiguration or in CancelLogin.
                    var response = ServiceUserLogin(monitorMetadata);
                    OnServiceUserLogin(response);

                }
                else
                {
                    throw new Exception("The private cloud is not support oflline login.");
                }
            }
            catch (Exception exp)
            {
                // Signalling LoginArgs here keeps the finally block from waiting forever after an
                // exception thrown before any handler ran.
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                LoginArgs.Set();
                MonitorStatus = eMonitorStatus.Disconnected;
                throw exp;
            }
            finally
            {
                // Blocks until LoginArgs.Set is called by OnSuccessfullLogin, OnCancelLogin or the
                // catch block above.
                LoginArgs.WaitForCompletion();
                if (LoginArgs.LoginSuccess)
                {
                    // Virtual so a subclass can choose a different final status than Running.
                    SetMonitorStatusAfterLogin();
                }
                else
                {
                    MonitorStatus = eMonitorStatus.Disconnected;
                }
                // May rethrow an error recorded in LoginArgs during the attempt, so callers see
                // failures that happened outside this method's own try block.
                LoginArgs.ThrowExceptionIfNeeds();
            }
        }

        protected virtual void SetMonitorStatusAfterLogin()
        {
            MonitorStatus = eMonitorStatus.Running;
        }

        /// <summary>
        /// On an error response it marks the session for recovery, allows retry and cancels;
        /// otherwise it copies account, license and organization data into the session and loads
        /// configuration. Any exception, including one from a response of another type, ends in
        /// CancelLogin.
        /// </summary>
        protected void OnServiceUserLogin(OperationResponse response)
        {
            try
            {
                log.Debug("==> ServiceUserLogin operation completed");

                //Handle errors
                if (HandleLoginErrors(response))
                {
                    log.Debug("==> ServiceUserLogin ABOUT TO  CancelLogin. error=  " + response.ErrorDescription);

                    // recoverLoginMode and AllowRetryLogin are set together so RetryLogin can
                    // rerun the login after this failure.
                    CurrentSession.SessionContext.recoverLoginMode = true;
                    AllowRetryLogin = true;
                    CancelLogin(new Exception(response.ErrorDescription));
                    return;
                }
                
                var svcLoginResponse = response.Response as PrivateServiceUserLoginResponse;
                OrganizationInfo orgInfo = svcLoginResponse.GetOrganizationInfo();
                UserAccount account = svcLoginResponse.GetUserAccount();
                
                CurrentSession.AccountContext.SetAccount(account);
                // The stored password is keyed by the account's user id and the organization id as
                // a string.
                StoreAccountPassword(account.UserId, orgInfo.OrganizationId.ToString());
                LoginStateObject.SuccessfullLogin = true;

                // EnvironmentGuid arrives as a string; a malformed value throws here and the catch
                // block cancels the login.
                CurrentSession.OrganizationContext.EnvId = new Guid(svcLoginResponse.EnvironmentGuid);
                
                //For backward compatibility reasons this code is added
                if (svcLoginResponse.LicenseInfo == null)
                {
                    // A null license is replaced with the default restrictions, so both the
                    // session and the restrictions manager always receive a value.
                    svcLoginResponse.LicenseInfo = global::ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager.Default;
                }

                CurrentSession.SessionContext.SetLicenseInfo(svcLoginResponse.LicenseInfo);
                ConsoleEngine.RestrictionsManager.SetLicenseInfo(svcLoginResponse.LicenseInfo);

                CurrentSession.OrganizationContext.Organization = orgInfo;

                OrgConfigInfo orgConfigInfo = svcLoginResponse.OrgConfigInfo;
                // The configuration service URL is read and the mode set to NewStyle before the
                // info is stored in the organization context.
                orgConfigInfo.ReadConfigurationServicUrl();
                orgConfigInfo.eConfigurationMode = ConfigurationMode.NewStyle;
                CurrentSession.OrganizationContext.SetOrgInfo(orgConfigInfo);
                StoreOrganizationPassword(null);

                log.Debug("==> ServiceUserLogin BEFORE    LoadConfiguration()");
                // Configuration loading starts only after the account, license and organization
                // contexts above are filled.
                LoadConfiguration();
            }
            catch (Exception exp)
            {
                CancelLogin(exp);                
            }
        }

        /// <summary>
        /// Returns true when the login must stop and records a buffer entry for each failure.
        /// Version expiry is checked after the connection test, so ConnectionFailure=true with
        /// IsVersionExpiredError=true lands in the second branch and records "Current version has
        /// expired."
        /// </summary>
        bool HandleLoginErrors(OperationResponse response)
        {
            if (response.Success)
                return false;

            // A connection failure that is not a version expiry records a login error and still
            // returns true at the end.
            if (response.ConnectionFailure &&
               !response.IsVersionExpiredError)
            {
                MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Login Error", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
            }
            else if (response.IsVersionExpiredError)
            {
                MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Current version has expired.", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                return true;
            }
            else if (response.ErrorType == UserManagementErrors.EnvironmentIsNotTrusted)
            {
                MonitorErrorsBuffer.AddError(eErrorStatus.TrustError, "Environment Trust Error", response.ErrorDescription);
            }
            else
            {
                MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Login Error", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
            }

            return true;
        }

        /// <summary>
        /// Domain.GetComputerDomain throws when the machine is not domain-joined; that exception is
        /// logged and null returned, while a null result falls back to the tenant domain identity
        /// in the registry.
        /// </summary>
        private static string GetComputerDomain()
        {
            try
            {
                var computerDomain = Domain.GetComputerDomain();
                if (computerDomain == null)
                {
                    return RegistryUtils.GetValueOrDefault<string>(PrivateCloudRegistry, TenantDomainIdentityKey, null, false);
                }
                return computerDomain.Name;
            }
            catch (Exception e)
            {
                log.Error("Failed to get computer domain", e);
            }

            return null;
        }
        /// <summary>
        /// In MSP mode the connection matching the computer's domain becomes primary and IIS
        /// credentials may come from the keychain. Otherwise the connection matching
        /// PrimaryDomainIdentity is used, and tenant domain mode also sets network credentials from
        /// it.
        /// </summary>
        private void SetPrimaryIdentity(MonitorMetadata info)
        {
            log.Debug("SetPrimaryIdentity(..)  START    info.PrimaryDomainIdentity= " + info.PrimaryDomainIdentity);
            if (info.IsMspMode)
            {
                // In MSP mode the computer's domain decides the primary connection, and the
                // metadata value is overwritten with it further down.
                var domainName = Domain.GetComputerDomain().Name;
                var list = ConsoleEngine.ConfigurationManager.GetADConnections();
                // Case-insensitive FQDN match; null entries and null FQDNs never match.
                var primaryAdConnection = list.FirstOrDefault(a => a?.FQDN?.Equals(domainName, StringComparison.CurrentCultureIgnoreCase) == true);
                if (primaryAdConnection == null)
                {
                    throw new Exception($"In MSP mode, the computer domain {domainName} should be the primary identity. Such an Ad connection was not found in AD connections collection. Login is being failed purposely.");
                }
                // ToList forces the Select to run, so every connection has IsPrimary cleared
                // before the matched one is marked primary on the next line.
                var others = list.Select(adConnection =>
                                      {
                                          adConnection.IsPrimary = false;
                                          return adConnection;
                                      }).ToList();
                primaryAdConnection.IsPrimary = true;
                info.PrimaryDomainIdentity = primaryAdConnection.FQDN;

                // The cache is updated only for a connection whose site is in scope and not
                // deleted; IsPrimary on the object is set either way.
                if (SiteMap.IsInScope(primaryAdConnection.SiteId, ConsoleEngine.IsMonitor))
                {
                    if (!primaryAdConnection.IsAssociatedWithDeletedSite)
                    {
                        dsCache.Domains.SetPrimaryADConnection(primaryAdConnection);
                        mspLog.Debug(
                            $"For QA: Set primary AD connection. FriendlyName={primaryAdConnection.FriendlyName} FQDN={primaryAdConnection.FQDN} SiteId={primaryAdConnection.SiteId} info.IsMspMode={info.IsMspMode} IsAssociatedWithDeletedSite={primaryAdConnection.IsAssociatedWithDeletedSite}");
                    }
                }

                string iisAuthAccount = info.IisAuthAccount;

                if (!string.IsNullOrEmpty(iisAuthAccount))
                {
                    int indexOfAdsuffix = iisAuthAccount.IndexOf('@');
                    string accountSAM = iisAuthAccount.Substring(0, indexOfAdsuffix);
                    string domainFQDN = iisAuthAccount.Substring(indexOfAdsuffix + 1);
                    string keyChainName = domainFQDN + "\\" + accountSAM;
                    var keyChain_factory = KeyChainFactory.Instance;
                    KeyChainItem keychainItem;
                    keychainItem = keyChain_factory.FindKeyChainItemInShareAndPrimary(keyChainName);

                    // Falls back to a lookup by the bare account name; if that also fails the
                    // login aborts.
                    if (keychainItem == null)
                    {
                        keyChainName = accountSAM;
                        keychainItem = keyChain_factory.FindKeyChainItemInShareAndPrimary(keyChainName);

                        if (keychainItem == null)
                        {
                            throw new System.Exception("Keychain for accountName=" + keyChainName + " wasn't found. Cop doesn't have creds in order to connect IIS");
                        }
                    }


                    string network_clear_pwd = keychainItem.getClearTextPassword();
                    // Credentials carry the SAM name and domain separately, as split above.
                    SetNetworkCredentials(new NetworkCredential(accountSAM, network_clear_pwd, domainFQDN));
                }

                // The MSP path ends here and skips the domain matching below.
                return;
            }

            // Outside MSP mode the metadata must name the primary domain, otherwise login fails at
            // once.
            var primaryIdentify = info.PrimaryDomainIdentity;

            if (string.IsNullOrEmpty(primaryIdentify))
                throw new System.InvalidOperationException("Monitor primary domain identity was not set. ZalriVio Monitor requires a domain account credentials.");

            ADConnection primary = null, tenantDomain = null;

            var list2 = ConsoleEngine.ConfigurationManager.GetADConnections();

            // Tenant domain mode is on only when the registry value is exactly 1; a missing value
            // reads as 0.
            bool isTenantDomainMode = RegistryUtils.GetValueOrDefault<int>(PrivateCloudRegistry, TenantDomainKey, 0, false) == 1;
            // Outside tenant mode the identity is an empty string, so the tenant comparison below
            // only matches an empty FQDN.
            string tenantDomainIdentity = isTenantDomainMode ? GetComputerDomain() : string.Empty;
        
            log.Debug("SetPrimaryIdentity:  all the connections:");
            log.Debug("=====================================================================");

            foreach (var adConnection in list2)
            {
                // Case-insensitive comparison; with duplicate FQDNs the last match in the list
                // wins.
                bool isPrimary = string.Compare(adConnection.FQDN, primaryIdentify, true) == 0;
                bool isTenantDomain = string.Compare(adConnection.FQDN, tenantDomainIdentity, true) == 0;

                log.Debug($"FQDN= {adConnection.FQDN}  isPrimary= {isPrimary}   isThisDomain= {isTenantDomain}");

                if (isPrimary)
                    primary = adConnection;

                if (isTenantDomainMode)
                {
                    if (isTenantDomain)
                        tenantDomain = adConnection;
                }
            }

            // A missing primary connection is fatal only outside tenant domain mode.
            if (primary == null && !isTenantDomainMode)
            {
                throw new System.InvalidOperationException($"Monitor primary domain identity was not found. ZalriVio Monitor was configured to run with domain identity for domain {primaryIdentify} but no credentials were found.");
            }

            if (isTenantDomainMode)
            {
                // In tenant mode, no connection matching the computer's domain ends the method
                // before the cache or credentials are touched.
                if (tenantDomain == null)
                {
                    log.Debug("Monitor TENANT domain identity was not found for domain " + primaryIdentify);
                    return;
                }
                log.Debug($"primary= {primary}    tenantDomain= {tenantDomain.FQDN}");
            }

            if (primary != null)
            {
                // Same scope and deleted-site rule as in MSP mode before the primary connection is
                // cached.
                if (SiteMap.IsInScope(primary.SiteId, ConsoleEngine.IsMonitor))
                {
                    if (!primary.IsAssociatedWithDeletedSite)
                    {
                        log.Debug("dsCache.Domains.SetPrimaryADConnection:    " + primary.FQDN);

                        dsCache.Domains.SetPrimaryADConnection(primary);

                       
                        mspLog.Debug($"For QA: Set primary AD connection. FriendlyName={primary.FriendlyName} FQDN={primary.FQDN} SiteId={primary.SiteId} info.IsMspMode={info.IsMspMode} IsAssociatedWithDeletedSite={primary.IsAssociatedWithDeletedSite}");

                    }
                }
            }

            // In tenant mode the network credentials come from the primary connection, not from
            // the tenant domain connection.
            if (isTenantDomainMode)
            {
                log.Debug($"isTenantDomainMode: Set Network Credentials of primary =>  {primary.FQDN} )");
                var credentials = primary.GetCredntials();
                SetNetworkCredentials(new NetworkCredential(credentials.UserName, credentials.GetSecurePassword(), credentials.UserDomain));
            }

        }
        /// <summary>
        /// Empty virtual hook that receives an AD connection; it does nothing here.
        /// </summary>
        protected virtual void OnPrimaryDomainSet(ADConnection primary)
        {

        }

        /// <summary>
        /// The simulated login runs synchronously and its response goes straight to the handler.
        /// </summary>
        protected override void StartSimulateLogin(ZalriVioSession session)
        {
           var Response= SimulateLoginMonitor();
           OnSimulateLogInResponse(Response);
        }

        /// <summary>
        /// Waits until logoff has finished before Login starts, so the two sessions do not overlap.
        /// </summary>
        public override void RenewSession(ZalriVioSession session)
        {
            BeginLogoffSession(session).WaitForCompletion();
            Login(session);
        }

        /// <summary>
        /// Only a switch from Online to ForceOffLine stops the auditing manager, and that happens
        /// before the base class handles the change.
        /// </summary>
        protected async override Task OnSessionStatusChanged(SessionModeChangedEventArgs e)
        {
            if (e.OldStatus == OnlineStatus.Online)
            {
                if (e.NewStatus == OnlineStatus.ForceOffLine)
                {
                    ServiceDirector.GetService<Auditing.Interfaces.IAuditingManager>().Stop();
                }
            }
            await base.OnSessionStatusChanged(e);
        }

        /// <summary>
        /// CreateSubKey opens or creates the approvals key; a missing issuer value defaults to
        /// false.
        /// </summary>
        protected override void OnCertificateError(CertificateErrorEventArgs e)
        {
            Boolean isApproved = false;
            var issuerKey = e.Issuer;
            using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CERTIFICATE_APPROVED_KEY))
            {
                isApproved = Convert.ToBoolean(rk.GetValue(issuerKey, false));
            }

            if (isApproved)
            {
                e.Approved = true;
                e.Handled = true;
                return;
            }

            // Records at most one certificate error per issuer while that entry is still in the
            // buffer.
            if (MonitorErrorsBuffer.CertificateIssuerErrorExist(e.Issuer) == false)
            {
                MonitorErrorsBuffer.AddError(eErrorStatus.Certificates, "Certificate Error", e.Issuer);
            }
        }

        /// <summary>
        /// Every proxy credential request records a general proxy error; a 407 status also adds a
        /// sync error keyed by the proxy's credentials key.
        /// </summary>
        protected override void OnProxyCredentialNeeded(ProxyCredentialsEventArgs e)
        {
            var description = "There was a proxy authentication error.";
            MonitorErrorsBuffer.AddError(eErrorStatus.Proxy, "Proxy authentication error", description);
            if (e.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                MonitorErrorsBuffer.AddSyncError(e.ProxySettings.CredentialsKey, eErrorStatus.Proxy, ErrorLevel.Error, string.Empty, CONSTPROXYSENTITIELSERROR);
            }
        }

        protected override void OnApplicationExpired(ApplicationExpiredEventArgs e)
        {
            string description = string.Empty;

            // The description names the new version when one is reported.
            if (e.NewVersionInfo != null)
            {
                description = string.Format("The monitor version is expired.\r\nThere is a new version available {0}.", e.NewVersionInfo.NewVersion);
            }
            else
            {
                description = "The monitor version is expired. Please upgrade monitor.";
            }

            // Cancel is set before calling the base so the base handler sees the cancellation.
            e.Cancel = true;

            var errorInfo = MonitorErrorsBuffer.AddError(eErrorStatus.General, "Monitor version is expired", description);

            base.OnApplicationExpired(e);
        }

        protected override void OnBeforeLoadConfiguration()
        {
            base.OnBeforeLoadConfiguration();
            // Logged is set after the base hook, just before configuration is loaded.
            MonitorStatus = eMonitorStatus.Logged;
        }

        protected async override Task OnAfterConfigurationLoad()
        {
            await base.OnAfterConfigurationLoad();
            // ConfigurationLoaded is set only after the base hook has finished.
            MonitorStatus = eMonitorStatus.ConfigurationLoaded;
        }

        /// <summary>
        /// Retry stays off when the monitor record is missing from configuration and is allowed for
        /// any other failure; the status goes to Loggedoff before CancelLogin.
        /// </summary>
        protected override void OnConfigurationLoadFailure(Exception exp, string err)
        {
            ErrorInfo errorInfo = MonitorErrorsBuffer.AddError(eErrorStatus.General, "Load Configuration Error", err);

            AllowRetryLogin = !(exp is MonitorNotInConfigurationException);
            CurrentSession.SessionContext.recoverLoginMode = AllowRetryLogin;
            MonitorStatus = eMonitorStatus.Loggedoff;
            CancelLogin(exp);
        }

        /// <summary>
        /// After the base completes, the login-related error types are cleared, then LoginArgs is
        /// signalled so Login can finish with Running.
        /// </summary>
        protected async override Task OnSuccessfullLogin()
        {
            await base.OnSuccessfullLogin();

            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Proxy);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.TrustError);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Certificates);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Login);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Configuration);

            LoginArgs.Set();
        }

        protected override void OnCancelLogin()
        {
            base.OnCancelLogin();            

            // Releases the wait in Login's finally block; without it a cancelled login would block
            // there.
            LoginArgs.Set();
        }

        /// <summary>
        /// Self-configuration here consists only of checking that this monitor has a configuration
        /// record.
        /// </summary>
        protected async override Task PerformSelfConfigurationIfRequired()
        {
            await EnsureMonitorInConfiguration();
        }

        /// <summary>
        /// When this machine's monitor record exists, has no manual capacity and has at most 4000
        /// capacity, capacity is recomputed from CPU count and RAM and saved. With no record,
        /// OnMonitorNotFoundInConfiguration runs and MonitorNotInConfigurationException is thrown,
        /// the type for which OnConfigurationLoadFailure turns retry off.
        /// </summary>
        private async Task EnsureMonitorInConfiguration()
        {
            var thisMonitor = ServiceMonitorInfo.FindLocalMonitor(ConsoleEngine.MonitorClientsComponent.Model);

            if (thisMonitor != null)
            {
                if (thisMonitor.ManuallyConfiguredCapacity == false &&
                    thisMonitor.ClusterNodeCapacity <= MAX_SUPPORTED_NODE_CAPACITY)
                {
                    var capacityProvider = ServiceDirector.GetService<ICapacityProvider>();
                    var totalRamSize = apiProcess.GetTotalRamInGB();
                    var newCapacity = capacityProvider.GetNodeCapacity(Environment.ProcessorCount, totalRamSize);
                    // A capacity of zero or below only logs a warning; the record is still updated
                    // with that value.
                    if (newCapacity <= 0)
                    {
                        log.Warn($"EnsureMonitorInConfiguration() ClusterNodeCapacity is {newCapacity}. The monitor will not  connect to datasources !  clientId= '{thisMonitor.ClientId}' on clusterSite= '{thisMonitor.ClusterSite}'");
                    }

                    // All fields are copied from the existing record except capacity, which takes
                    // the recomputed value, and the last two flags, which are passed as false.
                    var eventArgs = new MonitorClientModel
                                    (
                                        thisMonitor.ServrFQDN,
                                        thisMonitor.DomainFQDN,
                                        thisMonitor.PublicDNSName,
                                        thisMonitor.NetBios,
                                        thisMonitor.Port,
                                        thisMonitor.ClientId,
                                        thisMonitor.OrganizationId,
                                        thisMonitor.OrganizationName,
                                        thisMonitor.ClusterSite,
                                        newCapacity,
                                        thisMonitor.ClusterTemplate,
                                        thisMonitor.IsMspMode,
                                        false,
                                        false
                                    );
                    await ConsoleEngine.MonitorClientsComponent.UpdateMonitorClient(eventArgs, false, true);
                }

                return;
            }

            OnMonitorNotFoundInConfiguration();
            throw new MonitorNotInConfigurationException(GetMonitorNotInConfigurationError());
        }

        protected override void InitEvents()
        {
            base.InitEvents();
            // Each subscription here is removed in ClearEvents, so the two lists must stay in
            // step.
            ConsoleEngine.PublicConfigurationPublisher.PublishFailed += PublicConfigurationPublisher_PublishFailed;
            monitorClientsComponent.MonitorClientsDeleted += MonitorClientsComponent_MonitorClientsDeleted;
        }

        protected override void ClearEvents()
        {
            base.ClearEvents();
            ConsoleEngine.PublicConfigurationPublisher.PublishFailed -= PublicConfigurationPublisher_PublishFailed;
            monitorClientsComponent.MonitorClientsDeleted -= MonitorClientsComponent_MonitorClientsDeleted;
        }

        private void PublicConfigurationPublisher_PublishFailed(object sender, PublishFailedEventArgs e)
        {
            // Failed public configuration publishes are not retried on the monitor.
            e.TryAgain = false;
        }

        #endregion Protected Methods

        #region Public Properties

        public eMonitorStatus MonitorStatus
        {
            get
            {
                return _monitorStatus;
            }
            set
            {
                _monitorStatus = value;
            }
        }

        public bool AllowRetryLogin
        {
            get { return _allowRetryLogin; }
            set { _allowRetryLogin = value; }
        }

        public bool IsOfflineFileRequired
        {
            get => _isOfflineFileRequired;
            set => _isOfflineFileRequired = value;
        }

        /// <summary>
        /// Only InitComponents assigns the buffer, through this private setter.
        /// </summary>
        public MonitorErrorsBuffer MonitorErrorsBuffer
        {
            get => _monitorErrorsBuffer;

            private set => _monitorErrorsBuffer = value;
        }

        #endregion Public Properties

        #region IMonitorLoginController Members

        /// <summary>
        /// Looked up again on every read and is null when no local monitor record exists.
        /// </summary>
        public MonitorClientModel MonitorConfig
        {
            get
            {
                return ServiceMonitorInfo.FindLocalMonitor(ConsoleEngine.MonitorClientsComponent.Model);
            }
        }

        /// <summary>
        /// Drops cached environment data for the given domain so the next lookup fetches it again.
        /// </summary>
        public void InvalidateEnvironmentInfo(string domainName)
        {
            EnvironmentInfo.InvalidateCache(domainName);
        }

        #endregion

        /// <summary>
        /// Gets authorization JWT token - this method is not implemented in this class.
        /// </summary>
        /// <param name="monitorMetadata">Monitor metadata.</param>
        /// <param name="onAuthorizationJWTReceived">Callback that receives requested auth jwt token or error.</param>
        public void GetAuthJWTokenAsync(MonitorMetadata monitorMetadata, OperationResponseCallBack onAuthorizationJWTReceived)
        {
            log.Error("COP MonitorPrivateCloudSessionProvider  ==> GetAuthJWTokenAsync is  NOT  IMPLEMENTED  !");
        }

        /// <summary>
        /// Replaces any callback stored earlier; only the latest one can run.
        /// </summary>
        public void WhenRetryLoginCalled(Action action)
        {
            _retryLoginCallBack = action;
        }

        /// <summary>
        /// The field is read and cleared before invoking, so a callback that registers a new one
        /// keeps it, and no callback runs twice.
        /// </summary>
        public void RetryLogin()
        {
            if (!AllowRetryLogin)
                return;
            var callBack = _retryLoginCallBack;
            _retryLoginCallBack = null;
            callBack?.Invoke();
        }
    }
}
