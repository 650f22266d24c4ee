/*
 * Tracks which client instance holds the master role for the current session and keeps a
 * connection to a master service that answers that question. Starting builds a
 * MasterServiceDescriptor and connects on a separate thread by probing each offered service,
 * falling back to a MasterOfflineService stub when none answers. A timer then queues a status
 * check on a background worker each pulse interval, and InspectResponse turns each answer into
 * IsMaster, the current master descriptor and the MasterChanged event. A failed call classifies
 * the exception, may swap in the offline stub, and is retried once. While the descriptor reports
 * that the best service is not in use, a second timer probes better candidates every 60 seconds,
 * and any change of independent-site mode stops and restarts the whole cycle so requests carry the
 * new mode and its sequence number.
 */
using ZalriVio.Client.Base;
using libCalnoRixCommon.CalnoRix.Threading;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.General;
using CalnoRix.WebServices;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    

    /// <summary>
    /// This class Handles the connection to the master service and control it state.
    /// </summary>
    public class BaseMasterIdentifierService : IMasterIdentifierService, IMasterInfo, IMasterServiceStarter, ICloudServicesConsumer
    {
        /// <summary>
        /// Attributes
        /// </summary>
        protected int masterPulseInterval = -1;
        /// <summary>
        /// Attributes
        /// </summary>
        private bool _report;
        /// <summary>
        /// Attributes
        /// </summary>
        private bool _isMaster;
        /// <summary>
        /// Attributes
        /// </summary>
        private Guid _clientCallerId;
        /// <summary>
        /// Attributes
        /// </summary>
        private NotifierDescriptor _currentMaster;
        /// <summary>
        /// Attributes
        /// </summary>
        private DateTime _lastIdentificationTime;

        static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies the session, configuration, error buffer and event log used throughout; Start
        /// does nothing while it is null.
        /// </summary>
        protected paConsoleEngine _engine;
        /// <summary>
        /// Identity sent with every master call; BeginInitServiceDescriptor replaces it on each
        /// start.
        /// </summary>
        protected Identifier _identifier;
        /// <summary>
        /// Organization database name read through DBFriendlyName. Stop sets it to null, so any
        /// call that reads DBFriendlyName afterwards throws until the next start.
        /// </summary>
        protected string dbConnectionName;
        /// <summary>
        /// Descriptor of the session's master services. Only events whose sender is this instance
        /// are acted on, and Stop does not clear it.
        /// </summary>
        protected MasterServiceDescriptor _currentServiceDescriptor;
        protected IIndependentSitesHelper _independentSitesHelper;
        /// <summary>
        /// Address of the last provider taken into use, recorded and compared only in private-cloud
        /// (COP) sessions, so a rediscovered provider at the same address is not switched to again.
        /// </summary>
        protected StringBuilder _lastValidDescriptorAddress = new StringBuilder();
        /// <summary>
        /// Statistics state registered under the master module; its Errors counter rises each time
        /// ReportServicesChanges sees a disconnected master service.
        /// </summary>
        protected ServiceErrorStats stats;
        /// <summary>
        /// Pulse checks run only while this is Connected; after construction, only Stop and
        /// UpdateMasterServiceStatus change it in this class.
        /// </summary>
        protected MasterServiceConnectionStatus _status;
        /// <summary>
        /// Last pulse request queued on _worker. A new pulse is queued only after it completes, so
        /// slow checks do not pile up.
        /// </summary>
        protected sxExecutionRequest _workerInProgress;
        protected sxBackgroundWorker _worker;

        /// <summary>
        /// Set while a preferred-service tick runs, so an overlapping timer tick returns at once.
        /// </summary>
        protected bool checkingPrefferedService;
        protected System.Threading.Timer prefferedServiceTimer;
        /// <summary>
        /// Fires MasterPulseCallback with masterPulseInterval as both due time and period; a value
        /// of -1 keeps it stopped.
        /// </summary>
        protected System.Threading.Timer masterPulseTimer;
        protected readonly object prefferedServiceGuard;
        protected readonly object locker;
        /// <summary>
        /// Client used for every master call: either a real service or a MasterOfflineService stub.
        /// IsOnline, NotifierCheckout and UpdateMasterServiceStatus treat the stub as disconnected.
        /// </summary>
        protected IMasterServiceClient _masterService;
        /// <summary>
        /// Local time at which this instance last lost the master role. It is null while the
        /// instance is master or if it never held the role.
        /// </summary>
        protected DateTime? masterLostTime;

        /// <summary>
        /// Attributes
        /// </summary>
        private bool _isSitesModeInternalState;
        /// <summary>
        /// Attributes
        /// </summary>
        private long _isSitesModeInternalStateSqn;

        /// <summary>
        /// Attributes
        /// </summary>
        private bool _started;

        /// <summary>
        /// The pulse timer is created while masterPulseInterval is still -1, and the
        /// preferred-service timer with Timeout.Infinite, so neither fires until Connect sets an
        /// interval or a service-changed event starts the search. Registering the MasterInfoService
        /// and MasterServiceStarter wrappers lets other engine parts reach this instance through
        /// those interfaces.
        /// </summary>
        public BaseMasterIdentifierService(paConsoleEngine engine, IIndependentSitesHelper independentSitesHelper)
        {
            InitStats();
            _engine = engine;
            _independentSitesHelper = independentSitesHelper;

            _status = MasterServiceConnectionStatus.Disconnected;
            _worker = new sxBackgroundWorker();
            _worker.Start();
            masterPulseTimer = new System.Threading.Timer(MasterPulseCallback, null, masterPulseInterval, masterPulseInterval);
            // Each instance gets its own random caller id.
            ClientCallerId = Guid.NewGuid();
            prefferedServiceGuard = new object();
            locker = new object();
            prefferedServiceTimer = new System.Threading.Timer(PrefferedServiceTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            CurrentMasterDescriptor = NotifierDescriptor.Empty;

            _engine.RegisterExternalService(typeof(IMasterInfo), new MasterInfoService(this));
            _engine.RegisterExternalService(typeof(IMasterServiceStarter), new MasterServiceStarter(this));
            // Every configuration load re-applies the helper's current independent-site mode
            // through AdjustToClusterMode.
            _engine.PublicConfiguration.PublicConfigurationLoaded += PublicConfiguration_PublicConfigurationLoaded;

            InitIndependentSitesHelperEvents();
        }

        #region properties

        /// <summary>
        /// Gets a value indicating whether this client is responsible for monitoring the site.
        /// </summary>
        public bool Report
        {
            get { return _report; }
            private set { _report = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this client instance is the master.
        /// </summary>
        public bool IsMaster
        {
            get { return _isMaster; }
            private set { _isMaster = value; }
        }

        public Guid ClientCallerId
        {
            get { return _clientCallerId; }
            private set { _clientCallerId = value; }
        }

        /// <summary>
        /// InspectResponse replaces this with every non-null response, whether or not the master
        /// changed.
        /// </summary>
        public NotifierDescriptor CurrentMasterDescriptor
        {
            get { return _currentMaster; }
            private set { _currentMaster = value; }
        }

        public DateTime LastIdentificationTime
        {
            get { return _lastIdentificationTime; }
            private set { _lastIdentificationTime = value; }
        }

        protected bool IsMonitor => _engine.IsMonitor;

        protected ZalriVioSession CurrentSession => _engine.CurrentSession;

        /// <summary>
        /// Gets a value indicating whether the console is working against a cluster related to an independent site.
        /// </summary>
        /// <returns></returns>
        private bool isSitesModeInternalState
        {
            get => this._isSitesModeInternalState;
            set => this._isSitesModeInternalState = value;
        }

        /// <summary>
        /// Gets the Sqn of the sites mode state.
        /// </summary>
        /// <returns></returns>
        protected long IsSitesModeInternalStateSqn
        {
            get => _isSitesModeInternalStateSqn;
            private set => _isSitesModeInternalStateSqn = value;
        }


        /// <summary>
        /// Indication wether if started flagged value.
        /// </summary>
        protected bool started
        {
            get { return _started; }
            set { _started = value; }
        }

        /// <summary>
        /// True only when the engine, its session and IsPrivateCloud are all present and true; a
        /// null engine or session gives false. It gates the COP-only logging and address tracking.
        /// </summary>
        protected bool IsCOP => _engine?.CurrentSession?.IsPrivateCloud == true ? true : false;

        /// <summary>
        /// Gets the last time a client instance acted as Master
        /// </summary>
        public DateTime? LastTimeAsMaster
        {
            // While master, this returns the current local time. Otherwise it returns the time the
            // role was last lost, or null if the role was never lost.
            get
            {
                if (IsMaster == true)
                {
                    return DateTime.Now;
                }
                return masterLostTime;
            }
        }

        public Identifier Identifier
        {
            get { return _identifier; }
        }

        /// <summary>
        /// Throws DBNameIsNullException when no organization database name is known, for example
        /// after Stop. The calls in this class that read it catch that exception as a failed call.
        /// </summary>
        public string DBFriendlyName
        {
            get
            {
                if (String.IsNullOrEmpty(dbConnectionName))
                    throw new DBNameIsNullException("SQL Data Base name is empty.");
                return dbConnectionName;
            }
        }

        /// <summary>
        /// Clamps the period: zero or negative becomes -1, which stops the timer, and positive
        /// values under 1000 ms become 1000. For example, 250 becomes 1000, 0 becomes -1 and 60000
        /// stays. The timer is rescheduled only when the clamped value differs, and the stored
        /// interval stays unchanged while no timer exists.
        /// </summary>
        public int SyncLoopInterval
        {
            get { return masterPulseInterval; }
            set
            {
                var pulseInterval = value;
                if (pulseInterval <= 0)
                {
                    pulseInterval = -1;
                }
                else if (pulseInterval < 1000)
                {
                    pulseInterval = 1000;
                }

                if (masterPulseInterval != pulseInterval && masterPulseTimer != null)
                {
                    masterPulseInterval = pulseInterval;
                    masterPulseTimer.Change(masterPulseInterval, masterPulseInterval);
                }
            }
        }

        /// <summary>
        /// is the subject Service Online
        /// </summary>
        public bool IsOnline
        {
            // Online means a descriptor exists and the current client is not the offline stub.
            // Both a never-started instance and one switched offline report false.
            get
            {
                return ((_currentServiceDescriptor != null) && !(_masterService is MasterOfflineService));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the console is working against a cluster related to an independent site.
        /// </summary>
        /// <returns></returns>
        public bool IsSitesModeInternalState
            {
            get { return this.isSitesModeInternalState; }
            // Every assignment, even of an unchanged value, records the helper's current mode
            // sequence number (0 without a helper) and calls SwitchOffPerceptionChallenged. Only
            // the flag itself is left alone when the value is the same.
            private set
            {
                _logger.Debug($"IsSitesModeInternalState set - currentState={IsSitesModeInternalState}, new state={value}, IsSitesModeInternalStateSqn={IsSitesModeInternalStateSqn}, new IsIndependentSiteModeSqn={_independentSitesHelper?.IsIndependentSiteModeSqn ?? 0}");
                this.IsSitesModeInternalStateSqn = _independentSitesHelper?.IsIndependentSiteModeSqn ?? 0;
                this.SwitchOffPerceptionChallenged();

                if (this.isSitesModeInternalState == value)
                {
                    _logger.Debug($"IsSitesModeInternalState set - values are the same currentState={IsSitesModeInternalState}");
                    return;
                }

                this.isSitesModeInternalState = value;
            }
        }


        /// <summary>
        /// Hook for subclasses, called on every sites-mode assignment; it does nothing here.
        /// </summary>
        protected virtual void SwitchOffPerceptionChallenged() { }

        #endregion

        #region properties

        /// <summary>
        /// Director obtained from CloudDirector, used by BeginInitServiceDescriptor to build the
        /// identifier and resolve the database name.
        /// </summary>
        protected IZalriVioCloudServicesDirector CloudServicesDirector => CloudDirector.Director;

        #endregion properties

        /// <summary>
        /// The handler is invoked when the service is started and ready to serve requests
        /// </summary>
        public event EventHandler MasterServiceStarted;

        /// <summary>
        /// When ever the master takes the responsibility to monitor the site it raises this event.
        /// </summary>
        /// <remarks>Works also when the to be monitored site is the same sie the master is a member inside.</remarks>
        public event EventHandler<MasterChangedEventArgs> MasterChanged;

        #region public API

        /// <summary>
        /// Reacts to the descriptor's service-changed event. Events from a descriptor that has
        /// since been replaced fail the sender check and are ignored. When the descriptor says the
        /// best service is not in use, the 60-second preferred-service search starts; otherwise it
        /// stops. Both paths refresh the connection status and the monitor error flag first.
        /// </summary>
        protected virtual void _currentServiceDescriptor_MasterServiceServiceChanged(object sender, MasterServiceUnavailableEventArgs e)
        {
            if (sender != _currentServiceDescriptor)
                return;

            bool hasPrefferedService = _currentServiceDescriptor.IsBestMasterService;
            ReportServicesChanges(e, hasPrefferedService);

            if (hasPrefferedService == false)
            {
                StartSearchingPrefferedMasterService();
            }
            else
            {
                StopSearchingPrefferedMasterService();
            }
        }

        /// <summary>
        /// Any independent-site mode change restarts the connection if it is running; see
        /// AdjustToClusterMode.
        /// </summary>
        protected void IndependentSitesHelper_IsIndependentSiteModeChanged(object sender, IsIndependentSiteModeChangedEventArgs e)
        {
            _logger.Debug($"IndependentSitesHelper_IsIndependentSiteModeChanged - new state is IsIndependentSiteMode = {e.NewIsIndependentSiteMode}");
            AdjustToClusterMode(e.NewIsIndependentSiteMode);
        }
        private void PublicConfiguration_PublicConfigurationLoaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            ProcessConfigurationLoad();
        }
        /// <summary>
        /// Builds a stat model for the master module that exposes the Errors counter and registers
        /// it when a stats controller exists. It keeps the state object so ReportServicesChanges
        /// can increment it, and runs first in the constructor.
        /// </summary>
        public void InitStats()
        {
            var model = new ModelBuilder<ServiceErrorStats>()
                .Module("master")
                .AppendKeyValue("errors", m => m.Errors)
                .BuildStatModel();

            StatsController.GetController()?.AddStat(model);

            stats = model.State;
        }

        /// <summary>
        /// Used by every master pulse through ProcessMasterPulse.
        /// </summary>
        public virtual CheckMasterResponse CheckClientStatus()
        {
            var response = GetMasterStatus();
            return response;
        }

        /// <summary>
        /// Gets the master status.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception">
        /// Error occurred during check status.
        /// </exception>
        protected virtual CheckMasterResponse GetMasterStatus()
        {
            // Captured before the first call, so failure reports carry the time the attempt began.
            DateTime invocationTime = DateTime.UtcNow;
            try
            {
                // In independent-site mode without a site id, no request is sent. An empty
                // response is returned without running InspectResponse, so master state stays as
                // it was.
                if (IsSitesModeInternalState && (string.IsNullOrEmpty(Identifier.SiteId.ToString()) || Identifier.SiteId.Equals(Guid.Empty)))
                {
                    return new CheckMasterResponse();
                }

                _logger.Debug("Getting master");

                CheckMasterResponse response = null;
                // The sites-mode flag and its sequence number are snapshotted once and reused for
                // the retry.
                var independentSitesData = InitIndependentSitesData();
                try
                {
                    response = _masterService.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt,independentSitesData);
                }
                catch (BaseProtobufClientException ex)
                {
                    // An unauthorized reply starts a fresh login without waiting for it; the retry
                    // below does not wait for that login to finish.
                    if (ex.StatusCode == HttpStatusCode.Unauthorized)
                        ZalriVioSession.Current.SimulateLoginAsync();
                    _logger.Debug("Failed to Get  client status",ex);
                    // SwitchToOffline may replace _masterService with the offline stub, in which
                    // case the single retry goes to that stub. If the args report TryAgain, the
                    // same client is retried.
                    SwitchToOffline(ex, invocationTime);
                    response = _masterService.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                }
                catch (Exception ex)
                {
                    _logger.Debug("Failed to Get  client status",ex);
                    SwitchToOffline(ex, invocationTime);
                    response = _masterService.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                }
                // InspectResponse throws for an unsuccessful response. The outer handler then
                // switches offline again and wraps the exception.
                InspectResponse(response);

                return response;
            }
            catch (Exception ex)
            {
                _logger.Debug("Failed to Get  client status",ex);
                SwitchToOffline(ex, invocationTime);
                // Any failure here, including a failed retry, is reported through SwitchToOffline
                // and rethrown wrapped, so ProcessMasterPulse sees one exception per failed pulse.
                throw new Exception("Error occurred during check status.", ex);
            }
        }

        /// <summary>
        /// Follows the same call-retry-inspect pattern as GetMasterStatus, but against the
        /// service's CheckMasterStatus operation. It has no independent-site shortcut and logs
        /// failures at error level.
        /// </summary>
        public CheckMasterResponse CheckMasterStatus()
        {
            DateTime invocationTime = DateTime.UtcNow;
            try
            {
                CheckMasterResponse response = null;
                _logger.Debug(String.Format("CheckClientStatus:{0} ,{1}", Identifier.MonitorId, this));

                var independentSitesData = InitIndependentSitesData();
                try
                {
                    response = _masterService.CheckMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt,independentSitesData);
                }
                catch (BaseProtobufClientException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.Unauthorized)
                        ZalriVioSession.Current.SimulateLoginAsync();
                    _logger.Error(ex);
                    SwitchToOffline(ex, invocationTime);
                    response = _masterService.CheckMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    SwitchToOffline(ex, invocationTime);
                    response = _masterService.CheckMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);
                }
                InspectResponse(response);

                return response;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                SwitchToOffline(ex, invocationTime);
                throw new Exception("Error occurred during check status.", ex);
            }
        }

        /// <summary>
        /// Switches to offline mode unless the failure should be retried.
        /// </summary>
        protected void SwitchToOffline(Exception ex, DateTime invocationTime)
        {
            ServiceUnavailableException exception = GetServiceUnavailableException(ex);
            _logger.Error(exception);
            _logger.ErrorFormat("Master server is unavailable.\r\nAvailability issue {0} - {4}\r\nOperation Timeout: {1}\r\nExecution Time: {2}\r\nService Uri: {3}\r\nMethod: {5}",
                exception.Reason, exception.Timeout, exception.ExecutionTime, exception.Url, exception.Message, exception.MethodName);
            MasterServiceUnavailableEventArgs arg = new MasterServiceUnavailableEventArgs(exception, _currentServiceDescriptor);
            arg.InvocationTime = invocationTime;
            arg.FailureTime = DateTime.UtcNow;
            // StackFrame(1) names the method that called SwitchToOffline, such as GetMasterStatus
            // or CheckMasterStatus.
            arg.FailedMethod = new StackFrame(1).GetMethod().Name;
            if (_masterService != null && _masterService is ITrackSoapMessageSize)
            {
                // The outgoing message size is recorded only for clients that track it.
                arg.EnvelopSize = (_masterService as ITrackSoapMessageSize).LastOutgoingMessageSize;
            }
            // When the args report TryAgain, the current client is kept, and the caller's retry
            // goes to the same service.
            if (arg.TryAgain == true)
                {
                return;
                }
            SwitchToOfflineMode(arg);
            }

        /// <summary>
        /// Switches to offline mode.
        /// </summary>
        protected void SwitchToOfflineMode(MasterServiceUnavailableEventArgs e)
        {
            if (_currentServiceDescriptor == null)
            {
                return;
            }

            _masterService = new MasterOfflineService();
            _currentServiceDescriptor.ApplyServiceProvider(null, _masterService, e);
            OnSwitchToOffline();
        }

        /// <summary>
        /// Empty hook for subclasses, run after every switch to the offline stub.
        /// </summary>
        protected virtual void OnSwitchToOffline()
        {
        }
        #endregion public API

        #region Private and Protected Methods

        /// <summary>
        /// Runs on each public configuration load. It re-applies the helper's current mode, which
        /// restarts the connection if it is already started.
        /// </summary>
        protected virtual void ProcessConfigurationLoad()
        {
            AdjustToClusterMode(_independentSitesHelper.IsIndependentSiteMode);
        }

        protected void InitIndependentSitesHelperEvents()
        {
            _independentSitesHelper.IsIndependentSiteModeChanged += IndependentSitesHelper_IsIndependentSiteModeChanged;
        }

        /// <summary>
        /// Before start, only the flag and sequence number are stored, and the first start picks
        /// them up. Once started, the connection is fully stopped, so the checkout is sent under
        /// the old mode. The new mode is then stored and Start reconnects with the engine's current
        /// session, so every later request carries the new mode.
        /// </summary>
        protected void AdjustToClusterMode(bool isIndependentSitesMode)
        {
            _logger.Info($"AdjustToClusterMode - currentState={IsSitesModeInternalState}; newState = {isIndependentSitesMode}");
            if (!started)
            {
                IsSitesModeInternalState = isIndependentSitesMode;
                return;
            }

            Stop();
            IsSitesModeInternalState = isIndependentSitesMode;
            Start();
        }

        /// <summary>
        /// Gets master descriptor.
        /// </summary>
        /// <returns></returns>
        public MasterInfo GetMasterInfo()
        {
            // A null descriptor falls back to NotifierDescriptor.Empty, so callers always get a
            // MasterInfo.
            NotifierDescriptor notifierDescriptor = CurrentMasterDescriptor ?? NotifierDescriptor.Empty;
            return new MasterInfo(notifierDescriptor.IsMonitor, notifierDescriptor.NotifierDescription, notifierDescriptor.ClientId);
        }

        /// <summary>
        /// Uses the engine's current session; a call while already started is ignored by
        /// BeginInitServiceDescriptor.
        /// </summary>
        public void Start()
        {
            if (_engine is null)
                return;

            BeginInitServiceDescriptor(_engine.CurrentSession);
        }
        /// <summary>
        /// Stop interacting with the Master Service and report self as master service failover
        /// </summary>
        public void Stop()
        {
            {
                // Shares locker with BeginInitServiceDescriptor, so neither can run midway through
                // the other.
                lock (locker)
                {
                    IsMaster = false;
                    // Disconnected makes any later pulse tick return at once.
                    _status = MasterServiceConnectionStatus.Disconnected;
                    if (_currentServiceDescriptor != null)
                    {
                        // Unsubscribing leaves the old descriptor's later events unhandled; the
                        // next start subscribes to a new descriptor.
                        _currentServiceDescriptor.MasterServiceServiceChanged -= _currentServiceDescriptor_MasterServiceServiceChanged;
                    }
                    // 0 is clamped to -1, which stops the pulse timer.
                    SyncLoopInterval = 0;
                    var done = prefferedServiceTimer.Change(Timeout.Infinite, Timeout.Infinite);

                    // Checkout must run before dbConnectionName is cleared, because it reads
                    // DBFriendlyName, which throws once the name is null.
                    NotifierCheckout();
                    dbConnectionName = null;
                    // Clearing started lets the next Start or session creation build a new
                    // descriptor.
                    started = false;
                }
            }
        }

        /// <summary>
        /// Re-resolves the database name and asks the current descriptor, if any, to reload its
        /// service list for the session. This method does not itself replace the active client.
        /// </summary>
        public void UpdateAvailableServers(ZalriVioSession session)
        {
            dbConnectionName = CloudDirector.Director.GetOrganizationDBConnection(session);
            MasterServiceDescriptor descriptor = _currentServiceDescriptor;
            descriptor?.RefreshAvailableServices(session);
        }

        /// <summary>
        /// Occurs when the session is initialized.
        /// </summary>
        public void OnSessionInitialized(ZalriVioSession session)
        {
            // Nothing is done on initialization; connecting waits for OnSessionCreated.
            return;
        }

        /// <summary>
        /// Only online logins connect; other login modes leave the instance stopped.
        /// </summary>
        public void OnSessionCreated(ZalriVioSession session)
        {
            if (session.LoginMode == OnlineStatus.Online)
            {
                BeginInitServiceDescriptor(session);
            }
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
            Stop();
        }

        /// <summary>
        /// Builds a new identifier, database name and descriptor, subscribes to the descriptor's
        /// change event, then connects on a dedicated thread. Because started is set before that
        /// thread finishes, a second call returns at once even while the first connection is still
        /// being made. The lock makes the check and the set atomic.
        /// </summary>
        public void BeginInitServiceDescriptor(ZalriVioSession session)
        {
            lock (locker)
            {
                if (started)
                {
                    return;
                }

                _identifier = CloudServicesDirector.CreateClientIdentifier(session);
                dbConnectionName = CloudServicesDirector.GetOrganizationDBConnection(session);

                _currentServiceDescriptor = new MasterServiceDescriptor(session, _identifier);
                _currentServiceDescriptor.MasterServiceServiceChanged += _currentServiceDescriptor_MasterServiceServiceChanged;

                // The session is passed as thread state, but BeginConnectToMaster works from the
                // descriptor field.
                Thread t = new Thread(BeginConnectToMaster);
                t.Start(session);
                started = true;
            }
        }

        /// <summary>
        /// Disposes only the worker and removes the two event subscriptions, and only when a worker
        /// exists; Stop is not called here.
        /// </summary>
        public virtual void Dispose()
        {
            if (_worker != null)
            {
                _worker.Dispose();
                _engine.PublicConfiguration.PublicConfigurationLoaded -= PublicConfiguration_PublicConfigurationLoaded;
                _independentSitesHelper.IsIndependentSiteModeChanged -= IndependentSitesHelper_IsIndependentSiteModeChanged;
            }
        }

        /// <summary>
        /// Takes the client the descriptor settled on and starts the pulse at 60000 ms, one minute.
        /// In cached configuration mode the offline stub is used instead. Pulses still return early
        /// until UpdateMasterServiceStatus sets _status to Connected.
        /// </summary>
        public virtual void Connect()
        {
            _masterService = _currentServiceDescriptor.MasterSvc;
            SyncLoopInterval = 60000;
            if (_engine.ConfigurationManager.IsCachedConfigurationMode)
            {
                _masterService = new MasterOfflineService();
            }
        }

        /// <summary>
        /// Queues ProcessReadNewServiceProvider on the background worker. The returned request is
        /// not kept, so it is not tracked the way pulse requests are.
        /// </summary>
        public void ReadNewServiceProvider()
        {
            sxExecutionRequest res = _worker.Add(new ThreadStart(ProcessReadNewServiceProvider));
        }


        /// <summary>
        /// Probes a candidate client with a full GetMasterStatus call using the current sites-mode
        /// snapshot, then runs InspectResponse. A successful probe therefore also updates master
        /// state and may raise MasterChanged. Any exception, including an unsuccessful response or
        /// a missing database name, yields false with its message in err.
        /// </summary>
        public virtual bool CheckConnection(IMasterServiceClient givenConnection, out string err)
        {
            _logger.Debug($"checkConnection:{Identifier?.MonitorId} ,{this}");
            err = string.Empty;
            try
            {
                _logger.Debug(String.Format("checkConnection:{0} ,{1}", Identifier.MonitorId, this));

                var independentSitesData = new Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData { IsIndependentSiteMode = IsSitesModeInternalState, IsIndependentSiteModeSqn = IsSitesModeInternalStateSqn };
                var response = givenConnection.GetMasterStatus(Identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);

                InspectResponse(response);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the connection with the  instance.
        /// </summary>
        public virtual void NotifierCheckout()
        {
            // Tells the live master service that this client is leaving; it is skipped when there
            // is no client or only the offline stub. Failures, including a missing database name,
            // are only logged.
            try
            {
                if (_masterService is null || _masterService is MasterOfflineService)
                    return;

                var independentSitesData = new Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData { IsIndependentSiteMode = IsSitesModeInternalState, IsIndependentSiteModeSqn = IsSitesModeInternalStateSqn };
                _masterService.NotifierCheckout(_identifier, DBFriendlyName, CurrentSession.Jwt, independentSitesData);

            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred during check status.", ex);
            }
        }
        /// <summary>
        /// Re-reads the helper's mode and restarts the connection if it is started.
        /// </summary>
        public void RefreshClusterMode()
        {
            AdjustToClusterMode(_independentSitesHelper.IsIndependentSiteMode);
        }

        #region Background Tasks

        /// <summary>
        /// Invoke when the master pulse timer fires.
        /// </summary>
        /// <param name="state">The state.</param>
        private void MasterPulseCallback(object state)
        {
            // Locks on the worker so concurrent ticks see a consistent _workerInProgress. Nothing
            // is queued while disconnected or while the previous pulse is still running. For
            // example, with a 60000 ms period, a check queued at 60 s that takes 90 s makes the
            // 120 s tick skip, and the next one is queued at 180 s.
            lock (_worker)
            {
                if (_status == MasterServiceConnectionStatus.Disconnected)
                    return;

                var requst = _workerInProgress;
                if (requst is not null && !requst.IsCompleted)
                    return;
                    
                _workerInProgress = _worker.Add(new ThreadStart(ProcessMasterPulse));
            }
        }

        private void ProcessMasterPulse()
        {
            try
            {
                // Errors are logged and swallowed so the timer keeps ticking; by then
                // GetMasterStatus has already reported the failure through SwitchToOffline.
                CheckMasterResponse result = CheckClientStatus();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.ErrorFormat("Unexpected error occurred during Master Pulse.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Inspects the master response and updates the master state.
        /// </summary>
        /// <param name="response">The response.</param>
        protected virtual void InspectResponse(CheckMasterResponse response)
        {
            // A null response changes nothing. A change means there is no current descriptor, the
            // master ClientId differs (compared ignoring case), or the IsMaster flag differs.
            _logger.Debug("InspectResponse");
            if (response is null)
            {
                return;
            }
            _logger.Debug(String.Format("master is{0}", response.NotifierDescriptor?.MonitorId));
            // For example, a current master client A with IsMaster true, answered by a response
            // naming A with IsMaster false, counts as changed; it sets masterLostTime and raises
            // MasterChanged with IsMaster false.
            bool masterChanged = CurrentMasterDescriptor is null ||
                      String.Compare(response.NotifierDescriptor.ClientId, CurrentMasterDescriptor.ClientId, true) != 0
                      ||
                      (IsMaster != response.IsMaster);
            CurrentMasterDescriptor = response.NotifierDescriptor;
            if (masterChanged)
            {
                var lastIsMaster = IsMaster;

                // OnMasterChanged compares the old IsMaster with the new value, so it must run
                // before IsMaster is updated.
                OnMasterChanged(response.IsMaster);

                IsMaster = response.IsMaster;
                // Losing the role records the time, and holding it clears the time;
                // LastTimeAsMaster reads this value.
                if ((lastIsMaster && !IsMaster) == true)
                {
                    masterLostTime = DateTime.Now;
                }
                if (IsMaster == true)
                {
                    masterLostTime = null;
                }
                // Raised after IsMaster and the descriptor are updated, so handlers see the new
                // state.
                RaiseMasterChanged();
            }

            // Subclasses get every non-null response, changed or not.
            OnMasterResponse(response.NotifierDescriptor, masterChanged);
            
            // The identification time advances only on successful responses while master. An
            // unsuccessful response throws after the state above has already been updated.
            if (response.IsSuccess)
            {
                if (IsMaster == true)
                {
                    LastIdentificationTime = DateTime.Now;
                }
                return;
            }
            if (response.Exception != null)
            {
                throw new Exception($"Server error has occurred {response.Exception.Message}");
            }
            throw new Exception("Master service response came back with error but no details.");
        }

        protected virtual void OnMasterResponse(NotifierDescriptor notifierDescriptor,bool hasReporterCahnges)
        { }

        /// <summary>
        /// Snapshot of the current sites-mode flag and its sequence number, sent with each status
        /// request.
        /// </summary>
        protected Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData InitIndependentSitesData()
        {
            return new Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData { IsIndependentSiteMode = IsSitesModeInternalState, IsIndependentSiteModeSqn = IsSitesModeInternalStateSqn };
        }


        /// <summary>
        /// Starts the preffered master service identification process.
        /// </summary>
        private void StartSearchingPrefferedMasterService()
        {
            // Refreshes the connection status first, then runs the preferred-service check every
            // 60 seconds, with the first tick after 60 seconds.
            Log("MasterIdentifierService ==>  StartSearchingPrefferedMasterService()");
            UpdateMasterServiceStatus();
            var timeSpan = TimeSpan.FromSeconds(60);
            var done = prefferedServiceTimer.Change(timeSpan, timeSpan);
        }

        /// <summary>
        /// Stops the preffered master service identification process.
        /// </summary>
        private void StopSearchingPrefferedMasterService()
        {
            Log("MasterIdentifierService ==>  StopSearchingPrefferedMasterService   STOPPED SEARCHING ");

            UpdateMasterServiceStatus();
            // -1 disables both the due time and the period.
            var done = prefferedServiceTimer.Change(-1, -1);
        }

        /// <summary>
        /// The offline stub means Disconnected: pulses stop, the recorded address is cleared and a
        /// master error is added to the monitor buffer. Any other client means Connected: pulses
        /// resume, the error flag is cleared and buffered master errors are removed.
        /// </summary>
        private void UpdateMasterServiceStatus()
        {
            if (_masterService is MasterOfflineService)
            {
                _status = MasterServiceConnectionStatus.Disconnected;
                SetPrefferedMasterServiceDescriptorAddress();

                Log("MasterIdentifierService ==>  _masterService is    DISCONNECTED");
                ReportMonitorStatus(eErrorStatus.Master, "Master service connection status", "Master service is disconnected", ErrorLevel.Error);
            }
            else
            {
                _status = MasterServiceConnectionStatus.Connected;
                Log("MasterIdentifierService ==>  _masterService is    CONNECTED");
                _engine.SetMonitorErrorFlag(MonitorErrorFlags.Master, false);
                MonitorErrorsBuffer buffer = _engine.MonitorErrorBuffer;
                buffer?.RemoveByType(eErrorStatus.Master);
            }
        }

        /// <summary>
        /// Adds an error with event id 1101 and sets the master error flag, but only when an error
        /// buffer exists. Failures are logged and not rethrown.
        /// </summary>
        public void ReportMonitorStatus(eErrorStatus status, string title, string description, ErrorLevel level)
        {
            try
            {
                if (_engine == null)
                    return;

                var errorBuffer = _engine.MonitorErrorBuffer;
                if (errorBuffer != null)
                {
                    errorBuffer.AddError(status, title, description, level, 1101, EventLogEntryType.Error, null);
                    _engine.SetMonitorErrorFlag(MonitorErrorFlags.Master, true);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
                string msg = String.Format("Error occurred during Report Monitor Status.{0}",
                    sxEventLog.GetExceptionDescription(e, true));
                _logger.ErrorFormat(msg);
            }
        }

        /// <summary>
        /// Invoke when the Preferred Service Timer fires.
        /// </summary>
        /// <param name="state">The state.</param>
        private void PrefferedServiceTimerCallback(object state)
        {
            // The lock covers only the test-and-set. The flag is cleared in finally without the
            // lock, once the tick is fully done.
            lock (prefferedServiceGuard)
            {
                if (checkingPrefferedService)
                    return;
                checkingPrefferedService = true;
            }

            try
            {
                // With no descriptor, or when already on the best service, the search ends and the
                // recorded address is forgotten.
                if (_currentServiceDescriptor is null || _currentServiceDescriptor.IsBestMasterService)
                {
                    StopSearchingPrefferedMasterService();
                    SetPrefferedMasterServiceDescriptorAddress();
                    return;
                }

                // Candidates are tried in the order returned. The first that passes
                // CheckConnection ends the loop, and later ones are not tried.
                var betterServices = _currentServiceDescriptor.FindBetterServices(IsCOP);

                IMasterServiceClient newPrefferedService = null;
                string err = null;

                foreach (var s in betterServices)
                {
                    if (TryCheckConnection(s, out newPrefferedService, out err) == false)
                        continue;

                    // do not call OnPrefferedMasterServiceDiscovered if the address is the same
                    if (IsCOP && _lastValidDescriptorAddress.ToString() == s.Address)
                    {
                        Log($"MasterIdentifierService isCOP == TRUE, not calling OnPrefferedMasterServiceDiscovered(..), no change detected in address  " + s.Address);
                        break;
                    }
                    // Applies the candidate to the descriptor and queues a re-read of the active
                    // client.
                    OnPrefferedMasterServiceDiscovered(s, newPrefferedService);
                    break;
                }
                return;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                checkingPrefferedService = false;
            }
        }


        /// <summary>
        /// Handle new preffered service discovery.
        /// </summary>
        /// <param name="descriptor">The service descriptor.</param>
        /// <param name="newService">The service.</param>
        private void OnPrefferedMasterServiceDiscovered(MasterServiceProvider descriptor, IMasterServiceClient newService)
        {
            // The client is switched before the descriptor is told. ReadNewServiceProvider then
            // re-reads the descriptor's client on the worker and records its address, so the final
            // client is whatever the descriptor reports.
            MasterServiceDescriptor instancedescriptor = _currentServiceDescriptor;
            if (instancedescriptor != null)
            {
                _masterService = newService;
                Log($"OnPrefferedMasterServiceDiscovered(..)   instancedescriptor.ApplyServiceProvider Address --> " + descriptor.Address + " ");
                instancedescriptor.ApplyServiceProvider(descriptor, newService,
                    new MasterServiceUnavailableEventArgs(new ServiceUnavailableException(), instancedescriptor));
                ReadNewServiceProvider();
            }
            else
            {
                Log($"OnPrefferedMasterServiceDiscovered(..) instancedescriptor == NULL  --> not  acting");
            }

        }

        private void ProcessReadNewServiceProvider()
        {
            try
            {
                // Skipped until public configuration has loaded or when there is no descriptor; a
                // descriptor with no client falls back to the offline stub.
                if (_engine.PublicConfiguration.IsPublicConfigurationLoaded == false)
                    return;

                if (_currentServiceDescriptor == null)
                    return;

                IMasterServiceClient masterService = _currentServiceDescriptor.MasterSvc ?? new MasterOfflineService();
                _masterService = masterService;

                SetCurrentPrefferedMasterServiceDescriptorAddress();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.ErrorFormat("ReadNewServiceProvider(): An error occurred while changing Master service provider.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        private bool TryCheckConnection(MasterServiceProvider descriptor, out IMasterServiceClient newService, out string err)
        {
            // A null provider fails without creating anything. Otherwise a client is built for the
            // identifier and probed; a failed probe disposes the client when it is disposable and
            // clears newService.
            Log($"MasterIdentifierService ==>  TryCheckConnection(..)");
            newService = null;
            err = string.Empty;
            if (descriptor == null)
            {
                return false;
            }
            newService = descriptor.CreateService(_identifier);
            if (_currentServiceDescriptor == null)
            {
                return false;
            }
            Log($"MasterIdentifierService ==>  CheckConnection");
            if (CheckConnection(newService, out err))
            {
                return true;
            }
            try
            {
                if (newService is IDisposable)
                {
                    (newService as IDisposable).Dispose();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            newService = null;
            return false;
        }



        private void Log(string msg)
        {
            // Debug output is written only in private-cloud sessions; elsewhere these messages are
            // dropped.
            if (IsCOP)
                {
                _logger.Debug(msg);
            }
        }
        private void SetPrefferedMasterServiceDescriptorAddress()
        {
            // Forgets the recorded address, in COP sessions only, so the next discovered provider
            // is switched to even if it is at the same address.
            if (IsCOP)
            {
                _lastValidDescriptorAddress.Clear();
                _logger.Debug($"MasterIdentifierService()   _currentServiceDescriptor.ServiceProvider.Address --> NONE");
            }
        }
        private void SetCurrentPrefferedMasterServiceDescriptorAddress()
        {
            // Records the descriptor's current provider address in COP sessions;
            // PrefferedServiceTimerCallback compares candidates against it.
            if (IsCOP)
            {
                _lastValidDescriptorAddress.Clear();
                _lastValidDescriptorAddress.Append(_currentServiceDescriptor.ServiceProvider.Address);
                _logger.Debug($"MasterIdentifierService()   _currentServiceDescriptor.ServiceProvider.Address --> " + _currentServiceDescriptor.ServiceProvider.Address);
            }
        }

        /// <summary>
        /// Reports master service status changes to the event log.
        /// </summary>
        /// <param name="e">The <see cref="MasterServiceUnavailableEventArgs"/> instance containing the event data.</param>
        private void ReportServicesChanges(MasterServiceUnavailableEventArgs e, bool hasPrefferedService)
        {
            // A missing descriptor or the offline stub counts one error in the stats and logs a
            // disconnection. A live but non-preferred service logs a warning, and a live preferred
            // service writes nothing. The first two cases append the exception message, reason and
            // message size, then force an event log entry with id 1001 at warning level.
            MasterServiceDescriptor descriptor = e.Descriptor;
            StringBuilder msg = new StringBuilder();
            EventLogEntryType type = EventLogEntryType.Warning;
            try
            {
                bool isMasterServiceDisconnected = false;
                if (descriptor == null || _masterService is MasterOfflineService)
                {
                    stats.Errors++;
                    isMasterServiceDisconnected = true;
                    msg.AppendLine($"ZalriVio Master Server is disconnected. Switching to offline mode.");
                    _logger.Warn(msg.ToString());
                }
                else
                    if (!hasPrefferedService)
                {
                    isMasterServiceDisconnected = true;
                    _logger.Warn(msg.ToString());
                }
                else
                {
                    return;
                }
                if (isMasterServiceDisconnected)
                {
                    msg.AppendLine($"{e.ExceptionDetails.Message} Availability reason - {e.ExceptionDetails.Reason},Message Size: {e.EnvelopSize}");
                }
                var msgToLog = msg.ToString();
                if (_engine != null) 
                {
                    _engine.ForceLog(msgToLog, type, 1001, true);
                }            
            }
            catch (Exception ex)
            {
                _logger.Error("An error occurred while reporting configuration service changes.\r\n{0}", ex);

            }
        }

        /// <summary>
        /// Connects to the master service on a background thread.
        /// </summary>
        /// <param name="state"></param>
        private void BeginConnectToMaster(object state)
        {
            // Runs on the thread started by BeginInitServiceDescriptor. MasterServiceStarted is
            // raised only if loading and connecting both return without throwing; failures are
            // only logged and leave started true.
            try
            {

                LoadMasterService();
                Connect();

                RaiseMasterServiceStarted();
            }
            catch (Exception ex)
            {
                _logger.Error("An error occurred while connecting to Master services. ", ex);
            }
        }

        private void LoadMasterService()
        {
            IMasterServiceClient master = null;
            MasterServiceProvider discoveredService = null;
            // In offline mode no client is created here. Otherwise providers are tried in the
            // descriptor's order and the first that answers is applied, with each failed one
            // passed to IsBestProvider. If none answers, the offline stub is applied with no
            // provider.
            if (_currentServiceDescriptor.OfflineMode)
            {
                _logger.Debug("Loading Offline Master mode.");
                return;
            }

            _logger.Debug("Creating Master service.");

            foreach (var service in _currentServiceDescriptor.GetServices())
            {
                if (TryCheckConnection(service, out master, out _) == true)
                {
                    discoveredService = service;
                    break;
                }

                _currentServiceDescriptor.IsBestProvider(service);
            }

            master ??= new MasterOfflineService();
            _masterService = master;
            _currentServiceDescriptor.ApplyServiceProvider(discoveredService, master, new MasterServiceUnavailableEventArgs(new ServiceUnavailableException(), _currentServiceDescriptor));
        }

        /// <summary>
        /// Writes an event log message when the master role of this instance changes.
        /// </summary>
        private void OnMasterChanged(bool isMasTer)
        {
            // Writes nothing when the flag is unchanged, so a change of master client alone is not
            // logged. Gaining the role writes an information entry with id 1401 and losing it a
            // warning with id 1402, naming Monitor or Console by engine type.
            paConsoleEngine engine = _engine;
            if (IsMaster == isMasTer || engine is null)
                return;

            if (isMasTer == true)
            {
                engine.ForceLog($"ZalriVio {(IsMonitor ? "Monitor" : "Console")} server has assumed the Master role.", EventLogEntryType.Information, 1401, true);
                return;
            }

            engine.ForceLog($"ZalriVio {(IsMonitor ? "Monitor" : "Console")} service instance no longer holds the Master role", EventLogEntryType.Warning, 1402, true);
        }

        /// <summary>
        /// Raises the master changed event.
        /// </summary>
        internal void RaiseMasterChanged()
        {
            // Handlers run on the thread that ran InspectResponse, which can be the pulse worker,
            // the connect thread, a timer thread or an outside caller.
            MasterChanged?.Invoke(this, new MasterChangedEventArgs() { Master = CurrentMasterDescriptor, IsMaster = IsMaster });
        }

        internal void RaiseMasterServiceStarted()
        {
            MasterServiceStarted?.Invoke(this, EventArgs.Empty);
        }

        private ServiceUnavailableException GetServiceUnavailableException(Exception exception)
        {
            // Rethrows the exception so the catch clauses sort it by type. Socket errors, missing
            // endpoints and faulted channels each get their own reason, an existing
            // ServiceUnavailableException is returned as it is, and anything else, including a
            // null argument, becomes Unknown.
            try
            {
                throw exception;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                return new ServiceUnavailableException("Master service is unavailable.", e, ServiceUnavailableReason.SocketError);
            }
            catch (EndpointNotFoundException e)
            {
                return new ServiceUnavailableException("Master service is unavailable.", e, ServiceUnavailableReason.NoEndpoint);
            }
            catch (CommunicationObjectFaultedException e)
            {
                return new ServiceUnavailableException("Master service is unavailable.", e, ServiceUnavailableReason.FaultedChannel);
            }
            catch (ServiceUnavailableException)
            {
                return exception as ServiceUnavailableException;
            }
            catch (Exception e)
            {
                return new ServiceUnavailableException("Master service is unavailable.", e, ServiceUnavailableReason.Unknown);
            }
        }

        #endregion Background Tasks
        #endregion Private and Protected Methods
    }
}
