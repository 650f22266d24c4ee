/*
 * Hosts the monitor service inside a process that calls Start and later Close or CloseAsync. Start
 * first checks a registry value that can hold a stop-until time, then queues OnInternalStart on
 * the thread pool. OnInternalStart builds the console engine, logon controller, service manager,
 * UI manager and listener, and wires their events. On a separate task, the code opens the
 * authentication service and the main listener, retrying every 30 seconds, and then runs the
 * login. Login runs one at a time under loadingLock, and a failed login re-arms LoginTimer for
 * another try. Force-logoff, license and restriction events post entries to monitorErrorsBuffer
 * and may raise StopServiceEvent, which leaves the actual stopping to its subscribers.
 */
using log4net;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using UserManagement.DataContracts;
using ErrorInfo = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ErrorInfo;
using ErrorLevel = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ErrorLevel;

namespace CalnoRix.ZalriVio.Client.Login
{
    public class ZalriVioService
    {
        /// <summary>
        /// Registry value name under MonitorRegistryPath for the UTC time until which the monitor
        /// must stay stopped; SaveRequestForStop writes it and
        /// TryGetStopMonitorUntilTimeFromSession reads it at Start.
        /// </summary>
        private const string ForceStopMonitorsExpirationTime = "ForceStopMonitorsExpirationTime";
        /// <summary>
        /// Written together with LastStopTime by SaveLastStopReason on a license stop, and deleted
        /// by ClearLastStopReason at the start of every login attempt.
        /// </summary>
        private const string LastStopReason = "LastStopReason";
        private const string LastStopTime = "LastStopTime";

        /// <summary>
        /// Raised from force logoff, license failure, an admin stop request and the startup
        /// registry check; with no subscriber nothing stops.
        /// </summary>
        private void OnStopServiceEvent()
        {
            if (StopServiceEvent != null)
                StopServiceEvent(this, EventArgs.Empty);
        }
        public event EventHandler StopServiceEvent;

        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.MonitorService");

        private ZalriVioServiceUIManager uiManager;
        /// <summary>
        /// Null until InitializeMonitor runs on the pool thread queued by Start, which is why
        /// Close, CloseAsync and SaveRequestForStop reach it through null-conditional access.
        /// </summary>
        public paConsoleEngine ConsoleEngine;
        private ServiceMonitorListener serviceMonitorListener;
        private CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaServiceManager monitorServiceManager;

        /// <summary>
        /// Taken from monitorLogonController in InitializeMonitor, so it stays null if
        /// initialization fails before that point; the catch in OnInternalStart uses ?. for that
        /// case.
        /// </summary>
        private CalnoRix.ZalriVio.Client.MonitorService.MonitorErrorsBuffer monitorErrorsBuffer;
        private CalnoRix.ZalriVio.Client.MonitorService.MonitorMetricsHandler _metricsHandler;
        /// <summary>
        /// Created with infinite due time and period, so it fires only after StartTimer arms it.
        /// </summary>
        private System.Threading.Timer LoginTimer;

        private CalnoRix.Threading.ThreadPoolRunspace threadPoolRunspace;

        /// <summary>
        /// Set first in Close so StartTimer stops calling Change on a timer that is being disposed.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// Cancelled by Close; StartInternal checks it between retries and passes it to Task.Delay
        /// so a pending wait ends early.
        /// </summary>
        private CancellationTokenSource cancelMonitorLoginCancellationTokenSource;
        private CalnoRix.ZalriVio.Client.MonitorService.MonitorMetricsSources _sources;

        /// <summary>
        /// Set under loadingLock so only one OnStartMonitorLoginInternal runs at a time; concurrent
        /// callers return at once instead of waiting. The finally block clears it without taking
        /// the lock.
        /// </summary>
        private volatile bool isLoadingRuning;
        /// <summary>
        /// RegistryKey.ToString returns the key name, so the path begins with the hive name, for
        /// example "HKEY_USERS\..."; RegistryUtils receives this full path as a string.
        /// </summary>
        private string MonitorRegistryPath = Registry.Users?.ToString() + "\\S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc\\ForceStopMonitor";
        private object loadingLock = new object();


        /// <summary>
        /// Only the runspace and the cancellation source are created here; every other part is
        /// built later by InitializeMonitor on the worker thread.
        /// </summary>
        public ZalriVioService()
        {
            threadPoolRunspace = CalnoRix.Threading.RunspaceFactory.Create<CalnoRix.Threading.ThreadPoolRunspace>("Monitor.ThreadPool");
            cancelMonitorLoginCancellationTokenSource = new CancellationTokenSource();
        }

        public event EventHandler Initialized;

