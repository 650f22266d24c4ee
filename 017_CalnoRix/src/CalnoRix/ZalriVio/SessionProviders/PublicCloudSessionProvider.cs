/*
 * Runs the public cloud client session by sending every server operation through a LogInEngine,
 * which InitComponents creates and OnDisposing disposes. Any member that uses LoginEngine needs
 * InitComponents to have run first. Operations are wrapped in OperationRequest objects, and their
 * responses come back on callbacks such as OnSimulateLogInResponse, CheckInCompleted and
 * LogoffCompleted, which update CurrentSession, the organization info and the static
 * ClientSessionFactory state (session id, security token). The license is fetched from the Dex
 * license manager and falls back to LicenseRestrictionsManager.Default on every failure except a
 * missing license on a monitor, which forces logoff. After a successful login the organization
 * configuration is pushed to the server and the login cache is saved.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels;
using ZalriVio.WCFConnector.Engines;
using LibUserManagement;
using paCommon.CalnoRixCommon.Core.Utils;
using paConfiguration.Core;
using License.WS.Shared.DataContracts;
using CalnoRix.Common;
using CalnoRix.Common.Utilities;
using CalnoRix.Configuration.Security;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.LicenseManager;
using static CalnoRix.ZalriVio.Client.OrganizationManagerAdapter;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Core.CalnoRix.Crypto;
using CalnoRix.Core.CalnoRix.Security.Sessions.Services;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;

namespace CalnoRix.ZalriVio.SessionProviders
{
    /// <summary>
    /// Serves as a session provider for a Public Cloud Client
    /// Inherits from <see cref="ZalriVioSessionProvider"/>
    /// </summary>
    public class PublicCloudSessionProvider : ZalriVioSessionProvider
    {

        #region Const
        /// <summary>
        /// The file name of the login cache
        /// </summary>
        public const string LoginCacheName = "LastLogin.xml";
        #endregion
        #region Members
        /// <summary>
        /// Created only in InitComponents and disposed in OnDisposing; operations, check-ins, login
        /// state and the saved login configuration all go through this engine.
        /// </summary>
        private LogInEngine m_loginEngine;
        /// <summary>
        /// Copied from ConsoleEngine.ClaimBasedAuthorization during InitComponents.
        /// </summary>
        private IClaimBasedAuthorization m_claimBasedAuthorization;
        /// <summary>
        /// Set in InitComponents; the calls that report license failures and monitor-stop events
        /// use null-conditional access, so they do nothing while it is unset.
        /// </summary>
        private IStatsController m_stats;
        /// <summary>
        /// Exists only when simulated-login retry is enabled; otherwise it stays null, so every use
        /// is guarded by m_simulateLoginRetryDisabled.
        /// </summary>
        private SimulateLoginManager m_simulateLoginManager;
        /// <summary>
        /// True only when the registry value equals exactly 1; it makes SimulateLoginAsync return
        /// false and PerformeSimulateLogin take the base path instead of the retry manager.
        /// </summary>
        private bool m_simulateLoginRetryDisabled;
        /// <summary>
        /// Queried by SetDexLicense for the organization's license; created in InitComponents.
        /// </summary>
        private DexLicenseManager m_dexLicenseManager;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PublicCloudSessionProvider"/> class.
        /// </summary>
        /// <param name="engine">The engine.</param>
        public PublicCloudSessionProvider(paConsoleEngine engine) : base(engine)
        {
            this.ConsoleEngine = engine;
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the login engine.
        /// </summary>
        /// <value>The login engine.</value>
        public LogInEngine LoginEngine
        {
            get { return m_loginEngine; }
            private set { m_loginEngine = value; }
        }

        /// <summary>
        /// Gets the claims based authorization
        /// </summary>
        public IClaimBasedAuthorization ClaimBasedAuthorization
        {
            get { return m_claimBasedAuthorization; }
            private set { m_claimBasedAuthorization = value; }
        }
        #endregion
        #region SessionProvider Members
        /// <summary>
        /// Initializes the components.
        /// </summary>
        protected override void InitComponents()
        {
            // The stats controller is fetched before the base initialization, so m_stats is
            // already available to the license and check-in code later on.
            m_stats = StatsController.GetController();
            base.InitComponents();

            //create login engine
            LoginEngine = new LogInEngine(this);
            // The traffic source id is only assigned when the file comment is valid; otherwise the
            // engine keeps whatever value it had.
            if (Utils.FileComment.IsValid)
            {
                LoginEngine.TraficSourceID = Utils.FileComment.HashId;
            }
            LoginEngine.AppVersion = Utils.Version.ToString();

            // Get claims based authorization
            ClaimBasedAuthorization = ConsoleEngine.ClaimBasedAuthorization;

            // Reads a DWORD under HKLM with a default of 0. Only 1 disables retry: a value of 0 or
            // 2 leaves the retry manager enabled.
            m_simulateLoginRetryDisabled = RegistryUtils.GetValueOrDefault("HKEY_LOCAL_MACHINE\\SOFTWARE\\CalnoRix\\ZalriVio", "SimulateLoginRetryDisabled", 0, false) == 1;
            if (!m_simulateLoginRetryDisabled)
            {
                // This is the only place the retry manager is created, so it stays null whenever
                // the registry flag disabled retry.
                m_simulateLoginManager = new SimulateLoginManager();
            }

            // The Dex manager is always created, whatever the registry flag says.
            this.m_dexLicenseManager = new DexLicenseManager();
        }

        /// <summary>
        /// called when the provider is disposing
        /// </summary>
        /// <param name="managed"></param>
        protected override void OnDisposing(bool managed)
        {
            // Base disposal runs first; the null-conditional call covers a provider whose
            // InitComponents never ran.
            base.OnDisposing(managed);
            LoginEngine?.Dispose();
        }

        /// <summary>
        /// Gets the login mode.
        /// </summary>
        /// <value>The login mode.</value>
        public OnlineStatus LoginMode
        {
            // Reads straight through the login engine, so it throws a NullReferenceException if
            // InitComponents has not created the engine yet.
            get { return LoginEngine.LoginMode; }
        }


        /// <summary>
        /// Starts the operation.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback.</param>
        public OperationRequest StartOperation(OperationType type, object request, OperationResponseCallBack callback)
        {
            // Public overload that passes no tag.
            return StartOperation(type, request, null, callback);
        }

        /// <summary>
        /// Starts the operation.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="request">The request.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="callback">The callback.</param>
        private OperationRequest StartOperation(OperationType type, object request, object tag, OperationResponseCallBack callback)
        {
            // Bundles the operation type, payload, callback and optional tag; LogoffFromCloud uses
            // the tag to carry the session along with the request.
            OperationRequest op = new OperationRequest
            {
                Type = type,
                Request = request,
                CallBack = callback,
                Tag = tag
            };
            // The request object handed to the engine is the one returned, so callers can either
            // wait on it (RefreshLicense calls WaitForCompletion) or rely only on the callback.
            LoginEngine.StartOperation(op);
            return op;
        }

        /// <summary>
        /// Creates the session.
        /// </summary>
        /// <returns>ZalriVioSession.</returns>
        public override ZalriVioSession CreateSession()
        {
            // The base class builds the session; only the session id handling below is specific to
            // public cloud.
            ZalriVioSession session = base.CreateSession();

            // Publishes the new session id to the static ClientSessionFactory so the security
            // token layer uses the same id; ResetLogonSession repeats this step after a reset.
            ClientSessionFactory.SessionId = session.SessionContext.SessionId;
            return session;
        }

        /// <summary>
        /// Logins to ZalriVio
        /// </summary>
        /// <param name="session"></param>
        public override void Login(ZalriVioSession session)
        {
            //this is not relevant for public cloud
        }

        /// <summary>
        /// Logs off the session.
        /// </summary>
        /// <param name="session"></param>
        public override void LogOff(ZalriVioSession session)
        {
            //request log off from the server
            var opRequest = this.BeginLogoffSession(session);
        }

        /// <summary>
        /// Renews the session.
        /// </summary>
        /// <param name="session">The session.</param>
        public override void RenewSession(ZalriVioSession session)
        {
            //log off has a meaning only when the organization packages are loaded.
            //relevant for on premise only.
            LogOff(session);

            //login again!
            Login(session);
        }

        /// <summary>
        /// Checkin to ZalriVio
        /// </summary>
        /// <param name="session"></param>
        /// <param name="licenseCache"></param>
        /// <param name="restrictionsManager"></param>
        /// <param name="resetUserGuid"></param>
        public override void Checkin(ZalriVioSession session, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false)
        {
            // Check-in is handed to the base PerformCheckInOperation with the session, license
            // cache and restrictions manager.
            PerformCheckInOperation(session, licenseCache, restrictionsManager);
        }
        /// <summary>
        /// Sends login request with password string. This occurs when the console starts, and the option automatic login is set
        /// </summary>
        /// <param name="session"></param>
        public override void SimulateLogin(ZalriVioSession session)
        {
            // Traces the handoff so simulated-login attempts can be followed in the debug log.
            log.Debug($"publicCloudSessionProvider SimulateLogin(..) ==> PerformeSimulateLogin(session)");
            // Both the retry-manager path and the direct path are chosen inside
            // PerformeSimulateLogin.
            PerformeSimulateLogin(session);
        }

        /// <summary>
        /// When retry is disabled this returns false without trying a login. Otherwise it runs
        /// PerformeSimulateLogin on a thread-pool thread and returns true once that call returns.
        /// Because the retry path only starts a background task, true means the attempt was
        /// started, not that login succeeded.
        /// </summary>
        public override Task<bool> SimulateLoginAsync(ZalriVioSession session)
        {
            if (this.m_simulateLoginRetryDisabled)
            {
                return Task.FromResult(false);
            }

            return Task.Run(() =>
            {
                PerformeSimulateLogin(session);
                return true;
            });
            
        }

        /// <summary>
        /// Performes the simulate login.
        /// </summary>
        override protected void PerformeSimulateLogin(ZalriVioSession session)
        {
            // With retry enabled, the attempt goes to SimulateLoginManager and this method returns
            // at once; with retry disabled, the base simulated login runs directly.
            if (!this.m_simulateLoginRetryDisabled)
            {
                // Hooks the manager to the static ZalriVioSessionProvider.Provider before
                // starting, so the manager sees that provider's events.
                this.m_simulateLoginManager.InitEvents(ZalriVioSessionProvider.Provider);
                // The manager gets a callback that calls PreformSimulateLogin(session); the task
                // is not awaited, so the caller does not wait for any retry to finish.
                var task = Task.Run(async () => { await this.m_simulateLoginManager.StartSimulateLogin(() => { this.PreformSimulateLogin(session); }); });
                return;
            }

            // The engine's affective login server is reset before the base simulated login runs,
            // so the base attempt starts with it cleared.
            this.LoginEngine.ResetAffectiveLoginServer();
            base.PerformeSimulateLogin(session);
        }

        /// <summary>
        /// Called when [simulate log in response].
        /// </summary>
        /// <param name="response">The response.</param>
        protected void OnSimulateLogInResponse(OperationResponse response)
        {
            // A failed response only logs and fires LoginSimulatedFailed; the token, organization
            // info and license are left untouched.
            if (!response.Success)
            {
                log.Error("Error on SimulateLogIn. " + response.ErrorData);
                this.FireLoginSimulatedFailed();
                return;
            }

            SimulateLogInResponse resp = response.Response as SimulateLogInResponse;

            // Any reason other than None forces logoff at once, skipping the token update and the
            // license step.
            if (resp.LogOffReason != LogOffReason.None)
            {
                FireForceLogoff(resp.LogOffReason);
                return;
            }

            //update organization config info
            if (resp.OrgConfigInfo != null)
            {
                // The fields are copied into the existing OrgInfo object instead of replacing it,
                // so anything holding that object sees the new values.
                var orgInfo = CurrentSession.OrganizationContext.OrgInfo;
                orgInfo.CrossedLicenseDelayPenalty = resp.OrgConfigInfo.CrossedLicenseDelayPenalty;
                orgInfo.ConfigurationServers = resp.OrgConfigInfo.ConfigurationServers;
                orgInfo.ConfigurationServerUrl = resp.OrgConfigInfo.ConfigurationServerUrl;
                orgInfo.ServicesUrl = resp.OrgConfigInfo.ServicesUrl;
                orgInfo.ActionAPICertificates = resp.OrgConfigInfo.ActionAPICertificates;
                orgInfo.Configuration = resp.OrgConfigInfo.Configuration;
                orgInfo.UploadMode = resp.OrgConfigInfo.UploadMode;
                // Called only after the server URLs above have been copied, so it reads the new
                // configuration and services URLs.
                orgInfo.ReadConfigurationServicUrl();
                // Upload statistics, import state, report count and infrastructure guid are
                // refreshed only when the response carried organization config.
                OrganizationManager.DataUploadStatistics = resp.DataUploadStatistics;
                OrganizationManager.WasDataImportedToPortal = resp.WasDataImported;
                OrganizationManager.AvailableReportsCount = resp.ReportsAvailableCount;
                OrganizationManager.OrgInfraGuid = resp.OrgInfraGuid;
                // Runs after ConfigurationServers has been updated, so the available servers are
                // rebuilt from the new list.
                UpdateAvailableServers();
            }

            // The JWT token is updated whether or not organization config was sent, but only when
            // no forced logoff was requested.
            CurrentSession.SessionContext.UpdateJwtToken(resp.JwtToken);

            // SetDexLicense returns false only after it has already forced a logoff, and in that
            // case the login is not marked as simulated.
            if (!this.SetDexLicense(CurrentSession.OrganizationContext.Organization.OrganizationId.ToString()))
            {
                return;
            }

            //set current login as simulated
            FireLoginSimulated();
        }

        /// <summary>
        /// Returns false in only one case: a monitor console whose Dex lookup answers 404, which
        /// forces a logoff. Every other outcome, including a blank org id, null data, a failure
        /// status, a null result, a null conversion or an exception, installs either the converted
        /// license or the Default one and returns true.
        /// </summary>
        protected bool SetDexLicense(string orgId)
        {
            // A blank org id such as "  " skips the Dex call entirely and installs the Default
            // license.
            if (string.IsNullOrWhiteSpace(orgId))
            {
                log.Error($"SetDexLicense called with null or empty orgId. Using default license.");
                this.SetLicenseInfo(LicenseRestrictionsManager.Default);
                return true;
            }

            // Default is assigned in advance so every path that falls through, including the
            // catch, ends up installing the Default license.
            LicenseInfo licenseInfoResult = LicenseRestrictionsManager.Default;

            try
            {
                // Attempt to get the license from Dex
                var dexLicenseData = Task.Run(() => m_dexLicenseManager.GetLicenseAsync(orgId)).Result;

                // A null reply installs Default straight away and returns true.
                if (dexLicenseData == null)
                {
                    log.Error($"GetLicenseAsync returned null for OrgId: {orgId}. Using default license.");
                    this.SetLicenseInfo(licenseInfoResult);
                    return true;
                }

                // A monitor whose license is not found must stop: force logoff.
                if (this.ConsoleEngine.IsMonitor && dexLicenseData.StatusCode == HttpStatusCode.NotFound)
                {
                    var log_message = $"Invalid, expired or missing license. The Monitor service stopped! OrgId: {orgId}. HTTP Status: {dexLicenseData.StatusCode}.";
                    log.Error(log_message);
                    // Writes an Error entry with event id 1110 to the console's forced log in
                    // addition to the normal log.
                    ConsoleEngine.ForceLog("Invalid, expired or missing license. The Monitor service stopped!", EventLogEntryType.Error, 1110, true);
                    this.m_stats?.ReportEvent(nameof(SetDexLicense), nameof(SessionProvider), log_message);
 
                    // Returns false without calling SetLicenseInfo, so the session keeps the
                    // license it had before.
                    this.FireForceLogoff(LogOffReason.NoConsumptionBasedForMonitor);
                    return false;
                }

                // A failed lookup is logged and reported only when the status differs from OK; in
                // every failure case licenseInfoResult stays Default.
                if (!dexLicenseData.IsSuccess)
                {
                    if (dexLicenseData.StatusCode != HttpStatusCode.OK)
                    {
                        log.Error($"License retrieval failed for OrgId: {orgId}. Status: {dexLicenseData.StatusCode}. Error: {dexLicenseData.ErrorMessage}. Using default license.");
                        m_stats?.ReportEvent(nameof(SetDexLicense), nameof(SessionProvider), $"License retrieval failed: {dexLicenseData.StatusCode}");
                    }
                }

                // Only a successful lookup that has a result is converted into the LicenseInfo
                // form; a null conversion falls back to Default.
                if (dexLicenseData.IsSuccess && dexLicenseData.Result != null)
                {
                    var converter = new DexToADLicenseConverter();
                    licenseInfoResult = converter.ConvertDexLicense(dexLicenseData.Result);
                    if (licenseInfoResult == null)
                    {
                        log.Warn($"ConvertDexLicense returned null for OrgId: {orgId}. Using default license.");
                        licenseInfoResult = LicenseRestrictionsManager.Default;
                    }
                }
                else if (dexLicenseData.IsSuccess && dexLicenseData.Result == null)
                {
                    log.Warn($"License retrieval succeeded but Result is null for OrgId: {orgId}. Using default license.");
                    licenseInfoResult = LicenseRestrictionsManager.Default;
                }
            }
            catch (Exception ex)
            {
                // Log the exception caught during the process
                log.Error($"An error occurred in SetDexLicense for OrgId: {orgId}. Exception: {ex}. Using default license.", ex);
                // licenseInfoResult is already LicenseRestrictionsManager.Default
            }

            this.SetLicenseInfo(licenseInfoResult); // Set the result (either converted or default)
            return true;
        }

        /// <summary>
        /// Pushes one license into both the session context and the console's restrictions manager.
        /// A null license is replaced by Default, and each target is skipped if it is missing, so
        /// this method does not throw on absent targets.
        /// </summary>
        private void SetLicenseInfo(LicenseInfo licenseInfoResult)
        {
            if (licenseInfoResult == null)
            {
                // Defensive programming: If somehow licenseInfoResult is null, force use of Default.
                log.Warn($"SetLicenseInfo called with null licenseInfo. Using default license.");
                licenseInfoResult = LicenseRestrictionsManager.Default;
            }

            // With no current session or session context, the license reaches only the
            // restrictions manager, and a warning is logged.
            if (this.CurrentSession?.SessionContext != null)
            {
                this.CurrentSession.SessionContext.SetLicenseInfo(licenseInfoResult);
            }
            else
            {
                log.Warn($"CurrentSession or SessionContext is null. Cannot set license info in session context.");
            }

            if (this.ConsoleEngine?.RestrictionsManager != null)
            {
            this.ConsoleEngine.RestrictionsManager.SetLicenseInfo(licenseInfoResult);
            }
        }

        /// <summary>
        /// Refreshes the license.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>LicenseUsageInfo.</returns>
        public override LicenseUsageInfo RefreshLicense(ZalriVioSession session)
        {
            //wait till the request is complete . The operation is idle.
            QueryLicenseRequest request = new QueryLicenseRequest() { EnvironmentId = session.OrganizationContext.EnvId.ToString() };
            // The request is stamped with organization and user through ZalriVioSession before it
            // is sent.
            ZalriVioSession.SetOrganizationAndUser(request);
            // No callback is given; the calling thread blocks on WaitForCompletion until the
            // engine finishes the query.
            OperationRequest op = StartOperation(OperationType.QueryLicense, request, null);
            op.WaitForCompletion();
            OperationResponse resp = op.Response;

            // A missing response is reported as cancellation, and an unsuccessful one as an
            // Exception carrying the server's ErrorDescription, so callers never get a partial
            // LicenseUsageInfo.
            if (resp == null)
            {
                throw new OperationCanceledException();
            }
            //we need to throw exception here to stop the operation
            if (!resp.Success)
            {
                throw new Exception(resp.ErrorDescription);
            }

            // Unlike SetLicenseInfo, this path has no null checks: it writes the queried license
            // into the restrictions manager and the session directly.
            LicenseUsageInfo licenseInfo = new LicenseUsageInfo(resp.Response as QueryLicenseResponse);
            ConsoleEngine.RestrictionsManager.SetLicenseInfo(licenseInfo.LicenseInfo);
            session.SessionContext.SetLicenseInfo(licenseInfo.LicenseInfo);
            return licenseInfo;
        }

        /// <summary>
        /// Creates the data renderer.
        /// </summary>
        /// <param name="organizationContext">The organization context.</param>
        /// <returns>IDataRenderProvider.</returns>
        protected override IDataRenderProvider CreateDataRenderer(OrganizationContext organizationContext)
        {
            // An organization that must use local config, or a user who dismissed cloud services,
            // gets encryption keyed by the organization id instead of the organization password.
            if (organizationContext.OrgInfo.MustUseLocalConfig || CurrentSession.SessionContext.IsUserDismissedCloudServices)
            {
                return new InstanceEncryptionDataRederer(organizationContext.Organization.OrganizationId.ToString());
            }

            try
            {
                // Without an organization password, or on any exception, the result is null, so
                // callers must handle a missing renderer.
                var orgPassword = ClientSessionFactory.GetSecurityToken().GetOrganizationPassword();
                if (orgPassword == null){
                    return null;
                }
                return new RandomEncryptionDataRenderer(orgPassword);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region Public Cloud Session management
        /// <summary>
        /// Store account password
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="password"></param>
        public override void StoreAccountPassword(Guid accountId, string password)
        {
            // The base class stores the password first; the security token then receives the same
            // account credentials.
            base.StoreAccountPassword(accountId, password);
            var token = ClientSessionFactory.GetSecurityToken();
            token.SetUserCredentials(accountId, password);
        }

        /// <summary>
        /// Store organization password on memory
        /// </summary>
        /// <param name="password"></param>
        public override void StoreOrganizationPassword(byte[] password)
        {
            // The token is keyed to the current organization's id before the encryptor is
            // registered, so the encryptor fetched from ClientSessionFactory is obtained only
            // after the password is set.
            OrganizationContext orgContext = CurrentSession.OrganizationContext;
            var token = ClientSessionFactory.GetSecurityToken();
            token.SetOrganization(orgContext.Organization.OrganizationId, password);
            // Registers the encryptor with ServiceDirector, so later lookups of
            // IOrganizationEncryptor get this instance.
            ServiceDirector.SetService<IOrganizationEncryptor>(ClientSessionFactory.GetOrgnizationEncryptor());
        }

        /// <summary>
        /// Get the session encryptor
        /// </summary>
        /// <returns></returns>
        public override ISessionEncryptor GetSessionEncryptor()
        {
            // The shared security token from ClientSessionFactory also serves as the session
            // encryptor.
            return ClientSessionFactory.GetSecurityToken();
        }

        /// <summary>
        /// Get the organization encryptor
        /// </summary>
        /// <returns></returns>
        public override IOrganizationEncryptor GetOrganizationEncryptor()
        {
            // An offline session gets an encryptor built with a null key array; an online session
            // gets the factory's encryptor.
            return CurrentSession.LoginMode == OnlineStatus.Offline ? new ClientSessionFactory.OrganizationEncryptor((byte[])null) : ClientSessionFactory.GetOrgnizationEncryptor();
        }
        #endregion

        #region SerurityManagement
        /// <summary>
        /// Resets the account password.
        /// </summary>
        public override void ResetAccountPassword()
        {
            // Clears the credentials held by the static token factory; ResetLogonSession calls the
            // same method.
            ClientSessionFactory.ResetTokenCredentials();
        }

        /// <summary>
        /// A callback on a security error
        /// </summary>
        public override void HandleSecurityError(InvalidTokenException exception)
        {
            // Passes the rejected token id and error code on to the factory, which raises
            // TokenAuthenticationFailed that InitEvents subscribes to.
            ClientSessionFactory.OnTokenErrorFromServer(exception.InvalidTokenId, exception.ErrorCode);
        }
        #endregion

        #region Logoff session management

        /// <summary>
        /// Logs off session from cloud server
        /// </summary>
        /// <param name="session"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        public override OperationRequest LogoffFromCloud(ZalriVioSession session, UserAccount account)
        {
            // Logging off from the cloud is sent as a status change to Offline, with the session
            // as the tag and LogoffCompleted as the callback; the request is returned without
            // waiting.
            ChangeStatusRequest logoffRequest = new ChangeStatusRequest() { Status = OnlineStatus.Offline };

            ZalriVioSession.SetOrganizationAndUser(logoffRequest);
            OperationRequest op = this.StartOperation(OperationType.ChangeStatus, logoffRequest, session, LogoffCompleted);
            return op;
        }
        #endregion

        #region Private cloud command handlers

        /// <summary>
        /// Resets the logon session.
        /// </summary>
        protected override void ResetLogonSession()
        {
            // The base reset runs first, so the session id read below is the one CurrentSession
            // has after the reset. Token credentials are cleared before the new id is published.
            base.ResetLogonSession();

            //Change session id
            ClientSessionFactory.ResetTokenCredentials();
            ClientSessionFactory.SessionId = CurrentSession.SessionContext.SessionId;
        }
        #endregion

        #region CheckIn Operations

        /// <summary>
        /// Performs the check-in on the cloud.
        /// </summary>
        /// <param name="CheckInData"></param>
        /// <param name="configErrInfo"></param>
        /// <param name="sCheckInKey"></param>
        /// <param name="tableVersion"></param>
        /// <param name="monitorId"></param>
        /// <param name="resetUserGuid"></param>
        public override void PerformCheckInOnCloud(UserManagement.CheckInData.CheckInData CheckInData, ConfigurationErrorInfo configErrInfo, string sCheckInKey, string tableVersion, string monitorId = "", bool resetUserGuid = false)
        {
            // Only CheckInType is taken from the check-in data; the current app version is added,
            // and the response arrives at CheckInCompleted.
            LoginEngine.CheckInReliableSession(tableVersion, CheckInData.CheckInType, sCheckInKey, Utils.Version.ToString(), configErrInfo, CheckInCompleted, monitorId, resetUserGuid);
        }

        /// <summary>
        /// Called when [check in completed].
        /// </summary>
        /// <param name="response">The response.</param>
        protected void CheckInCompleted(OperationResponse response)
        {
            // Failed responses are ignored here, and any exception while handling a response is
            // logged and swallowed, so the engine's callback never throws.
            try
            {
                if (response.Success)
                {
                    var reliableResponse = response.Response as ReliableCheckInUserResponse;
                    if (reliableResponse != null)
                    {
                        // An expired session starts a simulated login, but processing continues,
                        // so the management operations below are still applied from this response.
                        if (reliableResponse.IsSessionExpired)
                        {
                            log.DebugFormat("On CheckInCompleted - Retrieve Session expired, Start simulate login operation");
                            PerformeSimulateLogin(CurrentSession);
                        }

                        // Replaces the session's management operations with the server's copy,
                        // even when that copy is null.
                        CurrentSession.SessionContext.CheckinData.cuManagementOperations = reliableResponse.CuManagementOperations;
                        if (ConsoleEngine.IsMonitor)
                        {
                            // A monitor stops only when the expiration is present, not default and
                            // still in the future: one 10 minutes ahead triggers the stop, while
                            // one from yesterday is ignored.
                            if (reliableResponse.CuManagementOperations?.ForceStopMonitorsExpirationTime != null)
                            {
                                if (reliableResponse.CuManagementOperations.ForceStopMonitorsExpirationTime != default)
                                {
                                    var expireonUtc = reliableResponse.CuManagementOperations.ForceStopMonitorsExpirationTime;
                                    if (expireonUtc > DateTime.UtcNow)
                                    {
                                        // The value is compared with DateTime.UtcNow and converted
                                        // with ToLocalTime only for the message text.
                                        var message = $"On CheckInCompleted - Stopping monitor service. A request was made by Admin to stop the monitor service until {expireonUtc.ToLocalTime()}.";
                                        this.m_stats?.ReportEvent("CheckInOperations_StopMonitorWithExpirationTime", "SessionProvider", message);
                                        OnForceStopMonitorRequested(expireonUtc);
                                    }
                                }
                            }
                        }
                    }

                    // The end of the check-in is announced only for a ReliableCheckInUserRequest
                    // whose isAllOrganization flag is false.
                    var checkInUserRequest = response.Request as ReliableCheckInUserRequest;
                    if (checkInUserRequest != null)
                    {
                        if (!checkInUserRequest.isAllOrganization)
                        {
                            FireCheckInOperationEnded();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during CheckInCompleted in public cloud.", ex);
            }
        }
        #endregion

        #region Login related operations

        /// <summary>
        /// Called when [successfull login].
        /// </summary>
        override protected async Task OnSuccessfullLogin()
        {
            // The traced value shows PublishedConfiguration only when cloud service is in use;
            // otherwise it prints false.
            TraceLoginEvent(string.Format("Updating organization configuration status {0} {1}", this.LoginMode, (LoginStateObject.UseCloudService ? LoginStateObject.PublishedConfiguration : false)));

            #region Set Organization Configuration

            log.Debug("Start Set Organization Configuration operation");
            // The configuration push happens only when organization config exists, the login is
            // online and the configuration mode is not None.
            if (OrgConfigInfo != null && LoginMode == OnlineStatus.Online && OrgConfigInfo.eConfigurationMode != ConfigurationMode.None)
            {
                if (LoginStateObject.UseCloudService && LoginStateObject.PublishedConfiguration)
                {
                    // A configuration published to cloud service marks the organization as having
                    // shared config before the request is built.
                    OrgConfigInfo.HasSharedConfig = true;
                }

                // SetConfigOwner and SetHasSharedConfig both follow PublishedConfiguration.
                SetOrgConfigRequest request = new SetOrgConfigRequest()
                {
                    OrgConfigInfo = OrgConfigInfo,
                    SetConfigOwner = LoginStateObject.PublishedConfiguration,
                    SetHasSharedConfig = LoginStateObject.PublishedConfiguration
                };

                if (ConfigurationManager != null)
                {
                    // The secured flag is synced with the configuration manager's custom security
                    // policy, and SetIsSecuredOrg is raised only when the two differ.
                    if (ConfigurationManager.HasCustomSecurityPolicy != OrgConfigInfo.IsSecuredOrg)
                    {
                        OrgConfigInfo.IsSecuredOrg = ConfigurationManager.HasCustomSecurityPolicy;
                        request.OrgConfigInfo.IsSecuredOrg = OrgConfigInfo.IsSecuredOrg;
                        request.SetIsSecuredOrg = true;

                        if (OrgConfigInfo.IsSecuredOrg)
                        {
                            if (string.IsNullOrEmpty(OrgConfigInfo.MinAppVersion) || Utils.CompareVersions(OrgConfigInfo.MinAppVersion, "2.0.0.0") < 0)
                            {
                                OrgConfigInfo.MinAppVersion = "2.0.0.0";
                                request.SetMinAppVersion = true;
                            }
                        }
                    }
                }

                //Save files must NOT be saved on service
                if (CurrentSession.SessionContext.IsSelectedOrgNew && LoginStateObject.UseCloudService && !LoginStateObject.PublishedConfiguration)
                {
                    // A newly selected organization that uses cloud service without publishing is
                    // set to the Local service policy; otherwise a Local policy is changed to
                    // Cloud once configuration is published.
                    request.SetCloudServicePolicy = true;
                    request.OrgConfigInfo.eServicePolicy = UserManagement.DataContracts.Organization.ServicePolicy.Local;
                }
                else
                {
                    if (OrgConfigInfo.eServicePolicy == UserManagement.DataContracts.Organization.ServicePolicy.Local && LoginStateObject.PublishedConfiguration)
                    {
                        request.SetCloudServicePolicy = true;
                        request.OrgConfigInfo.eServicePolicy = UserManagement.DataContracts.Organization.ServicePolicy.Cloud;
                    }
                }

                // The configuration update is sent without a callback, so login continues without
                // waiting for it.
                this.StartOperation(OperationType.SetOrganizationConfiguration, request, null);
                TraceLoginServerInfo();
                log.Debug("After send Set Organization Configuration request");
            }
            #endregion

            // The login configuration is saved before the base login handling runs, and token
            // retry errors are reset only after it completes.
            this.SaveLoginConfiguration();
            await base.OnSuccessfullLogin();
            this.LoginEngine.ResetTokenRetryErrors();
        }

        /// <summary>
        /// Saves the login configuration.
        /// </summary>
        virtual protected void SaveLoginConfiguration()
        {
            // The console site id is saved only when the independent-sites provider implements the
            // console interface; otherwise null is passed.
            string consoleSiteId = null;
            if (ConsoleEngine.GetProvider<IIndependentSitesHelper>() is IConsoleIndependentSitesHelper helper)
            {
                consoleSiteId = helper.ConsoleSiteId;
            }

            this.SaveLoginConfigurationInternal(consoleSiteId);
        }

        /// <summary>
        /// Saves the login configuration.
        /// </summary>
        protected void SaveLoginConfigurationInternal(string ConsoleSiteId = null)
        {
            // Only an online login records the user and organization and writes the login cookie;
            // Configuration.Save runs in both cases.
            if (CurrentSession.LoginMode == OnlineStatus.Online)
            {
                LoginEngine.Configuration.sUserName = CurrentSession.AccountContext.LoginName;
                LoginEngine.Configuration.sUserId = CurrentSession.AccountContext.Account.UserId.ToString();
                LoginEngine.Configuration.sOrgName = LoginEngine.CurrentOrganization.OrganizationName;
                LoginEngine.Configuration.sOrgId = LoginEngine.CurrentOrganization.OrganizationId.ToString();

                //Clear password on memory for store
                if (!LoginEngine.Configuration.bLoginAutomalically)
                {
                    LoginEngine.Configuration.SetPassword(string.Empty);
                }
                // The cookie is written to LastLogin.xml in the persistent folder with the
                // license, organization config and site id; LastLoginTime is then set in local
                // time.
                LoginEngine.SaveLoginCookie(Utils.PersistentFolder + "\\" + LoginCacheName, CurrentSession.SessionContext.License, OrgConfigInfo, ConsoleSiteId);
                CurrentSession.SessionContext.LastLoginTime = DateTime.Now;
            }
            LoginEngine.Configuration.Save();
        }
        #endregion

        #region evnts management
        /// <summary>
        /// Inits the events.
        /// </summary>
        override protected void InitEvents()
        {
            base.InitEvents();
            // TokenAuthenticationFailed is on the static factory instance, while
            // ApplicationExpired is on the login engine, so the engine must exist before this
            // runs.
            ClientSessionFactory.Current.TokenAuthenticationFailed += _ClientSessionFactory_TokenAuthenticationFailed;
            LoginEngine.ApplicationExpired += this.OnLoginEngineApplicationExpired; // listen to operation testing license expiration
        }

        /// <summary>
        /// Clears the events.
        /// </summary>
        override protected void ClearEvents()
        {
            base.ClearEvents();
            // Removes the ApplicationExpired handler that InitEvents attached.
            LoginEngine.ApplicationExpired -= this.OnLoginEngineApplicationExpired;
        }

        /// <summary>
        /// Called when [application expired].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ApplicationExpiredEventArgs"/> instance containing the event data.</param>
        private void OnLoginEngineApplicationExpired(object sender, ApplicationExpiredEventArgs e)
        {
            // When a new version is offered, both the login state and the event args are marked as
            // requiring an upgrade, and the previous page is set to the version check. Without
            // one, any old version info is cleared. OnApplicationExpired runs in both cases.
            if (e.NewVersionInfo != null)
            {
                this.LoginStateObject.MustUpgrade = true;
                e.MustUpgrade = true;
                this.LoginStateObject.oNewVersionInfo = e.NewVersionInfo;
                this.LoginStateObject.ePreviousPage = PreviousPage.CheckForNewVersion;
            }
            else
            {
                this.LoginStateObject.oNewVersionInfo = null;
            }

            OnApplicationExpired(e);
        }

        
        /// <summary>
        /// Called when the token authentication fails.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ClientSessionFactory_TokenAuthenticationFailed(object sender, EventArgs e)
        {
            // Converts the factory event into the provider's token authentication error handling.
            OnTokenAuthenticationError();
        }

        #endregion

        #region Internal helpers
        /// <summary>
        /// Traces the login server information.
        /// </summary>
        public void TraceLoginServerInfo()
        {
            try
            {
                // Inside this try block the local StringBuilder named log hides the logger field;
                // the catch block's log is the logger again.
                StringBuilder log = new StringBuilder();
                log.AppendLine("Login server information:");
                log.AppendFormat("Login Server: {0}\r\n", LoginEngine.AffectiveLoginServer);
                log.AppendFormat("Login Server Name: {0}\r\n", LoginEngine.LoginServerName);
                log.AppendLine();

                log.AppendLine("Configuration Server Information:");
                // With no current configuration service descriptor, a Local descriptor is used, so
                // the trace always has a service type.
                var descriptor = ConfigurationManager.CurrentConfigurationServiceDescriptor ?? new CalnoRix.Configuration.Services.ServiceProviderDescriptor()
                {
                    ServiceType = CalnoRix.Configuration.Services.ConfigurationServiceType.Local
                };
                log.AppendFormat("Configuration Service Type: {0}\r\n", descriptor.ConfigurationTypeString);
                log.AppendFormat("Configuration Server: {0}\r\n", descriptor.ConfigurationServerName);

                // Written as an Information entry with event id 1001; a null ConsoleEngine skips
                // the write.
                ConsoleEngine?.ForceLog(log.ToString(), EventLogEntryType.Information, 1001, true);
            }
            catch (Exception ex)
            {
                log.Error("Error during write login server trace information.", ex);
            }
        }
        #endregion
        /// <summary>
        /// called when Org member permissions are updated
        /// </summary>
        /// <param name="opRequest"></param>
        public override void RefreshOrgMembers(OperationRequest opRequest)
        {
            // The caller builds the request, including its callback, and the engine only runs it.
            LoginEngine.StartOperation(opRequest);
        }

        /// <summary>
        /// Called when Instance type member permissions are updated
        /// </summary>
        /// <param name="opRequest"></param>
        public override void UpdateHRPermissions(OperationRequest opRequest)
        {
            // Like RefreshOrgMembers, the prepared request is passed to the login engine
            // unchanged.
            LoginEngine.StartOperation(opRequest);
        }

        /// <summary>
        /// called when Org member permissions are updated
        /// </summary>
        /// <param name="opRequest"></param>
        public override void UpdateOrgPermissions(OperationRequest opRequest)
        {
            // Same pass-through as the other permission updates; all three rely on LoginEngine
            // having been created.
            LoginEngine.StartOperation(opRequest);
        }
    }
}
