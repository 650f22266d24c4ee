/*
 * Coordinates a desktop client's sign-in session: it wraps a LogInEngine for server calls and
 * relays events from the console engine's configuration adapter, configuration manager and
 * restrictions manager to its own subscribers, with itself as sender. The constructor builds the
 * engine and a cycle timer that runs a periodic check-in and a periodic simulated login.
 * InitPublicEngine then attaches a console engine, and most configuration and license members
 * depend on that step. GoToLogin raises BeforeLoginStart and PerformLogin, and the UI answers
 * through FinalizePerformLogin, which either finishes the login or cancels it. LogOff and
 * ResetLoginObject undo the per-login state so the same object can serve another login.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.DirectoryServices;
using System.Diagnostics;
using System.Management;

using libCalnoRixCommonLIB;
using ZalriVio.WCFConnector;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WCFConnector.DataContracts.Base;
using ZalriVio.WCFConnector.DataContracts.Performance.DataCompression;

using UserManagement.Agent.DataContracts;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ClientVersion;
using UserManagement.DataContracts.Organization;
using UserManagement.Payment;
using UserManagement.Promotions;

using CalnoRix.Configuration;
using CalnoRix.Configuration.Events;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.Core.Security;

namespace CalnoRix.ZalriVio.Login
{
    /// <summary>
    /// Holds one login session's state. Engine is created in the constructor. ConsoleEngine stays
    /// null until InitPublicEngine is called, so ConfigurationManager, ConfigurationAdapter and
    /// RestrictionsManager return null before that call.
    /// </summary>
    public class LoginObject
    {
        #region Constants

        private const int LastUserInputForCheckIn = 300000;
        /// <summary>
        /// The value is 60 * 24 = 1440. It is the Cycle of the simulate-login task in
        /// InitCycleTimer, and CheckInOperation also compares the session idle time in minutes
        /// against it.
        /// </summary>
        private const int TwentyFourHours = 60 * 24;

        #endregion

        #region Fields

        /// <summary>
        /// The {0} placeholder is not filled in here: LoadPublicConfiguration passes this string
        /// unformatted to the instance descriptor whenever OrgConfigInfo has no
        /// ConfigurationServerUrl.
        /// </summary>
        public const string DefaultConfigurationServerUrl = "https://{0}/Configuration.WS/ConfigurationWebService.asmx";

        /// <summary>
        /// Set on the first CertificateUnavailabe notification and never cleared, so each
        /// LoginObject writes that warning to the event log at most once.
        /// </summary>
        bool certificateUnavailableMessageLoged = false;
        /// <summary>
        /// Guards the check-and-set of certificateUnavailableMessageLoged, so concurrent
        /// notifications cannot both see the flag as false.
        /// </summary>
        object certificatelogGuard = new object();

        #endregion

        #region Members

        /// <summary>
        /// File name only; UpdateLoginCookieWithSecuredOrg joins it to Utils.PersistentFolder to
        /// locate the cached login file.
        /// </summary>
        public string LoginCacheName
        {
            get
            {
                return "LastLogin.xml";
            }
        }

        //to present in login
        public OrganizationInfo OfflineOrganization { get; set; }

        /// <summary>
        /// Passed to Engine.Init in GoToLogin, with its {0} placeholder still unformatted at that
        /// point.
        /// </summary>
        string ZalriVioSupportServiceUrl= "https://{0}/ZalriVioSupport/ZalriVioSupport.asmx";//this value will be overrided by the LogInEngine internal mechanizem of public service discovery
        /// <summary>
        /// Assigned only in the constructor, because the setter is private; Close disposes it but
        /// does not clear the reference.
        /// </summary>
        public LogInEngine Engine { get; private set; }
        /// <summary>
        /// Read straight from the engine on each access, so it reflects whatever account the engine
        /// currently holds, or null when Engine is null.
        /// </summary>
        public UserAccount CurrentAccount 
        { 
            get
            {
                if (Engine == null)
                    return null;
                return Engine.CurrentAccount;
            }
        }

        public OrganizationInfo CurrentOrganization 
        {
            get
            {
                if (Engine == null)
                    return null;
                return Engine.CurrentOrganization;
            }
        }

        public bool IsSelectedOrgNew { get; set; }
        /// <summary>
        /// Captured before FinalizePerformLogin and pushed into the restrictions manager by
        /// ContinueToLogin; ResetLoginObject sets it back to null.
        /// </summary>
        public License.WS.Shared.DataContracts.LicenseInfo LicenseInfo { get; set; }
        /// <summary>
        /// Applied as RestrictionsManager.EnvironmentGuid in ContinueToLogin and cleared by
        /// ResetLoginObject.
        /// </summary>
        public string EnvGuid { get; set; }
        /// <summary>
        /// Written by GoToLogin with the same address it gives the engine as RedirectorAddress.
        /// </summary>
        public string handshakeAddress { get; set; }

        public bool bInitializedLoginFormOnce { get; set; }

        public bool bSelectedOrg { get; set; }

        public bool ShowDetailedExceptions { get; set; }

        public CalnoRix.ZalriVio.Client.paConsoleEngine ConsoleEngine { get; set; }

        /// <summary>
        /// When set, ContinueToLogin applies its condition value and duration; when null, the
        /// promotion is disabled.
        /// </summary>
        public PromotionInfo PromotionInfo { get; set; }

        public System.Windows.Forms.Form ActiveLoginForm { get; set; }

        #region OrgConfigInfo feature

        /// <summary>
        /// Filled from the login cache by Engine_LoadLicenseInfoFromCache, replaced with the
        /// default in LoadPublicConfiguration when null, and reset to null by ResetLoginObject.
        /// </summary>
        public OrgConfigInfo OrgConfigInfo { get; set; }
        /// <summary>
        /// Set to true only when license info was loaded from the cache; ResetLoginObject leaves it
        /// unchanged.
        /// </summary>
        public bool LoadCacheCookies { get; set; }

        #endregion

        #region Getters

        /// <summary>
        /// Reports Offline when there is no engine; otherwise it reports the engine's own mode.
        /// </summary>
        public OnlineStatus LoginMode
        {
            get
            {
                if (Engine == null)
                    return OnlineStatus.Offline;
                return Engine.LoginMode;
            }
        }

        /// <summary>
        /// Forwards to the console engine, so the value is null until InitPublicEngine supplies
        /// one.
        /// </summary>
        public CalnoRix.ZalriVio.Client.ConfigurationManager ConfigurationManager
        {
            get 
            {
                if (ConsoleEngine == null)
                    return null;
                return ConsoleEngine.ConfigurationManager;
            }
        }

        public ConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> ConfigurationAdapter
        {
            get
            {
                if (ConsoleEngine == null)
                    return null;
                return ConsoleEngine.ConfigurationAdapter;
            }
        }

        public LicenseRestrictionsManager RestrictionsManager
        {
            get 
            {
                if (ConsoleEngine == null)
                    return null;
                return ConsoleEngine.RestrictionsManager;
            }
        }

        /// <summary>
        /// Built in the constructor by InitCycleTimer; OnLoginChanged enables it only for a
        /// non-peer login and disables it on logoff.
        /// </summary>
        public CalnoRix.ZalriVio.Client.CycleTimer.CycleTimer CycleTimer { get; private set; }

        /// <summary>
        /// Holds the user's cloud-service choices read by IsUserDismissedCloudServices;
        /// ResetLoginObject clears it through ResetLoginState.
        /// </summary>
        public LoginStateObject LoginStateObject { get; private set; }

        #endregion

        /// <summary>
        /// True only when every part holds: no shared configuration, the organization does not
        /// require local configuration, the client is online, and the user either hid the upgrade
        /// prompt or turned cloud service off. It reads OrgConfigInfo directly, so that property
        /// must be set before this is read.
        /// </summary>
        public bool IsUserDismissedCloudServices
        {
            get
            {
                return !HasSharedConfiguration && !OrgConfigInfo.MustUseLocalConfig &&
                    LoginMode == OnlineStatus.Online &&
                    (LoginStateObject.UpgradeConfigurationDontShow || !LoginStateObject.UseCloudService);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from ConfigurationAdapter_BeforePublishing with the adapter's event arguments and
        /// this object as sender.
        /// </summary>
        public event EventHandler<SharedConfigurationDiscoveredEventArgs> SharedConfigurationFound;

        /// <summary>
        /// Each public event below keeps its handlers in a private delegate field through explicit
        /// add and remove accessors; the matching Fire or adapter handler method invokes that field
        /// after a null check.
        /// </summary>
        event EventHandler<WaitForVersionEventArgs> BeginWaitingForVersionEventHandlres;
        public event EventHandler<WaitForVersionEventArgs> BeginWaitingForVersion
        {
            add
            {
                BeginWaitingForVersionEventHandlres += value;
            }

            remove
            {
                BeginWaitingForVersionEventHandlres -= value;
            }
        }

        event EventHandler<WaitForVersionEventArgs> WaitingForVersionProgressEventHandlres;
        public event EventHandler<WaitForVersionEventArgs> WaitingForVersionProgress
        {
            add
            {
                WaitingForVersionProgressEventHandlres += value;
            }

            remove
            {
                WaitingForVersionProgressEventHandlres -= value;
            }
        }

        event EventHandler<WaitForVersionEventArgs> EndWaitingForVersionEventHandlres;
        public event EventHandler<WaitForVersionEventArgs> EndWaitingForVersion
        {
            add
            {
                EndWaitingForVersionEventHandlres += value;
            }

            remove
            {
                EndWaitingForVersionEventHandlres -= value;
            }
        }

        event EventHandler<ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>> AfterPublishEventHandlers;
        public event EventHandler<ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>> AfterPublish
        {
            add
            {
                AfterPublishEventHandlers += value;
            }

            remove
            {
                AfterPublishEventHandlers -= value;
            }
        }

        event EventHandler<CalnoRix.Configuration.Events.PublishFailedEventArgs> FailedToPublishEventHandlers;
        public event EventHandler<CalnoRix.Configuration.Events.PublishFailedEventArgs> PublishFailed
        {
            add
            {
                FailedToPublishEventHandlers += value;
            }

            remove
            {
                FailedToPublishEventHandlers -= value;
            }
        }

        event EventHandler<CalnoRix.Configuration.Events.PublishConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>> BeforePublishEventHandlers;
        public event EventHandler<CalnoRix.Configuration.Events.PublishConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>> BeforePublish
        {
            add
            {
                BeforePublishEventHandlers += value;
            }

            remove
            {
                BeforePublishEventHandlers -= value;
            }
        }

        event EventHandler<BeforeCheckInEventArgs> BeforeCheckInHandlers;
        public event EventHandler<BeforeCheckInEventArgs> BeforeCheckIn 
        {
            add
            {
                BeforeCheckInHandlers += value;
            }

            remove
            {
                BeforeCheckInHandlers -= value;
            }
        }

        event EventHandler<SimulateLoginLogoffEventArgs> SimulateLoginLogoffHandlers;
        public event EventHandler<SimulateLoginLogoffEventArgs> SimulateLoginLogoff
        {
            add
            {
                SimulateLoginLogoffHandlers += value;
            }

            remove
            {
                SimulateLoginLogoffHandlers -= value;
            }
        }

        /// <summary>
        /// Unlike the other events, this one keeps no handlers here: add and remove go straight to
        /// the engine's CertificateError event.
        /// </summary>
        public event EventHandler<CertificateErrorEventArgs> CertificateError
        {
            add
            {
                if (Engine != null)
                    Engine.CertificateError += value; 
            }
            
            remove
            {
                if (Engine != null)
                    Engine.CertificateError -= value;  
            }
        }

        /// <summary>
        /// Raised by StartLoginOperation just before PerformLogin, with the same argument object.
        /// </summary>
        event EventHandler<StartLoginEventArgs> BeforeLoginStartEventHandlers;
        public event EventHandler<StartLoginEventArgs> BeforeLoginStart      
        {
            add
            {
                BeforeLoginStartEventHandlers += value;
            }

            remove
            {
                BeforeLoginStartEventHandlers -= value;
            }
        }

        /// <summary>
        /// The UI side of login subscribes here; it is expected to end the flow by calling
        /// FinalizePerformLogin.
        /// </summary>
        event EventHandler<StartLoginEventArgs> PerformLoginHandlers;
        public event EventHandler<StartLoginEventArgs> PerformLogin
        {

            add
            {
                PerformLoginHandlers += value;
            }
            
            remove
            {
                PerformLoginHandlers -= value;
            }
        }

        /// <summary>
        /// Raised by FinalizePerformLogin after saving configuration whenever the login is not
        /// continued.
        /// </summary>
        event EventHandler CancelLoginHandlers;
        public event EventHandler CancelLogin
        {
            add
            {
                CancelLoginHandlers += value;
            }

            remove
            {
                CancelLoginHandlers -= value;
            }
        }

        /// <summary>
        /// Raised at the end of ContinueToLogin, after user info, license info and timers are set.
        /// </summary>
        event EventHandler AfterFinishLoginHandlers;
        public event EventHandler AfterFinishLogin
        {
            add
            {
                AfterFinishLoginHandlers += value;
            }

            remove
            {
                AfterFinishLoginHandlers -= value;
            }
        }

        /// <summary>
        /// Raised by CheckInOperation when a free-license session has been idle for more than 1440
        /// minutes.
        /// </summary>
        event EventHandler LogOffFreeUserIdleHandlers;
        public event EventHandler LogOffFreeUserIdle
        {
            add
            {
                LogOffFreeUserIdleHandlers += value;
            }

            remove
            {
                LogOffFreeUserIdleHandlers -= value;
            }
        }

        #region RestrictionsManager Events
        /// <summary>
        /// Raised one minute after the restrictions manager reports crossed restrictions, through
        /// the console engine's MultiTaskTimer.
        /// </summary>
        event EventHandler evntCrossRestrictionsRevisitHandlers;
        public event EventHandler evntCrossRestrictionsRevisit
        {
            add
            {
                evntCrossRestrictionsRevisitHandlers += value;
            }

            remove
            {
                evntCrossRestrictionsRevisitHandlers -= value;
            }
        }

        /// <summary>
        /// Raised one minute after the restrictions manager asks for the license-expiry message,
        /// through the same delayed-task path.
        /// </summary>
        event EventHandler evntLicenseAboutToExpireRevisitHandlers;
        public event EventHandler evntLicenseAboutToExpireRevisit
        {
            add
            {
                evntLicenseAboutToExpireRevisitHandlers += value;
            }

            remove
            {
                evntLicenseAboutToExpireRevisitHandlers -= value;
            }
        }

        /// <summary>
        /// This event and the two below are relayed at once, with no delay, from the restrictions
        /// manager events of the same name.
        /// </summary>
        event EventHandler evntExceedsClassCOn86PlatformHandlers;
        public event EventHandler evntExceedsClassCOn86Platform
        {
            add
            {
                evntExceedsClassCOn86PlatformHandlers += value;
            }

            remove
            {
                evntExceedsClassCOn86PlatformHandlers -= value;
            }
        }

        event EventHandler evntPromotionConditionIsOkNowHandlers;
        public event EventHandler evntPromotionConditionIsOkNow
        {
            add
            {
                evntPromotionConditionIsOkNowHandlers += value;
            }

            remove
            {
                evntPromotionConditionIsOkNowHandlers -= value;
            }
        }

        event EventHandler evntLicenseAboutToExpireShowBarHandlers;
        public event EventHandler evntLicenseAboutToExpireShowBar
        {
            add
            {
                evntLicenseAboutToExpireShowBarHandlers += value;
            }

            remove
            {
                evntLicenseAboutToExpireShowBarHandlers -= value;
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The engine and the cycle timer exist once this constructor returns, but the console
        /// engine does not, so config and license work must wait for InitPublicEngine.
        /// </summary>
        public LoginObject()
        {
            Engine = new LogInEngine();
            Engine.AffectiveLoginServerChanged += new EventHandler(Engine_AffectiveLoginServerChanged);
            Engine.CertificateUnavailabe += new EventHandler(Engine_CertificateUnavailabe);

            // The engine gets a traffic source ID only when the file comment is valid; otherwise
            // it keeps whatever value it already has.
            if (Utils.FileComment.IsValid)
            {
                Engine.TraficSourceID = Utils.FileComment.HashId;
            }
            Engine.AppVersion = Utils.Version.ToString();
            LoginStateObject = new LoginStateObject();
            InitCycleTimer();

            // Starts the idle-input tracking whose SessionIdleTime CheckInOperation later reads
            // for the free-user idle logoff.
            CalnoRix.General.IdleInputTime.MonitorProcessIdleTime();

            #region Login engine cache

            // If the engine loads cached license data before InitPublicEngine has run, the handler
            // finds ConsoleEngine null and ignores it.
            Engine.LoadLicenseInfoFromCache += new EventHandler<LoadLicenseInfoFromCacheEventArgs>(Engine_LoadLicenseInfoFromCache);

            #endregion
        }

        /// <summary>
        /// Any exception, including a failure to write to the event log, is swallowed, so a logging
        /// problem never reaches the engine that raised the notification.
        /// </summary>
        void Engine_CertificateUnavailabe(object sender, EventArgs e)
        {
            try
            {
                lock (certificatelogGuard)
                {
                    // The check and the flag update happen together under the lock; the event log
                    // write happens outside it, so the lock is never held during I/O.
                    if (certificateUnavailableMessageLoged)
                        return;

                    certificateUnavailableMessageLoged = true;
                }

                // Writes a warning with event ID 1005, the same ID OnSetOrganizationIsSecured uses
                // for its failure warning.
                EventLog.WriteEntry("GarmeRo", 
                            "At least one https request was responded with null certificate.",
                            EventLogEntryType.Warning,
                            1005);
            }
            catch { }
        }

        /// <summary>
        /// Each time the engine picks a different login server, the redirector URLs in Utils are
        /// rebuilt to point at it.
        /// </summary>
        void Engine_AffectiveLoginServerChanged(object sender, EventArgs e)
        {
            SetAffectiveLoginServerToAllServers();
        }

        /// <summary>
        /// Registers two tasks: the check-in with Cycle 5 and the simulated login with Cycle 1440.
        /// Neither runs until OnLoginChanged enables the timer.
        /// </summary>
        private void InitCycleTimer()
        {
            CycleTimer = new CalnoRix.ZalriVio.Client.CycleTimer.CycleTimer();

            Action checkInOperation = new Action(CheckInOperation);
            CycleTimer.Tasks.Add(new CalnoRix.ZalriVio.Client.CycleTimer.CycleTimerTask() { Cycle = 5, Method = checkInOperation, Args = null });

            Action simulateLoginOperation = new Action(SimulateLoginOperation);
            CycleTimer.Tasks.Add(new CalnoRix.ZalriVio.Client.CycleTimer.CycleTimerTask() { Cycle = TwentyFourHours, Method = simulateLoginOperation, Args = null });
        }

        /// <summary>
        /// Run by the cycle timer. It gathers license counters and configuration state into the
        /// console engine's CheckInData, encrypts that data into a cookie string, and reports it to
        /// the engine. Every exception is traced and swallowed, so a failed check-in does not stop
        /// later cycles.
        /// </summary>
        public void CheckInOperation()
        {
            try
            {
                // Check-in only happens while online; peer and offline sessions skip it.
                if (Engine == null || LoginMode != OnlineStatus.Online)
                    return;

                BeforeCheckInEventArgs eventArgs = new BeforeCheckInEventArgs();
                // Subscribers can set Cancel to skip this round; they also supply the foreground
                // and active-form flags copied below.
                FireBeforeCheckIn(eventArgs);
                if (eventArgs.Cancel)
                    return;

                // The same CheckInData object is reused on every cycle and updated in place, not
                // rebuilt.
                UserManagement.CheckInData.CheckInData data = ConsoleEngine.CheckInData;
                data.IsCheckInOnForeground = eventArgs.IsCheckInOnForeground;
                data.IsActiveForm = eventArgs.IsActiveForm;
                data.IsCheckInProcessOnForeground = eventArgs.IsCheckInProcessOnForeground;
                data.IsCheckInSessionOnForeground = eventArgs.IsCheckInSessionOnForeground;
                string cookie = null;
                // The restrictions table version is read before the restrictions snapshot below is
                // taken, and it is sent alongside the cookie.
                string tableVersion = ConsoleEngine.RestrictionsManager.TableVersion;

                global::ZalriVio.WCFConnector.Engines.Restrictions restrictions = RestrictionsManager.GetRestrictionsForCheckIn();
                // Server, terminal server and workstation counts from the snapshot feed the
                // counters, and the snapshot also decides the check-in type.
                data.UpdateCounters(restrictions.GPServersCount, restrictions.TertminalServersCount, restrictions.WorkStationsCount);

                data.CountSessions = restrictions.ConnectedUserSessionsCount;
                data.TotalLicenseConsumption = restrictions.SessionsGrade;
                data.TerminalServerSessions = restrictions.TerminalServerSessions;

                data.CheckInType = RestrictionsManager.GetCheckInTypeByRestrictions(restrictions);

                #region Public configuration
                CalnoRix.Configuration.Services.ServiceProviderDescriptor configServiceDescriptor =
                    ConfigurationManager.CurrentConfigurationServiceDescriptor;

                // When no configuration service descriptor is known, ConfigurationService keeps
                // its value from the previous check-in.
                if (configServiceDescriptor != null)
                    data.ConfigurationService = configServiceDescriptor.ConfigurationServerName;

                data.HasSharedConfig = HasSharedConfiguration;
                data.IsSecuredOrg = ConfigurationManager.HasCustomSecurityPolicy;

                data.PrefferedServerAccessError = ConfigurationManager.PrefferedServerAccessError;
                data.PrefferedServerAccessErrorCount = ConfigurationManager.PrefferedServerAccessErrorCount;

                #endregion

                // Every field must be filled before this line, because the cookie is built from
                // the data as it stands at this point.
                cookie = data.GetCheckInDataEncryptedString();
                Engine.CheckInReliableSession(	tableVersion,
                                                data.CheckInType,
                                                cookie,
                                                Utils.Version.ToString());

                // The cast truncates, so an idle time of 1440.9 minutes becomes 1440, which does
                // not exceed the threshold; 1441 minutes or more does.
                int idleTimeInMinutes = (int)CalnoRix.General.IdleInputTime.SessionIdleTime.TotalMinutes;
                // Only free-license sessions are logged off for idleness; licensed sessions still
                // check in but are never signalled here.
                if (idleTimeInMinutes > TwentyFourHours && RestrictionsManager.IsFreeLicense)
                {
                    FireLogOffFreeUserIdle();
                }
                
                // Both resets run only after a successful report; if any earlier step throws, the
                // flags and the max status carry over to the next cycle.
                data.ResetBooleans();
                ConsoleEngine.RestrictionsManager.ResetMaxStatus();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during CheckInOperation. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        private void FireLogOffFreeUserIdle()
        {
            if (LogOffFreeUserIdleHandlers != null)
                LogOffFreeUserIdleHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Run by the cycle timer. It asks the server, asynchronously, for a simulated login so
        /// that license data stays current; the answer arrives in OnSimulateLogInResponse.
        /// </summary>
        void SimulateLoginOperation()
        {
            try
            {
                // This reads Engine without a null check, unlike CheckInOperation; any exception
                // still ends in the trace below.
                if (Engine.LoginMode != OnlineStatus.Online)
                    return;

                SimulateLogInRequest request = new SimulateLogInRequest();

                Engine.StartOperation(new OperationRequest()
                {
                    CallBack = OnSimulateLogInResponse,
                    Request = request,
                    Type = OperationType.SimulateLogIn
                });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during SimulateLoginOperation. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Runs as the engine's callback. Failures are only traced. A response that names a logoff
        /// reason ends the session through the event and skips the license update.
        /// </summary>
        void OnSimulateLogInResponse(OperationResponse response)
        {
            if (!response.Success)
            {
                Trace.WriteLine("Error on SimulateLogIn. " + response.ErrorData);
                return;
            }

            SimulateLogInResponse simulateLoginResponse = response.Response as SimulateLogInResponse;
            // Unknown means the server gave no reason to log off; any other value goes to
            // SimulateLoginLogoff subscribers together with the full response.
            if (simulateLoginResponse.LogOffReason != UserManagement.DataContracts.LogOffReason.Unknown)
            {
                FireSimulateLoginLogoff(simulateLoginResponse);
                return;
            }

            // A missing license is replaced with the restrictions manager's default before it is
            // applied, so SetLicenseInfo is never given null here.
            if (simulateLoginResponse.LicenseInfo == null)
                simulateLoginResponse.LicenseInfo = LicenseRestrictionsManager.Default;

            if (ConsoleEngine.RestrictionsManager != null )
            {
                ConsoleEngine.RestrictionsManager.SetLicenseInfo(simulateLoginResponse.LicenseInfo);
                ConsoleEngine.RestrictionsManager.EnvironmentGuid = simulateLoginResponse.EnvironmentGuid; 
            }
        }

        /// <summary>
        /// Passes the server response to subscribers inside the event arguments so they can read
        /// the logoff reason.
        /// </summary>
        void FireSimulateLoginLogoff(SimulateLogInResponse loginResponse)
        {
            if (SimulateLoginLogoffHandlers != null)
            {
                SimulateLoginLogoffEventArgs e = new SimulateLoginLogoffEventArgs() { loginResponse = loginResponse };
                SimulateLoginLogoffHandlers(this, e);
            }
        }

        void FireBeforeCheckIn(BeforeCheckInEventArgs e)
        {
            if (BeforeCheckInHandlers != null)
                BeforeCheckInHandlers(this, e);
        }

        #region Login engine cache

        /// <summary>
        /// Copies license data and the organization configuration fields from the engine's cache
        /// into this object, but only once a console engine with a restrictions manager exists.
        /// </summary>
        void Engine_LoadLicenseInfoFromCache(object sender, LoadLicenseInfoFromCacheEventArgs e)
        {
            if (ConsoleEngine != null && ConsoleEngine.RestrictionsManager != null)
            {
                ConsoleEngine.RestrictionsManager.SetLicenseInfo(e.LicenseInfo);
                // OrgConfigInfo is first set to the default and then overwritten field by field
                // from the cache, so fields the cache does not carry keep their default values.
                OrgConfigInfo = OrgConfigInfo.Default;
                OrgConfigInfo.ConfigurationServers = e.ConfigurationServers;
                OrgConfigInfo.HasSharedConfig = e.HasSharedConfig;
                OrgConfigInfo.IsSecuredOrg = e.IsSecuredOrg;
                OrgConfigInfo.ConfigurationServerUrl = e.ConfigurationServerUrl;

                LoadCacheCookies = true;
            }
        }

        #endregion

        #endregion

        #region Public configuration

        /// <summary>
        /// Subscribes this object to the adapter and manager events it relays. Calling it again
        /// would add the handlers a second time, so each event would then be relayed twice.
        /// </summary>
        private void InitConfigurationEvents()
        {
            ConfigurationAdapter.SharedConfigurationFound += new EventHandler<SharedConfigurationDiscoveredEventArgs>
                (ConfigurationAdapter_BeforePublishing);

            ConfigurationAdapter.BeginWaitingForVersion += new EventHandler<WaitForVersionEventArgs>
                (ConfigurationAdapter_BeginWaitingForVersion);

            ConfigurationAdapter.WaitingForVersionProgress += new EventHandler<WaitForVersionEventArgs>
                (ConfigurationAdapter_WaitingForVersionProgress);

            ConfigurationAdapter.EndWaitingForVersion += new EventHandler<WaitForVersionEventArgs>
                (ConfigurationAdapter_EndWaitingForVersion);

            ConfigurationAdapter.AfterPublish += new EventHandler<ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>>
                (ConfigurationAdapter_AfterPublish);

            ConfigurationAdapter.PublishFailed += new EventHandler<PublishFailedEventArgs>
                (ConfigurationAdapter_PublishFailed);

            ConfigurationAdapter.BeforePublish += new EventHandler<PublishConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration>>
                (ConfigurationAdapter_BeforePublish);

            ConfigurationManager.HasCustomSecurityChanged += new EventHandler(ConfigurationManager_HasCustomSecurityChanged);
        }

        /// <summary>
        /// Connects the restrictions manager events to the relay handlers; like
        /// InitConfigurationEvents, it should run once per console engine.
        /// </summary>
        private void InitRestrictionsManagerEvents()
        {
            #region RestrictionsManager Events

            RestrictionsManager.RestrictionsManagerEvents.CrossedRestrictions += new EventHandler<CrossedRestrictionsEventArgs>(oEngine_evntCrossRestrictions);
            RestrictionsManager.RestrictionsManagerEvents.LicenseAboutToExpireShowMsg += new EventHandler(oEngine_evntLicenseAboutToExpireShowMsg);
            RestrictionsManager.RestrictionsManagerEvents.ExceedsClassCOn86Platform += new EventHandler(oEngine_evntExceedsClassCOn86Platform);
            RestrictionsManager.RestrictionsManagerEvents.PromotionConditionIsOkNow += new EventHandler(oEngine_evntPromotionConditionIsOkNow);
            RestrictionsManager.RestrictionsManagerEvents.LicenseAboutToExpireShowBar += new EventHandler(RestrictionsManagerEvents_LicenseAboutToExpireShowBar);

            #endregion
        }

        void RestrictionsManagerEvents_LicenseAboutToExpireShowBar(object sender, EventArgs e)
        {
            if (evntLicenseAboutToExpireShowBarHandlers != null)
                evntLicenseAboutToExpireShowBarHandlers(this, e);
        }

        /// <summary>
        /// The revisit is scheduled only if someone is subscribed right now; RevisitRestrictions
        /// checks again when it runs, because subscribers may have left during the minute.
        /// </summary>
        private void oEngine_evntCrossRestrictions(object sender, CrossedRestrictionsEventArgs e)
        {
            if (evntCrossRestrictionsRevisitHandlers != null)
            {
                // Schedules the revisit one minute from now on the console engine's timer with no
                // state argument; it is not raised inline.
                ConsoleEngine.MultiTaskTimer.AddTask(DateTime.Now.AddMinutes(1), new WaitCallback(RevisitRestrictions), null);
            }
        }

        /// <summary>
        /// Runs on the MultiTaskTimer one minute after the expiry message request, and ignores its
        /// state argument.
        /// </summary>
        private void LicenseAboutToExpireRevisitRestrictions(object state)
        {
            if (evntLicenseAboutToExpireRevisitHandlers != null)
                evntLicenseAboutToExpireRevisitHandlers(this, EventArgs.Empty);
        }

        private void RevisitRestrictions(object state)
        {
            if (evntCrossRestrictionsRevisitHandlers != null)
                evntCrossRestrictionsRevisitHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Follows the same one-minute delay as crossed restrictions, and schedules nothing when
        /// there are no revisit subscribers.
        /// </summary>
        private void oEngine_evntLicenseAboutToExpireShowMsg(object sender, EventArgs e)
        {
            if (evntLicenseAboutToExpireRevisitHandlers != null)
                ConsoleEngine.MultiTaskTimer.AddTask(DateTime.Now.AddMinutes(1), new WaitCallback(LicenseAboutToExpireRevisitRestrictions), null);
        }

        private void oEngine_evntExceedsClassCOn86Platform(object sender, EventArgs e)
        {
            if (evntExceedsClassCOn86PlatformHandlers != null)
                evntExceedsClassCOn86PlatformHandlers(this, EventArgs.Empty);
        }

        private void oEngine_evntPromotionConditionIsOkNow(object sender, EventArgs e)
        {
            if (evntPromotionConditionIsOkNowHandlers != null)
                evntPromotionConditionIsOkNowHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Must be called before anything that touches ConfigurationManager, ConfigurationAdapter
        /// or RestrictionsManager, such as CheckInOperation, LoadPublicConfiguration,
        /// ContinueToLogin or LogOff. The order matters: the two Init methods read those properties
        /// through the engine stored first.
        /// </summary>
        public void InitPublicEngine(CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
            ConsoleEngine = engine;
            InitConfigurationEvents();
            InitRestrictionsManagerEvents();
        }

        /// <summary>
        /// Despite its name, this handles the adapter's SharedConfigurationFound event and
        /// re-raises it with this object as sender.
        /// </summary>
        void ConfigurationAdapter_BeforePublishing(object sender, SharedConfigurationDiscoveredEventArgs e)
        {
            if (SharedConfigurationFound != null)
                SharedConfigurationFound(this, e);
        }

        void ConfigurationAdapter_EndWaitingForVersion(object sender, WaitForVersionEventArgs e)
        {
            if (EndWaitingForVersionEventHandlres != null)
                EndWaitingForVersionEventHandlres(this, e);
        }

        void ConfigurationAdapter_WaitingForVersionProgress(object sender, WaitForVersionEventArgs e)
        {
            if (WaitingForVersionProgressEventHandlres != null)
                WaitingForVersionProgressEventHandlres(this, e);
        }

        void ConfigurationAdapter_BeginWaitingForVersion(object sender, WaitForVersionEventArgs e)
        {
            if (BeginWaitingForVersionEventHandlres != null)
                BeginWaitingForVersionEventHandlres(this, e);
        }

        void ConfigurationAdapter_AfterPublish(object sender, ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration> e)
        {
            FireAfterPublish(e);
        }

        private void FireAfterPublish(ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration> e)
        {
            if (AfterPublishEventHandlers != null)
                AfterPublishEventHandlers(this, e);
        }

        void ConfigurationAdapter_PublishFailed(object sender, PublishFailedEventArgs e)
        {
            FirePublishFailed(e);
        }

        private void FirePublishFailed(PublishFailedEventArgs e)
        {
            if (FailedToPublishEventHandlers != null)
                FailedToPublishEventHandlers(this, e);
        }


        void ConfigurationAdapter_BeforePublish(object sender, PublishConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration> e)
        {
            FireBeforePublish(e);
        }

        private void FireBeforePublish(PublishConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration> e)
        {
            if (BeforePublishEventHandlers != null)
                BeforePublishEventHandlers(this, e);
        }

        /// <summary>
        /// When the custom security policy changes, the cached login file is updated first and then
        /// the server is told. Any error is logged as a warning and does not reach the
        /// configuration manager.
        /// </summary>
        void ConfigurationManager_HasCustomSecurityChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateLoginCookieWithSecuredOrg();
                SetOrganizationIsSecured();
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Error during set cusom security changed. {0}", CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Changes the on-disk login cache only; the server-side organization setting is handled by
        /// SetOrganizationIsSecured.
        /// </summary>
        private void UpdateLoginCookieWithSecuredOrg()
        {
            CachedLoginData.SetIsSecuredOrg(Utils.PersistentFolder + "\\" + LoginCacheName);
        }

        /// <summary>
        /// Sends the organization's secured flag to the server and, for a secured organization,
        /// raises the minimum client version when needed. The reply goes to
        /// OnSetOrganizationIsSecured.
        /// </summary>
        void SetOrganizationIsSecured()
        {
            OrgConfigInfo.IsSecuredOrg = ConfigurationManager.HasCustomSecurityPolicy;

            SetOrgConfigRequest request = new SetOrgConfigRequest() { OrgConfigInfo = OrgConfigInfo, SetIsSecuredOrg = true };
            if (OrgConfigInfo.IsSecuredOrg)
            {
                if (string.IsNullOrEmpty(OrgConfigInfo.MinAppVersion) ||
                    Utils.CompareVersions(OrgConfigInfo.MinAppVersion, "2.0.0.0") < 0)
                {
                    OrgConfigInfo.MinAppVersion = "2.0.0.0";
                    request.SetMinAppVersion = true;
                }
            }

            StartOperation(OperationType.SetOrgConfig, request, OnSetOrganizationIsSecured);
        }

        /// <summary>
        /// Success is silent; a failure is written to the event log as a warning with the error
        /// data from the server.
        /// </summary>
        void OnSetOrganizationIsSecured(OperationResponse response)
        {
            if (response.Success)
                return;

            string message = "Error during set organization secured. " + response.ErrorData;
            EventLog.WriteEntry("GarmeRo", message, EventLogEntryType.Warning, 1005);
        }

        #endregion


        /// <summary>
        /// Public entry point that sends no tag; the private overload does the work.
        /// </summary>
        public void StartOperation(OperationType type, object request, OperationResponseCallBack callback)
        {
            StartOperation(type, request, null, callback);
        }

        /// <summary>
        /// Packs the arguments into an OperationRequest and hands it to the engine, which later
        /// calls the callback with an OperationResponse.
        /// </summary>
        private void StartOperation(OperationType type, object request, object tag, OperationResponseCallBack callback)
        {
            OperationRequest serverRequest = new OperationRequest()
            {
                Type = type,
                Request = request,
                CallBack = callback,
                Tag = tag,
            };

            Engine.StartOperation(serverRequest);
        }

        /// <summary>
        /// Needs InitPublicEngine first, since it dereferences ConfigurationManager without a
        /// check.
        /// </summary>
        public bool IsConfigurationLoaded
        {
            get
            {
                return ConfigurationManager.IsConfigurationLoaded;
            }
        }

        /// <summary>
        /// Builds an instance descriptor from OrgConfigInfo and asks the configuration manager to
        /// load public configuration with it. A null OrgConfigInfo is replaced with the default
        /// first, so the steps below always have settings to read.
        /// </summary>
        public void LoadPublicConfiguration(bool dontWantPublicConfigurationFeature)
        {
            if (OrgConfigInfo == null)
                OrgConfigInfo = OrgConfigInfo.Default;
            
            ConfigurationManager.SyncLoopInterval = OrgConfigInfo.SyncLoopInterval;

            CalnoRix.ZalriVio.Client.ZalriVioInstanceDescriptor instanceDescriptor =
                new CalnoRix.ZalriVio.Client.ZalriVioInstanceDescriptor(Engine, OrgConfigInfo, dontWantPublicConfigurationFeature);

            // Computed after OrgConfigInfo is ensured above, so the property sees a non-null
            // value.
            instanceDescriptor.IsUserDismmisedCloudServices = IsUserDismissedCloudServices;
            
            // Uses the organization's own configuration server URL when it has one, and
            // DefaultConfigurationServerUrl otherwise.
            string url = !String.IsNullOrEmpty(OrgConfigInfo.ConfigurationServerUrl) ?
                OrgConfigInfo.ConfigurationServerUrl : DefaultConfigurationServerUrl;

            // Init runs before LoadPublicConfiguration so the descriptor already carries the URL
            // and the engine's proxy settings when loading starts.
            instanceDescriptor.Init(OrgConfigInfo, url, Engine.ProxySettings);
           
            ConfigurationManager.LoadPublicConfiguration(instanceDescriptor);
        }

        /// <summary>
        /// Determines if the domain identity revert is required (domain member but not domain user).
        /// </summary>
        /// <returns></returns>
        public static bool RequiresAlternativeDomainIdentity(out DomainConnectivityError domainConnectionInfo)
        {
            // The out value stays null only on the false path, where the domain was reached; each
            // true path sets it.
            domainConnectionInfo = null;

            // We run on a workstation or standalone server and the current account is local.
            if(Utils.IsLocalUser())
            {
                // A local account is treated as not being a domain member, and no error text is
                // recorded.
                domainConnectionInfo = new DomainConnectivityError() { Error = null, IsAccountDomainMember = false };
                return true;
            }

            // We've been passed a special command-line argument that indicates we need to use the default identity.
            CalnoRix.General.sxCommandLineArgs args = new CalnoRix.General.sxCommandLineArgs(Environment.GetCommandLineArgs());
            // The presence of an altEnvironment argument is enough, whatever its value; it is
            // reported the same way as a local user.
            if (args["altEnvironment"] != null)
            {
                domainConnectionInfo = new DomainConnectivityError() { Error = null, IsAccountDomainMember = false };
                return true;
            }

            CalnoRix.DS.dsDomain domain = null;
            try
            {
                // The domain lookup and RefreshCache both run inside the try; if RefreshCache
                // succeeds, the current credentials work and no alternative identity is needed.
                domain = CalnoRix.DS.Cache.dsCache.Domains.GetDomain();

                // Try and access the domain (with our current domain credentials).
                domain.oDE.RefreshCache();

                // We were able to enumerate the domain.
                return false;
            }
            catch (Exception ex)
            {
                // The error text names the domain when the lookup succeeded and only the refresh
                // failed; otherwise a generic message is used.
                string error = null;
                if (domain != null)
                    error = string.Format("Domain {0} seems to be unavailble.\r\n{1}", domain.sDNSName, CalnoRix.General.sxDebug.GetRecursiveException(ex));
                else
                    error = string.Format("Unable to access user domain.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(ex));

                // Marks the account as a domain member, because a domain account whose domain
                // cannot be reached still needs the alternative identity.
                domainConnectionInfo = new DomainConnectivityError() { Error = error, IsAccountDomainMember = true };
                return true;
            }
        }

        /// <summary>
        /// Starts a login with the given arguments, or with fresh ones when null is passed. The
        /// engine is initialized with the support service URL and redirector address before any
        /// login event is raised.
        /// </summary>
        public void GoToLogin(StartLoginEventArgs e)
        {
            if (e == null)
                e = new StartLoginEventArgs();

            string hanshakeAddress = "https://login.zalrivio.example/VersionRedirector/DraneNexService.asmx";

            Engine.Init(ZalriVioSupportServiceUrl, Utils.BaseEventSearcherUrl);

            // The same literal goes to both the engine and the public handshakeAddress property,
            // so they always match after this call.
            Engine.RedirectorAddress = handshakeAddress = hanshakeAddress;

            StartLoginOperation(e);
        }

        /// <summary>
        /// Both events get the same argument object, and BeforeLoginStart handlers always run
        /// before PerformLogin handlers.
        /// </summary>
        private void StartLoginOperation(StartLoginEventArgs e)
        {
            FireBeforeLoginStart(e);
            FirePerformLogin(e);

        }

        private void FirePerformLogin(StartLoginEventArgs e)
        {
            if (PerformLoginHandlers != null)
                PerformLoginHandlers(this, e);
        }

        /// <summary>
        /// When bContinueLogin is true, or when it is false but both registration flags are true,
        /// the login is completed. Every other case reaches the else branch with bContinueLogin
        /// false, so its condition always holds there and the method saves configuration and raises
        /// CancelLogin. Any exception is rethrown wrapped, with the original as inner exception.
        /// </summary>
        public void FinalizePerformLogin(bool bContinueLogin, bool bGoToRegistration, bool bAllowUserContinueWithoutRegistration)
        {
            try
            {
                if (bContinueLogin || (!bContinueLogin && bGoToRegistration && bAllowUserContinueWithoutRegistration))
                {
                    ContinueToLogin();
                }
                else if (!bContinueLogin || bAllowUserContinueWithoutRegistration)
                {
                    // Configuration is saved before CancelLogin subscribers run, so they see it
                    // already stored.
                    ConsoleEngine.SaveConfiguration();
                    FireCancelLogin();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during FinalizePerformLogin.", ex);
            }
        }

        private void FireCancelLogin()
        {
            if (CancelLoginHandlers != null)
                CancelLoginHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the values gathered during login: user info, license, environment GUID and
        /// promotion. It then turns on timers through OnLoginChanged and finally raises
        /// AfterFinishLogin.
        /// </summary>
        private void ContinueToLogin()
        {
            SetUserInfo();
            // The license is cleared before the new LicenseInfo is set below, so nothing from a
            // previous login remains in the manager.
            RestrictionsManager.ResetLicenseInfo();
            ConsoleEngine.TimersEnabled = true;
            if (RestrictionsManager != null)
            {
                RestrictionsManager.SetLicenseInfo(LicenseInfo);
                RestrictionsManager.EnvironmentGuid = EnvGuid;
                if (PromotionInfo != null)
                {
                    // The condition value goes through Convert.ToInt32 before use; the duration is
                    // passed as it is.
                    RestrictionsManager.SetPromotionConditionValues(Convert.ToInt32(PromotionInfo.ConditionValue),PromotionInfo.ConditionDuration);
                }
                else
                {
                    RestrictionsManager.DisablePromotion();
                }

            }

            // Runs after the license is in place, so the cycle timer's first check-in reports the
            // new license.
            OnLoginChanged(true);
            FireAfterFinishLogin();
        }

        private void FireAfterFinishLogin()
        {
            if (AfterFinishLoginHandlers != null)
                AfterFinishLoginHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by login and logoff. On logoff it disconnects all agents; the cycle timer runs
        /// only when starting a non-peer session, so a peer login starts product timers but no
        /// check-in or simulated login.
        /// </summary>
        private void OnLoginChanged(bool startingProduct)
        {
            bool isPeerLogin = (Engine.LoginMode == OnlineStatus.Peer);
            ConsoleEngine.TimersEnabled = startingProduct;

            if (!startingProduct)
                ConsoleEngine.DisconnectFromAllAgents();
            

            // For example, an online login gives true && true, so the timer runs; a peer login
            // gives true && false, so it does not; logoff always gives false.
            CycleTimer.Enabled = (startingProduct && !isPeerLogin);

            if (startingProduct)
                ConsoleEngine.CheckInData.ResetBooleans();
        }

        private void FireBeforeLoginStart(StartLoginEventArgs e)
        {
            if (BeforeLoginStartEventHandlers != null)
            {
                BeforeLoginStartEventHandlers(this, e);
            }
        }

        /// <summary>
        /// Tells the server only when online, then always tears down locally: timers and agents,
        /// user info, public configuration, and per-login fields. Any failure is rethrown wrapped,
        /// so the caller knows the teardown may be incomplete.
        /// </summary>
        public void LogOff()
        {
            try
            {
                if (Engine != null)
                {
                    if (Engine.LoginMode == OnlineStatus.Online)
                        Engine.LogOff();
                }

                // Stops the cycle timer before user info and configuration are cleared, so a
                // check-in cannot start against half-cleared state.
                OnLoginChanged(false);

                ConsoleEngine.CurrentUserInfo = paUserInfo.Empty;
                ConfigurationManager.UnloadPublicConfiguration();

                ResetLoginObject();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during LogOff.", ex);
            }
        }

        /// <summary>
        /// Returns at once and runs LogOff on a thread-pool thread; callers should wait on the
        /// state's ResetEvent before reading IsSucess or Exception.
        /// </summary>
        public AsyncLogOffState LogOffAsync()
        {
            AsyncLogOffState state = new AsyncLogOffState();
            ThreadPool.QueueUserWorkItem(LogOffAsyncInternal, state);

            return state;
        }

        /// <summary>
        /// Any exception from LogOff is stored in the state and not thrown, since nothing on the
        /// pool thread could catch it.
        /// </summary>
        private void LogOffAsyncInternal(object state)
        {
            AsyncLogOffState asyncState = state as AsyncLogOffState;
            if (asyncState == null)
                return;

            try
            {
                this.LogOff();
                asyncState.IsSucess = true;
            }
            catch (Exception ex)
            {
                asyncState.Exception = ex;
            }
            finally
            {
                // Set in finally so waiters are always released, on success or failure.
                asyncState.ResetEvent.Set();
            }
        }

        #region User Info

        /// <summary>
        /// Builds the console engine's current user from the engine's organization and account,
        /// with fallbacks when either is missing, and adds the Windows account of the process.
        /// </summary>
        public void SetUserInfo()
        {
            paUserInfo paUserInfo = new paUserInfo();
            OrganizationInfo SecureOrg = Engine.CurrentOrganization;
            // Do not rely on secure org passed from Login,
            // in case of being in peer mode or experied solo license 
            // We will use stand alone organization
            if (SecureOrg == null)
                SecureOrg = OrganizationInfo.StandAlone;
            

            // SecureOrg cannot be null here, because the fallback above replaces null with the
            // stand-alone organization.
            paUserInfo.OrgId = SecureOrg.OrganizationId;
            paUserInfo.OrgName = SecureOrg.OrganizationName;

            UserAccount userAccount = Engine.CurrentAccount;
            // Without an account, the user ID is Guid.Empty and the name is empty, so the rest of
            // the client always gets non-null values.
            if (userAccount != null)
            {
                paUserInfo.UserId = Engine.CurrentAccount.UserId;
                paUserInfo.UserName = Engine.CurrentAccount.UserName;
            }
            else
            {
                paUserInfo.UserId = Guid.Empty;
                paUserInfo.UserName = string.Empty;
                
            }

            paUserInfo.NTAccountName = string.Format(@"{0}\{1}",
                                                        Environment.UserDomainName,
                                                        Environment.UserName);

            ConsoleEngine.CurrentUserInfo = paUserInfo;
        }

        /// <summary>
        /// Determines if the organization has default shared configuration.
        /// </summary>
        public bool HasSharedConfiguration
        {
            // Safe to read before configuration is loaded: a null OrgConfigInfo counts as no
            // shared configuration.
            get
            {
                return OrgConfigInfo != null && OrgConfigInfo.HasSharedConfig;
            }
        }

        #endregion

        /// <summary>
        /// Errors while disposing are traced and not rethrown, so shutdown continues.
        /// </summary>
        public void Close()
        {
            try
            {
                Engine.Dispose();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("An error occured while disposing the login engine.\r\n" +
                    CalnoRix.General.sxEventLog.GetExceptionDescription(ex));
            }
        }

        /// <summary>
        /// Writes the current login server and configuration server to the event log as one
        /// information entry with ID 1001; any error becomes a trace warning instead.
        /// </summary>
        public void TraceLoginServerInfo()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Login server information:");
                sb.AppendFormat("Login Server: {0}\r\n", Engine.AffectiveLoginServer);
                sb.AppendFormat("Login Server Name: {0}\r\n", Engine.LoginServerName);
                sb.AppendLine();

                sb.AppendLine("Configuration Server Information:");
                CalnoRix.Configuration.Services.ServiceProviderDescriptor csd = this.ConfigurationManager.CurrentConfigurationServiceDescriptor;
                // When no configuration service is known, a placeholder Offline descriptor is used
                // so the report still shows a type and server line.
                if (csd == null)
                    csd = new CalnoRix.Configuration.Services.ServiceProviderDescriptor() { ServiceType = CalnoRix.Configuration.Services.ConfigurationServiceType.Offline };

                sb.AppendFormat("Configuration Service Type: {0}\r\n", csd.ConfigurationTypeString);
                sb.AppendFormat("Configuration Server: {0}\r\n", csd.ConfigurationServerName);

                EventLog.WriteEntry("GarmeRo", 
                    sb.ToString(),
                    EventLogEntryType.Information, 1001);
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Error during write login server trace information. {0}", CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }

        }

        /// <summary>
        /// Rebuilds the link and purchase redirector URLs in Utils by putting the current login
        /// server in place of every %ServerName% token in their base URLs. Errors are traced.
        /// </summary>
        private void SetAffectiveLoginServerToAllServers()
        {
            try
            {
                // If the engine has no current login server yet, the first default login server is
                // used, so the token is always replaced with some name.
                string affectedServerName = !string.IsNullOrEmpty(Engine.AffectiveLoginServer) ?
                    Engine.AffectiveLoginServer : LogInEngine.DefaultLoginServers[0];

                Utils.LinkRedirectorUrl = Utils.BaseLinkRedirectorUrl.
                    Replace("%ServerName%", affectedServerName);

                Utils.PurchaseRedirectorUrl = Utils.BasePurchaseRedirectorUrl.
                    Replace("%ServerName%", affectedServerName);
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error,
                    "Error during set affective login server to all services. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Clears only per-login data; Engine, ConsoleEngine, CycleTimer and the event
        /// subscriptions remain, so the object can serve the next login.
        /// </summary>
        public void ResetLoginObject()
        {
            OfflineOrganization = null;
            IsSelectedOrgNew = false;
            LicenseInfo = null;
            EnvGuid = null;
            PromotionInfo = null;
            OrgConfigInfo = null;

            // The cloud-service choices read by IsUserDismissedCloudServices are reset here as
            // well.
            LoginStateObject.ResetLoginState();
        }
    }
}