        /// <summary>
        /// The order of steps matters. The logon controller must exist before monitorErrorsBuffer
        /// is read from it. The engine and the controller must both exist before InitWebUIStats and
        /// the listener use them. Any exception propagates to OnInternalStart, which logs it and
        /// may schedule a retry.
        /// </summary>
        private void InitializeMonitor(CalnoRix.ZalriVio.Client.Interfaces.IZalriVioInitializer initializer)
        {
            CalnoRix.ZalriVio.Client.Virtual.VirtualClientAgent.ValidateVirtualMode();

            // The initializer arrives through an "as" cast in OnInternalStart, so a wrong state
            // object makes it null and this call throws into that catch.
            ConsoleEngine = initializer.CreateEngine();
            this.EnsureMonitorLogonControllerCreated();
            monitorErrorsBuffer = monitorLogonController.MonitorErrorsBuffer;

            logger.Debug("ConsoleEngine created.");

            monitorServiceManager = new CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaServiceManager();

            // The value is copied once at this point; changing SkipFreePortValidation after
            // initialization does not reach the manager.
            monitorServiceManager.SkipFreePortValidation = SkipFreePortValidation;

            logger.Debug("MonitorServiceManager created.");

            ConsoleEngine.SetEngineAsServiceMode(monitorErrorsBuffer);

            //Pushing additional dispatchers to the existing Dispatcher pool
            AlertsFactory.Current.AddMonitorDispatchers(ConsoleEngine);

            uiManager = new ZalriVioServiceUIManager(ConsoleEngine);
            // Registers the engine under a fixed key in the factory's object store.
            InstructionFactory.CreateFactory().StoreObject("zalriVioEngine", ConsoleEngine);
            logger.Debug("uiManager created.");

            ConsoleEngine.ApplyUIManager(uiManager);

            ConsoleEngine.InitMonitorServices();

            logger.Debug("ServiceMonitorInfo created.");

            serviceMonitorListener = new ServiceMonitorListener(ConsoleEngine, monitorLogonController);

            logger.Debug("ServiceMonitorListener created.");

            // The status query is answered from the logon controller, the start-login request
            // queues a login, and the shared-credentials time goes to the metrics handler.
            serviceMonitorListener.GetMonitorStatus += new EventHandler<MonitorStatusEventArgs>(this.OnGetMonitorStatus);
            serviceMonitorListener.StartMonitorLogin += new EventHandler<StartMonitorLoginEventArgs>(OnStartMonitorLoginEvent);
            serviceMonitorListener.GetSharedCredentialsEvent += ServiceMonitorListener_GetSharedCredentialsEvent;

            // InitWebUIStats reads ConsoleEngine and monitorLogonController, so it has to follow
            // their creation above.
            InitWebUIStats();
            InitFromRestrictionManager();
            // The timer is created last and left disarmed; StartTimer arms it after a failure.
            LoginTimer = new Timer(LoginTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Records the listener-reported response time in the metrics handler that InitWebUIStats
        /// creates.
        /// </summary>
        private void ServiceMonitorListener_GetSharedCredentialsEvent(object sender, GetSharedCredentialsTimeEventArgs e)
        {
            _metricsHandler.UpdateLastGetSharedCredentialsResponseTime(e.Time);
        }

        /// <summary>
        /// Fills the metrics sources first, then starts the handler; Close stops it.
        /// </summary>
        private void InitWebUIStats()
        {
            _sources = new CalnoRix.ZalriVio.Client.MonitorService.MonitorMetricsSources();
            MonitorMerticsSourcesFactory(_sources);

            _metricsHandler = new CalnoRix.ZalriVio.Client.MonitorService.MonitorMetricsHandler(_sources);
            _metricsHandler.Start();
        }

        /// <summary>
        /// Copies engine-owned providers and the logon controller into the sources object, so it
        /// must run after both are set.
        /// </summary>
        private void MonitorMerticsSourcesFactory(CalnoRix.ZalriVio.Client.MonitorService.MonitorMetricsSources source)
        {
            source.ConnectionsMetricsLogger = ConsoleEngine.GetProvider<IAgentConnectionProvider>().MetricsLogger;
            source.MonitorErrorsBuffer = monitorLogonController.MonitorErrorsBuffer;
            source.MonitorLogonController = monitorLogonController;
            source.HistoricalReportingFactory = ConsoleEngine.HRReportingFactory;
            source.ConfigurationConnectionStatus = ConsoleEngine.ConfigurationManager;
            source.paConsoleEngine = ConsoleEngine;
        }

        /// <summary>
        /// Starts as a stub so the field is never null, even when startup fails before
        /// InitializeMonitor; the stub's AllowRetryLogin defaults to false, so no retry is
        /// scheduled.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.IMonitorLogonController monitorLogonController = new StubMonitorLogonController();

        /// <summary>
        /// The force-logoff subscription happens only when the service lookup does not throw. An
        /// ArgumentException from either line falls back to a fresh stub that has its own error
        /// buffer.
        /// </summary>
        private void EnsureMonitorLogonControllerCreated()
        {
            try
            {
                monitorLogonController = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.IMonitorLogonController>();

                CalnoRix.ZalriVio.SessionProviders.ZalriVioSessionProvider.Provider.ForceLogoffOccurred += SessionProvider_ForceLogoffOccurred;
            }
            catch (ArgumentException)
            {
                logger.Error("Monitor logon controller was not found.");
                monitorLogonController = new StubMonitorLogonController();
            }
        }

        /// <summary>
        /// Stop the service, when the session is compromised due to an administrative force sign out.
        /// </summary>
        private void SessionProvider_ForceLogoffOccurred(object sender, CalnoRix.ZalriVio.SessionProviders.SessionForceLogoffEventArgs e)
        {
            // Administrative, forced and expired logoffs post a general error and raise the stop
            // event. A license failure also persists the stop reason. A monitor-break request
            // saves its until-time and stops through SaveRequestForStop. Any other reason is
            // ignored.
            if (e.Reason == LogOffReason.Administrative
                || e.Reason == LogOffReason.ForceSignOut
                || e.Reason == LogOffReason.SessionExpired)
            {
                monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                                        "Force logoff for monitor service",
                                        string.Format("Logoff reason {0}", e.Reason.ToString()));

                OnStopServiceEvent();
            }
            else if (e.Reason == LogOffReason.InvalidOrExpiredProductLicense)
            {
                logger.Error("Invalid, expired or missing license. The Monitor service stopped!");

                //Add error to be presented in the UI
                CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ErrorInfo Err = monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                                        "License Error",
                                        "Invalid, expired or missing license. The Monitor service stopped!", ErrorLevel.Error);
                // The next login attempt removes this value through ClearLastStopReason.
                SaveLastStopReason("Invalid, expired or missing license. The Monitor service stopped!");

                OnStopServiceEvent();

            }
            else if (e.Reason == LogOffReason.RequestingMonitorBreak)
            {
                // The saved time makes a later Start raise the stop event again until that UTC
                // time has passed.
                SaveRequestForStop(e.UntilTimeUtc);
            }
        }

