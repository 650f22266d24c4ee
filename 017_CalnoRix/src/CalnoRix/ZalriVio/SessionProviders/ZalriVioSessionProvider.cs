/*
 * Drives a session's lifetime: it creates a session, loads the organization configuration on a
 * background task, runs periodic check-in and login-simulation jobs, logs off and disposes. The
 * constructor wires the console engine's components, builds two suspended repeating jobs on one
 * runspace, and subscribes to the configuration publisher and web-services controller events. A
 * successful configuration load resumes those jobs and logoff suspends them again. Derived
 * providers supply the abstract cloud operations, such as Login, Checkin, LogoffFromCloud and
 * SimulateLogin, and override the empty virtual hooks. Registered ICloudServicesConsumer objects
 * are notified under a shared lock, and a stopwatch anchored at the last timer reset supplies the
 * current time.
 */
namespace CalnoRix.ZalriVio.SessionProviders
{
    using Auditing;
    using Auditing.Interfaces;
    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Models.Triggers;
    using global::ZalriVio.WCFConnector.Engines;
    using FolderTreeSync;
    using log4net;
    using CalnoRix.Communication;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Events;
    using CalnoRix.Configuration.Exceptions;
    using CalnoRix.Configuration.Security;
    using CalnoRix.Configuration.Services;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.Client.Interfaces.Data;
    using CalnoRix.ZalriVio.Client.Interfaces.Impl;
    using CalnoRix.ZalriVio.Client.Login;
    using CalnoRix.ZalriVio.Client.Properties;
    using CalnoRix.ZalriVio.Client.RestrictionsManager;
    using CalnoRix.ZalriVio.CoreAdapter;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.Login;
    using CalnoRix.Core.Security;
    using CalnoRix.Core.Services;
    using CalnoRix.Core.CalnoRix.Crypto;
    using CalnoRix.General;
    using CalnoRix.Security.Sessions;
    using CalnoRix.Services;
    using CalnoRix.Threading;
    using CalnoRix.Threading.Declarations;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using UserManagement.CheckInData;
    using UserManagement.DataContracts;
    using UserManagement.DataContracts.Organization;

    /// <summary>
    /// <see cref="ZalriVioSessionProvider"/> abstract class to control login/logoff process.
    /// </summary>
    public abstract partial class ZalriVioSessionProvider : IZalriVioSessionProvider, IDisposable
    {
        /// <summary>
        /// The engine passed to the constructor; almost every operation reaches the configuration
        /// manager, publisher, restrictions manager or usage counters through it.
        /// </summary>
        protected paConsoleEngine ConsoleEngine;
        /// <summary>
        /// Registered cloud-service consumers; every add, remove and iteration takes the
        /// syncServices lock.
        /// </summary>
        private List<ICloudServicesConsumer> servicesConsumers;
        protected IMonitorClientsComponent monitorClientsComponent;
        /// <summary>
        /// Source of the incident triggers whose ActiveAutomation actions are counted during
        /// check-in.
        /// </summary>
        private IIncidentTriggersComponent incidentTriggersComponent;
        /// <summary>
        /// Created by InitComponents; holds the login success flag and any exception that cancelled
        /// the login.
        /// </summary>
        private StartLoginEventArgs loginArgs;
        /// <summary>
        /// One runspace hosts both repeating jobs built in InitializeSyncLoopIfRequired.
        /// </summary>
        private Runspace checkInRunspace;
        /// <summary>
        /// Calls CheckIn every CheckInInterval, but only while resumed.
        /// </summary>
        private Job checkInIntervalJob;
        /// <summary>
        /// Calls ExecuteSimulateLogin every SimulateLoginInterval, but only while resumed.
        /// </summary>
        private Job simulateLoginJob;
        /// <summary>
        /// Backing field for CurrentSession; CreateSession replaces it, and the OrgConfigInfo
        /// property may fill it from the registered provider.
        /// </summary>
        private ZalriVioSession currentSession;

        /// <summary>
        /// Gets session provider log instance.
        /// </summary>
        protected static ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.SessionProviders");
        protected static ILog mspLog = LogManager.GetLogger("mspLogger");

        /// <summary>
        /// <see cref="EventHandler"/> event triggered when forceLogoff occured.
        /// </summary>
        public event EventHandler<SessionForceLogoffEventArgs> ForceLogoffOccurred;

        /// <summary>
        /// <see cref="EventHandler"/> event triggered when session status changed.
        /// </summary>
        public event EventHandler<SessionModeChangedEventArgs> SessionModeChanged;

        /// <summary>
        /// <see cref="EventHandler"/> event triggered when login was simulated.
        /// </summary>
        public event EventHandler LoginSimulated;

        /// <summary>
        /// <see cref="EventHandler"/> event triggered when login simulation failed.
        /// </summary>
        public event EventHandler LoginSimulatedFailed;

        /// <summary>
        /// <see cref="EventHandler"/> event triggered when Check-in operation ended.
        /// </summary>
        public event EventHandler CheckInEnded;

        /// <summary>
        /// Receives short progress texts, such as "Loading system configuration", while
        /// LoadConfiguration runs.
        /// </summary>
        public event Action<string> TraceLogin;

        /// <summary>
        /// Gets static <see cref="IZalriVioSessionProvider"/> instance from services.
        /// </summary>
        public static IZalriVioSessionProvider Provider
        {
            // Resolved from ServiceDirector on every read, so it returns whichever provider is
            // registered there, not necessarily a given instance.
            get
            {
                return ServiceDirector.GetService<IZalriVioSessionProvider>();
            }
        }

        /// <summary>
        /// Tracks login events.
        /// </summary>
        /// <param name="info"></param>
        protected void TraceLoginEvent(string info)
        {
            // The delegate is read once into a local, so a concurrent unsubscribe cannot change it
            // between the null check and the call.
            Action<string> trace = this.TraceLogin;
            trace?.Invoke(info);
        }

        /// <summary>
        /// Gets current <see cref="StartLoginEventArgs"/> instance.
        /// </summary>
        protected StartLoginEventArgs LoginArgs
        {
            get { return this.loginArgs; }
            // Only InitComponents assigns this.
            private set { this.loginArgs = value; }
        }

        /// <summary>
        /// Gets flag indicates login process is in progress.
        /// </summary>
        public bool IsInLoginProcess
        {
            // Reads through LoginArgs, which exists only after InitComponents has run in the
            // constructor.
            get { return LoginArgs.IsInLoginProcess; }
        }

        /// <summary>
        /// Gets session provider name.
        /// </summary>
        public virtual string ProviderName
        {
            // Default display name; derived providers can override it.
            get { return "Local AD"; }
        }

        /// <summary>
        /// Gets base <see cref="paConsoleEngine"/> instance.
        /// </summary>
        /// <returns></returns>
        public paConsoleEngine GetConsoleEngine()
        {
            return this.ConsoleEngine;
        }

        /// <summary>
        /// Initialize session provider components.
        /// </summary>
        protected virtual void InitComponents()
        {
            // Runs from the base constructor, before any derived constructor body. An override
            // must still create LoginArgs and syncRoot, because IsInLoginProcess, CancelLogin and
            // Dispose read them.
            LoginArgs = new StartLoginEventArgs();
            syncRoot = new object();
        }

        /// <summary>
        /// Gets ZalriVio SaaS <see cref="OrgConfigInfo"/> instance.
        /// </summary>
        protected OrgConfigInfo OrgConfigInfo
        {
            get
            {
                // When this provider has no session yet, it borrows the session of the registered
                // provider and keeps it as CurrentSession, so later reads use it directly.
                if (CurrentSession == null)
                {
                    var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
                    CurrentSession = sessionProvider.CurrentSession;
                }

                // The organization info comes from the session's organization context.
                return CurrentSession.OrganizationContext.OrgInfo;
            }
            set
            {
                // Uses the same fallback as the getter before writing through SetOrgInfo.
                if (CurrentSession == null)
                {
                    var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
                    CurrentSession = sessionProvider.CurrentSession;
                }

                CurrentSession.OrganizationContext.SetOrgInfo(value);
            }
        }

