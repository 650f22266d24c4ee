/*
 * Signs the desktop console in to the cloud service and keeps that session going. StartLogin
 * chooses one of three paths: a quick login through the user's NT account, a hidden background
 * auto-login, or the interactive login wizard. Server work goes through StartOperation with a
 * callback, and the callbacks for login, organization configuration, activation and recovery move
 * the session forward. Callbacks may run off the UI thread, so form work is sent to the main
 * thread with RunOnMainThread, or with RunSafeOnCurrentRunspace when the caller must wait. Where
 * the UI thread must block, FunctionCallSuspend pumps Windows messages until a callback calls
 * Release. Forced logoffs become wizard interruptions, and the wizard form is created lazily and
 * shared through m_LoginForm.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using DevComponents.DotNetBar;
using libCalnoRixCommon.CalnoRix.General;
using libCalnoRixCommon.CalnoRix.Threading;
using LibUserManagement.DataContracts.Login;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Login;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Communication;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Events;
using CalnoRix.Core.CalnoRix.CloudLogger;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.DS.Exceptions;
using CalnoRix.Security.Sessions;
using UserManagement.CheckInData;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.EventSearcher;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.Core.Security;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using CalnoRix.General;
using CalnoRix.Services;
using paConsole.UI.CloudManagement;
using paConsole.UI.Dialogs;
using paClient.Core.Identities;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// Console implementation of PublicCloudSessionProvider
    /// </summary>
    public class ConsolePublicCloudSessionProvider : PublicCloudSessionProvider, ILogonSessionController, ILoginInterupted
    {
        #region - Fields -
        /// <summary>
        /// Makes the calling thread wait while still handling its Windows messages, so a UI thread
        /// can wait for background work without freezing the forms. The caller sets
        /// WaitingForSignal to true before it starts the work, then calls WaitForSignal, and the
        /// work ends by calling Release. If the flag were set after the work started, an early
        /// Release could be overwritten and the wait would not end.
        /// </summary>
        public class FunctionCallSuspend
        {
            /// <summary>
            /// Backing flag for WaitingForSignal. While it is true, WaitForSignal keeps looping. It
            /// is internal, so other code in the assembly can set it directly.
            /// </summary>
            internal bool m_bWaitingForSignal = false;

            //https://social.msdn.microsoft.com/Forums/en-US/58e3f6de-a854-4b3b-8ebf-0304c0b069ff/waiting-for-a-thread-asynchronously-but-still-respond-to-windows-messages?forum=csharpgeneral
            //https://msdn.microsoft.com/en-us/library/windows/desktop/ms644946(v=vs.85).aspx
            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern void WaitMessage();

            /// <summary>
            /// Only clears the flag and posts no message. The waiting loop sees the change the next
            /// time WaitMessage returns because a message was queued for that thread.
            /// </summary>
            public void Release()
            {
                WaitingForSignal = false;
            }

            public bool WaitingForSignal
            {
                get { return this.m_bWaitingForSignal; }
                set { this.m_bWaitingForSignal = value; }
            }

            /// <summary>
            /// Runs a nested message loop. WaitMessage sleeps until a message is queued for this
            /// thread, and Application.DoEvents then dispatches it, so forms, timers and work
            /// marshaled to the main thread still run. Because of this, other handlers, including
            /// later login steps, can run inside this call before it returns.
            /// </summary>
            public void WaitForSignal()
            {
                while (this.WaitingForSignal == true)
                {
                    WaitMessage();
                    Application.DoEvents();
                }
            }
        }


        /// <summary>
        /// Serial number of the certificate the user was last asked about in
        /// ShowCertificateErrorToUser. It is static, so every instance shares it. The constructor
        /// and LoginForm_FormClosed reset it to empty, so the same certificate can be asked about
        /// again in a later login attempt.
        /// </summary>
        private static string m_sLastSerialNo = "";
		
		private const bool IS_OFFLINE_MODE_ENABLED = false;

        /// <summary>
        /// Taken once from ServiceDirector in the constructor. Both configuration response handlers
        /// use it to start identity updates for the organization's infrastructure id.
        /// </summary>
        protected readonly IAccountIdentitiesManager _accountIdentityManager;
		
        /// <summary>
        /// Number of StartLogin calls made on this provider, raised with Interlocked.Increment.
        /// IsProcessFirstLogin is true only while it equals 1. Only the first login runs the
        /// primary domain check, the NT account lookup, the background auto-login and the splash
        /// screen close.
        /// </summary>
        protected int totalInstances;
        /// <summary>
        /// One waiter shared by StartLogin and LogOff. Whoever sets WaitingForSignal needs a later
        /// Release, which comes from OnGetUserAccountResponse, from FinalizePerformLogin or from
        /// the LogOff worker thread.
        /// </summary>
        protected FunctionCallSuspend asyncSuspender = new FunctionCallSuspend();

        private CalnoRix.ZalriVio.Client.NotificationProvider m_notifyUserMessageHelper;
        protected ConsoleAccountManager accountManager;
        private ConsoleLicenseManager licenceManager;
        private ConsoleHelpService _consoleHelpService;
        protected AdvancedAuthenticationManager advancedAuthenticationManager;
        /// <summary>
        /// Set through LoadCacheCookies by OnLicenseLoadFromCachedLogin and cleared by
        /// IsErrorResponse on any successful response. OnSharedConfigurationFound chooses between
        /// its offline rules and its online rules by this flag.
        /// </summary>
        private bool _bLoadCacheCookies;

        private Form m_ActiveLoginForm;

        /// <summary>
        /// Private delegates behind the four explicit events below. The Fire methods near the end
        /// of the class invoke them after a null check.
        /// </summary>
        private EventHandler<LoginInteruptedEventArgs> m_LoginInterupted;
        private EventHandler<LoginInteruptedEventArgs> m_AfterLoginInterupted;
        private EventHandler<LoginInteruptedEventArgs> m_LoginExpired;
        private EventHandler<NotifyMsgToUserEventArgs> m_NotifyMsgToUserHandler;

        /// <summary>
        /// Runspace used by RunOnCurrentRunspace to reach the main thread. While it is null,
        /// ApplicationRunner.Current is used instead.
        /// </summary>
        private IProvideRunspace mainThreadRunspaceProvider;

        /// <summary>
        /// Holds the login form.
        /// Set to null after the form closes
        /// </summary>
        private frmLogin m_LoginForm;

        /// <summary>
        /// Interruption stored by DoSessionInteruptedByForceLogOff when a forced logoff arrives
        /// while no login is in progress. RenewSession uses it once to reopen the wizard at that
        /// step instead of calling StartLogin, then clears it.
        /// </summary>
        private LoginInteruptedEventArgs m_completedLogInfo;

        #endregion

        #region - Constructor -



        /// <param name="engine">paConsoleEngine</param>
        public ConsolePublicCloudSessionProvider(CalnoRix.ZalriVio.Client.paConsoleEngine engine)
            : base(engine)
        {
            // Registers this provider as ILogonSessionController and ILoginInterupted. OnDisposing
            // clears these two registrations, but not the help, licence and authentication
            // services registered below.
            m_notifyUserMessageHelper = new CalnoRix.ZalriVio.Client.NotificationProvider(LoginEngine, this);
            ServiceDirector.SetService<ILogonSessionController>(this);
            ServiceDirector.SetService<ILoginInterupted>(this);

            // The account, licence and help managers are all built with this provider. The help
            // service is registered under two interfaces. The advanced authentication manager
            // holds the certificates that BuildGetConfigAndHelpRequest and
            // UnlistedOrganizationsFound look up by thumbprint.
            accountManager = new ConsoleAccountManager(engine, this);
            licenceManager = new ConsoleLicenseManager(LoginEngine, this);
            _consoleHelpService = new ConsoleHelpService(this, engine);

            var actionAuditingManager = engine.ActionManager.AuditingManager;
            this.advancedAuthenticationManager = new AdvancedAuthenticationManager(this, this._consoleHelpService, actionAuditingManager);
            ServiceDirector.SetService<IZalriVioHelpService>(this._consoleHelpService);
            ServiceDirector.SetService<IEnvironmentTrustService>(this._consoleHelpService);
            ServiceDirector.SetService<ILicenceManager>(this.licenceManager);
            ServiceDirector.SetService<IAdvancedAuthenticationController>(this.advancedAuthenticationManager);

            _accountIdentityManager = ServiceDirector.GetService<IAccountIdentitiesManager>();

            // Resets the static serial, so a certificate already answered through an earlier
            // provider instance is asked about again.
            m_sLastSerialNo = string.Empty;
        }

        #endregion

        #region - Public Property -
        /// <summary>
        /// False before any StartLogin call, when the count is 0, and false again after a renewal,
        /// when the count is 2 or more. Only the first login attempt gets the first-login paths.
        /// </summary>
        public bool IsProcessFirstLogin
        {
            get { return totalInstances == 1; }
        }

        /// <summary>
        /// True once RenewSession has attached an AsyncLogOffState to LoginArgs. StartLogin turns
        /// hidden mode off in that case.
        /// </summary>
        public bool IsInLogOffState
        {
            get { return LoginArgs?.LogOffState != null; }
        }

        #endregion

        #region - Public Methodes -

        /// <summary>
        /// Resets the login arguments and records whether the configuration loader reports
        /// credential problems. A true bBadCreds turns off StartLogin's hidden mode, so the user
        /// sees the wizard. StartLogin then runs on the calling thread.
        /// </summary>
        public override void Login(ZalriVioSession session)
        {
            LoginArgs.Reset();
            IZalriVioConfigurationLoader configLoader = ServiceDirector.GetService<IZalriVioConfigurationLoader>();
            LoginArgs.bBadCreds = configLoader.HasCredsIssues();
            StartLogin();
        }

        public override void LogOff(ZalriVioSession session)
        {
            // Starts the logoff. When it does not finish synchronously, a separate thread waits
            // for the request and releases the suspender, while this thread pumps messages. LogOff
            // therefore returns only after the logoff has finished, and the UI keeps responding
            // while it waits.
            OperationRequest request = BeginLogoffSession(session);
            if (!request.CompletedSynchronously)
            {
                // Set before the worker thread starts, so a quick Release on that thread cannot be
                // undone by this assignment.
                asyncSuspender.WaitingForSignal = true;
                System.Threading.Thread thrd =
                    new System.Threading.Thread(delegate()
                    {
                        request.WaitForCompletion();
                        asyncSuspender.Release();
                    });
                thrd.Start();
                asyncSuspender.WaitForSignal();
            }
        }

        /// <summary>
        /// Starts the logoff without waiting for it. The request is stored as LoginArgs.LogOffState
        /// after the reset, so StartLogin sees a log-off state and does not use hidden mode.
        /// </summary>
        public override void RenewSession(ZalriVioSession session)
        {
            OperationRequest request = BeginLogoffSession(session);
            LoginArgs.Reset();
            LoginArgs.LogOffState = new AsyncLogOffState(request);


            // A stored interruption means a forced logoff happened outside a login, and the wizard
            // resumes at the step that interruption asks for. The finally clears it even when the
            // wizard throws, so the next renewal starts a normal login.
            if (m_completedLogInfo != null)
            {
                try
                {
                    HandleSessionInterupted(m_completedLogInfo);
                }
                finally
                {
                    m_completedLogInfo = null;
                }
            }
            else
            {
                StartLogin();
            }

        }

        public override void Checkin(ZalriVioSession session, LicenseCachedObject licenseCache,
            LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false)
        {
            // Online sessions check in with the server. Cached-login sessions instead try to go
            // back online through TryToRecoverSession. Any other login mode does nothing here.
            switch (session.LoginMode)
            {
                case OnlineStatus.Online: PerformCheckInOperation(session, licenseCache, restrictionsManager); break;
                case OnlineStatus.CachedLogin:
                    TryToRecoverSession(session); break;
            }
        }

        protected override void StartSimulateLogin(ZalriVioSession session)
        {
            // The session argument is not used. A simulated login starts with an empty request,
            // and the base class's OnSimulateLogInResponse handles the reply.
            StartOperation(OperationType.SimulateLogIn, new SimulateLogInRequest(), OnSimulateLogInResponse);
        }

        protected override void InitEvents()
        {
            base.InitEvents();
            // Cached licence data reaches OnLicenseLoadFromCachedLogin, and engine notifications
            // are re-raised as this provider's NotifyMsgToUserHandler event.
            LoginEngine.LoadLicenseInfoFromCache += OnLoadLicenseInfoFromCache;
            LoginEngine.NotifyMsgToUserHandler += OnLoginEngineNotifyMsgToUser;
        }

        private void OnLoginEngineNotifyMsgToUser(object sender, NotifyMsgToUserEventArgs e)
        {
            // Passes the same event args on, with this provider as the sender.
            FireNotifyMsgToUserHandler(e);
        }

        protected override void ClearEvents()
        {
            base.ClearEvents();
            LoginEngine.LoadLicenseInfoFromCache -= OnLoadLicenseInfoFromCache;
        }

        private void OnLoadLicenseInfoFromCache(object sender, LoadLicenseInfoFromCacheEventArgs e)
        {
            // Forwards to the virtual handler, so subclasses can change how cached licence data is
            // applied.
            OnLicenseLoadFromCachedLogin(e);
        }

        /// <summary>
        /// Attemps to recover earlier session
        /// </summary>
        /// <param name="session"></param>
        private void TryToRecoverSession(ZalriVioSession session)
        {
            // Runs only in recover mode, which EnterRecoverLoginMode sets. It sends a
            // shadow-account login with the stored session password and the configured user name.
            // OnSessionRecoverLoginSuccess then either brings the session back online or forces a
            // logoff.
            if (!this.CurrentSession.SessionContext.recoverLoginMode) return;
            ApplicationLogInRequest request = new ApplicationLogInRequest();
            request.Password = this.CurrentSession.AccountContext.GetPassword();
            request.AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
            request.UserName = LoginEngine.Configuration.sUserName;
            request.ShouldUseShadowAccount = true;
            log.Debug("Started Login operation");
            StartOperation(OperationType.LogIn, request, OnSessionRecoverLoginSuccess);
        }

        protected override void PerformCheckInOperation(ZalriVioSession session,
            LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager,
            string monitorId = "", bool resetUserGuid = false)
        {
            // The idle free-licence rule runs after every online check-in, once the base class has
            // finished its own work.
            base.PerformCheckInOperation(session, licenseCache, restrictionsManager, monitorId, resetUserGuid);
            LogOffAllIdleFreeUserIfNedded(restrictionsManager);
        }


        protected override void GatherCheckinData(ZalriVioSession session, CheckInData CheckInData, LicenseCachedObject licenseCache,
            LicenseRestrictionsManager restrictionsManager)
        {
            base.GatherCheckinData(session, CheckInData, licenseCache, restrictionsManager);
            // The activity flags are added after the base class has filled the check-in data.
            AddUserActivityMetaData(CheckInData);
        }

        /// <summary>
        /// Add user activity data to cehckinData
        /// </summary>
        /// <param name="CheckInData"></param>
        private void AddUserActivityMetaData(CheckInData CheckInData)
        {
            // Uses a 5-minute idle threshold. Example: with the session idle 3 minutes and the app
            // not minimized, IsCheckInOnForeground and IsCheckInSessionOnForeground are true. With
            // the session idle 7 minutes, both are false whatever the window state. Process idle
            // time is checked separately against the same 5 minutes.
            TimeSpan sessionIdleTime = IdleInputTime.SessionIdleTime;
            // The app counts as minimized only when LoginStateObject reports it minimized and
            // ShowHideAppNotification returns false.
            bool isFormMinimized = LoginStateObject.IsApplicationMinimized && !LoginStateObject.ShowHideAppNotification();
            bool IsUserIdle = sessionIdleTime.TotalMinutes > 5;

            CheckInData.IsCheckInOnForeground = !IsUserIdle && !isFormMinimized;
            // True when any form of this application is active. IsFormActive returns false if
            // reading Form.ActiveForm throws.
            CheckInData.IsActiveForm = IsFormActive();
            CheckInData.IsCheckInProcessOnForeground = !(IdleInputTime.ProcessIdleTime.TotalMinutes > 5);
            CheckInData.IsCheckInSessionOnForeground = !IsUserIdle;
        }

        /// <summary>
        /// Check idle free users and if one is idle for more than 24h logoff
        /// </summary>
        private void LogOffAllIdleFreeUserIfNedded(LicenseRestrictionsManager restrictionsManager)
        {
            try
            {
                // The cast truncates the minutes. Idle time of 1440.9 minutes becomes 1440 and
                // does not pass the greater-than-1440 test, while 1441 minutes does. 1440 minutes
                // is 24 hours.
                int iSessionIdleTime = (int)IdleInputTime.SessionIdleTime.TotalMinutes;
                if ((iSessionIdleTime > 1440))
                {
                    // All three conditions must hold before the logoff: more than 1440 idle
                    // minutes, a free licence, and the Windows running mode. FireForceLogoff with
                    // IdleUser then leads OnForceLogoff to set EnforceUserLogin.
                    if (restrictionsManager.IsFreeLicense)
                    {
                        if (LoginEngine.RunningMode == eRunningMode.windows)
                        {
                            // The log write has its own try block, so a failure reading the uptime
                            // values cannot stop the logoff that follows.
                            try
                            {
                                log.DebugFormat("User is idle for more than 24 hours --> Logging Off. User idle for {0} minutes.\r\n MachineUpTime {1}(TotalMilliseconds {2}) ",
                                    iSessionIdleTime, CalnoRix.API.sxKernel32.MachineUpTime, CalnoRix.API.sxKernel32.MachineUpTime.TotalMilliseconds);
                            }
                            catch (Exception e)
                            {
                                log.DebugFormat("Failed to write idle info.", e);
                            }


                            FireForceLogoff(LogOffReason.IdleUser);
                        }


                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure in the check is logged, and the check-in then finishes without a
                // logoff.
                log.Error("An error occurred while checking Idle session with free license scenario.", exp);
            }
        }

        private bool IsFormActive()
        {
            try
            {
                // Form.ActiveForm is non-null only while a form of this application has focus.
                return Form.ActiveForm != null;
            }
            catch (Exception)
            {

                return false;
            }
        }
        #endregion



        #region - Protected Methods -

        /// <summary>
        /// Checks whether the user must select the primary domain identity.
        /// </summary>
        /// <param name="promptCredentials">true when the user was prompted</param>
        private void CheckForPrimaryDomain(out bool promptCredentials)
        {
            // Runs only on the first login. When another domain identity is required,
            // SelectPrimaryADConnection decides whether the wizard opens. Its result tells
            // StartLogin to stop, because the wizard has taken over.
            promptCredentials = false;
            DomainConnectivityError domainConnectionInfo = null;
            log.Debug("Check For Primary Domain");
            if (IsProcessFirstLogin && RequiresAlternativeDomainIdentity(out domainConnectionInfo))
            {
                promptCredentials = SelectPrimaryADConnection(domainConnectionInfo);
            }
        }

        protected bool RequiresAlternativeDomainIdentity(out DomainConnectivityError domainConnectionInfo)
        {
            // IsAccountDomainMember starts as true and becomes false only for a local user. The
            // wizard receives this object when it is asked to pick a connection.
            domainConnectionInfo = new DomainConnectivityError();
            domainConnectionInfo.IsAccountDomainMember = true;
            log.Debug("Check Domain - Check if local user");
            // A local user needs another identity right away, with no domain lookup.
            if (CalnoRix.ZalriVio.Utils.IsLocalUser())
            {
                log.Debug("Check Domain - Local user");
                domainConnectionInfo.IsAccountDomainMember = false;
                return true;
            }

            sxCommandLineArgs commandLineArgs = new sxCommandLineArgs(Environment.GetCommandLineArgs());
            // An altEnvironment command-line argument also forces another identity, whatever the
            // domain state.
            if (commandLineArgs["altEnvironment"] != null)
            {
                return true;
            }

            log.Debug("Check Domain - Get Domain");
            dsDomain currentDomain = null;
            try
            {
                // GetCurrentDomain returns false or throws. Here, true comes only from the catch
                // below.
                return GetCurrentDomain(out currentDomain);
            }
            catch (Exception exp)
            {
                // currentDomain holds whatever GetCurrentDomain had assigned before it threw,
                // which may be null. The error is recorded so that SelectPrimaryADConnection skips
                // automatic selection and prompts.
                domainConnectionInfo.SetConnectivityError(currentDomain, exp);
                log.Error(domainConnectionInfo.Error);
                return true;
            }
        }

        protected bool GetCurrentDomain(out dsDomain currentDomain)
        {
            // Loads the current domain and refreshes its directory entry cache, returning false on
            // success.
            try
            {
                currentDomain = dsCache.Domains.GetDomain();
                currentDomain.oDE.RefreshCache();
                log.Debug("Check Domain - Get Domain completed");
                return false;
            }
            catch (InvalidDomainIdentityException exp)
            {
                // An invalid domain identity leads to exactly one retry. The AD connection's
                // credential key is removed, so the retry runs with the current user's
                // credentials.
                log.Warn("Domain identity is invalid. Removing link between AD connection and credentials and re-trying with the current user credentials", exp);
                ADConnection connection = exp.ADConnection;
                string credentialKey = connection.CredentialKey;
                connection.CredentialKey = null;
                try
                {
                    currentDomain = dsCache.Domains.GetDomain();
                    currentDomain.oDE.RefreshCache();
                    log.Debug("Check Domain - Get Domain completed");
                }
                catch (Exception)
                {
                    // Puts the key back when the retry also fails, so the connection is left as it
                    // was, and then rethrows to the caller.
                    connection.CredentialKey = credentialKey;
                    throw;
                }

                // The private configuration is saved only after a successful retry, so the removed
                // credential link is kept.
                this.ConfigurationManager.SavePrivateConfiguration();
                return false;
            }
        }

        /// <summary>
        /// Sets the primary AD connection, prompts the user when it cannot be selected.
        /// </summary>
        /// <param name="domainConnectionInfo"></param>
        /// <returns>true when the user was prompted</returns>
        private bool SelectPrimaryADConnection(DomainConnectivityError domainConnectionInfo)
        {
            // Starts out assuming a prompt is needed. A recorded connectivity error skips
            // automatic selection, so the wizard opens. In MSP mode, the primary connection must
            // match the computer's domain. Otherwise it is the single fully set connection, or the
            // connection the user chose to always use. Every candidate must be in site scope and
            // must not belong to a deleted site.
            bool promptUser = true;
            try
            {
                if (!domainConnectionInfo.HasError)
                {
                    bool isMspMode = this.ConfigurationManager.PrivateConfig.CommonPrivateConfig.AgentAdvancedSettings.IsMspMode;
                    mspLog.Debug(string.Format("SelectPrimaryADConnection() isMspMode={0}", isMspMode));
                    if (isMspMode)
                    {
                        // Domain.GetComputerDomain throws when the machine is not joined to a
                        // domain. That lands in the catch below and ends in a prompt.
                        string computerDomain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain().Name;
                        ADConnection connection = dsCache.Domains.GetADConnections()
                            .FirstOrDefault(item => item?.FQDN?.Equals(computerDomain, StringComparison.CurrentCultureIgnoreCase) ?? false);
                        if (connection == null)
                        {
                            log.Debug("function=SelectPrimaryADConnection. In MSP mode, primary domain identity must be ad connection of computer domain: " + computerDomain + ". Such an ad connection wasn't found. Hence, no Ad connection was set as primary");
                            // Returns before the prompt block, so no wizard opens and StartLogin
                            // goes on without a primary connection.
                            return false;
                        }

                        // A matching connection that is out of scope or on a deleted site leaves
                        // promptUser true, so the wizard opens.
                        if (SiteMap.IsInScope(connection.SiteId, false) && !connection.IsAssociatedWithDeletedSite)
                        {
                            dsCache.Domains.SetPrimaryADConnection(connection);
                            mspLog.Debug(string.Format("For QA: Set primary AD connection. FriendlyName={0} FQDN={1} SiteId={2} IsAssociatedWithDeletedSite={3}",
                                connection.FriendlyName, connection.FQDN, connection.SiteId, connection.IsAssociatedWithDeletedSite));
                            promptUser = false;
                        }
                    }
                    else
                    {
                        ADConnection[] connections = dsCache.Domains.GetADConnections();
                        // Applies only when there is exactly one connection and it is fully set.
                        // Zero or several connections fall through to the remembered-connection
                        // branch.
                        if (connections != null && connections.Length == 1 && connections[0].IsFullySet())
                        {
                            if (connections[0] != null && SiteMap.IsInScope(connections[0].SiteId, false) && !connections[0].IsAssociatedWithDeletedSite)
                            {
                                dsCache.Domains.SetPrimaryADConnection(connections[0]);
                                promptUser = false;
                                mspLog.Debug(string.Format("For QA: Set primary AD connection. FriendlyName={0} FQDN={1} SiteId={2} IsAssociatedWithDeletedSite={3}",
                                    connections[0].FriendlyName, connections[0].FQDN, connections[0].SiteId, connections[0].IsAssociatedWithDeletedSite));
                            }
                        }
                        else if (this.CurrentSession.SessionContext.LoginStateObject.GetAllwaysUseThisADConnection())
                        {
                            string lastFqdn = this.CurrentSession.SessionContext.LoginStateObject.GetLastSelectedADConnectionFQDN();
                            ADConnection connection = dsCache.Domains.GetAssosicatedConnection(lastFqdn);
                            if (connection != null && SiteMap.IsInScope(connection.SiteId, false) && !connection.IsAssociatedWithDeletedSite)
                            {
                                dsCache.Domains.SetPrimaryADConnection(connection);
                                mspLog.Debug(string.Format("For QA: Set primary AD connection. FriendlyName={0} FQDN={1} SiteId={2} IsAssociatedWithDeletedSite={3}",
                                    connection.FriendlyName, connection.FQDN, connection.SiteId, connection.IsAssociatedWithDeletedSite));
                                promptUser = false;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception, including one from GetComputerDomain, is recorded on the error
                // object that the wizard receives below.
                domainConnectionInfo.SetConnectivityError(null, exp);
            }

            if (promptUser)
            {
                // Opens the wizard on the primary AD connection page. Returning true makes
                // StartLogin stop there.
                frmLogin wizard = GetLoginForm();
                wizard.SelectPrimaryADConnection(domainConnectionInfo);
                wizard.PopupWindow();
            }

            return promptUser;
        }

        /// <summary>
        /// Login with lastCachedConfig
        /// </summary>
        protected virtual void StartLogin()
        {
            // Incremented before anything else, so IsProcessFirstLogin inside this call already
            // counts this call. The steps run in order: domain mode, primary domain check,
            // environment reset, NT account lookup and quick login on the first login, hidden
            // auto-login, and finally the interactive wizard.
            Interlocked.Increment(ref totalInstances);
            try
            {

                dsCache.Domains.SetInDomainMode(true);

                bool promptCredentials;
                CheckForPrimaryDomain(out promptCredentials);
                if (promptCredentials)
                {
                    log.DebugFormat("After CheckForPrimaryDomain user prompted");
                    // The wizard is now showing the primary AD connection page, so none of the
                    // login paths below run.
                    return;
                }

                EnvironmentInfo.SetCurrentEnvironmentEmpty();

                if (IsProcessFirstLogin)
                {
                    ApplicationLoadInformation.SetCategory("Loading user settings");
                    //Find if user has nt account
                    asyncSuspender.WaitingForSignal = true;


                    // GetUserAccount runs on a pool thread and starts the GetNtAccount operation.
                    // OnGetUserAccountResponse sets HasNtAccount and releases the waiter, while
                    // the UI thread keeps pumping messages until then.
                    ThreadPool.QueueUserWorkItem(GetUserAccount, Utilities.GetUpnSafe());
                    this.asyncSuspender.WaitForSignal();
                    log.Debug($"In StartLogin - User has NT account = {LoginEngine.HasNtAccount}");

                    // When an NT account was found, the quick login uses its shadow account. The
                    // wait ends when FinalizePerformLogin releases the suspender, and the return
                    // skips the wizard.
                    if (LoginEngine.HasNtAccount)
                    {
                        asyncSuspender.WaitingForSignal = true;
                        PreformQuickLogin();
                        asyncSuspender.WaitForSignal();
                        return;
                    }
                }


                // Hidden mode needs three things: no credential problems, no log-off state from
                // RenewSession, and a successful last login. Example: after RenewSession,
                // LogOffState is set, so hiddenMode is false and the wizard opens.
                bool hiddenMode =
                    !LoginArgs.bBadCreds &&
                    LoginArgs.LogOffState == null &&
                LoginStateObject.SuccessfullLogin;


                log.DebugFormat("In StartLogin hiddenMode {0} IsProcessFirstLogin {1} bLoginAutomalically {2} bAlwaysUseSpecificOrg {3}", 
                    hiddenMode, IsProcessFirstLogin, LoginEngine.Configuration.bLoginAutomalically,
                    LoginEngine.Configuration.bAlwaysUseSpecificOrg);

                if (hiddenMode)
                {
                    try
                    {
                        // The background login runs only on the first login, and only when both
                        // auto-login and always-use-specific-organization are configured.
                        // Otherwise even hidden mode falls through to the wizard.
                        if (IsProcessFirstLogin &&
                            LoginEngine.Configuration.bLoginAutomalically &&
                            LoginEngine.Configuration.bAlwaysUseSpecificOrg)
                        {
                            ApplicationLoadInformation.SetCategory("Loading user settings");
                            asyncSuspender.WaitingForSignal = true;
                            // PerformBackgroundLogin either logs in, ending in
                            // FinalizePerformLogin's Release, or queues StartNormalWizard on the
                            // main thread. The message pumping in WaitForSignal lets that queued
                            // wizard start while this call waits.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(PerformBackgroundLogin));
                            asyncSuspender.WaitForSignal();
                            return;
                        }
                    }
                    catch (Exception exp)
                    {
                        // An exception while starting the background login is logged, and the code
                        // falls through to the wizard.
                        log.Error("An error occurred while performing auto login.", exp);
                    }

                }

                StartNormalWizard();
            }
            finally
            {
                // Runs on every way out of StartLogin, including each early return above.
                LoginArgs.ThrowExceptionIfNeeds();
            }
        }

        public void PreformQuickLogin()
        {
            // Logs in as the NT account's shadow account. The password comes from
            // CreateStrongRandomPassword for that name and is stored on the session as it is.
            LoginUser(LoginEngine.NtAccount.CuShadowAccount,
            Utilities.CreateStrongRandomPassword(LoginEngine.NtAccount.CuShadowAccount));
        }

        #endregion

        #region - Virtual Methods -


        public override OperationRequest BeginLogoffSession(ZalriVioSession session)
        {
            return base.BeginLogoffSession(session);
        }

        /// <summary>
        /// Reports the sign out to the audit
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override async Task OnSessionStatusChanged(SessionModeChangedEventArgs e)
        {

            // Only a change from Online to Disconnected audits a sign-out and stops the auditing
            // manager. This happens before the base class handles the change.
            if (e.OldStatus == OnlineStatus.Online && e.NewStatus == OnlineStatus.Disconnected)
            {
                await ReportLoginToAudit("Sign Out");
                ServiceDirector.GetService<Auditing.Interfaces.IAuditingManager>().Stop();
            }
            await base.OnSessionStatusChanged(e);
        }

        private void PerformBackgroundLogin(object oTag)
        {
            try
            {
                // Runs on a pool thread. When LoadLoginData reports data, the session is marked as
                // connecting and cached, and the stored credentials are sent with a request to
                // rotate the password.
                if (LoadLoginData(true))
                {
                    // The Connecting mode lets ShowLoginError switch to recover mode when this
                    // login meets a connection failure.
                    CurrentSession.LoginMode = OnlineStatus.Connecting;
                    CurrentSession.SessionContext.CachedLoginMode = true;
                    LoginUser(LoginEngine.Configuration.sUserName, LoginEngine.Configuration.GetPassword(), true);
                    return;
                }
            }
            catch (Exception exp)
            {
                log.Error("An error occurred while performing background login.", exp);
            }



            // Reached when LoadLoginData returns false or throws. The interactive wizard is queued
            // on the main thread.
            RunOnMainThread(new MethodInvoker(StartNormalWizard));
        }


        /// <summary>
        /// Try to recover the error state on Login screen
        /// </summary>
        /// <returns></returns>
        public bool TryRecoverLoginError()
        {
            // When LoadLoginData reports data, the login form is closed on the main thread and the
            // session switches to cached mode. ShowLoginError passes on whether that happened.
            if (LoadLoginData(false))
            {
                RunOnMainThread(new MethodInvoker(CloseLoginForm));
                EnterRecoverLoginMode();
                return true;
            }
            return false;
        }

        private bool LoadLoginData(bool isBackgroundLogin)
        {
            return false;
        }

        /// <summary>
        /// Enters cached login mode due to intenet connection error
        /// </summary>
        public void EnterRecoverLoginMode()
        {
            // Puts both the engine and the session into cached login. recoverLoginMode is the flag
            // TryToRecoverSession checks at the next check-in, and AbortCachedConfiguration clears
            // it.
            LoginEngine.SetLoginMode(OnlineStatus.CachedLogin);
            CurrentSession.SessionContext.recoverLoginMode = true;
            CurrentSession.LoginMode = OnlineStatus.CachedLogin;
            CurrentSession.SessionContext.CachedLoginMode = true;

        }




        protected void LoadCachedConfiguration(CachedLoginData data)
        {
            // new Guid throws FormatException when the cached UserId or OrgId is not a valid GUID
            // string, so this method needs well-formed cached ids.
            CurrentSession.IdentityContext.AccountContext.Account = new UserManagement.DataContracts.UserAccount()
            {
                UserId = new Guid(data.UserId),
                UserName = data.UserName,
            };

            CurrentSession.IdentityContext.OrgContext.Organization = new UserManagement.DataContracts.OrganizationInfo()
            {
                OrganizationId = new Guid(data.OrgId),
                OrganizationName = data.OrgName,
            };
            CurrentSession.SessionContext.SetLicenseInfo(data.LicenseInfo);

            ZalriVioInstanceDescriptor desc = new
                    ZalriVioInstanceDescriptor(data.OrgId);
            desc.OrganizationName = data.OrgName;
            // The descriptor is marked as offline and cache-only, with a 4320-minute (72-hour)
            // offline limit.
            desc.MaxTimeOfflineInMinutes = 4320;
            desc.UserName = data.UserName;
            desc.NtAccount = Utilities.GetNTAccountSafe();
            desc.userId= new Guid(data.UserId);
            desc.IsSecureConfiguration = data.IsSecuredOrg;
            desc.IsCacheOnlyDescriptor = true;
            desc.HasMetaData = data.HasSharedConfig;
            log.Debug("Load configuration from cache");
            desc.OfflineMode = true;


            // GetAwaiter().GetResult() blocks this thread until the configuration is loaded, and
            // rethrows the task's own exception rather than an AggregateException.
            ConfigurationManager.LoadPublicConfiguration(desc, PerformSelfConfigurationIfRequired).GetAwaiter().GetResult();
            ConsoleEngine.CurrentUserInfo = GenerateUserInfo(desc);
            log.Debug("Load configuration from cache completed");
            CurrentSession.LoginMode = OnlineStatus.CachedLogin;
            // Starts the success path, which audits the sign-in and finalizes on the main thread,
            // without waiting for its task.
            this.OnSuccessfullLogin();
        }

        private paUserInfo GenerateUserInfo(ZalriVioInstanceDescriptor desc)
        {
            return new paUserInfo()
            {
                OperatorMachine = System.Environment.MachineName,
                NTAccountName = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName),
                OrgId = new Guid(desc.Name),
                OrgName = desc.OrganizationName,
                UserId = desc.userId,
                UserName = desc.UserName,
                ProcessId = Process.GetCurrentProcess().Id
            };
        }

        /// <summary>
        /// Load logon data of last configuration
        /// </summary>
        /// <returns></returns>
        protected bool TryLoadLoginData(out CachedLoginData data)
        {
            // Joins the persistent folder and the cache file name with a backslash. For example, a
            // folder C:\Data and a name login.dat give C:\Data\login.dat.
            string sFileName = String.Format(@"{0}\{1}",
                CalnoRix.ZalriVio.Utils.PersistentFolder, LoginCacheName);
            return CachedLoginData.TryLoadData(sFileName, out data);

        }


        #endregion

        #region - Private Methods -
        private void GetUserAccount(object oUpn)
        {

            // Runs on a pool thread. The as cast gives a null Upn when the state object is not a
            // string.
            GetNtAccountRequest request = new GetNtAccountRequest()
            {
                Upn = oUpn as string,
                EnvironmentHashInfo = LoginEngine.oEnvironmentHashInfo
            };
            StartOperation(OperationType.GetNtAccount, request, OnGetUserAccountResponse);
        }

        private void OnGetUserAccountResponse(OperationResponse response)
        {
            var getNtAccount = response.Response as GetNtAccountResponse;
            // Marks the NT account only when the response carries account info. Otherwise
            // HasNtAccount keeps its previous value.
            if (getNtAccount != null && getNtAccount.AccountInfo != null)
            {
                LoginEngine.HasNtAccount = true;
                LoginEngine.NtAccount = getNtAccount.AccountInfo;

            }

            log.Debug($"User has NT account: {LoginEngine.HasNtAccount}");
            // Reached after both error and success responses, so StartLogin's wait for the lookup
            // ends either way.
            this.asyncSuspender.Release();
        }


        public virtual void LoginUser(string userName, string password, bool shouldGenerateNewPassword = false)
        {
            // Builds a shadow-account login request for the current app version.
            ApplicationLogInRequest request = new ApplicationLogInRequest();

            request.AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
            request.ShouldUseShadowAccount = true;

            request.Password = password;

            // When rotating the password, the current one goes as Password and a newly generated
            // one as NewPassword. The session keeps the new one, so
            // SaveUserPasswordInConfiguration and TryToRecoverSession use it later.
            if (shouldGenerateNewPassword)
            {
                string newPassword = Utilities.CreateStrongRandomPassword(userName);
                CurrentSession.AccountContext.SetPassword(newPassword);
                request.NewPassword = newPassword;
            }
            else
            {
                CurrentSession.AccountContext.SetPassword(password);
            }

            CurrentSession.AccountContext.LoginName = userName;

            // The known NT account is sent along with the credentials.
            if (LoginEngine.HasNtAccount)
            {
                request.NtAccountInfo = LoginEngine.NtAccount;
            }

            if (sxCommonRegex.IsValidEmailAddress(userName))
            {
                request.EMail = userName;
            }
            else
            {
                request.UserName = userName;
            }
            log.Debug("Started Login operation ");
            StartOperation(OperationType.LogIn, request, OnLogInResponse);
        }

        /// <summary>
        /// OnLogin response handler
        /// </summary>
        /// <param name="response"></param>
        protected virtual void OnLogInResponse(OperationResponse response)
        {
            // Passes loginAutomatically as true. That value becomes
            // Configuration.bLoginAutomalically, unless the user turns out to be a super user.
            OnLogInResponse(response, true);
        }

        /// <summary>
        /// OnLogin response handler
        /// </summary>
        /// <param name="response"></param>
        protected virtual void OnLogInResponse(OperationResponse response, bool loginAutomatically)
        {
            log.Debug("After Login operation ended");
            try
            {


                ApplicationLogInResponse signInResp = response.Response as ApplicationLogInResponse;

                // The environment is copied before the error check, so the session has it even
                // when the login fails.
                if (LoginEngine.HasEnvironmentInfo())
                {
                    CurrentSession.IdentityContext.Environment = LoginEngine.oEnvironmentHashInfo;
                }

                // On failure nothing below runs, and the session state set after this point keeps
                // its previous values.
                if (IsErrorResponse(response))
                {
                    ShowLoginErrorToUser(response);

                    return;
                }

                // signInResp is used without a null check, so a successful response must carry an
                // ApplicationLogInResponse.
                CurrentSession.AccountContext.SetAccount(signInResp.UserAccount);

                if (signInResp.EventSearchInfo != null)
                {
                    CurrentSession.SessionContext.ResetEventSearchOptions(signInResp.EventSearchInfo.oEventSearch);
                }
                else
                {
                    CurrentSession.SessionContext.ResetEventSearchOptions(null);
                }

                LoginStateObject.InternetGuaranteed = true;
                LoginStateObject.SuccessfullLogin = true;
                LoginEngine.Configuration.bLoginAutomalically = loginAutomatically;
                // After a successful login with no NT account on record, one is built from the
                // current UPN, the returned environment id and the user's email as shadow account.
                // LoginUser and DismissNtAccountLogin then treat the user as having an NT account.
                if (!LoginEngine.HasNtAccount && LoginEngine.HasEnvironmentInfo())
                {
                    LoginEngine.HasNtAccount = true;
                    LoginEngine.NtAccount = new UserManagement.DataContracts.NtAccountInfo()
                    {
                        NtAccount = Utilities.GetUpnSafe(),
                        EnvId = new Guid(signInResp.EnvironmentGuid),
                        CuShadowAccount = signInResp.UserAccount.Email,
                        UserDnsDomain = Utilities.GetUserDnsDomain()
                    };
                }

                // Super users never keep auto-login. The flag is turned off, the saved password is
                // emptied, and an open login form resets its auto-login setting.
                if (signInResp.IsSuperUser && LoginEngine.Configuration.bLoginAutomalically)
                {
                    LoginEngine.Configuration.bLoginAutomalically = false;
                    LoginEngine.Configuration.SetPassword(string.Empty);
                    if (m_LoginForm != null)
                    {
                        GetLoginForm().ResetLoginAutomalically();
                    }
                }

                // The password and the form settings are saved only while auto-login is still on.
                if (LoginEngine.Configuration.bLoginAutomalically)
                {
                    SaveUserPasswordInConfiguration();
                    SaveLoginFormSettings();
                }

                // Sets the available organizations, flagging unlisted ones if found, before the
                // token, environment id and remote-session data are stored.
                ApplyAvailableOrganizations(signInResp);
                this.CurrentSession.SessionContext.SetJwtMeta(signInResp.JwtToken, signInResp.PythonServicesUrl);
                // new Guid throws on a malformed EnvironmentGuid. The catch below logs that and
                // rethrows it.
                CurrentSession.OrganizationContext.EnvId = new Guid(signInResp.EnvironmentGuid);
                this.CurrentSession.SessionContext.SetRemoteDxSessions(signInResp.IsUserUsingRemoteDxSessionsLastDay);
                
                m_notifyUserMessageHelper.SetNotificationsInfo(signInResp.AccountActivated, signInResp.IsUserDisableEmailNotifications, signInResp.UserDevices);
                ServiceDirector.SetService<INotificationProvider>(m_notifyUserMessageHelper);
                ServiceDirector.SetService<IAccountManager>(accountManager);

                // A needed EULA becomes a forced logoff with CachedLogonNeedEULA, which
                // OnForceLogoff turns into EnforceEULA so the wizard asks for the signature.
                // Without it, the organization choice or activation starts.
                if (signInResp.NeedEULASignature)
                {

                    this.FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.CachedLogonNeedEULA)
                    { Tag = signInResp });
                }
                else
                {
                    ApplyAvailableOrganizations();
                }
                // The licence-driven settings are applied in both branches, after organization
                // handling has started.
                SetCachingLicense(signInResp.LicenseInfo.IsIgnoreSolVE);
                SetCuForVmwareModel(signInResp.IsVMwareCustomer);
                SetDisableGetSessionScreenshot(signInResp.LicenseInfo.DisableGetSessionScreenshot);
                SetHideBrowserURLAndWindowsTitle(signInResp.LicenseInfo.DisableActiveAppBrowserUrl);
            }
            catch (Exception exp)
            {
                log.Error("An error occurred during OnLogInResponse due to: ", exp);
                // The exception is logged here and then passed on to whoever runs the callback.
                throw;
            }
        }

        /// <summary>
        /// OnLogin response handler
        /// </summary>
        /// <param name="response"></param>
        private void OnSessionRecoverLoginSuccess(OperationResponse response)
        {
            try
            {
                // A connection failure keeps the cached session unchanged and silent. The next
                // check-in tries the recovery again.
                if (!response.Success && response.ConnectionFailure)
                {
                    return;
                }

                // Any other failure means the server refused. The session is forcibly logged off
                // with the refusal text as tag, and OnForceLogoff asks for a fresh user login.
                if (!response.Success)
                {
                    log.DebugFormat("Logoff user from ZalriVio after recover login. reason\r\n{0}", response.ErrorDescription);

                    SessionForceLogoffEventArgs args = new SessionForceLogoffEventArgs(LogOffReason.CachedLoginActivlyRefused, true)
                    { Tag = response.ErrorDescription };

                    FireForceLogoff(args);

                    return;
                }



                ApplicationLogInResponse signInResp = response.Response as ApplicationLogInResponse;
                // A needed EULA ends the recovery with a forced logoff, before any account state
                // is touched.
                if (signInResp.NeedEULASignature)
                {
                    this.FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.CachedLogonNeedEULA)
                    { Tag = signInResp });
                    return;
                }
                CurrentSession.AccountContext.SetAccount(signInResp.UserAccount);

                if (signInResp.EventSearchInfo != null)
                {
                    CurrentSession.SessionContext.ResetEventSearchOptions(signInResp.EventSearchInfo.oEventSearch);
                }
                else
                {
                    CurrentSession.SessionContext.ResetEventSearchOptions(null);
                }
                LoginStateObject.InternetGuaranteed = true;
                LoginStateObject.SuccessfullLogin = true;
                m_notifyUserMessageHelper.SetNotificationsInfo(signInResp.AccountActivated, signInResp.IsUserDisableEmailNotifications, signInResp.UserDevices);
                ServiceDirector.SetService<INotificationProvider>(m_notifyUserMessageHelper);
                ServiceDirector.SetService<IAccountManager>(accountManager);
                ApplyAvailableOrganizations(signInResp);


                OrganizationInfoCollection orgs = this.CurrentSession.SessionContext.AvailableOrganizations;
                OrganizationInfo selectedOrg = null;
                // Compares the organization Guid's string form with the stored id as an exact,
                // case-sensitive match, so the stored id must be written in the same format.
                foreach (OrganizationInfo item in orgs)
                {
                    if (item.OrganizationId.ToString() == LoginEngine.Configuration.sOrgId)
                    {
                        selectedOrg = item;
                        break;
                    }
                }

                // A stored organization missing from the list gives a CachedLoginNoOrganization
                // logoff, which OnForceLogoff turns into a required organization selection.
                if (selectedOrg == null)
                {
                    FireForceLogoff(LogOffReason.CachedLoginNoOrganization);
                    return;
                }

                CurrentSession.SessionContext.IsSelectedOrg = true;

                LoginEngine.CurrentOrganization = selectedOrg;

                // Unlisted organizations send the user to the selection screen instead of signing
                // in to the stored one.
                if (this.CurrentSession.SessionContext.UnlistedOrganizationsFound)
                {
                    ShowOrganizationSelectionScreen();
                }
                else
                {
                    // Uses the recovery callback, so configuration failures force a logoff instead
                    // of showing errors in the wizard.
                    LoginToOrganization(selectedOrg, OnRecoverGetConfigurationResponse, null);
                }

                // Reads the organization from OrganizationContext. LoginToOrganization sets it in
                // the branch above, and in the selection-screen branch it keeps its earlier value.
                SetDexLicense(this.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString());
                
            }
            catch (Exception exp)
            {
                // Errors in recovery are logged and not rethrown, so the session stays in cached
                // mode.
                log.Error("Error during perform recover login.", exp);
            }
        }

        /// <summary>
        /// save user password to configuration
        /// </summary>
        private void SaveUserPasswordInConfiguration()
        {
            try
            {
                // Copies the session password, which may be the newly generated one from
                // LoginUser, into the configuration. A failure is only logged.
                string password = CurrentSession.AccountContext.GetPassword();
                LoginEngine.Configuration.SetPassword(password);
            }
            catch (Exception loadPass)
            {
                log.Error("Failed to save user password to configuration.", loadPass);
            }
        }
        public void LoginToOrganization(OrganizationInfo org)
        {
            // Uses OnGetConfigurationResponse and no web login token.
            LoginToOrganization(org, OnGetConfigurationResponse, null);
        }
        /// <summary>
        /// Requests the configuration of the organization.
        /// </summary>
        /// <param name="org"></param>
        /// <param name="callback"></param>
        /// <param name="webLoginToken"></param>
        public void LoginToOrganization(OrganizationInfo org, OperationResponseCallBack callback, string webLoginToken)
        {
            // The organization is set on both the engine and the session first, so the request
            // builder and the response handlers see it.
            LoginEngine.CurrentOrganization = org;
            this.CurrentSession.OrganizationContext.Organization = org;

            GetConfigurationRequest request = BuildGetConfigAndHelpRequest(org);
            // A null request means building it failed. No operation starts, and the callback never
            // runs.
            if (request != null)
            {
                log.Debug("Start Get Organization Configuration operation");
                request.WebLoginToken = webLoginToken;
                this.StartOperation(OperationType.GetOrganizationConfiguration, request, callback);
            }
        }

        /// <summary>
        /// Builds the request for get configuration of specific organization.
        /// </summary>
        /// <param name="org">The org.</param>
        /// <returns>GetConfigurationRequest.</returns>
        private GetConfigurationRequest BuildGetConfigAndHelpRequest(OrganizationInfo org)
        {
            // If the object initializer throws, request stays null. If only the claim step throws,
            // the request comes back without claims.
            GetConfigurationRequest request = null;

            try
            {
                request = new GetConfigurationRequest()
                {
                    UserId = this.CurrentSession.AccountContext.Account.UserId.ToString(),
                    OrganizationId = org.OrganizationId.ToString(),
                    SelectedOrganization = org,
                    AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString()
                };

                string certificateThumbprint = org.CertificateThumbprint;

                X509Certificate2 certificate;

                // A claim is added only when the organization has a thumbprint and a matching
                // certificate is loaded. The claim covers the forest hash and the session id,
                // signed with the certificate's private key.
                if (!string.IsNullOrEmpty(certificateThumbprint) &&
                    advancedAuthenticationManager.Certificates.TryGetValue(certificateThumbprint, out certificate))
                {
                    var claim = ClaimBasedAuthorization.GenerateClaim(
                        this.LoginEngine.oEnvironmentHashInfo.ForestHash,
                        this.CurrentSession.SessionContext.SessionId.ToString(),
                        (data, hashAlgorithm) => ((RSACryptoServiceProvider)certificate.PrivateKey).SignHash(data, hashAlgorithm));

                    request.Claims = new List<AuthenticationClaim>() { claim };
                }

            }
            catch (Exception exp)
            {
                log.Error($"Error in building get configuration request, error = {exp}");
            }


            return request;
        }

        /// <summary>
        /// OnGetConfigurationResponse
        /// </summary>
        /// <param name="response"></param>
        protected virtual void OnGetConfigurationResponse(OperationResponse response)
        {
            log.Debug("After Get Organization Configuration operation ended");
            // A failed response shows its error in the wizard and changes nothing else.
            if (IsErrorResponse(response))
            {
                ShowLoginErrorToUser(response);

                return;
            }

            GetConfigurationResponse getConfigResp = response.Response as GetConfigurationResponse;
            OrgConfigInfo orgConfig = getConfigResp.OrgConfigInfo;
            // The configuration is marked as online SAML or not, and it keeps the certificate
            // thumbprint of the organization chosen in the session.
            orgConfig.IsSAML = getConfigResp.IsSAML;
            orgConfig.eConfigurationMode = ConfigurationMode.Online;
            //persist certificate thumbprint
            orgConfig.CertificateThumbprint = CurrentSession.OrganizationContext.Organization.CertificateThumbprint;

            CurrentSession.OrganizationContext.SetOrgInfo(orgConfig);

            // The server may report a different organization id. The session is then updated to
            // match it, while an empty id leaves the session as it is.
            if (!string.IsNullOrEmpty(getConfigResp.OrganizationId))
            {
                if (this.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString() != getConfigResp.OrganizationId)
                {
                    //Update session
                    this.CurrentSession.OrganizationContext.UpdateOrganizationId(getConfigResp.OrganizationId);
                }
            }

            this.CurrentSession.SessionContext.UpdateJwtToken(getConfigResp.JwtToken);

            updateIsSamlToCurrentSession(getConfigResp.IsSAML);

            // The organization user key is stored before the encryptor below decrypts the MAK.
            this.StoreOrganizationPassword(getConfigResp.UserKey);

            IOrganizationManager orgMgr = OrganizationManagerAdapter.OrganizationManager;
            orgMgr.ResetOrganizationMembers(getConfigResp.OrgUsers);
            orgMgr.OrganizationOwner = getConfigResp.OrganizationOwner;
            orgMgr.OrganizationPermissions = getConfigResp.OrganizationPermissions;
            orgMgr.DataUploadStatistics = getConfigResp.DataUploadStatistics;
            orgMgr.WasDataImportedToPortal = getConfigResp.WasDataImported;
            orgMgr.AvailableReportsCount = getConfigResp.ReportsAvailableCount;
            orgMgr.OrgInfraGuid = getConfigResp.OrgInfraGuid;

            // An empty infrastructure guid falls back to the organization id. For example, ""
            // becomes the session organization's GUID string.
            var orgInfraGuid = orgMgr.OrgInfraGuid;
            if (string.IsNullOrEmpty(orgInfraGuid))
            {
                orgInfraGuid = this.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString();
            }


            // The email may be null when the session, account context or account is missing.
            _accountIdentityManager.InitIdentitiesClient(orgInfraGuid)
                                   .StartBackgroundUpdates(this.CurrentSession?.AccountContext?.Account?.Email);


            // The encryptor is disposed as soon as the MAK has been decrypted.
            using (IOrganizationEncryptor s = this.GetOrganizationEncryptor())
            {
                orgMgr.Mak = s.Decrypt(getConfigResp.Mak);
            }
            //Sets API property hostname
            orgConfig.ReadConfigurationServicUrl();

            // When a new version is known, MustUpgrade is true only when the running version is
            // below the organization's MinAppVersion. For example, running 5.2 with a minimum of
            // 5.3 gives true, and an empty minimum gives false. The expiry handler runs either
            // way, and configuration is loaded only when no new version is known.
            if ((LoginEngine.NewVersion != null) && (LoginEngine.NewVersion.NewVersion != null))
            {
                ApplicationExpiredEventArgs e = new ApplicationExpiredEventArgs();
                e.NewVersionInfo = LoginEngine.NewVersion;

                if (!string.IsNullOrEmpty(orgConfig.MinAppVersion))
                {
                    // new Version throws on a malformed MinAppVersion string.
                    Version minOrgVersion = new Version(orgConfig.MinAppVersion);
                    if (CalnoRix.ZalriVio.Utils.Version < minOrgVersion)
                    {
                        LoginStateObject.MustUpgrade = true;
                    }
                    else
                    {
                        LoginStateObject.MustUpgrade = false;
                    }
                }
                else
                {
                    LoginStateObject.MustUpgrade = false;
                }

                e.MustUpgrade = LoginStateObject.MustUpgrade;
                LoginStateObject.oNewVersionInfo = LoginEngine.NewVersion;
                LoginStateObject.ePreviousPage = PreviousPage.SelectOrganization;

                // Blocks until DoApplicationExpired has run on the main thread, and that forces a
                // logoff with ApplicationExpiredForOrganization.
                OnApplicationExpired(e);
            }
            else
            {
                LoadConfiguration();
            }
           

            
        }


        private void updateIsSamlToCurrentSession(bool IsSAML)
        {
            try
            {
                // A failure here is only logged, and the configuration handling goes on.
                this.CurrentSession.OrganizationContext.Organization.IsSAML = IsSAML;
            }
            catch (Exception exp)
            {
                log.Error("OnGetConfigurationResponse():  Error during attempt to set IsSAML on CurrentSession.OrganizationContext.Organization.IsSAML.", exp);
            }
        }

        /// <summary>
        /// Get configuration response handler of the recover login
        /// </summary>
        /// <param name="response"></param>
        private void OnRecoverGetConfigurationResponse(OperationResponse response)
        {
            // The recovery version of OnGetConfigurationResponse. A connection failure returns
            // silently, any other failure forces a logoff, and SAML, token and organization-id
            // updates are skipped.
            if (!response.Success && response.ConnectionFailure)
            {
                return;
            }

            if (!response.Success)
            {
                SessionForceLogoffEventArgs args = new SessionForceLogoffEventArgs(LogOffReason.CachedLoginActivlyRefused, true)
                { Tag = response.ErrorDescription };

                this.FireForceLogoff(args);

                return;
            }

            GetConfigurationResponse getConfigResp = response.Response as GetConfigurationResponse;

            OrgConfigInfo orgConfig = getConfigResp.OrgConfigInfo;
            orgConfig.eConfigurationMode = ConfigurationMode.Online;

            CurrentSession.OrganizationContext.SetOrgInfo(orgConfig);

            this.StoreOrganizationPassword(getConfigResp.UserKey);

            IOrganizationManager orgMgr = OrganizationManagerAdapter.OrganizationManager;
            orgMgr.ResetOrganizationMembers(getConfigResp.OrgUsers);
            orgMgr.OrganizationOwner = getConfigResp.OrganizationOwner;
            orgMgr.OrganizationPermissions = getConfigResp.OrganizationPermissions;
            orgMgr.DataUploadStatistics = getConfigResp.DataUploadStatistics;
            orgMgr.WasDataImportedToPortal = getConfigResp.WasDataImported;
            orgMgr.AvailableReportsCount = getConfigResp.ReportsAvailableCount;
            orgMgr.OrgInfraGuid = getConfigResp.OrgInfraGuid;

            // ?? replaces only null. An empty OrgInfraGuid is passed through as it is, unlike the
            // empty-string check in OnGetConfigurationResponse.
            _accountIdentityManager.InitIdentitiesClient(orgMgr.OrgInfraGuid ?? getConfigResp.OrganizationId)
                                   .StartBackgroundUpdates(this.CurrentSession?.AccountContext?.Account?.Email);

            using (IOrganizationEncryptor s = this.GetOrganizationEncryptor())
            {
                orgMgr.Mak = s.Decrypt(getConfigResp.Mak);
            }

            orgConfig.ReadConfigurationServicUrl();

            // Here expiry is raised only when the running version is below the organization
            // minimum. The trace and LoadConfiguration below run in every case, even after expiry.
            if ((LoginEngine.NewVersion != null) && (LoginEngine.NewVersion.NewVersion != null))
            {
                if (!string.IsNullOrEmpty(orgConfig.MinAppVersion))
                {
                    LoginStateObject.oNewVersionInfo = LoginEngine.NewVersion;
                    Version minOrgVersion = new Version(orgConfig.MinAppVersion);
                    if (CalnoRix.ZalriVio.Utils.Version < minOrgVersion)
                    {
                        LoginStateObject.MustUpgrade = true;
                        // Waits until the main thread has handled the expiry, then execution goes
                        // on to load the configuration.
                        OnApplicationExpired(new
                            ApplicationExpiredEventArgs()
                        { MustUpgrade = true, NewVersionInfo = LoginEngine.NewVersion });
                    }
                    else
                    {
                        LoginStateObject.MustUpgrade = false;
                    }
                }
                else
                {
                    LoginStateObject.MustUpgrade = false;
                }
            }

            TraceLoginServerInfo();
            LoadConfiguration();
        }

        private void ApplyAvailableOrganizations(ApplicationLogInResponse signInResp)
        {
            OrganizationInfoCollection availableOrganizations;

            // When any organization has a certificate thumbprint that is not loaded, a copy of the
            // full list is stored and UnlistedOrganizationsFound is set. Nothing here sets that
            // flag back to false.
            if (UnlistedOrganizationsFound(signInResp.Organizations, out availableOrganizations))
            {
                this.CurrentSession.SessionContext.AvailableOrganizations = availableOrganizations;
                this.CurrentSession.SessionContext.UnlistedOrganizationsFound = true;
                return;
            }

            // With no unlisted organizations, the response's own collection is stored.
            this.CurrentSession.SessionContext.AvailableOrganizations = signInResp.Organizations;
        }

        private void SetCachingLicense(bool isIgnoreSolVE)
        {
            // Only a true flag removes entries. A false flag leaves the security policy as it is.
            if (isIgnoreSolVE)
            {
                SecurityPolicyFactory.Instance.RemoveSolveEntries();
            }
        }

        private void SetCuForVmwareModel(bool isVMwareCustomer)
        {
            // Stored on ConsoleEdition's static state, so it applies to the whole process.
            ConsoleEdition.IsConsoleInCuForVMwareHorizonMode = isVMwareCustomer;
        }

        private void SetDisableGetSessionScreenshot(bool disableGetSessionScreenshot)
        {
            log.Info(String.Format("DisableGetSessionScreenshot: {0}", disableGetSessionScreenshot));
            ConsoleEdition.DisableGetSessionScreenshot = disableGetSessionScreenshot;
            // When screenshots are disabled, the related instructions are also removed from the
            // instruction factory.
            if (disableGetSessionScreenshot)
            {
                CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().RemoveGetSessionScreenshotInstructions();
            }
        }

        private void SetHideBrowserURLAndWindowsTitle(bool hideBrowserURLAndWindowsTitle)
        {
            // Only a true flag removes the browser URL and window title entries.
            if (hideBrowserURLAndWindowsTitle)
            {
                SecurityPolicyFactory.Instance.RemoveBrowserURLAndWindowsTitleEntries();
            }
        }

        protected bool IsErrorResponse(OperationResponse response)
        {
            // Any successful response also clears the cache-cookie flag, so
            // OnSharedConfigurationFound switches to its online rules afterwards.
            if (response.Success)
            {
                _bLoadCacheCookies = false;
                return false;
            }
            else
            {


                // Every unsuccessful response counts as an error, whatever its cause.
                return true;
            }
        }
        #endregion

        #region - Public properties -

        public Form ActiveLoginForm
        {
            get { return m_ActiveLoginForm; }
            set { m_ActiveLoginForm = value; }
        }

        /// <summary>
        /// Set to true if need to load Cache Cookies
        /// </summary>
        public bool LoadCacheCookies
        {
            // OnLicenseLoadFromCachedLogin sets this, and IsErrorResponse clears it on the next
            // successful response.
            get
            {
                return _bLoadCacheCookies;
            }
            set
            {
                _bLoadCacheCookies = value;
            }
        }

        #endregion


        #region - Events -

        /// <summary>
        /// Explicit accessors over the private delegates, so that the Fire methods can invoke them.
        /// The next three events follow the same pattern.
        /// </summary>
        public event EventHandler<LoginInteruptedEventArgs> LoginInterupted
        {
            add { m_LoginInterupted += value; }
            remove { m_LoginInterupted -= value; }
        }

        public event EventHandler<LoginInteruptedEventArgs> AfterLoginInterupted
        {
            add { m_AfterLoginInterupted += value; }
            remove { m_AfterLoginInterupted -= value; }
        }

        public event EventHandler<LoginInteruptedEventArgs> LoginExpired
        {
            add { m_LoginExpired += value; }
            remove { m_LoginExpired -= value; }
        }


        public event EventHandler<NotifyMsgToUserEventArgs> NotifyMsgToUserHandler
        {
            add { m_NotifyMsgToUserHandler += value; }
            remove { m_NotifyMsgToUserHandler -= value; }
        }

        /// <summary>
        /// Cancel login operation.
        /// </summary>
        public virtual void CancelLogin()
        {
            // Passes an OperationCanceledException to the base class as the reason for ending the
            // login.
            base.CancelLogin(new OperationCanceledException("Login dialog aborted logon operation."));
        }

        /// <summary>
        /// Finalize login operation.
        /// </summary>
        private void FinalizePerformLogin()
        {
            try
            {
                // The form is closed first, then the suspender is released, which ends
                // StartLogin's waits, and finally LoginArgs is set. Errors are logged and not
                // rethrown.
                CloseLoginForm();
                asyncSuspender.Release();
                LoginArgs.Set();
            }
            catch (Exception exp)
            {
                log.Error("Error during FinalizePerformLogin.", exp);
            }
        }

        /// <summary>
        /// Run on the main thread of the application and wait for completion.
        /// </summary>
        /// <param name="method">The method to invoke.</param>
        /// <param name="args">The method parameters.</param>
        private void RunSafeOnCurrentRunspace(Delegate method, params object[] args)
        {
            // Queues the call and blocks until the request's wait handle is signalled after it has
            // run.
            sxExecutionRequest request = new sxExecutionRequest(method, args);
            RunOnCurrentRunspace(request);
            request.AsyncWaitHandle.WaitOne();
        }

        /// <summary>
        /// Run on the main thread of the application.
        /// </summary>
        /// <param name="method">The method to invoke.</param>
        /// <param name="args">The method parameters.</param>
        protected void RunOnMainThread(Delegate method, params object[] args)
        {
            // Queues the call without waiting for it.
            RunOnCurrentRunspace(new sxExecutionRequest(method, args));
        }

        private void RunOnCurrentRunspace(sxExecutionRequest request)
        {
            (this.mainThreadRunspaceProvider ?? ApplicationRunner.Current).InvokeOnRunspace(request);
        }

        public void SetMainThreadRunspaceProvider(IProvideRunspace runspace)
        {
            this.mainThreadRunspaceProvider = runspace;

        }

        /// <summary>
        /// Aborts the cached configuration and exits
        /// </summary>
        public void AbortCachedConfiguration(object tag)
        {
            // Clears recover mode, so later check-ins stop trying to recover. The forced logoff
            // happens only when a public configuration is loaded.
            CurrentSession.SessionContext.recoverLoginMode = false;
            if (ConsoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.CachedLoginAborted)
                { Tag = tag });
            }
        }

        /// <summary>
        /// Gets the Login form
        /// </summary>
        /// <returns></returns>
        protected frmLogin GetLoginForm()
        {
            // Creates the form the first time it is needed, or when the previous one has closed.
            // The splash screen is closed only on the first login. The FormClosed handler clears
            // the field so the next call builds a new form.
            if (m_LoginForm == null)
            {
                m_LoginForm = new frmLogin(this, ConsoleEngine, this.advancedAuthenticationManager);
                m_LoginForm.Init();
                if (IsProcessFirstLogin)
                {
                    ApplicationRunner.Current.CloseSplashScreen();
                }
                m_LoginForm.FormClosed += LoginForm_FormClosed;
            }

            return m_LoginForm;
        }

        private void LoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Resets the certificate serial, detaches the form from the field, and disposes it
            // unless it is already disposed. Errors from Dispose are ignored.
            m_sLastSerialNo = String.Empty;
            frmLogin frm = m_LoginForm;
            m_LoginForm = null;
            if (frm == null) return;
            if (frm.IsDisposed) return;
            try
            {
                frm.Dispose();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// This support for switching org login on main UI.
        /// </summary>
        public void CloseLoginForm()
        {
            try
            {
                // Does nothing when no form exists, and logs any error from closing.
                if (m_LoginForm != null)
                {
                    m_LoginForm.SafeClose();
                }
            }
            catch (Exception exp)
            {
                log.Error("Error while canceling login operation.", exp);
            }
        }

        /// <summary>
        /// Inform login wizard the the session is interupted cause the user
        /// to log in again.
        /// </summary>
        /// <param name="e"></param>
        private void SessionInteruptedByForceLogOff(LoginInteruptedEventArgs e)
        {
            // The interruption is handled on the main thread, because it may open the wizard.
            RunOnMainThread(new Action<LoginInteruptedEventArgs>(DoSessionInteruptedByForceLogOff), e);
        }

        private void DoSessionInteruptedByForceLogOff(LoginInteruptedEventArgs e)
        {
            // The event is raised first. The wizard opens at once during a login, or for EULA and
            // expiry reasons. Otherwise the interruption is kept for RenewSession and the engine
            // is asked to start again.
            FireSessionInterupted(e);
            if (this.IsInLoginProcess || e.EnforceEULA || e.EnforceApplicationExpired) HandleSessionInterupted(e);
            else
            {
                m_completedLogInfo = e;
                ConsoleEngine.TryStart();
            }
        }

        /// <summary>
        /// Start back the login wizard form from where the user stop.
        /// </summary>
        /// <param name="e"></param>
        private void HandleSessionInterupted(LoginInteruptedEventArgs e)
        {
            // Tells the wizard why the login was interrupted, then shows it.
            frmLogin wizard = GetLoginForm();

            wizard.InteruptLogin(e);
            // When PopupWindow returns false, the login is marked as cancelled if LoginArgs holds
            // a logon exception, and AfterLoginInterupted is raised.
            if (!wizard.PopupWindow())
            {
                e.CancelLogin = (this.LoginArgs.LogonException != null);
                FireAfterLoginInterupted(e);
            }
        }

        /// <summary>
        /// Starts the normal nonhidden login process
        /// </summary>
        /// <returns></returns>
        protected void StartNormalWizard()
        {
            frmLogin wizard = GetLoginForm();
            // Starts the wizard with the current LoginArgs and then shows it.
            wizard.Start(LoginArgs);
            wizard.PopupWindow();
        }

        /// <summary>
        /// Show login error to the user on the login window.
        /// </summary>
        /// <param name="response"></param>
        protected virtual void ShowLoginErrorToUser(OperationResponse response)
        {
            // Connection failures first try to fall back to the cached session. When that works,
            // no error is shown.
            if (ShowLoginError(response)) return;

            
            // With no form open, as in the background and NT-account logins, the cached
            // configuration is aborted. With an NT account, the QuickNtAccountLoginAborted logoff
            // asks for a normal user login.
            if (m_LoginForm == null)
            {
                AbortCachedConfiguration(response);
                DismissNtAccountLogin(response);
                return;
            }

            // With a form open, the error is shown in it on the main thread.
            RunOnMainThread(new MethodInvoker(
                delegate
                {
                    frmLogin wizard = GetLoginForm();

                    wizard.ShowOperationErrorToUser(response);

                    wizard.PopupWindow();
                }));
        }


        private void DismissNtAccountLogin(OperationResponse response)
        {
            // Acts only when an NT account is known. The failed response goes along as the logoff
            // tag.
            if (LoginEngine.HasNtAccount)
            {
                FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.QuickNtAccountLoginAborted)
                { Tag = response });
            }
        }


        /// <summary>
        /// Show the login window only if the last process dir not ended 
        /// with unsuccessfull login attempt.
        /// </summary>
        /// <returns>true when window was shown</returns>
        private bool ShowLoginError(OperationResponse response)
        {
            // Only connection failures of the login, simulated login, name check and reset-link
            // operations can fall back. Other failures and other operations return false.
            if (!response.ConnectionFailure) return false;


            try
            {
                switch (response.OperationRequest.Type)
                {
                    case OperationType.LogIn:
                    case OperationType.SimulateLogIn:
                    case OperationType.CheckNames:
                    case OperationType.SendResetPasswordLink:
                        {
                            // A background login, marked as Connecting, switches to recover mode
                            // directly. Other logins try TryRecoverLoginError.
                            if (CurrentSession.LoginMode == OnlineStatus.Connecting)
                            {
                                EnterRecoverLoginMode();
                                return true;
                            }
                            return TryRecoverLoginError();
                        }
                }
            }
            catch (Exception exp)
            {
                // An error while falling back is logged and counts as not handled.
                log.Error("An error occurred while loading application with last sucessfull login information.", exp);
            }

            return false;
        }

        /// <summary>
        /// Inform login wizard to show EULA dialog.
        /// </summary>
        /// <param name="response"></param>
        private void ShowEULAScreen(ApplicationLogInResponse response)
        {
            RunOnMainThread(new MethodInvoker(delegate
            {
                frmLogin wizard = GetLoginForm();
                wizard.ShowEULAScreen(response.EULAText, response.EULAVersion, false, response.UserAccount.UserId);

                wizard.PopupWindow();
            }));
        }

        /// <summary>
        /// Inform login wizard to show the organization selection screen.
        /// </summary>
        internal void ShowOrganizationSelectionScreen()
        {
            // The wizard is shown on the main thread, because callers may be running on response
            // threads.
            RunOnMainThread(new MethodInvoker(DoShowOrganizationSelectionScreen));
        }

        private void DoShowOrganizationSelectionScreen()
        {
            frmLogin wizard = GetLoginForm();
            wizard.ShowOrganizationSelectionScreen();
            wizard.PopupWindow();
        }

        /// <summary>
        /// Sent syncronous request to the server to activate user.
        /// </summary>
        /// <param name="org"></param>
        private void ActivateUserIfNeeds(OrganizationInfo org)
        {
            UserAccount account = this.CurrentSession.AccountContext.Account;
            // Sends an activation request for the current account and this organization.
            // OnActivateUserResponse decides whether the one-time password step follows.
            ActivateUserRequest request = new ActivateUserRequest
            {
                gUserId = account.UserId,
                gOrganizationID = org.OrganizationId,
                Email = account.Email,
                IsOrganizationSelected = true,
                appVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
                MachineName = System.Environment.MachineName
            };

            this.StartOperation(OperationType.SendActivationLink, request, OnActivateUserResponse);
        }

        /// <summary>
        /// OnActiveUserResponse
        /// </summary>
        /// <param name="response"></param>
        private void OnActivateUserResponse(OperationResponse response)
        {
            // The one-time password is skipped only for a successful SendActivationMailResponse
            // with ShouldBypassOtp true. Any other outcome, including a failure or a null
            // response, opens the one-time password page with the response.
            bool bypassOtp = response?.Success == true ? (response?.Response as SendActivationMailResponse)?.ShouldBypassOtp == true : false;

            if (bypassOtp)
            {
                // Skipping the one-time password goes straight to the configuration request, with
                // the default callback.
                LoginToOrganization(LoginEngine.CurrentOrganization);
                return;
            }
            
            RunOnMainThread(new MethodInvoker(delegate
            {
                GetLoginForm().ShowOTP(LoginEngine.CurrentOrganization, response);
            }));
        }

        /// <summary>
        /// Updates the open login form after the login settings were saved.
        /// </summary>
        private void SaveLoginFormSettings()
        {
            // Does nothing when no form exists.
            if (m_LoginForm != null)
            {
                RunOnMainThread(new MethodInvoker(DoSaveLoginFormSettings));
            }
        }

        private void DoSaveLoginFormSettings()
        {
            // Reads the field again on the main thread, because the form may have closed since it
            // was queued.
            frmLogin wizard = m_LoginForm;
            if (wizard != null && wizard.IsInitialized && !wizard.IsDisposed)
            {
                wizard.SaveLoginSettings();
            }
        }

        /// <summary>
        /// Auto activate user for organization if required
        /// </summary>
        protected virtual void ApplyAvailableOrganizations()
        {
            OrganizationInfoCollection organizations = this.CurrentSession.SessionContext.AvailableOrganizations;

            // Falls back to StandAlone when no available organization matches the stored id.
            OrganizationInfo  config = OrganizationInfo.StandAlone;

            bool bAlwaysUseThisLicense = false;
            foreach (OrganizationInfo item in organizations)
            {
                if (item.OrganizationId.ToString() == LoginEngine.Configuration.sOrgId)
                {
                    bAlwaysUseThisLicense = true;
                    config = item;
                    break;
                }
            }

            // True when the stored organization was found and no organization has been chosen in
            // this session yet.
            bool CconfigvsOrgInfoStandAloneandnotSelectedOrg = config != OrganizationInfo.StandAlone && !this.CurrentSession.SessionContext.IsSelectedOrg;

            // Unlisted organizations always go to the selection screen, whatever the stored
            // preferences.
            if (this.CurrentSession.SessionContext.UnlistedOrganizationsFound)
            {
                ShowOrganizationSelectionScreen();
                return;
            }
            // Two cases choose the organization automatically, and both need the first login. In
            // the first, auto-selection is configured and the stored organization was found but
            // not yet chosen. In the second, the only available organization is the stored one.
            // Example: one organization matching sOrgId takes the second case. The & on bools
            // evaluates both sides, which gives the same result as && here.
            if (((LoginEngine.Configuration.bAlwaysUseSpecificOrg & CconfigvsOrgInfoStandAloneandnotSelectedOrg) && IsProcessFirstLogin) ||
                (((IsProcessFirstLogin && organizations.Count == 1) & bAlwaysUseThisLicense)))
            {
                SetOrganization(config);
                if ((IsProcessFirstLogin && organizations.Count == 1) & bAlwaysUseThisLicense)
                {
                    // A single organization with a licence Lmr of zero shows the pre-upgrade
                    // warning instead of activating.
                    this.CurrentSession.SessionContext.IsSingleOrg = true;
                    if (IsNonConsumptionLicense())
                    {
                        ShowPreUpgradeWarningScreen(organizations);
                        return;
                    }
                }

                // Otherwise the user is activated for the chosen organization.
                ActivateUserIfNeeds(config);
                return;
            }

            // Cached logins cannot prompt, so they force a logoff that requires organization
            // selection. Interactive logins show the selection screen.
            if (this.CurrentSession.SessionContext.CachedLoginMode)
            {
                FireForceLogoff(LogOffReason.CachedLoginNoOrganization);
            }
            else
            {
                ShowOrganizationSelectionScreen();
            }
        }

        /// <summary>
        /// Show pre upgrade warning screen
        /// </summary>
        /// <param name="organizations"></param>
        private void ShowPreUpgradeWarningScreen(OrganizationInfoCollection organizations)
        {
            RunOnMainThread(new MethodInvoker(delegate
            {
                frmLogin wizard = GetLoginForm();

                // Passes the current organization, the list, the specific-organization setting,
                // the first-login state and the unlisted flag to the warning page.
                wizard.ShowPreUpgradeWarning(LoginEngine.CurrentOrganization, organizations, LoginEngine.Configuration.bAlwaysUseSpecificOrg, IsProcessFirstLogin,
                    this.CurrentSession.SessionContext.UnlistedOrganizationsFound);
                wizard.PopupWindow();
            }));
        }

        /// <summary>
        /// Set current organization in the login engine
        /// </summary>
        /// <param name="org"></param>
        private void SetOrganization(OrganizationInfo org)
        {
            // Marks the organization as chosen, so a later ApplyAvailableOrganizations in this
            // session does not take the stored-organization branch.
            this.CurrentSession.SessionContext.IsSelectedOrg = true;

            LoginEngine.CurrentOrganization = org;
        }
        /// <summary>
        /// Determines whether the applications is licensed using non consumption license or is a
        /// consumption license with expired portal consumption.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is non consumption license]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNonConsumptionLicense()
        {
            // Compares the current organization's Lmr with zero. The caller must set
            // CurrentOrganization first, as SetOrganization does.
            return LoginEngine.CurrentOrganization.Lmr == 0;
        }

        /// <summary>
        /// Figures out if there are any organizations not in organization certificates list by comparing thumbprints in these two lists.
        /// </summary>
        /// <param name="availableOrganizations"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool UnlistedOrganizationsFound(OrganizationInfoCollection availableOrganizations, out OrganizationInfoCollection result)
        {
            // Every organization is copied into result, and checking stops at the first unlisted
            // one. Example: A has no thumbprint, B has a loaded thumbprint and C has an unloaded
            // one, which gives true and result A, B, C. An empty list gives false and an empty
            // result.
            Dictionary<string, X509Certificate2> certificates = advancedAuthenticationManager.Certificates;
            result = new OrganizationInfoCollection();

            bool found = false;

            foreach (var org in availableOrganizations)
            {
                if (!found && !string.IsNullOrEmpty(org.CertificateThumbprint) && !certificates.ContainsKey(org.CertificateThumbprint))
                {
                    found = true;
                }
                result.Add(org);
            }

            return found;
        }
        #endregion

        #region - Protected events -

        protected void FireSessionInterupted(LoginInteruptedEventArgs e)
        {
            // These helpers do nothing when no handler is attached, and they run the handlers on
            // the calling thread.
            if (m_LoginInterupted != null) m_LoginInterupted(this, e);
        }

        protected void FireAfterLoginInterupted(LoginInteruptedEventArgs e)
        {
            if (m_AfterLoginInterupted != null) m_AfterLoginInterupted(this, e);
        }

        protected void FireLoginExpired(LoginInteruptedEventArgs e)
        {
            if (m_LoginExpired != null) m_LoginExpired(this, e);
        }

        protected void FireNotifyMsgToUserHandler(NotifyMsgToUserEventArgs e)
        {
            if (this.m_NotifyMsgToUserHandler != null)
            {
                this.m_NotifyMsgToUserHandler(this, e);
            }
        }

        #endregion

        #region - Overides -




        protected override void OnApplicationExpired(ApplicationExpiredEventArgs e)
        {


            // Blocks the calling response thread until the expiry has been handled on the main
            // thread.
            Action<ApplicationExpiredEventArgs> method = DoApplicationExpired;
            RunSafeOnCurrentRunspace(method, e);
        }

        private void DoApplicationExpired(ApplicationExpiredEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("The ZalriVio version you are running ({0}) is no longer supported.", CalnoRix.ZalriVio.Utils.Version));

            // The message box appears only when no new-version information is available. The
            // logoff below happens in every case and carries the event args as its tag.
            if (this.LoginStateObject.oNewVersionInfo == null)
            {
                sb.AppendLine("New version infomation is not available. Please contact supprt " + ConsoleEdition.GetSupportLinkEmail() + ".");
                MessageBoxEx.Show(sb.ToString(), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.ApplicationExpiredForOrganization)
            { Tag = e });
        }

        protected override void OnCertificateError(CertificateErrorEventArgs e)
        {
            // Wraps the prompt in a cloud log entry with start and end times. Failures while
            // logging are ignored, and the caller waits until the user has answered.
            MethodInvoker method = delegate
            {
                CloudEventEntry cloudLog = new CloudEventEntry()
                {
                    CategoryId = 4,
                    EventId = 11,
                    StartTime = DateTime.Now
                };
                try
                {
                    ShowCertificateErrorToUser(e);
                }
                finally
                {
                    try
                    {
                        cloudLog.EndTime = DateTime.Now;
                        CalnoRix.ZalriVio.Client.CloudLogger.Logger.Log(cloudLog);
                    }
                    catch { }
                }
            };
            RunSafeOnCurrentRunspace(method);
        }

        protected static void ShowCertificateErrorToUser(CertificateErrorEventArgs e)
        {
            // Lower-cases the subject only when it is non-empty.
            string sIssuedTo = e.Subject;



            if (!String.IsNullOrEmpty(sIssuedTo))
            {
                sIssuedTo = sIssuedTo.ToLower();
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine(String.Format("ZalriVio encountered a certificate error while communicating with the server."));
            sb.AppendLine(String.Format("The following SSL certificate was presented:"));
            sb.AppendLine(String.Format("Issued to: {0}", e.Subject));
            sb.AppendLine(String.Format("Issued by: {0}", e.Issuer));
            sb.AppendLine(String.Format("Serial #: {0}", e.SerialNumber));
            sb.AppendLine();
            sb.AppendLine("You may be seeing this error because your network is configured to replace the default SSL certificate.");
            sb.AppendLine("Would you like to authorize secured communications with this server?");

            // The remember option stores only a Yes answer, in the registry under the given
            // subkey, with the issuer as the value.
            MessageBoxProperties mbp = new MessageBoxProperties()
            {
                Caption = "Server Certificate Error",
                Message = sb.ToString(),
                MessageBoxButtons = MessageBoxButtons.YesNo,
                MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                MessageBoxIcons = MessageBoxIcon.Question,
                RegistrySubKey = @"Software\CalnoRix\ZalriVio\ApprovedCertificate",
                RegistryValue = String.Format("{0}", e.Issuer),
                RememberOnlyOnThisResult = System.Windows.Forms.DialogResult.Yes,
                CheckBoxText = "Remember my choice for this certificate"
            };
            Boolean approved = false;

            // Non-interactive callers never see a dialog. Only a remembered Yes approves the
            // certificate.
            if (e.NonInteractive)
            {
                approved = (MessageBoxWithState.ReadPropertiesFromRegistry(mbp) == DialogResult.Yes);
            }
            else
            {
                // A certificate with the same serial as the last prompt gets no dialog, so
                // approved stays false. The serial is reset when the login form closes.
                if (m_sLastSerialNo.CompareTo(e.SerialNumber) != 0)
                {
                    m_sLastSerialNo = e.SerialNumber;
                    approved = (MessageBoxWithState.Show(mbp) == DialogResult.Yes);
                }
            }

            e.Approved = approved;
            // The event is marked as handled in every case, including a refusal.
            e.Handled = true;
        }



        protected override void OnProxyCredentialNeeded(ProxyCredentialsEventArgs e)
        {
            MethodInvoker method = delegate
            {
                // Runs on the main thread while the caller waits. The event is handled only when
                // the user confirms with OK and settings are returned.
                Boolean bOk = false;
                ProxySettings proxySettings = GetProxyCredentials(e.ProxySettings, out bOk);
                if ((proxySettings != null) && bOk)
                {
                    e.Handled = true;
                    e.ProxySettings = proxySettings;
                }
            };
            RunSafeOnCurrentRunspace(method);
        }

        /// <summary>
        /// Prompt the user to enter credentials for proxy
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="bOk"></param>
        /// <returns></returns>
        private ProxySettings GetProxyCredentials(ProxySettings ps, out bool bOk)
        {
            ProxySettings newProxySettings = null;
            using (paConsole.UI.Dialogs.frmSetProxyCredentials frm = new
                paConsole.UI.Dialogs.frmSetProxyCredentials())
            {
                // Shows the dialog modally, centered, and prefilled with the current proxy
                // settings. The using block disposes it afterwards.
                frm.Init(ps);
                ((Control)(frm)).BringToFront();
                ((Form)(frm)).StartPosition = FormStartPosition.CenterScreen;
                if (((Form)(frm)).ShowDialog() == DialogResult.OK)
                {
                    newProxySettings = frm.oProxySettings;
                    bOk = true;
                }
                else
                {
                    bOk = false;
                }
            }

            return newProxySettings;
        }

        protected override void OnBeforePublish(PublishConfigurationEventArgs<PublicConfiguration> e)
        {

            MethodInvoker method = delegate
            {
                // The publish status is shown in the wizard on the main thread. The caller does
                // not wait for it.
                frmLogin frmWizard = GetLoginForm();
                frmWizard.ShowPublishConfigurationStatus(e);
                frmWizard.PopupWindow();
            };
            RunOnMainThread(method);
        }

        protected override void OnSharedConfigurationFound(SharedConfigurationDiscoveredEventArgs e)
        {
            // In cached-cookie mode, the existing configuration is never overridden, and the
            // offline copy is used when nothing is published.
            if (_bLoadCacheCookies)
            {
                e.OverrideExisting = false;
                if (!e.IsConfigurationPublished)
                {
                    e.UseOfflineConfiguration = true;
                }
            }
            else
            {
                // Online, a published configuration overrides an organization without shared
                // config, and a missing publication cancels for an organization that has one. Both
                // published with shared config, or neither, keep the defaults.
                bool hasSharedConfig = this.OrgConfigInfo.HasSharedConfig;
                if (e.IsConfigurationPublished && !hasSharedConfig)
                {
                    e.OverrideExisting = true;
                }
                else if (!e.IsConfigurationPublished & hasSharedConfig)
                {
                    e.Cancel = true;
                }
            }
        }

        protected virtual void OnLicenseLoadFromCachedLogin(LoadLicenseInfoFromCacheEventArgs e)
        {
            // Acts only when a restrictions manager exists. OrgConfigInfo is reset to Default
            // before the cached fields are copied, and setting LoadCacheCookies makes shared
            // configuration follow the offline rules.
            if (ConsoleEngine.RestrictionsManager != null)
            {
                ConsoleEngine.RestrictionsManager.SetLicenseInfo(e.LicenseInfo);
                this.OrgConfigInfo = OrgConfigInfo.Default;
                this.OrgConfigInfo.ConfigurationServers = e.ConfigurationServers;
                this.OrgConfigInfo.HasSharedConfig = e.HasSharedConfig;
                this.OrgConfigInfo.IsSecuredOrg = e.IsSecuredOrg;
                this.OrgConfigInfo.ConfigurationServerUrl = e.ConfigurationServerUrl;
                this.OrgConfigInfo.SQLDBName = e.DBFriendlyName;
                this.OrgConfigInfo.ClusterName = e.ClusterName;
                LoadCacheCookies = true;
            }
        }

        protected override void OnConfigurationLoadFailure(Exception exp, string err)
        {
            // Configuration load failures are shown through the organization-selection error path.
            ShowErrorInSelectOrgAfterLoadConfig(err);
        }

        protected override void OnDisposing(bool managed)
        {
            base.OnDisposing(managed);
            // Removes the two registrations the constructor made for this provider. The other
            // services stay registered.
            ServiceDirector.SetService<ILogonSessionController>(null);
            ServiceDirector.SetService<ILoginInterupted>(null);
        }

        /// <summary>
        /// Shows the error in select org after load config.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        protected virtual void ShowErrorInSelectOrgAfterLoadConfig(string errMsg)
        {
            // With a public configuration loaded, a logoff is forced. The selection error is shown
            // in the wizard in either case.
            if (ConsoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.CachedLoginConfigurationFailure, false)
                { Tag = errMsg });
            }

            RunOnMainThread(new MethodInvoker(
                delegate
                {
                    frmLogin wizard = GetLoginForm();
                    wizard.ShowOrganizationSelectionError(errMsg);

                    wizard.PopupWindow();
                }));
        }

        /// <summary>
        /// Completes the login after a successful sign in.
        /// </summary>
        /// <returns></returns>
        protected override async Task OnSuccessfullLogin()
        {
            // Order matters: the base class completes the login, the sign-in is audited, and only
            // then is the form closed and the waiter released on the main thread.
            await base.OnSuccessfullLogin();

            await ReportLoginToAudit("Sign In");

            RunOnMainThread(new MethodInvoker(this.FinalizePerformLogin));


        }

        protected override void OnCancelLogin()
        {
            // Saves the configuration, marks the session as disconnected and finalizes directly on
            // the calling thread.
            base.OnCancelLogin();

            ConsoleEngine.SaveConfiguration();
            CurrentSession.LoginMode = OnlineStatus.Disconnected;
            FinalizePerformLogin();
        }

        protected override void OnTokenAuthenticationError()
        {
            // The second argument is whether a public configuration is currently loaded.
            this.FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.TokenAuthenticationError, ConsoleEngine.PublicConfiguration.IsPublicConfigurationLoaded));
        }

        protected override void OnForceLogoff(SessionForceLogoffEventArgs e)
        {
            
            // The base class handles the logoff first. The reason is then mapped to one wizard
            // demand, and any reason not listed sets none.
            base.OnForceLogoff(e);
            LoginInteruptedEventArgs loginEvent = new LoginInteruptedEventArgs()
            {
                IsCachedLogin = this.CurrentSession.SessionContext.CachedLoginMode,
                Reason = e.Reason,
                Tag = e.Tag
            };
            switch (e.Reason)
            {
                case LogOffReason.EnvironmentIsExpired:
                case LogOffReason.UserIsDisabled:
                case LogOffReason.UserIsExpired:
                case LogOffReason.IdleUser:
                case LogOffReason.TokenAuthenticationError:
                case LogOffReason.CachedLoginActivlyRefused:
                case LogOffReason.CachedLoginAborted:
                case LogOffReason.QuickNtAccountLoginAborted:

                    // Example: IdleUser lands here and forces a fresh credential login.
                    // CachedLogonNeedEULA sets EnforceEULA, which DoSessionInteruptedByForceLogOff
                    // handles right away.
                    loginEvent.EnforceUserLogin = true;
                    break;
                case LogOffReason.StartUsingCentralConfiguration:
                case LogOffReason.CachedLoginNoOrganization:
                case LogOffReason.CachedLoginConfigurationFailure:
                case LogOffReason.AdvancedLoginFailed:
                    loginEvent.EnforceOrganizationSelection = true;
                    break;
                case LogOffReason.CachedLogonNeedEULA:
                    loginEvent.EnforceEULA = true;
                    break;
                case LogOffReason.ApplicationExpiredForOrganization:
                    loginEvent.EnforceApplicationExpired = true;
                    break;
            }

            SessionInteruptedByForceLogOff(loginEvent);
        }

        #endregion

        #region - ILogonSessionController -
        /// <summary>
        /// The explicit interface members pass straight through to the base class members of the
        /// same name.
        /// </summary>
        LogInEngine ILogonSessionController.LoginEngine
        {
            get { return LoginEngine; }
        }

        OnlineStatus ILogonSessionController.LoginMode
        {
            get { return LoginMode; }
        }

        bool ILogonSessionController.IsInLoginProcess
        {
            get { return IsInLoginProcess; }
        }

        OperationRequest ILogonSessionController.StartOperation(OperationType type,
            object request, OperationResponseCallBack callback)
        {
            return StartOperation(type, request, callback);
        }

        void ILogonSessionController.TraceLoginServerInfo()
        {
            this.TraceLoginServerInfo();
        }

        void ILogonSessionController.LoadConfiguration()
        {
            this.LoadConfiguration();
        }

        #endregion
    }
}