        /// <summary>
        /// Two of the three handlers defer their work by one minute through the engine's
        /// MultiTaskTimer; the platform warning is posted at once.
        /// </summary>
        private void InitFromRestrictionManager()
        {
            ConsoleEngine.RestrictionsManager.RestrictionsManagerEvents.CrossedRestrictions += new EventHandler<global::ZalriVio.WCFConnector.Engines.CrossedRestrictionsEventArgs>(RestrictionsManagerEvents_CrossedRestrictions);
            ConsoleEngine.RestrictionsManager.RestrictionsManagerEvents.LicenseAboutToExpireShowMsg += new EventHandler(RestrictionsManagerEvents_LicenseAboutToExpire);

            ConsoleEngine.RestrictionsManager.RestrictionsManagerEvents.ExceedsClassCOn86Platform += new EventHandler(RestrictionsManagerEvents_ExceedsClassCon86Platform);
        }

        /// <summary>
        /// Only adds a warning entry and does not stop anything.
        /// </summary>
        void RestrictionsManagerEvents_ExceedsClassCon86Platform(object sender, EventArgs e)
        {
            String msg = "Due to memory limitations of Windows x86 based operating systems, it is strongly recommended to run ZalriVio on an x64 based operating system.\r\nIf you continue running ZalriVio Console on this computer, you might experience 'Out of memory' exceptions.";
            monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General, "Memory Limitations", msg, ErrorLevel.Warning);
        }

        void RestrictionsManagerEvents_LicenseAboutToExpire(object sender, EventArgs e)
        {
            // The callback runs one minute later, on local time, through the object-argument
            // overload below.
            ConsoleEngine.MultiTaskTimer.AddTask(DateTime.Now.AddMinutes(1), RestrictionsManagerEvents_LicenseAboutToExpireToShowMsg, null);

        }

        void RestrictionsManagerEvents_CrossedRestrictions(object sender, global::ZalriVio.WCFConnector.Engines.CrossedRestrictionsEventArgs e)
        {
            // The restriction check runs one minute later in
            // RestrictionsManagerEvents_ShowCrossedRestrictionsMsg.
            ConsoleEngine.MultiTaskTimer.AddTask(DateTime.Now.AddMinutes(1), RestrictionsManagerEvents_ShowCrossedRestrictionsMsg, null);
        }