        /// <summary>
        /// Gets current LoginState object <see cref="LoginStateObject"/>.
        /// </summary>
        protected LoginStateObject LoginStateObject
        {
            get
            {
                // Null when there is no session; OnBeforeLoadConfiguration, OnAfterPublish and
                // OnSuccessfullLogin dereference the result without checking.
                return CurrentSession?.SessionContext.LoginStateObject;
            }
        }

        /// <summary>
        /// Gets synchronization check in loop interval.
        /// </summary>
        protected virtual TimeSpan CheckInInterval
        {
            // Five minutes between check-ins; derived providers may override it.
            get { return TimeSpan.FromMinutes(5.0); }
        }

        /// <summary>
        /// Gets force login loop interval.
        /// </summary>
        protected virtual TimeSpan SimulateLoginInterval
        {
            // 1440 minutes, which is 24 hours, between login simulations.
            get { return TimeSpan.FromMinutes(1440.0); }
        }

        private void InitializeSyncLoopIfRequired()
        {
            // Both jobs below run on this single runspace.
            this.checkInRunspace = RunspaceFactory.Create<ThreadPoolRunspace>("ZalriVioSessions");
            this.checkInIntervalJob = this.checkInRunspace.Create((JobActionMethod)this.CheckIn, null);
            // Suspended before scheduling, so no check-in runs until StartChekInLoop resumes the
            // job after a successful login.
            this.checkInIntervalJob.Suspend();
            // The first run is scheduled one interval out, and it then repeats at that same
            // interval.
            var starterJob = this.checkInIntervalJob.StartIn(this.CheckInInterval).RepeatExecution(this.CheckInInterval);
            var checkInExecuteJob = this.checkInIntervalJob.BeginCore();

            // Uses the same pattern for login simulation: created, suspended, then scheduled at
            // SimulateLoginInterval and begun.
            this.simulateLoginJob = this.checkInRunspace.Create((JobActionMethod)this.ExecuteSimulateLogin, null);
            this.simulateLoginJob.Suspend();

            var simulateLoginStartedJob = this.simulateLoginJob.StartIn(this.SimulateLoginInterval).RepeatExecution(this.SimulateLoginInterval);
            var executeSimulateLoginJob = this.simulateLoginJob.BeginCore();

            log.Debug($"===> SimulateLoginJob STARTED.  SimulateLoginInterval repeates every  {SimulateLoginInterval} minutes!");
        }

        private void CheckIn()
        {
            try
            {
                // Runs on a job thread. The abstract Checkin receives the current session and the
                // engine's license cache and restrictions manager as they are at each tick.
                Checkin(this.CurrentSession, this.ConsoleEngine.LicenseCacheObject, this.ConsoleEngine.RestrictionsManager);
            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown, so a failed check-in does not escape the
                // job callback.
                log.Error("An error occurred while performing check in operation. ", exc);
            }
        }

        private void ExecuteSimulateLogin()
        {
            try
            {
                // The current session is read at each tick, so a session replaced by CreateSession
                // is picked up on the next run.
                SimulateLogin(this.CurrentSession);
            }
            catch (Exception exc)
            {
                // As with CheckIn, failures are only logged.
                log.Error("An error occurred while performing login simulation operation. ", exc);
            }
        }

        /// <summary>
        /// Starts synchronization check in loop.
        /// </summary>
        protected virtual void StartChekInLoop()
        {
            // Called from OnSuccessfullLogin; both jobs are resumed together.
            this.checkInIntervalJob.Resume();
            this.simulateLoginJob.Resume();
        }

        /// <summary>
        /// Stops synchronization check in loop.
        /// </summary>
        protected virtual void StopChekInLoop()
        {
            // Called from the finally block of BeginLogoffSession, so both jobs stop whichever
            // logoff path is taken.
            this.checkInIntervalJob.Suspend();
            this.simulateLoginJob.Suspend();
        }

        /// <summary>
        /// Initializes session provider events.
        /// </summary>
        protected virtual void InitEvents()
        {
            // Needs ConsoleEngine, which the constructor sets before calling InitEvents. The
            // private handlers only forward to the virtual On... hooks, so derived providers react
            // by overriding instead of subscribing.
            ConsoleEngine.PublicConfigurationPublisher.SharedConfigurationFound += Publisher_SharedConfigurationFound;
            ConsoleEngine.PublicConfigurationPublisher.AfterPublish += Publisher_AfterPublish;
            ConsoleEngine.PublicConfigurationPublisher.BeforePublish += Publisher_BeforePublish;
            ((IWebServicesController)WebServicesController.Controller).OnCertificateError += Controller_OnCertificateError;
            ((IWebServicesController)WebServicesController.Controller).OnProxyCredentialNeeded += Controller_OnProxyCredentialNeeded;
        }

        /// <summary>
        /// Clears session provider event handlers.
        /// </summary>
        protected virtual void ClearEvents()
        {
            ((IWebServicesController)WebServicesController.Controller).OnCertificateError -= Controller_OnCertificateError;
            ((IWebServicesController)WebServicesController.Controller).OnProxyCredentialNeeded -= Controller_OnProxyCredentialNeeded;
            // Mirrors InitEvents, so the same handlers are removed; OnDisposing calls this and
            // ignores any exception.
            ConsoleEngine.PublicConfigurationPublisher.SharedConfigurationFound -= Publisher_SharedConfigurationFound;
            ConsoleEngine.PublicConfigurationPublisher.AfterPublish -= Publisher_AfterPublish;
            ConsoleEngine.PublicConfigurationPublisher.BeforePublish -= Publisher_BeforePublish;
        }

        /// <summary>
        /// Validates account not removed from organization
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void MonitorClientsComponent_MonitorClientsDeleted(object sender, MonitorClientsDeletedEventArgs e)
        {
            // Deletions are ignored until the public configuration is loaded.
            if (!ConsoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                return;
            }

            // The local name is lowered and the comparison below also ignores case, so
            // "SRV01.CORP" and "srv01.corp" match.
            string fqdn = ServiceMonitorInfo.Provider.GetLocalhostFQDN().ToLower();

            if (string.Compare(e.MonitorClient.ServrFQDN.ToLower(), fqdn, true) == 0)
            {
                // Only deletion of this machine's own monitor client forces a logoff; other
                // deletions pass.
                OnMonitorNotFoundInConfiguration();
            }
        }

        /// <summary>
        /// Fires on monitor not found in configuration event.
        /// </summary>
        protected void OnMonitorNotFoundInConfiguration()
        {
            string message = GetMonitorNotInConfigurationError();
            // Writes the error to the event log through the engine with event id 1104 before
            // raising the forced logoff with reason MonitorWasDeleted.
            ConsoleEngine.ForceLog(message, EventLogEntryType.Error, 1104, true);
            FireForceLogoff(LogOffReason.MonitorWasDeleted);
        }

        /// <summary>
        /// Gets monitor not found in configuration error.
        /// </summary>
        /// <returns></returns>
        protected string GetMonitorNotInConfigurationError()
        {
            string innerMessage = string.Empty;
            // Walks engine, folder tree and root folder without dereferencing a null; only a
            // non-empty root folder name puts the organization name into the message.
            if (ConsoleEngine != null)
            {
                if (ConsoleEngine.FolderTree != null)
                {
                    if (ConsoleEngine.FolderTree.RootFolder != null)
                    {
                        if (!string.IsNullOrEmpty(ConsoleEngine.FolderTree.RootFolder.sName))
                        {
                            innerMessage =
                                $"Control Monitor Service stopped because it was not found in organization '{ConsoleEngine.FolderTree.RootFolder.sName}'.";
                            return innerMessage;
                        }
                    }
                }
            }

            // Used when any link in that chain is null or the name is empty.
            innerMessage = "Control Monitor Service stopped because it was not found in configuration.";

            return innerMessage;
        }

        private void Publisher_SharedConfigurationFound(object sender, SharedConfigurationDiscoveredEventArgs e)
        {
            // These private handlers pass only the event args on; the sender is dropped.
            OnSharedConfigurationFound(e);
        }

        private void Publisher_AfterPublish(object sender, PublishEventArgs<PublicConfiguration> e)
        {
            OnAfterPublish(e);
        }

        private void Publisher_BeforePublish(object sender, PublishConfigurationEventArgs<PublicConfiguration> e)
        {
            OnBeforePublish(e);
        }

        private void Controller_OnCertificateError(object sender, CertificateErrorEventArgs e)
        {
            OnCertificateError(e);
        }

        private void Controller_OnProxyCredentialNeeded(object sender, ProxyCredentialsEventArgs e)
        {
            OnProxyCredentialNeeded(e);
        }

        /// <summary>
        /// Subscribe on check in end event handler.
        /// </summary>
        /// <param name="del"></param>
        public void SubscribeOnCheckInEnded(EventHandler del)
        {
            // Plain subscription; the same handler can be added more than once.
            this.CheckInEnded += del;
        }

        /// <summary>
        /// Unsubscribe on check in end event handler.
        /// </summary>
        /// <param name="del"></param>
        public void UnSubscribeOnCheckInEnded(EventHandler del)
        {
            if (this.CheckInEnded != null)
            {
                // Removes every invocation-list entry equal to del, so a handler subscribed twice
                // is removed twice, where a single -= drops only one. GetInvocationList returns an
                // array, and the loop works on that copy while the event field changes.
                foreach (EventHandler handler in this.CheckInEnded.GetInvocationList().Where(subscriber => Equals(subscriber, del)).Cast<EventHandler>())
                {
                    this.CheckInEnded -= handler;
                }
            }
        }

        /// <summary>
        /// Gets ZalriVio mandatory <see cref="Interfaces.Impl.ZalriVioSession"/> instance.
        /// </summary>
        /// <returns></returns>
        public virtual ZalriVioSession CreateSession()
        {
            // Any previous CurrentSession is replaced without being reset.
            var session = new ZalriVioSession(this);
            this.CurrentSession = session;
            return session;
        }

        /// <summary>
        /// Gets current <see cref="Interfaces.Impl.ZalriVioSession"/> instance.
        /// </summary>
        public ZalriVioSession CurrentSession
        {
            get { return currentSession; }
            protected set { currentSession = value; }
        }