        /// <summary>
        /// Agents are disconnected only when a license is crossed, but the check-in flag and the
        /// user error are set on every call; the only caller has already checked
        /// IsAnyCrossedLicense.
        /// </summary>
        private void OnCrossedLicense(global::ZalriVio.WCFConnector.Engines.CrossedLicense crossedLicense)
        {
            if (crossedLicense.IsAnyCrossedLicense)
            {
                // Disconnect all agents if monitoring licenses cross
                ConsoleEngine.DisconnectAllDueToRestrictions(crossedLicense, false);
            }

            ConsoleEngine.CheckInData.IsCrossedLicenseRestriction = true;
            NotifyUserAboutLicensesCross();
        }
        private void NotifyUserAboutLicensesCross()
        {
            // The license session grade is the number shown to the user as the allowed count.
            int nMaxMembers = ConsoleEngine.RestrictionsManager.LicenseRestrictions.SessionsGrade;
            string msg = string.Format("Your current license allows monitoring up to {0} licenses. " +
                "Your current agents and other connections were disconnected.\r\n" +
                "Please exclude some machines from monitoring or consider upgrading your license.", nMaxMembers);
            ErrorInfo Err = monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                "License crossed",
                 msg);

        }

        /// <summary>
        /// Matches the MultiTaskTimer callback signature; the argument is ignored.
        /// </summary>
        private void RestrictionsManagerEvents_LicenseAboutToExpireToShowMsg(object args)
        {
            RestrictionsManagerEvents_LicenseAboutToExpireToShowMsg();        //launch a warning while license is about to expire
        }

        /// <summary>
        /// In trial mode, the trial expiration date replaces the license expiration date.
        /// </summary>
        private void RestrictionsManagerEvents_LicenseAboutToExpireToShowMsg()
        {

            DateTime expireAt = ConsoleEngine.RestrictionsManager.LicenseInfo.LicenseExpireAt;

            if (ConsoleEngine.RestrictionsManager.IsInTrialMode)
                expireAt = ConsoleEngine.RestrictionsManager.LicenseInfo.TrialPeriodExpirationDate;

            // Rounded up by DiffDays, so 2.1 days left shows as 3.
            int nRemainDays = DiffDays(expireAt);

            int nFreeSessionsLimit = ConsoleEngine.RestrictionsManager.GetFreeLicenseSessionsLimit();
            string msg = String.Format("Your license will expire in {0} days. After the license expires, a Basic license will be activated, which allows for monitoring up to {1} entities concurrently. For your information.",
                                       nRemainDays, nFreeSessionsLimit);

            ErrorInfo Err = monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                                         "License about to expire",
                                         msg, ErrorLevel.Warning);
        }

        /// <summary>
        /// Rounds up fractional days: 0.5 days ahead gives 1, 0.5 days past gives 0, and 1.5 days
        /// past gives -1. Subtraction ignores DateTime.Kind, so FromDate is treated as being on the
        /// same clock as DateTime.Now.
        /// </summary>
        private static int DiffDays(DateTime FromDate)
        {
            return (int)Math.Ceiling((FromDate - DateTime.Now).TotalDays);
        }

        /// <summary>
        /// WarningStatus is captured before ShowRestrictionCrossedMessage and compared after it, so
        /// a first or second warning posts a message only when the status level changed. Any
        /// exception is swallowed, and then no message is posted and no reset happens.
        /// </summary>
        private void RestrictionsManagerEvents_ShowCrossedRestrictionsMsg(object args)
        {
            try
            {
                CalnoRix.ZalriVio.Client.RestrictionsManager.WarningStatus OldWarningStatus = ConsoleEngine.RestrictionsManager.WarningStatus;
                global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus crossedRestrictionMessage = ConsoleEngine.RestrictionsManager.ShowRestrictionCrossedMessage();

                switch (crossedRestrictionMessage)
                {
                    case global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.FirstWarning:
                    case global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.SecondWarning:
                        if (OldWarningStatus != ConsoleEngine.RestrictionsManager.WarningStatus)
                            RestrictionsManagerEvents_CrossedRestrictionsToCheck();        //launch a warning while license is about to expire

                        break;

                    case global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.ShowWarningMessage:
                        RestrictionsManagerEvents_CrossedRestrictionsToCheck();        //launch a warning while license is about to expire
                        break;

                    case global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.ShowMessageAndStopRunning:
                        // The crossed-license state is re-read here, and agents are disconnected
                        // only if something is actually crossed.
                        var crossedLicense = ConsoleEngine.RestrictionsManager.IsCrossedLicense();
                        if (crossedLicense.IsAnyCrossedLicense)
                            OnCrossedLicense(crossedLicense);

                        break;

                    case global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.CrossIsOk:
                        break;
                }

                // The restriction state is reset for every status except the two warnings, so
                // warning levels carry over to the next check.
                if (crossedRestrictionMessage != global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.FirstWarning && crossedRestrictionMessage != global::ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus.SecondWarning)
                    ConsoleEngine.RestrictionsManager.ResetRestrictionsCrossed();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Delegates to the license-expiry message builder, so a crossed-restriction warning shows
        /// the expiry text.
        /// </summary>
        private void RestrictionsManagerEvents_CrossedRestrictionsToCheck()
        {
            RestrictionsManagerEvents_LicenseAboutToExpireToShowMsg();

        }

        /// <summary>
        /// Also called directly by ValidateAndDisableMonitorService with null event args.
        /// </summary>
        private void ServiceMonitorListener_StopServiceEvent(object sender, EventArgs e)
        {
            OnStopServiceEvent();
        }

        /// <summary>
        /// The login error flag is cleared before the attempt and set again if this handler throws.
        /// When the current session is configured for monitoring and availability testing is
        /// requested, the method only resets and resolves the logon server and does not log in.
        /// Otherwise the login is queued so the listener's call returns promptly.
        /// </summary>
        private void OnStartMonitorLoginEvent(object sender, StartMonitorLoginEventArgs e)
        {
            try
            {

                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, false);

                ServiceMonitorInfo.Provider.SaveIntallingAccountId(e.gRequestUserID);

                // A null CurrentSession makes the comparison false, so the login is queued.
                if (ConsoleEngine.CurrentSession?.LoginMode == OnlineStatus.ConfiguredForMonitoring && e.bTestAvailability)
                {
                    CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.ResetLogonServer();
                    var hostname = CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.GetLogonServer();
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(OnStartMonitorLogin));
                }
            }
            catch (Exception exc)
            {
                new CalnoRix.ZalriVio.Common.paEventLog("").Log("An unexpected error occurred.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(exc) + "\r\n" + exc.StackTrace, EventLogEntryType.Error, 0x454);

                ErrorInfo Err = monitorErrorsBuffer.AddError(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                                                                "Login Error",
                                                                "Error Login ZalriVio monitor. " + CalnoRix.General.sxDebug.GetRecursiveException(exc));

                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
            }
        }

        /// <summary>
        /// Adapts the thread-pool WaitCallback signature to the parameterless login routine.
        /// </summary>
        private void OnStartMonitorLogin(object state)
        {
            OnStartMonitorLoginInternal();
        }

        /// <summary>
        /// Answers the listener's query by writing the controller's current status into the event
        /// args.
        /// </summary>
        private void OnGetMonitorStatus(object sender, MonitorStatusEventArgs e)
        {
            e.monitorStatus = monitorLogonController.MonitorStatus;
        }


        /// <summary>
        /// The registry check runs synchronously and only raises StopServiceEvent; the startup work
        /// is queued whatever its result.
        /// </summary>
        public void Start(CalnoRix.ZalriVio.Client.Interfaces.IZalriVioInitializer initializer)
        {
            ValidateAndDisableMonitorService();
            bool nothing = ThreadPool.QueueUserWorkItem(new WaitCallback(this.OnInternalStart), initializer);
        }

        /// <summary>
        /// Returns true only when the stored string parses and is later than DateTime.UtcNow. For
        /// example, a stored 10:00 checked at 09:30 UTC gives true. An empty or unparsable value
        /// gives false with a default DateTime.
        /// </summary>
        private bool TryGetStopMonitorUntilTimeFromSession(out DateTime stopMonitorUntilTime)
        {
            stopMonitorUntilTime = new DateTime();
            string regStopTime = RegistryUtils.GetValueOrDefault<string>(MonitorRegistryPath, ForceStopMonitorsExpirationTime);

            if (string.IsNullOrEmpty(regStopTime))
            {
                return false;
            }
            DateTime registryStopMonitorUntilTime;
            if (DateTime.TryParse(regStopTime, out registryStopMonitorUntilTime))
            {
                stopMonitorUntilTime = registryStopMonitorUntilTime;
                return registryStopMonitorUntilTime > DateTime.UtcNow;
            }
            return false;
        }

        /// <summary>
        /// Writes the until-time, force-logs it in local time and raises the stop event.
        /// ConsoleEngine may still be null here, so that call uses ?. access.
        /// </summary>
        private void SaveRequestForStop(DateTime untilTimeUtc)
        {
            RegistryUtils.CreateKeyByName<DateTime>(MonitorRegistryPath, ForceStopMonitorsExpirationTime, untilTimeUtc);
            ConsoleEngine?.ForceLog(string.Format("A request was made by Admin to stop the monitor service until {0}.", untilTimeUtc.ToLocalTime()),
                                    System.Diagnostics.EventLogEntryType.Warning, 1115, true);
            OnStopServiceEvent();
        }

        /// <summary>
        /// Registry or logging failures are logged and swallowed, so a bad value never prevents
        /// Start from queuing the startup.
        /// </summary>
        private void ValidateAndDisableMonitorService()
        {
            try
            {
                DateTime stopMonitorUntilTime;
                if (TryGetStopMonitorUntilTimeFromSession(out stopMonitorUntilTime))
                {
                    ServiceMonitorListener_StopServiceEvent(this, null);
                    new CalnoRix.ZalriVio.Common.paEventLog("").ForceLog(string.Format("The monitor service was not started. A request was made by ZalriVio not to start the monitor service until {0}.", stopMonitorUntilTime.ToLocalTime()), System.Diagnostics.EventLogEntryType.Warning, 1114, true);
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc);
            }
        }

        /// <summary>
        /// Saves the reason together with the UTC time in the round-trip "o" format; failures are
        /// logged and not thrown, so the license stop path still raises its event.
        /// </summary>
        private void SaveLastStopReason(string reason)
        {
            try
            {
                RegistryUtils.CreateKeyByName<string>(MonitorRegistryPath, LastStopReason, reason);
                RegistryUtils.CreateKeyByName<string>(MonitorRegistryPath, LastStopTime, DateTime.UtcNow.ToString("o"));
                logger.Info($"Saved last stop reason to registry: {reason}");
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to save last stop reason to registry: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Runs at the start of every login attempt; a failure to delete is only logged as a
        /// warning.
        /// </summary>
        public void ClearLastStopReason()
        {
            try
            {
                bool hadReason = RegistryUtils.DeleteValue(MonitorRegistryPath, LastStopReason);
                RegistryUtils.DeleteValue(MonitorRegistryPath, LastStopTime);
                logger.Debug("Cleared last stop reason from registry.");
            }
            catch (Exception ex)
            {
                logger.Warn($"Failed to clear last stop reason from registry: {ex.Message}");
            }
        }

        /// <summary>
        /// StartInternalAsync returns at once, and the listener retries run on their own task. Only
        /// failures from initialization or from Initialized handlers reach this catch.
        /// </summary>
        private void OnInternalStart(object state)
        {
            try
            {
                InitializeMonitor(state as CalnoRix.ZalriVio.Client.Interfaces.IZalriVioInitializer);
                
                Initialized?.Invoke(this, EventArgs.Empty);

                StartInternalAsync();
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                // The retry is scheduled only when the logon controller allows it; with the stub
                // this is false.
                if (monitorLogonController.AllowRetryLogin)
                {
                    StartTimer();
                }

                new CalnoRix.ZalriVio.Common.paEventLog("").Log("An unexpected error occurred.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(exc) + "\r\n" + exc.StackTrace, EventLogEntryType.Error, 1114);
    
                string msg = "Error while starting ZalriVio monitor. ";

                if (monitorLogonController.AllowRetryLogin)
                    msg += "Another attempt will be performed in 5 minutes.";

                //Add error to be presented in the UI
                monitorErrorsBuffer?.AddError(
                    CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                    "Start Monitor Error",
                    msg + CalnoRix.General.sxDebug.GetRecursiveException(exc));
            }

        }



        /// <summary>
        /// Assigns the cluster controller before opening. Any exception is force-logged and turned
        /// into false, so StartInternal can wait and retry.
        /// </summary>
        private bool TryOpenAuthenticationService()
        {
            try
            {
                monitorServiceManager.ClusterController = ConsoleEngine.GetProvider<CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController>();
                monitorServiceManager.OpenAuthenticationService(serviceMonitorListener);
                return true;
            }
            catch (Exception exc)
            {
                logger.Error(exc);

                string msg = string.Format("An error occurred while trying to raise Authentication Service. ");
                ConsoleEngine.ForceLog(string.Format("{0}\r\n{1}", msg, CalnoRix.General.sxDebug.GetRecursiveException(exc)), System.Diagnostics.EventLogEntryType.Error, 1118, true);
                logger.Error(msg, exc);
                return false;
            }
        }

        /// <summary>
        /// Same contract as TryOpenAuthenticationService, for the main listener port.
        /// </summary>
        private bool TryOpenMainServiceListener()
        {
            try
            {
                monitorServiceManager.OpenMainServiceListener(serviceMonitorListener);
                return true;
            }
            catch (Exception exc)
            {
                logger.Error(exc);

                string msg = string.Format("An error occurred while trying to listen on the monitor configured port. ");
                ConsoleEngine.ForceLog(string.Format("{0}\r\n{1}", msg, CalnoRix.General.sxDebug.GetRecursiveException(exc)), System.Diagnostics.EventLogEntryType.Error, 1114, true);
                logger.Error(msg, exc);

                return false;
            }
        }

        /// <summary>
        /// The returned task is not awaited or stored; StartInternal handles its own stopping
        /// through the cancellation token.
        /// </summary>
        private void StartInternalAsync()
        {
            Task.Run(StartInternal);
        }

        /// <summary>
        /// Must be set before the startup worker reaches InitializeMonitor, which copies the value
        /// into the service manager.
        /// </summary>
        public bool SkipFreePortValidation { get { return skipFreePortValidation; } set { skipFreePortValidation = value; } }
        private bool skipFreePortValidation = false;

        /// <summary>
        /// Arms a one-shot timer that fires after 10000 ms with period -1, so each failure
        /// schedules one retry. If that retry fails, it arms the timer again. An
        /// ObjectDisposedException from a concurrent Close is ignored.
        /// </summary>
        private void StartTimer()
        {
            if (isClosing || LoginTimer == null)
            {
                //Never invoke a method in an object thats has been disposed. It will throws an ObjectDisposedException

                logger.Info("LoginTimer object has been disposed, service Close invoked.");
                return;
            }
            try
            {
                bool result = LoginTimer.Change(10000, -1);

            }
            catch (ObjectDisposedException)
            { }

        }

        private void OnStartMonitorLoginInternal()
        {
            lock (loadingLock)
            {
                // A concurrent caller returns here before the try, so its return leaves the
                // running attempt's flag in place.
                if (isLoadingRuning)
                    return;
                else
                    isLoadingRuning = true;
            }

            try
            {
                ClearLastStopReason();

                // Without the install mark, the engine start is attempted, and a false result
                // schedules a timer retry. With the mark, the status becomes PendingSetup and the
                // retry is deferred to the controller's retry-login callback, which the stub never
                // invokes.
                if (!ServiceMonitorInfo.Provider.GetMetadata().InstallMark)
                {
                    if (!ConsoleEngine.TryStart())
                    {
                        StartTimer();
                    }
                    else
                        logger.Info("ZalriVio Monitor Service Started.");
                }
                else
                {
                    monitorLogonController.MonitorStatus = WcfMonitor.Contracts.eMonitorStatus.PendingSetup;
                    //Retry login when the the service will be configured..
                    monitorLogonController.WhenRetryLoginCalled(() => LoginTimerCallback(null));
                }
            }
            catch (Exception exc)
            {
                // A license exception anywhere in the inner chain ends the attempt with no log,
                // retry or UI error; the finally block still clears the flag.
                if (containsLicenseException(exc)) 
                    return;

                logger.Error(exc);

                if (monitorLogonController.AllowRetryLogin)
                {
                    StartTimer();
                }

                new CalnoRix.ZalriVio.Common.paEventLog("").Log("An unexpected error occurred.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(exc) + "\r\n" + exc.StackTrace, EventLogEntryType.Error, 1114);
                string msg = "Error while starting ZalriVio monitor. ";

                if (monitorLogonController.AllowRetryLogin)
                    msg += "Another attempt will be performed in 5 minutes.";

                // An authentication failure with retries disabled replaces the whole message,
                // including the retry note.
                if (monitorLogonController.MonitorStatus == WcfMonitor.Contracts.eMonitorStatus.MakAuthenticationFailed &&
                    !monitorLogonController.AllowRetryLogin)
                    msg = "The ZalriVio Monitor is not authorized to connect to ZalriVio." +
                          "If the problem persists, reinstall the ZalriVio Monitor";

                //Add error to be presented in the UI
                var err = monitorErrorsBuffer.AddError(
                                CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eErrorStatus.General,
                                "Start Monitor Error",
                                msg);

                logger.Error(CalnoRix.General.sxDebug.GetRecursiveException(exc));

            }
            finally
            {
                isLoadingRuning = false;
            }

        }

        /// <summary>
        /// Follows only the InnerException chain. For example, a wrapper holding a
        /// TargetInvocationException that holds the license exception returns true.
        /// </summary>
        private static bool containsLicenseException(Exception exc)
        {
            Exception currentExc = exc;
            while (currentExc != null)
            {
                if (currentExc is CalnoRix.ZalriVio.Common.LicenseInvalidOrExpiredException)
                {
                    return true;
                }

                currentExc = currentExc.InnerException;
            }

            return false;
        }


        /// <summary>
        /// Serves both the timer and the retry-login callback; it skips the attempt while the
        /// status shows the monitor as loaded, logging in or awaiting setup.
        /// </summary>
        private void LoginTimerCallback(object state)
        {
            try
            {
                if (IsAlreadyLoadedAndLogged())
                    return;

                OnStartMonitorLoginInternal();
            }
            catch (Exception exc)
            {
                new CalnoRix.ZalriVio.Common.paEventLog("").Log("An unexpected error occurred.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(exc) + "\r\n" + exc.StackTrace, EventLogEntryType.Error, 1114);
            }
        }

        /// <summary>
        /// Six statuses count as already handled; any other status, such as an authentication
        /// failure, lets a login retry proceed.
        /// </summary>
        private bool IsAlreadyLoadedAndLogged()
        {
            var status = monitorLogonController.MonitorStatus;
            if (status == WcfMonitor.Contracts.eMonitorStatus.Logged ||
                        status == WcfMonitor.Contracts.eMonitorStatus.Running ||
                        status == WcfMonitor.Contracts.eMonitorStatus.Login ||
                        status == WcfMonitor.Contracts.eMonitorStatus.ConfigurationLoaded ||
                        status == WcfMonitor.Contracts.eMonitorStatus.PendingSetup ||
                        status == WcfMonitor.Contracts.eMonitorStatus.AdvancedLoginFailed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// isClosing and the cancellation are set first so that retries and listener loops stop
        /// before their objects are closed. All steps share one try block, and an exception is
        /// logged.
        /// </summary>
        public void Close()
        {
            try
            {
                isClosing = true;

                cancelMonitorLoginCancellationTokenSource?.Cancel();

                monitorServiceManager?.Close();

                serviceMonitorListener?.Dispose();

                ConsoleEngine?.Dispose();

                LoginTimer?.Dispose();

                _metricsHandler.Stop();
            }
            catch (Exception exc)
            {
                logger.Error("Error during close monitor.", exc);
            }
        }

        /// <summary>
        /// Without a session, Close runs synchronously and an already completed task is returned.
        /// Otherwise LogOff is requested first, and a background task waits up to timeout
        /// milliseconds (30000 by default) before calling Close.
        /// </summary>
        public Task CloseAsync(int timeout = 30000)
        {
            var currentSession = ConsoleEngine?.CurrentSession;

            if (currentSession != null)
            {
                currentSession.LogOff();
            }
            else
            {
                Close();
                return Task.FromResult(1);
            }

            return Task.Run(() =>
            {
                //wait until the session is terminated or the timeout expires
                currentSession.WaitForSessionToEnd(timeout);

                this.Close();
            } );
        }

        public void Status()
        {

            foreach (var o in ConsoleEngine.GetOrganizationRecords())
            {
                if (!(o is Client.Records.paMachineRecord))
                    continue;
            }
        }



        /// <summary>
        /// The authentication service must open before the main listener, and the login runs only
        /// after both succeed. A cancellation during Task.Delay throws TaskCanceledException, which
        /// ends the task before the login.
        /// </summary>
        private async Task StartInternal()
        {
            while (TryOpenAuthenticationService() == false)
            {
                if (cancelMonitorLoginCancellationTokenSource.IsCancellationRequested)
                    break;

                await Task.Delay(TimeSpan.FromSeconds(30), cancelMonitorLoginCancellationTokenSource.Token);
            }

            while (TryOpenMainServiceListener() == false)
            {
                if (cancelMonitorLoginCancellationTokenSource.IsCancellationRequested)
                    break;

                await Task.Delay(TimeSpan.FromSeconds(30), cancelMonitorLoginCancellationTokenSource.Token);
            }

            if (!cancelMonitorLoginCancellationTokenSource.IsCancellationRequested)
                OnStartMonitorLoginInternal();
        }

        private class DebugSettings
        {
            public bool DebugMode { get; set; }

            public int TimeInSeconds { get; set; }

            /// <summary>
            /// CreateSubKey opens or creates the key under the current user. Missing values convert
            /// to false and 0, because Convert returns those for null, and any exception leaves
            /// those defaults.
            /// </summary>
            public static DebugSettings LoadDebugSettings()
            {
                DebugSettings settings = new DebugSettings();
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Monitor"))
                    {
                        if (key != null)
                        {
                            object debugMode = key.GetValue("DebugMode");
                            settings.DebugMode = Convert.ToBoolean(debugMode);
                            object timeInSeconds = key.GetValue("TimeInSeconds");
                            settings.TimeInSeconds = Convert.ToInt32(timeInSeconds);
                        }
                    }
                }
                catch (Exception)
                {
                }
                return settings;
            }
        }

        /// <summary>
        /// Fallback when no controller service is registered. It creates its own error buffer so
        /// monitorErrorsBuffer is never null. Retry registration and retry calls do nothing, and
        /// AllowRetryLogin stays false unless set.
        /// </summary>
        private class StubMonitorLogonController : CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.IMonitorLogonController
        {
            public StubMonitorLogonController()
            {
                MonitorErrorsBuffer = new CalnoRix.ZalriVio.Client.MonitorService.MonitorErrorsBuffer();
            }

            public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus MonitorStatus { get; set; }

            public bool AllowRetryLogin { get; set; }

            public bool IsOfflineFileRequired { get; set; }

            public CalnoRix.ZalriVio.Client.MonitorService.MonitorErrorsBuffer MonitorErrorsBuffer { get; set; }

            public void InvalidateEnvironmentInfo(string domainName)
            {
            }

            public void WhenRetryLoginCalled(Action action)
            {
            }

            public void RetryLogin()
            {
            }

            public event Action<string> TraceLogin;
        }
    }
}