        /// <summary>
        /// Sets session mode to the new mode and triggers <see cref="ZalriVioSessionProvider.SessionModeChanged"/> event.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="newMode"></param>
        async Task IZalriVioSessionProvider.ChangeSessionState(ZalriVioSession session, OnlineStatus newMode)
        {
            // The old mode is captured before the change so that the event args carry both modes.
            var oldSessionMode = session.LoginMode;
            session.SetLoginModeInternal(newMode);

            var e = new SessionModeChangedEventArgs(session, oldSessionMode, newMode);

            // The derived hook is awaited before SessionModeChanged is raised, so subscribers see
            // the state after the hook has finished.
            await OnSessionStatusChanged(e);
            this.SessionModeChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires ZalriVio session mode changed event
        /// </summary>
        /// <param name="e"></param>
        protected virtual async Task OnSessionStatusChanged(SessionModeChangedEventArgs e)
        {
            // Completes at once; overrides supply the real work.
            await Task.Delay(0);
        }

        /// <summary>
        /// Fires session force logoff event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnForceLogoff(SessionForceLogoffEventArgs e)
        {
            // Empty base hook; FireForceLogoff calls it before raising ForceLogoffOccurred.
            ;
        }

        /// <summary>
        /// Fires session force logoff event.
        /// </summary>
        /// <param name="e"></param>
        protected void FireForceLogoff(LogOffReason reason)
        {
            FireForceLogoff(new SessionForceLogoffEventArgs(reason));
        }

        protected void FireForceLogoff(LogOffReason reason, DateTime untilTime)
        {
            // UntilTimeUtc carries the end time of the forced stop; OnForceStopMonitorRequested
            // passes its deadline here.
            FireForceLogoff(new SessionForceLogoffEventArgs(reason) { UntilTimeUtc = untilTime });
        }

        /// <summary>
        /// Fires session force logoff event.
        /// </summary>
        /// <param name="e"></param>
        public void FireForceLogoff(SessionForceLogoffEventArgs e)
        {
            // The hook runs first and the event handlers second, both on the caller's thread.
            OnForceLogoff(e);
            this.ForceLogoffOccurred?.Invoke(this, e);
        }

        /// <summary>
        /// Reports login to audit
        /// </summary>
        /// <param name="activity"></param>
        protected async Task<bool> ReportLoginToAudit(string activity)
        {
            // A new random GUID serves as the user id on every call, so two entries for the same
            // login carry different ids.
            string uniqueUserId = Guid.NewGuid().ToString();
            ActionAuditLogEntry actionLog = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(uniqueUserId, activity, null);
            // The entry is always recorded as a successful action of object type "Security".
            actionLog.Status = ActionStatus.AuditSuccess;
            actionLog.ObjectType = "Security";

            // Returns whatever the auditing manager reports for the insert.
            return await ServiceDirector.GetService<IAuditingManager>().InsertLogEntry(actionLog);
        }

        /// <summary>
        /// Fires <see cref="ZalriVioSessionProvider.LoginSimulated"/> event.
        /// </summary>
        protected void FireLoginSimulated()
        {
            // Raised with null EventArgs, so handlers must not dereference e.
            this.LoginSimulated?.Invoke(this, null);
        }

        /// <summary>
        /// Fires <see cref="ZalriVioSessionProvider.LoginSimulatedFailed"/> event.
        /// </summary>
        protected void FireLoginSimulatedFailed()
        {
            // Also raised with null EventArgs.
            this.LoginSimulatedFailed?.Invoke(this, null);
        }

        /// <summary>
        /// Fires max period for login simulation.
        /// </summary>
        /// <param name="untilTime"></param>
        protected void OnForceStopMonitorRequested(DateTime untilTime)
        {
            // Turns the deadline into a forced logoff with reason ForceStopMonitor and
            // UntilTimeUtc set.
            FireForceLogoff(LogOffReason.ForceStopMonitor, untilTime);
        }

        /// <summary>
        /// Fires <see cref="EventHandler"/> on check in operation end.
        /// </summary>
        protected void FireCheckInOperationEnded()
        {
            // Raised with null EventArgs once a check-in finishes.
            this.CheckInEnded?.Invoke(this, null);
        }

        /// <summary>
        /// Cancels ZalriVio session login process.
        /// </summary>
        /// <param name="exp"></param>
        public void CancelLogin(Exception exp)
        {
            // An OperationCanceledException counts as an ordinary cancellation and is not logged;
            // any other exception is logged as an error.
            if (!(exp is OperationCanceledException))
                log.Error("Login was canceled due to unexpected error.", exp);
            // Stored on LoginArgs so observers of the login can read why it ended; OnCancelLogin
            // then marks the login as failed.
            LoginArgs.LogonException = exp;
            OnCancelLogin();
        }


        /// <summary>
        /// Executes ZalriVio session logoff operation.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public virtual OperationRequest BeginLogoffSession(ZalriVioSession session)
        {
            var request = new OperationRequest();

            try
            {
                // The status is read before it is overwritten, because the cloud branch depends on
                // whether the session was Online.
                OnlineStatus originalStatus = session.LoginMode;

                // Detached is set first, so even a logoff that throws leaves the session marked
                // detached.
                session.LoginMode = OnlineStatus.Detached;

                // The account is read from CurrentSession rather than from the session argument.
                var selectedAccount = CurrentSession.AccountContext.Account;

                // Logs off from the cloud only when there is an account with a non-empty user id
                // and the session was Online. For example, an Offline session with a valid account
                // takes the local branch.
                if (selectedAccount != null && selectedAccount.UserId != Guid.Empty && originalStatus == OnlineStatus.Online)
                {
                    request.Type = global::ZalriVio.WCFConnector.Engines.OperationType.ChangeStatus;
                    request.Tag = session;
                    // The request from LogoffFromCloud is returned, and the finally block still
                    // stops the check-in loop before the caller receives it.
                    return LogoffFromCloud(session, selectedAccount);
                }
                else
                {
                    // The local path finishes on this thread: it unloads, attaches an empty
                    // response, resets the session and sets the wait handle, so waiters are
                    // released at once.
                    UnloadConfiguration();
                    request.CompletedSynchronously = true;
                    request.Response = new OperationResponse();
                    ResetLogonSession();
                    request.WaitHandle.Set();
                }
            }
            catch (Exception exp)
            {
                // A response is created if missing, so the error always has a place to go; the
                // session is reset even after a failure.
                if (request.Response == null)
                    request.Response = new OperationResponse();
                request.Response.OnError(exp);
                ResetLogonSession();
            }
            finally
            {
                // Runs on every path, including the early return from the cloud branch.
                StopChekInLoop();
            }

            return request;
        }

        /// <summary>
        /// Completes ZalriVio session logoff after remote operation completion.
        /// </summary>
        protected void LogoffCompleted(OperationResponse response)
        {
            // The response is not read. Unloading comes before the reset, so consumers told of the
            // session end still receive the session before Reset clears it.
            UnloadConfiguration();
            ResetLogonSession();
        }

        /// <summary>
        /// Resets current <see cref="ZalriVioSessionProvider.CurrentSession"/> to default status.
        /// </summary>
        protected virtual void ResetLogonSession()
        {
            // Clears the engine's user, resets the existing session object in place and restarts
            // the clock used by GetCurrentTime.
            ConsoleEngine.CurrentUserInfo = paUserInfo.Empty;
            CurrentSession.Reset();
            ResetTimer();
        }



        /// <summary>
        /// Executes ZalriVio session login operations.
        /// </summary>
        /// <param name="session"></param>
        public abstract void Login(ZalriVioSession session);

        /// <summary>
        /// Executes ZalriVio session logoff operations.
        /// </summary>
        /// <param name="session"></param>
        public abstract void LogOff(ZalriVioSession session);

        /// <summary>
        /// Executes ZalriVio session renew operations.
        /// </summary>
        /// <param name="session"></param>
        public abstract void RenewSession(ZalriVioSession session);

        /// <summary>
        /// Checkin operation
        /// </summary>
        /// <param name="session"></param>
        /// <param name="licenseCachedObject"></param>
        /// <param name="restrictionsManager"></param>
        public abstract void Checkin(ZalriVioSession session, LicenseCachedObject licenseCachedObject, LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false);

        /// <summary>
        /// Executes ZalriVio session simulate login operation.
        /// </summary>
        /// <param name="session"></param>
        public abstract void SimulateLogin(ZalriVioSession session);

        /// <summary>
        /// Executes ZalriVio session simulate login as async operation.
        /// </summary>
        /// <param name="session"></param>
        /// <returns>async <see cref="Task[bool]"/> <value>value</value> true in case of operation success, otherwise false.</returns>
        public abstract Task<bool> SimulateLoginAsync(ZalriVioSession session);

        /// <summary>
        /// Executes ZalriVio session refresh license operation.
        /// </summary>
        /// <param name="session"></param>
        public abstract LicenseUsageInfo RefreshLicense(ZalriVioSession session);

        /// <summary>
        /// Executes ZalriVio session logoff from cloud operation.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        public abstract OperationRequest LogoffFromCloud(ZalriVioSession session, UserAccount account);

        /// <summary>
        /// Stores ZalriVio session organization password.
        /// </summary>
        /// <param name="password"></param>
        public abstract void StoreOrganizationPassword(byte[] password);

        /// <summary>
        /// Gets session <see cref="ISessionEncryptor"/> instance.
        /// </summary>
        /// <returns></returns>
        public abstract ISessionEncryptor GetSessionEncryptor();

        /// <summary>
        /// Gets current organization <see cref="IOrganizationEncryptor"/> instance.
        /// </summary>
        /// <returns></returns>
        public abstract IOrganizationEncryptor GetOrganizationEncryptor();

        /// <summary>
        /// Handles security errors during configuration operations.
        /// </summary>
        /// <param name="exception"></param>
        public abstract void HandleSecurityError(InvalidTokenException exception);

        /// <summary>
        /// Executes check in operation on ZalriVio Cloud services.
        /// </summary>
        /// <param name="CheckInData"></param>
        /// <param name="configErrInfo"></param>
        /// <param name="sCheckInKey"></param>
        /// <param name="tableVersion"></param>
        /// <param name="monitorId"></param>
        /// <param name="resetUserGuid"></param>
        public abstract void PerformCheckInOnCloud(CheckInData CheckInData, ConfigurationErrorInfo configErrInfo, string sCheckInKey, string tableVersion, string monitorId = "", bool resetUserGuid = false);

        /// <summary>
        /// Refreshes ZalriVio organization members info.
        /// </summary>
        /// <param name="opRequest"></param>
        public abstract void RefreshOrgMembers(OperationRequest opRequest);

        /// <summary>
        /// Refresh current user permissions on ZalriVio Cloud
        /// </summary>
        /// <param name="opRequest"></param>
        public abstract void UpdateHRPermissions(OperationRequest opRequest);

        /// <summary>
        /// Refresh organization permissions on ZalriVio Cloud
        /// </summary>
        /// <param name="opRequest"></param>
        public abstract void UpdateOrgPermissions(OperationRequest opRequest);

        /// <summary>
        /// Time of the last simulation that passed the five-minute throttle in
        /// PreformSimulateLogin; MinValue lets the first call through.
        /// </summary>
        private DateTime lastSimulateLogin = DateTime.MinValue;
        /// <summary>
        /// Assigned in InitComponents rather than here; Dispose locks on it.
        /// </summary>
        private object syncRoot;
        /// <summary>
        /// Guards isConfigurationLoadInProgress in LoadConfiguration and in its background finally
        /// block.
        /// </summary>
        private object loginLock = new object();
        /// <summary>
        /// Guards servicesConsumers.
        /// </summary>
        private object syncServices = new object();
        /// <summary>
        /// Local UTC offset captured by ResetTimer and subtracted by GetUniversalTime.
        /// </summary>
        private TimeSpan offset = TimeSpan.Zero;
        /// <summary>
        /// Measures the time since the last ResetTimer, for GetCurrentTime.
        /// </summary>
        private Stopwatch stopWatch = new Stopwatch();
        /// <summary>
        /// Guards stopWatch, startTime and offset while ResetTimer rewrites them and while
        /// GetCurrentTime reads them.
        /// </summary>
        private object timeSyncRoot = new object();
        /// <summary>
        /// Created in the constructor and registered globally as IOrganizationManager.
        /// </summary>
        protected OrganizationMembersCache organizationManager;
        /// <summary>
        /// Set once by the first Dispose call.
        /// </summary>
        bool disposed;
        /// <summary>
        /// True while a background configuration load runs, which blocks overlapping loads.
        /// </summary>
        private bool isConfigurationLoadInProgress;
        /// <summary>
        /// Local time at the last ResetTimer.
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// Initializes a <see cref="paConsoleEngine"/> instance.
        /// </summary>
        /// <param name="engine"></param>
        public ZalriVioSessionProvider(paConsoleEngine engine)
        {
            // Field initializers have already created timeSyncRoot and stopWatch, so the timer can
            // be reset before anything else runs.
            ResetTimer();
            ConsoleEngine = engine;
            servicesConsumers = new List<ICloudServicesConsumer>();
            monitorClientsComponent = engine.MonitorClientsComponent;
            incidentTriggersComponent = engine.GetProvider<IIncidentTriggersComponent>();

            // The order matters: InitComponents creates LoginArgs and syncRoot, the sync loop
            // builds suspended jobs, and InitEvents subscribes to the engine. These virtual calls
            // run derived overrides before the derived constructor body.
            this.InitComponents();
            this.InitializeSyncLoopIfRequired();
            this.InitEvents();
            organizationManager = new OrganizationMembersCache(this);
            // Registering the cache makes it reachable through ServiceDirector as
            // IOrganizationManager.
            ServiceDirector.SetService<IOrganizationManager>(organizationManager);
        }

        /// <summary>
        /// Gets the configuration manager of the console engine.
        /// </summary>
        protected CalnoRix.ZalriVio.Client.ConfigurationManager ConfigurationManager
        {
            get { return ConsoleEngine.ConfigurationManager; }
        }

        /// <summary>
        /// Loads ZalriVio organization configuration using <see cref="ConsoleEngine.ConfigurationManager"/> instance.
        /// </summary>
        public void LoadConfiguration()
        {
            // The session clock restarts on every load attempt.
            this.ResetTimer();
            // The hook and the consumer notification run before the in-progress check, so a second
            // call during a load still runs them, even though it then returns without loading.
            OnBeforeLoadConfiguration();

            NotifyConsumersAboutConfigurationLoaded();

            lock (loginLock)
            {
                if (isConfigurationLoadInProgress)
                {
                    return;
                }

                // The flag is set inside the lock and cleared in the finally block under the same
                // lock, so at most one load runs at a time and a failed load allows a retry.
                isConfigurationLoadInProgress = true;
                log.DebugFormat("Starting to load orgnization cloud services.");

                // StartNew with an async lambda yields a Task<Task> that is not awaited, so
                // LoadConfiguration returns at once. The outcome arrives through
                // OnSuccessfullLogin or OnConfigurationLoadFailure, and LongRunning covers only
                // the code before the first await.
                var task = Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        TraceLoginEvent("Loading system configuration");
                        // The public configuration loads first; PerformSelfConfigurationIfRequired
                        // is passed as a callback for the configuration manager to invoke.
                        ZalriVioInstanceDescriptor rootDesc = GetPublicConfigurationDescriptor(CurrentSession);
                        log.Debug("Load public configuration");
                        await ConfigurationManager.LoadPublicConfiguration(rootDesc, this.PerformSelfConfigurationIfRequired);
                        log.Debug("Public configuration was loaded successfully");

                        // The sync loop interval is copied from the organization info only after
                        // the public configuration has loaded.
                        ConfigurationManager.SyncLoopInterval = CurrentSession.OrganizationContext.OrgInfo.SyncLoopInterval;
                        // This hook runs between the public and common configuration loads.
                        await OnAfterConfigurationLoad();

                        log.Debug("Load common configuration");
                        await ConfigurationManager.LoadCommonConfiguration(GetCommonDescriptor(CurrentSession));
                        log.Debug("Common configuration was loaded successfully");

                        
                        // Shared component providers and the share repository sync loop start only
                        // after both configurations have loaded.
                        ConsoleEngine.LoadSharedComponentsProviders(CurrentSession);
                        ConsoleEngine.StartSyncLoopForShareRepository();

                        // On success the session is forced Online whatever its previous mode was.
                        if(this.CurrentSession.LoginMode != OnlineStatus.Online)
                        {
                            this.CurrentSession.LoginMode = OnlineStatus.Online;
                        }

                        // OnSuccessfullLogin resumes the check-in jobs. The recover and cached
                        // login flags are cleared only if it returns without throwing.
                        await OnSuccessfullLogin();
                        this.CurrentSession.SessionContext.recoverLoginMode = false;
                        this.CurrentSession.SessionContext.CachedLoginMode = false;
                        TraceLoginEvent("System Load complete");
                    }
                    catch (OperationCanceledException oExp)
                    {
                        // A cancellation is reported with a null message, unlike the other
                        // failures.
                        OnConfigurationLoadFailure(oExp, null);
                    }
                    catch (OfflineRestrictionCrossedException offRestExp)
                    {
                        // Crossing the offline restriction is reported with the resource text.
                        OnConfigurationLoadFailure(offRestExp, Resources.MAX_OFFLINE_RSTRICTION_CROSSED);
                    }
                    catch (CachedConfigurationLoadFailedException cacheExp)
                    {
                        // A corrupted configuration cache gets its own message, which is logged
                        // and passed to the hook.
                        const string msg = "An error occurred while loading the organization configuration.\r\nThe configuration cache appears to be corrupted. Please try again.";                       
                        log.Error(msg);
                        OnConfigurationLoadFailure(cacheExp, msg);
                    }
                    catch (Exception exp)
                    {
                        // Any other failure appends the recursive exception text to the message.
                        var msg = $"Error during load organization configuration information.\r\nPlease select another organization or try again.\r\n{sxDebug.GetRecursiveException(exp)}";
                        log.Error(msg);

                        OnConfigurationLoadFailure(exp, msg);
                    }
                    finally
                    {
                        // The lock is taken again to clear the flag, whatever the outcome.
                        lock (loginLock)
                        {
                            isConfigurationLoadInProgress = false;
                        }
                    }
                }, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Gets <see cref="CommonConfigurationInstanceDescriptor"/> instance.
        /// </summary>
        /// <param name="zalriVioSession"></param>
        /// <returns></returns>
        protected virtual CommonConfigurationInstanceDescriptor GetCommonDescriptor(ZalriVioSession zalriVioSession)
        {
            return new CommonConfigurationInstanceDescriptor(zalriVioSession);
        }

        /// <summary>
        /// Gets <see cref="ZalriVioInstanceDescriptor"/> instance.
        /// </summary>
        /// <param name="zalriVioSession"></param>
        /// <returns></returns>
        protected virtual ZalriVioInstanceDescriptor GetPublicConfigurationDescriptor(ZalriVioSession zalriVioSession)
        {
            // The renderer is built from the argument's organization context, while the descriptor
            // is given CurrentSession; LoadConfiguration passes CurrentSession, so both refer to
            // the same session there.
            IDataRenderProvider dataRenderer = CreateDataRenderer(zalriVioSession.OrganizationContext);

            return new ZalriVioInstanceDescriptor(CurrentSession,
                dataRenderer,
                ServiceDirector.GetService<CalnoRix.ZalriVio.Client.Auditing.IPublicConfigurationAudit>());
        }

        /// <summary>
        /// Creates <see cref="IDataRenderProvider"/> bindings with current organization context.
        /// </summary>
        /// <param name="organizationContext"></param>
        /// <returns></returns>
        protected virtual IDataRenderProvider CreateDataRenderer(OrganizationContext organizationContext)
        {
            // The renderer is created from the organization id rendered as a string.
            return new CalnoRix.Configuration.Security.InstanceEncryptionDataRederer(organizationContext.Organization.OrganizationId.ToString());
        }

        /// <summary>
        /// Unloads current loaded organization configuration.
        /// </summary>
        protected void UnloadConfiguration()
        {
            try
            {
                // Unload failures are logged and swallowed, so NotifyConsumersAboutSessionEnd
                // still runs.
                this.ConfigurationManager.UnloadPublicConfiguration(true);
            }
            catch (Exception exp)
            {
                log.Error("An error occurred while unloading organization configuration", exp);
            }
            NotifyConsumersAboutSessionEnd();
        }

        /// <summary>
        /// Executes service check in operation.
        /// </summary>
        protected virtual void PerformCheckInOperation(ZalriVioSession session, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager, string monitorId = "", bool resetUserGuid = false)
        {
            try
            {
                // The check-in data lives on the session context and carries accumulated values
                // from one check-in to the next.
                CheckInData CheckInData = session.SessionContext.CheckinData;

                // Gathering fills the data before it is encrypted below.
                GatherCheckinData(session, CheckInData, licenseCache, restrictionsManager);

                ConfigurationErrorInfo configurationErrInfo = GetConfigurationErrorInfo();

                string sCheckInKey = null;
                // The encrypted string is computed after gathering, so it covers the collected
                // values.
                sCheckInKey = CheckInData.GetCheckInDataEncryptedString();

                // The table version comes from the engine's restrictions manager, not from the
                // restrictionsManager argument.
                var tableVersion = this.ConsoleEngine.RestrictionsManager.TableVersion;
                PerformCheckInOnCloud(CheckInData, configurationErrInfo, sCheckInKey, tableVersion, monitorId, resetUserGuid);

                // Counters are reset only after PerformCheckInOnCloud returns. If it throws, the
                // catch block logs the error and the values are kept for the next check-in.
                CheckInData.ResetBooleans();
                restrictionsManager.ResetMaxStatus();
                CheckInData.ResetIncidentsErrors();
                CheckInData.ResetCommitedBytes();
                // The engine's own usage counters are zeroed alongside the data's copies.
                this.ResetAAValues();
                CheckInData.ResetAAValues();
            }
            catch (Exception exp)
            {
                log.Error("Error during CheckIn Operation.", exp);
            }
        }

        private void ResetAAValues()
        {
            // These are the engine counters that GatherLicenseRestrictions copies into the
            // check-in data.
            this.ConsoleEngine.AAUseAttempt = 0;
            this.ConsoleEngine.NumberRunsAA = 0;
        }

        /// <summary>
        /// Gets <see cref="CheckInData"/> from session context data.
        /// </summary>
        /// <param name="CheckInData"></param>
        /// <param name="licenseCache"></param>
        /// <param name="restrictionsManager"></param>
        protected virtual void GatherCheckinData(ZalriVioSession session, CheckInData CheckInData, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager)
        {
            // Restrictions are always gathered, license info only when a cache was passed, and
            // configuration service parameters last.
            GatherLicenseRestrictions(CheckInData, restrictionsManager);

            if (licenseCache != null)
            {
                GatherLicenseInfo(CheckInData, licenseCache);
            }
            GatherConfigurationServicesParams(session, CheckInData);
        }


        /// <summary>
        /// Gathers configuration services params on checkin.
        /// </summary>
        /// <param name="CheckInData"></param>
        protected void GatherConfigurationServicesParams(ZalriVioSession session, CheckInData CheckInData)
        {
            // orgInfo may be null, in which case HasSharedConfig is reported as false.
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;
            ServiceProviderDescriptor configurationService = ConfigurationManager.CurrentConfigurationServiceDescriptor;
            // When there is no current descriptor, ConfigurationService keeps its previous value.
            if (configurationService != null)
                CheckInData.ConfigurationService = configurationService.ConfigurationServerName;

            CheckInData.HasSharedConfig = (orgInfo != null && orgInfo.HasSharedConfig);
            CheckInData.IsSecuredOrg = ConfigurationManager.HasCustomSecurityPolicy;
            CheckInData.PrefferedServerAccessError = ConfigurationManager.PrefferedServerAccessError;
            CheckInData.PrefferedServerAccessErrorCount = ConfigurationManager.PrefferedServerAccessErrorCount;
        }

        /// <summary>
        /// Gathers license info on check in operation.
        /// </summary>
        /// <param name="CheckInData"></param>
        /// <param name="licenseCache"></param>
        protected void GatherLicenseInfo(CheckInData CheckInData, LicenseCachedObject licenseCache)
        {
            // Values are read from the ILicenseCacheObserver provider's CachedLicense; the
            // licenseCache argument only decides whether this method runs. Nothing is written when
            // the provider is missing.
            ILicenseCacheObserver licenseInfo = ConsoleEngine.GetProvider<ILicenseCacheObserver>();
            if (licenseInfo != null)
            {
                CheckInData.TotalVMs = licenseInfo.CachedLicense.TotalVMs;
                CheckInData.TotalHosts = licenseInfo.CachedLicense.TotalHosts;
                CheckInData.XenServerHosts = licenseInfo.CachedLicense.XenServerHosts;
                CheckInData.MaxNutanixHosts = licenseInfo.CachedLicense.NutanixHosts;
                CheckInData.VSphereHosts = licenseInfo.CachedLicense.VSphereHosts;
                CheckInData.HyperVServerHosts = licenseInfo.CachedLicense.HyperVServerHosts;
                CheckInData.XDSessions = licenseInfo.CachedLicense.XDSessions;
                CheckInData.LastCountCloudInstances = licenseInfo.CachedLicense.CloudInstances;
                CheckInData.LastCountNetScalers = licenseInfo.CachedLicense.NetScalers;
                CheckInData.LastCountUnmanagedVMs = licenseInfo.CachedLicense.UnManagedVMs;
                // Called before the five coefficient reads below, so those reads see whatever this
                // call computes.
                licenseInfo.CachedLicense.PopluateCoefficents();
                CheckInData.ServerCoefficient = licenseInfo.CachedLicense.ServerCoeff;
                CheckInData.WorkstationCoefficient = licenseInfo.CachedLicense.WorkStationCoeff;
                CheckInData.CloudInstancesCoefficient = licenseInfo.CachedLicense.CloudCoeff;
                CheckInData.NetScalerRestrictions = licenseInfo.CachedLicense.NetScalerRestrictions;
                CheckInData.UnmanagedVMsCoefficient = licenseInfo.CachedLicense.UnmanagedCoeff;
                CheckInData.MaxVsanDatastores = licenseInfo.CachedLicense.VsanDatastores;
                CheckInData.MaxLinuxMachines = licenseInfo.CachedLicense.LinuxMachines;
                CheckInData.LastHorizonEnv = licenseInfo.CachedLicense.HorizonEnv;
                CheckInData.LastHorizonPods = licenseInfo.CachedLicense.HorizonPods;
                CheckInData.LastHorizonPools = licenseInfo.CachedLicense.HorizonPools;
                CheckInData.LastHorizonFarms = licenseInfo.CachedLicense.HorizonFarms;
                CheckInData.LastHorizonAppPools = licenseInfo.CachedLicense.HorizonAppPools;
                CheckInData.LastHorizonSessions = licenseInfo.CachedLicense.HorizonSessions;
                CheckInData.LastHorizonMachines = licenseInfo.CachedLicense.HorizonMachines;
                // Client metrics sessions are reported as a count of the collection.
                CheckInData.TotalClientMetricsSessions = licenseInfo.CachedLicense.ClientMetricsSessions.Count;
                CheckInData.LastAzureSubscriptions = licenseInfo.CachedLicense.AzureSubscriptions;
                CheckInData.LastAzureMachines = licenseInfo.CachedLicense.AzureMachines;
                CheckInData.LastAzureResourceGroups = licenseInfo.CachedLicense.AzureResourceGroups;
                CheckInData.LastAvdWorkSpaces = licenseInfo.CachedLicense.AvdWorkSpaces;
                CheckInData.LastAvdMachines = licenseInfo.CachedLicense.AvdMachines;
                CheckInData.LastAvdApplicationGroups = licenseInfo.CachedLicense.AvdApplicationGroups;
                CheckInData.LastAvdHostPools = licenseInfo.CachedLicense.AvdHostPools;
            }
        }

        /// <summary>
        /// Gathers license restrictions on checkin operation.
        /// </summary>
        /// <param name="CheckInData"></param>
        /// <param name="RestrictionsManager"></param>
        protected void GatherLicenseRestrictions(CheckInData CheckInData, LicenseRestrictionsManager RestrictionsManager)
        {
            // Keeps only triggers that have an Actions list. The query is deferred, so
            // GetAllTriggers runs again for each GetAACount call below.
            var ListOfTriggers = incidentTriggersComponent.GetAllTriggers().Where(x => x.Actions != null);
            Restrictions restictions = RestrictionsManager.GetRestrictionsForCheckIn();
            // Server, terminal server and workstation counts come from one restrictions snapshot.
            CheckInData.UpdateCounters(restictions.GPServersCount, restictions.TertminalServersCount, restictions.WorkStationsCount);

            CheckInData.CountSessions = restictions.ConnectedUserSessionsCount;
            CheckInData.TotalLicenseConsumption = restictions.SessionsGrade;
            CheckInData.TerminalServerSessions = restictions.TerminalServerSessions;
            // The check-in type is derived from that same snapshot.
            CheckInData.CheckInType = RestrictionsManager.GetCheckInTypeByRestrictions(restictions);
            CheckInData.AddedMonitors = ConsoleEngine.ConfigurationManager.MonitorsCount;
            CheckInData.AddedHypervisors = ConsoleEngine.ConfigurationManager.HypervisorsCount;
            CheckInData.AddedSites = this.GetAvailableSitescount();
            CheckInData.AddedAWSCloudConnections = ConsoleEngine.ConfigurationManager.AnyCloudConnectionsCount;
            CheckInData.AAUseAttempt = ConsoleEngine.AAUseAttempt;
            // Counts ActiveAutomation actions over all triggers. For example, one enabled trigger
            // with two such actions and one disabled trigger with one give TotalAA 3 and EnabledAA
            // 2.
            CheckInData.TotalAA = this.GetAACount(ListOfTriggers);
            CheckInData.EnabledAA = GetAACount(ListOfTriggers.Where(t => t.Enabled));
            CheckInData.NumberRunsAA = ConsoleEngine.NumberRunsAA;
            // Edition flags are read from ConsoleEdition at check-in time.
            CheckInData.UsingCUVS = ConsoleEdition.IsConsoleInCuForVirtualServersMode;
            CheckInData.UsingCUVH = ConsoleEdition.IsConsoleInCuForVMwareHorizonMode;
        }

        private int GetAACount(IEnumerable<IncidentTriggerModel> ListOfTriggers)
        {
            // Counts actions, not triggers: a trigger with two ActiveAutomation actions adds 2.
            return ListOfTriggers.SelectMany(t => t.Actions)
                        .Where(a => a.TriggerActionType == CalnoRix.ZalriVio.Incidents.eIncidentTaskType.ActiveAutomation)
                        .Count();
        }


        private int GetAvailableSitescount()
        {
            int sitesCount = 0;
            // The null-conditional chain gives null when any link is missing, and the count then
            // stays 0.
            var xdsites = this.ConsoleEngine?.PublicConfiguration?.PublicConfig?.FolderTree?.XDSites;
            if (xdsites != null)
            {
                foreach (var xitem in xdsites.Values)
                {
                    // Only folders of type XDCloudSite are counted.
                    if (xitem.eXDFolderTypes == ExtensionTypes.XDCloudSite)
                    {
                        sitesCount++;
                    }
                }
            }
            return sitesCount;
        }

        /// <summary>
        /// Gets <see cref="ConfigurationErrorInfo"/> instance on current configuration state.
        /// </summary>
        /// <returns></returns>
        protected ConfigurationErrorInfo GetConfigurationErrorInfo()
        {
            try
            {
                // Null when no error has been recorded, and then there is nothing to report.
                var configurationErrInfo = ConfigurationManager.ConfigErrorInfo;

                if (configurationErrInfo == null)
                {
                    return null;
                }

                ProxySettings settings = ((IWebServicesController)WebServicesController.Controller).ProxySettings;

                if (settings != null)
                {
                    // The proxy type is written onto the same object held by the configuration
                    // manager, so it stays there.
                    configurationErrInfo.ProxyType = (int)settings.eProxyType;
                }
                return configurationErrInfo;
            }
            catch (Exception exp)
            {
                // Errors yield null, so the check-in proceeds without error info.
                log.Error("Error during GetConfigurationErrorInfo.", exp);
            }
            return null;
        }

        /// <summary>
        /// Executes simulate login operation.
        /// </summary>
        /// <param name="session"></param>
        protected virtual void PerformeSimulateLogin(ZalriVioSession session)
        {
            try
            {
                // The preferred-server error state is cleared on every attempt, even when the
                // session is not Online and nothing is simulated.
                this.ConfigurationManager.PrefferedServerAccessError = null;
                this.ConfigurationManager.PrefferedServerAccessErrorCount = 0;
                this.ConfigurationManager.ConfigErrorInfo = null;

                // Simulation runs only for an Online session.
                if (session.LoginMode == OnlineStatus.Online)
                {
                    this.StartSimulateLogin(session);
                }
            }
            catch (Exception exp)
            {
                log.Error("An error occurred while simulating login. ", exp);
            }
        }

        /// <summary>
        /// Executes simulate login operation.
        /// </summary>
        /// <param name="session"></param>
        protected void PreformSimulateLogin(ZalriVioSession session)
        {
            try
            {
                // A five-minute throttle: with the last run at 10:00, a call at 10:03 is skipped
                // and one at 10:06 proceeds.
                if (DateTime.Now - this.lastSimulateLogin > TimeSpan.FromMinutes(5.0))
                {
                    // The timestamp is set before StartSimulateLogin, so an attempt that throws
                    // still blocks the next five minutes.
                    this.lastSimulateLogin = DateTime.Now;
                    ConfigurationManager.PrefferedServerAccessError = null;
                    ConfigurationManager.PrefferedServerAccessErrorCount = 0;
                    ConfigurationManager.ConfigErrorInfo = null;
                    this.StartSimulateLogin(session);
                }
                else
                {
                    // A skipped attempt is logged as a warning with the last run time.
                    log.Warn(string.Format("SimulateLogin was skipped cause last login time was {0}", this.lastSimulateLogin));
                }
            }
            catch (Exception exp)
            {
                log.Error("An error occurred while simulating login. ", exp);
            }
        }

        /// <summary>
        /// Starts login simulation.
        /// </summary>
        /// <param name="session">Current ZalriVio session <see cref="ZalriVioSession"/> instance.</param>
        protected virtual void StartSimulateLogin(ZalriVioSession session)
        {
            // The base implementation does nothing; derived providers override it.
            return;
        }

        /// <summary>
        /// Adds ZalriVio session midlle ware <see cref="ICloudServicesConsumer"/> object.
        /// </summary>
        /// <param name="consumer"></param>
        public void AddServicesConsumer(ICloudServicesConsumer consumer)
        {
            // Takes the same lock that OperateOnConsumers holds while iterating.
            lock (this.syncServices)
            {
                this.servicesConsumers.Add(consumer);
            }
        }

        /// <summary>
        /// Removes ZalriVio session midlle ware <see cref="ICloudServicesConsumer"/> object.
        /// </summary>
        /// <param name="consumer"></param>
        public void RemoveServicesConsumer(ICloudServicesConsumer consumer)
        {
            lock (this.syncServices)
            {
                this.servicesConsumers.Remove(consumer);
            }
        }

        /// <summary>
        /// Notifies all consumers about new session initialized event.
        /// </summary>
        private void NotifyConsumersAboutConfigurationLoaded()
        {
            // LoadConfiguration and OnSuccessfullLogin both call this, so consumers receive
            // OnSessionInitialized before a load and again after it succeeds.
            this.OperateOnConsumers((consumer, session) => consumer.OnSessionInitialized(session),
                "An error occurred while notifying about initialized session.");
        }

        /// <summary>
        /// Notifies all consumers about new session created event.
        /// </summary>
        private void NotifyConsumersAboutSessionCreated()
        {
            // Passes CurrentSession to each consumer's OnSessionCreated.
            this.OperateOnConsumers((consumer, session) => consumer.OnSessionCreated(session),
                "An error occurred while notifying about created session.");
        }

        /// <summary>
        /// Notifies all consumers about session end event.
        /// </summary>
        private void NotifyConsumersAboutSessionEnd()
        {
            // Called from UnloadConfiguration while CurrentSession still holds its data.
            this.OperateOnConsumers((consumer, session) => consumer.OnSessionEnded(session),
                "An error occurred while notifying about ended session.");
        }

        /// <summary>
        /// Asks all consumers to refresh their available servers.
        /// </summary>
        protected void UpdateAvailableServers()
        {
            // Each consumer refreshes its servers for CurrentSession.
            this.OperateOnConsumers((consumer, session) =>
            {
                consumer.UpdateAvailableServers(session);
            },
            "An error occurred while refreshing available servers.");
        }

        /// <summary>
        /// The lock is held during the callbacks, so Add and Remove from other threads wait. The
        /// try block wraps the whole loop, so one consumer throwing skips the rest and only
        /// errMessage is logged.
        /// </summary>
        private void OperateOnConsumers(Action<ICloudServicesConsumer, ZalriVioSession> operation, string errMessage)
        {
            try
            {
                lock (this.syncServices)
                {
                    foreach (ICloudServicesConsumer consumer in this.servicesConsumers)
                    {
                        operation(consumer, CurrentSession);
                    }
                }
            }
            catch (Exception exp)
            {
                log.Error(errMessage, exp);
            }
        }

        /// <summary>
        /// Gets current universal time instance in comparison with session state.
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetCurrentTime()
        {
            // Returns local start time plus stopwatch elapsed time: a reset at 09:00:00 followed
            // by 90 s gives 09:01:30. The result keeps the Local kind of DateTime.Now.
            lock (this.timeSyncRoot)
            {
                return this.startTime.Add(stopWatch.Elapsed);
            }
        }

        public DateTime GetUniversalTime(DateTime sessionTime)
        {
            // A UTC input is returned unchanged; Local and Unspecified values are both treated as
            // local time.
            if (sessionTime.Kind == DateTimeKind.Utc) return sessionTime;

            // Subtracts the offset captured at the last ResetTimer. At UTC+2, 12:00 local becomes
            // 10:00 UTC.
            long tickApprox = sessionTime.Ticks - offset.Ticks;

            // Results are clamped to the DateTime range: with a negative offset near MaxValue the
            // result is capped, and with a positive offset near MinValue it becomes tick 0.
            if (tickApprox > DateTime.MaxValue.Ticks)
            {
                return new DateTime(DateTime.MaxValue.Ticks, DateTimeKind.Utc);
            }
            if (tickApprox < 0)
            {
                return new DateTime(0, DateTimeKind.Utc);
            }

            return new DateTime(tickApprox, DateTimeKind.Utc);
        }

        private void ResetTimer()
        {
            lock (this.timeSyncRoot)
            {
                // Stop, reset, capture the new start and offset, then start, all under the lock,
                // so GetCurrentTime never combines a new start time with old elapsed time.
                stopWatch.Stop();
                stopWatch.Reset();
                startTime = DateTime.Now;
                TimeZoneInfo tz = TimeZoneInfo.Local;
                offset = tz.GetUtcOffset(startTime);
                stopWatch.Start();
            }
        }

        private Task CheckSelfConfig()
        {
            // Only delegates to the virtual self-configuration hook.
            return PerformSelfConfigurationIfRequired();
        }


        #region IDisposable Members
        ~ZalriVioSessionProvider()
        {
            // The finalizer passes false, so OnDisposing still runs but GC.SuppressFinalize is
            // skipped.
            this.Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="ZalriVioSessionProvider"/> instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The check and set of disposed happen under syncRoot, so only the first caller
            // continues.
            lock (this.syncRoot)
            {
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;
            }

            // Runs outside the lock and exactly once per instance.
            this.OnDisposing(disposing);

            if (disposing)
            {
                // Only an explicit Dispose suppresses finalization.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Clear <see cref="ZalriVioSessionProvider"/> instance event handlers.
        /// </summary>
        /// <param name="managed"></param>
        protected virtual void OnDisposing(bool managed)
        {
            try
            {
                // Errors are ignored so that disposal completes, which also holds on the finalizer
                // thread.
                ClearEvents();
            }
            catch
            {
                ;
            }
        }
        #endregion

        /// <summary>
        /// Stores ZalriVio account password.
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="password"></param>
        public virtual void StoreAccountPassword(Guid accountId, string password)
        {
            // The password is written to the current session's account context.
            this.CurrentSession.AccountContext.SetPassword(password);
        }

        /// <summary>
        /// Gets ZalriVio account password.
        /// </summary>
        /// <returns></returns>
        public string GetAccountPassword()
        {
            // Returns null when there is no session.
            return this.CurrentSession?.AccountContext.GetPassword();
        }

        /// <summary>
        /// Handles ZalriVio session organization password reset operation.
        /// </summary>
        public virtual void ResetAccountPassword()
        {
            // Empty base hook for derived providers.
            ;
        }

        /// <summary>
        /// Handles ZalriVio session <see cref="ZalriVioSessionProvider.ConfigurationManager"/> before publish operation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBeforePublish(PublishConfigurationEventArgs<PublicConfiguration> e)
        {
            // Empty base hook; it receives the publisher's BeforePublish args.
            ;
        }

        /// <summary>
        /// Handles ZalriVio session <see cref="ZalriVioSessionProvider.ConfigurationManager"/> shared configuration found operation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSharedConfigurationFound(SharedConfigurationDiscoveredEventArgs e)
        {
            // Empty base hook for shared configuration discovery.
            ;
        }

        /// <summary>
        /// Handles ZalriVio session <see cref="ZalriVioSessionProvider.ConfigurationManager"/> after publish operation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAfterPublish(PublishEventArgs<PublicConfiguration> e)
        {
            // Migration publishes leave the owner and the published flag untouched.
            if (!e.IsMigration)
            {
                // The owner becomes the current account's user name, and the login state records
                // that a publish happened.
                OrgConfigInfo.ConfigurationOwner = CurrentSession.AccountContext.Account.UserName;
                LoginStateObject.PublishedConfiguration = true;
            }
        }

        /// <summary>
        /// Handles ZalriVio session <see cref="ZalriVioSessionProvider.ConfigurationManager"/> application expired operation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnApplicationExpired(ApplicationExpiredEventArgs e)
        {
            // The original expiry args travel as Tag on the logoff args.
            FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.ApplicationExpiredForOrganization) { Tag = e });
        }

        /// <summary>
        /// Handles ZalriVio session <see cref="ZalriVioSessionProvider.ConfigurationManager"/> token authentication error operation.
        /// </summary>
        protected virtual void OnTokenAuthenticationError()
        {
            // Maps a token error to a forced logoff with reason TokenAuthenticationError.
            this.FireForceLogoff(LogOffReason.TokenAuthenticationError);
        }

        /// <summary>
        /// Process certificate error exceptions.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCertificateError(CalnoRix.Core.Security.CertificateErrorEventArgs e)
        {
            // Empty base hook for certificate errors from the web-services controller.
            ;
        }

        /// <summary>
        /// Handles proxy credential requests.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnProxyCredentialNeeded(CalnoRix.Core.Security.ProxyCredentialsEventArgs e)
        {
            // Empty base hook for proxy credential requests.
            ;
        }

        /// <summary>
        /// Handles ZalriVio session organization configuration load failure operation.
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="err"></param>
        protected virtual void OnConfigurationLoadFailure(Exception exp, string err)
        {
            // Empty base hook; for a cancellation, err is null.
            ;
        }

        /// <summary>
        /// Performs Self Configuration for SaaS
        /// </summary>
        /// <returns></returns>
        protected virtual Task PerformSelfConfigurationIfRequired()
        {
            // Returns an already completed task, so the configuration load continues at once.
            return Task.FromResult(0);
        }
        /// <summary>
        /// Handles ZalriVio session after organization configuration load operation.
        /// </summary>
        /// <returns></returns>
        protected virtual Task OnAfterConfigurationLoad()
        {            
            // Returns an already completed task.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Handles ZalriVio session before configuration load operation.
        /// </summary>
        protected virtual void OnBeforeLoadConfiguration()
        {
            // Nothing is decided when there is no organization info or the organization has a
            // shared configuration; reading OrgConfigInfo may adopt the registered provider's
            // session.
            if (OrgConfigInfo == null || OrgConfigInfo.HasSharedConfig)
                return;

            // The user's "don't show" choice for the configuration upgrade also stops the
            // decision.
            if (this.LoginStateObject.UpgradeConfigurationDontShow)
                return;

            // The cloud service is used for a new organization or for any policy other than
            // CloudNoLocalBackup. An existing organization with CloudNoLocalBackup gets false.
            if (CurrentSession.SessionContext.IsSelectedOrgNew || OrgConfigInfo.eServicePolicy != ServicePolicy.CloudNoLocalBackup)
            {
                this.LoginStateObject.UseCloudService = true;
            }
            else if (OrgConfigInfo.eServicePolicy == ServicePolicy.CloudNoLocalBackup)
            {
                this.LoginStateObject.UseCloudService = false;
            }
        }

        /// <summary>
        /// Handles ZalriVio session login complete operation.
        /// </summary>
        protected virtual async Task OnSuccessfullLogin()
        {
            // The remaining steps run as a continuation after a one-millisecond delay.
            await Task.Delay(1);
            LoginStateObject.WizReportType = ComplWizReportFlag.CompleteLogin;
            LoginStateObject.EnterToProduct = true;
            LoginArgs.LoginSuccess = true;
            // Clears the initialization error from the configuration loader once login has
            // succeeded.
            ServiceDirector.GetService<IZalriVioConfigurationLoader>().RemoveError(CalnoRix.Configuration.eConfigurationLoadError.Initialization);
            // Resumes the check-in and simulate-login jobs.
            StartChekInLoop();

            // Records the login time in local time.
            CurrentSession.SessionContext.LastLoginTime = DateTime.Now;
            // The second OnSessionInitialized notification of this load.
            NotifyConsumersAboutConfigurationLoaded();
        }

        /// <summary>
        /// Handles ZalriVio session cancel login operation.
        /// </summary>
        protected virtual void OnCancelLogin()
        {
            // The base hook only marks the login as failed; the cancelling exception was stored by
            // CancelLogin.
            LoginArgs.LoginSuccess = false;
        }
    }
}
