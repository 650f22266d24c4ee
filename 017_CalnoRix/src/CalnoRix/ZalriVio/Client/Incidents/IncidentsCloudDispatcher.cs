/*
 * Queues incident lifecycle events (created, alive, closed) raised by the alerts engine and
 * reports them in batches to a remote incidents service, falling back to an offline service object
 * when no provider answers. Events pass through AddTask, which drops repeats of the same trigger,
 * record and state within an interval, and then QueueTask puts them on a shared queue. A timer
 * pulse runs ProcessIncidents on a background worker: it drops expired head tasks, asks the
 * service what to report or remove, reports, and removes confirmed tasks. A second timer closes
 * server-side incidents unknown locally, a 30-second job probes service status, and a retry timer
 * hunts for a better provider while offline. BeginInitServiceDescriptor must run first, since it
 * sets the client identifier and database name every request carries, and it arms the timers that
 * Stop later halts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using libCalnoRixCommon.CalnoRix.Threading;
using Microsoft.Win32;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using Director = CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using CalnoRix.General;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Runspaces;
using CalnoRix.WebServices;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// Basically,it report incident to Incident Service and if needed, follow up it (i.e. resend email if continue=true).
    /// </summary>
    public partial class IncidentsCloudDispatcher : IAlertsDispatcher, IIncidentsBuffer, ICloudServicesConsumer
    {
        private static readonly log4net.ILog _logger =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Both intervals start at -1, which System.Threading.Timer treats as infinite, so the
        /// timers built in the constructor stay idle until InitProvider applies real intervals from
        /// the service parameters.
        /// </summary>
        private int _syncLoopPeriod = -1;
        private int _syncOldIncidentsInterval = -1;

        /// <summary>
        /// Fallback spacing between identical queued incidents; the constructor replaces it with
        /// IncidentsIntervalToDispatchPerTriggerId from the default parameters.
        /// </summary>
        private const int DefaultIdenticalIncidentsInterval = 5 * 60 * 1000; // 5 minutes
        /// <summary>
        /// Once the dedupe map holds more entries than this, AddTask calls PurgeOldIncidents after
        /// each queued incident.
        /// </summary>
        private const int MaxHashMapSize = 10 * 1000;
        /// <summary>
        /// Age in minutes past which PurgeOldIncidents drops a dedupe entry.
        /// </summary>
        private const int OldIncidentTimePeriod = 60; //60 minutes

        /// <summary>
        /// _objServicesUpdating guards the retry-timer re-entry flag, _syncUpdatingService guards
        /// the status-probe flag, and _lockIncidentsReportEnable serialises changes to the
        /// reporting switch.
        /// </summary>
        private readonly object _objServicesUpdating;
        private readonly object _syncUpdatingService;
        private readonly object _lockIncidentsReportEnable;
        private IOrganizationSettingsComponent _organizationSettingsComponent;

        /// <summary>
        /// These properties read through to the engine on every access, so they reflect the
        /// engine's current organization and server rather than values captured at construction.
        /// </summary>
        private bool _isMonitor
        {
            get { return _engine.IsMonitor; }
        }

        private Guid _organizationId
        {
            get { return _engine.CurrentOrganizationId; }
        }

        private string _organizationName
        {
            get { return _engine.CurrentOrganization.OrganizationName; }
        }

        private string _currentServerName
        {
            get { return _engine.ConfigurationManager.CurrentServerName; }
        }

        private string _preferredServerName
        {
            get { return _engine.ConfigurationManager.PreferredServerName; }
        }

        /// <summary>
        /// Master Service Ref
        /// </summary>
        protected IMasterIdentifierService MasterSvc
        {
            // ProcessIncidents throws when this is null, and DeleteOldIncidents reads its
            // identification times.
            get { return _engine.MasterSvc; }
        }

        /// <summary>
        /// Incidents Service provider
        /// </summary>
        private IncidentServiceDescriptor _incidentServiceDescriptor;

        /// <summary>
        /// Current incidents service connection
        /// </summary>
        private IIncidentDispatcher _incidentsService;

        /// <summary>
        /// The maximum incident request age, after this duration the request is considered too old.
        /// </summary>
        private TimeSpan _oldIncidentDuration;

        /// <summary>
        /// Clients' report requests queue
        /// </summary>
        private IncidentDispatcherQueue _queue;

        /// <summary>
        /// Async work with Incidents service
        /// </summary>
        private sxBackgroundWorker _worker;

        /// <summary>
        /// Async SyncOldIncidents with Incidents service
        /// </summary>
        private sxBackgroundWorker _syncOldIncidentsWorker;

        /// <summary>
        /// Reporting loop timer
        /// </summary>
        private Timer _syncLoopTimer;

        /// <summary>
        /// Drives SyncOldIncidents; idle until InitProvider applies SyncOldIncidentsInterval, and
        /// set idle again by Stop.
        /// </summary>
        private Timer _syncOldIncidentsTimer;

        /// <summary>
        /// The worker runspace hosts the repeating job that schedules status probes every
        /// _serviceStatusInterval seconds; each probe itself runs on the thread pool runspace.
        /// </summary>
        private CalnoRix.Threading.ThreadPoolRunspace _threadPoolRunspace;
        private BackgroundWorkerRunspace _workerRunspace;
        private int _serviceStatusInterval;
        private ActionJob _serviceStatusJob;

        /// <summary>
        /// Despite the name, true means reporting is active: OnSessionCreated stores the negation
        /// of the organization's DisableIncidentsReport setting, and ProcessIncidents returns early
        /// when this is false.
        /// </summary>
        private bool _disableIncidentsReport;

        /// <summary>
        /// Taken from the session's organization database connection; while it is empty
        /// IsValidConnection is false, so service requests return empty responses and nothing is
        /// queued.
        /// </summary>
        private string _incidentsDbName;

        /// <summary>
        /// Disconnected makes both sync timers and the status job skip their work; Stop sets it,
        /// and UpdateToOfflineStatus derives it from the type of the current service.
        /// </summary>
        private IncidentServiceConnectionStatus _status;

        /// <summary>
        /// Last time each trigger, record and state combination was queued; AddTask uses it to
        /// suppress repeats within _timeBetweenIdenticalIncidents milliseconds.
        /// </summary>
        private ConcurrentDictionary<IncidentTrackingKey, DateTime> _incidentIdLastDispatchTime;
        private int _timeBetweenIdenticalIncidents = DefaultIdenticalIncidentsInterval;

        /// <summary>
        /// Both are created by InitReporterNotifier; the processor wraps the publisher and handles
        /// reported tasks locally when the registry switch allows.
        /// </summary>
        private IIncidentPublisher _incidentPublisher;
        private IIncidentProcessor _processIncidet;

        /// <summary>
        /// SQL Data Base Name
        /// </summary>
        public string DBFriendlyName
        {
            get
            {
                // Request builders read this property, so an empty name surfaces as
                // DBNameIsNullException, which QueueTask catches and passes to DetectExceptions.
                if (string.IsNullOrEmpty(_incidentsDbName))
                    throw new DBNameIsNullException("SQL Data Base name is empty.");
                return _incidentsDbName;
            }
        }

        public IncidentServiceConnectionStatus Status
        {
            get { return _status; }
        }

        public bool Offline
        {
            get
            {
                // Before any service is chosen the dispatcher reports itself as neither offline
                // nor cloud.
                if (_incidentsService == null)
                    return false;
                return _incidentsService is IncidentOfflineService;
            }
        }

        public bool IsCloudService
        {
            get { return _incidentsService != null && !(_incidentsService is IncidentOfflineService); }
        }

        public int SyncLoopInterval
        {
            get { return _syncLoopPeriod; }
            set
            {
                // Non-positive values disable the pulse, since -1 is infinite for the timer, and
                // anything under one second is raised to 1000 ms; for example 500 becomes 1000 and
                // 0 becomes -1.
                int interval = value;
                if (interval <= 0)
                    interval = -1;
                else if (interval < 1000)
                    interval = 1000;

                // The period is stored only when it changes and the timer exists; the same value
                // is used for due time and period, so a new interval also restarts the countdown.
                if (_syncLoopPeriod != interval && _syncLoopTimer != null)
                {
                    _syncLoopPeriod = interval;
                    _syncLoopTimer.Change(_syncLoopPeriod, _syncLoopPeriod);
                }
            }
        }

        /// <summary>
        /// Last notifier descriptor returned by the service; HandleResponse replaces it when a
        /// differing one arrives.
        /// </summary>
        public NotifierDescriptor CurrentNotifierDescriptor { get; private set; }

        /// <summary>
        /// Raised with the text built by ReportIncidentsServiceChange whenever the descriptor
        /// reports a service change that produces a message.
        /// </summary>
        public event EventHandler<IncidentsServiceSwitchedEventArgs> IncidentsServiceSwitched;

        /// <summary>
        /// Caller identifier
        /// </summary>
        private ClientIdentifier _client;

        private bool _isUpdatingService;

        private IncidentsReportServiceParameters _incidentsParameters;

        private sxExecutionRequest _proccessIncidentRequest = null;
        private sxExecutionRequest _syncOldIncidentsRequest = null;

        private readonly paConsoleEngine _engine;


        /// <summary>
        /// IncidentsCloudDispatcher Ctor .
        /// </summary>
        /// <param name="engine"></param>
        public IncidentsCloudDispatcher(paConsoleEngine engine)
        {
            // The settings handler is attached first so later organization changes toggle
            // reporting through SetDisableIncidentsReportInternal.
            _organizationSettingsComponent = engine.GetProvider<IOrganizationSettingsComponent>();
            _organizationSettingsComponent.OrganizationSettingsUpdated += Current_OrganizationSettingsUpdated;
            _incidentsParameters = IncidentsReportServiceParameters.Default;
            // A queued incident counts as old after IncidentExpiredTime seconds plus the current
            // time skew; for example 600 seconds with a 30-second skew gives 10.5 minutes, the
            // span DeleteOldIncidents checks.
            _oldIncidentDuration =
                TimeSpan.FromSeconds(_incidentsParameters.IncidentExpiredTime).Add(IncidentsTimeSkew
                    .IncidentTimeSkew);
            _incidentIdLastDispatchTime = new ConcurrentDictionary<IncidentTrackingKey, DateTime>();
            _timeBetweenIdenticalIncidents = _incidentsParameters.IncidentsIntervalToDispatchPerTriggerId;
            _status = WSClient.IncidentServiceConnectionStatus.Disconnected;
            _engine = engine;

            _queue = new IncidentDispatcherQueue();

            // Report processing and old-incident sync are queued on separate workers, and each
            // timer callback locks its own worker as the monitor for its pending-request check.
            _worker = new sxBackgroundWorker();
            _worker.Start();
            _syncOldIncidentsWorker = new sxBackgroundWorker();
            _syncOldIncidentsWorker.Start();

            // Created with period -1, so neither timer fires until InitProvider calls Change.
            _syncLoopTimer = new Timer(SyncLoop, null, _syncLoopPeriod, _syncLoopPeriod);
            _syncOldIncidentsTimer = new Timer(SyncOldIncidents, null, _syncOldIncidentsInterval, _syncOldIncidentsInterval);
            _objServicesUpdating = new object();
            // The retry timer is idle too; ChangeToOfflineMode starts it at 60-second intervals
            // and ChangeToConnectedMode stops it.
            _incidentRetryTimer = new Timer(IncidentRetryTimer_Timer, null, -1, -1);
            _syncUpdatingService = new object();
            _threadPoolRunspace = CalnoRix.Threading.RunspaceFactory.Create<CalnoRix.Threading.ThreadPoolRunspace>("IncidentsDispatcherThreadPoolRunspace");
            _workerRunspace = CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("IncidentsDispatcherWorkerRunspace");
            _serviceStatusInterval = 30;

            // The job is suspended right after creation and scheduled to first run in 30 seconds
            // and then every 30 seconds; InitProvider resumes it and Stop suspends it again.
            _serviceStatusJob = _workerRunspace.Create(new JobActionMethod(CheckIncidentsServiceStatusJob), null);
            _serviceStatusJob.Suspend();
            _serviceStatusJob.StartIn(TimeSpan.FromSeconds(_serviceStatusInterval))
                .RepeatExecution(TimeSpan.FromSeconds(_serviceStatusInterval));
            var t = _serviceStatusJob.Begin();
            _lockIncidentsReportEnable = new object();
        }

        private void RaisePreferredServiceChanged(string message)
        {
            // With no subscribers nothing is raised.
            if (IncidentsServiceSwitched != null)
            {
                IncidentsServiceSwitched(this, new IncidentsServiceSwitchedEventArgs(message));
            }
        }

        #region IAlertsDispatcher Implementation

        /// <summary>
        /// Initialize connection
        /// </summary>
        public void BeginInitServiceDescriptor(ZalriVioSession session)
        {
            // The identifier and database name are set on the calling thread before the new thread
            // starts, so InitProvider and the probes it runs already carry them.
            var threadHost = new Thread(InitProvider);

            var identifier = Director.CloudDirector.Director.CreateClientIdentifier(session);

            _client = PrepareMasterIdentifier(identifier);
            _incidentsDbName = Director.CloudDirector.Director.GetOrganizationDBConnection(session);
            threadHost.Start(session);
        }

        /// <summary>
        /// Initialize connection
        /// </summary>
        /// <param name="paramsObj"></param>
        private void InitProvider(object paramsObj)
        {
            try
            {
                var session = paramsObj as ZalriVioSession;

                // The descriptor is built and subscribed to only on the first call; later calls
                // reuse it and only re-pick a provider.
                if (_incidentServiceDescriptor == null)
                {
                    _incidentServiceDescriptor = new IncidentServiceDescriptor(session);

                    _incidentServiceDescriptor.IncidentsServiceChanged +=
                        IncidentServiceDescriptor_IncidentsServiceChanged;
                }

                // A provider must be chosen before the intervals are set and the status job
                // resumes, so the first pulses already have a service; any exception is only
                // logged and skips the remaining steps.
                GetProvider();

                InitReporterNotifier();

                // The pulse interval goes through SyncLoopInterval's clamping, while the
                // old-incident interval is applied to its timer as given.
                SyncLoopInterval = _incidentsParameters.IncidentsPulseInterval;
                _syncOldIncidentsInterval = _incidentsParameters.SyncOldIncidentsInterval;
                _syncOldIncidentsTimer.Change(_syncOldIncidentsInterval, _syncOldIncidentsInterval);

                if (_serviceStatusJob != null)
                    _serviceStatusJob.Resume();

                // Connect adopts whatever service the descriptor holds after GetProvider and loads
                // the default templates.
                Connect();
            }
            catch (Exception ex)
            {
                _logger.Error("An error occurred while connecting to incidents services. ", ex);
            }
        }

        private void InitReporterNotifier()
        {
            // Must run before any pulse reaches ReportIncidentsToServer, which calls the
            // processor.
            _incidentPublisher = new IncidentPublisher();
            _processIncidet = new IncidentProcessor(_incidentPublisher);
        }

        private void GetProvider()
        {
            // Tries the descriptor's services in order and keeps the first that answers a status
            // request, passing each failed one to IsBestProvider before the next is tried. If none
            // answers, an IncidentOfflineService is used and a null provider is applied. In the
            // descriptor's offline mode nothing is probed and _incidentsService is left as it was.
            IIncidentDispatcher connection = null;
            IncidentServiceProvider bestProvider = null;
            string checkErr = string.Empty;
            if (_incidentServiceDescriptor.OfflineMode == false)
            {
                foreach (var service in _incidentServiceDescriptor.GetServices()) // Incidents availbale services
                {
                    if (CheckConnection(service, out connection, out checkErr))
                    {
                        bestProvider = service;
                        break;
                    }

                    _incidentServiceDescriptor.IsBestProvider(service);
                }

                if (connection == null)
                {
                    connection = new IncidentOfflineService();
                }

                _incidentsService = connection;
                _incidentServiceDescriptor.ApplyServiceProvider(bestProvider, connection,
                    new IncidentsUnavailableEventArgs(new ServiceUnavailableException(), _incidentServiceDescriptor));
                return;
            }

            _logger.Debug("Loading Offline Incidents mode.");
        }

        /// <summary>
        /// Disconnected status makes later timer callbacks and status jobs return early, and the
        /// queue is emptied, so pending unreported incidents are dropped. Setting SyncLoopInterval
        /// to 0 disables the pulse timer through its setter, while the old-incident and retry
        /// timers are disabled directly.
        /// </summary>
        public void Stop()
        {
            _status = WSClient.IncidentServiceConnectionStatus.Disconnected;
            SyncLoopInterval = 0;
            _syncOldIncidentsInterval = 0;
            _queue.Clear();
            _syncOldIncidentsTimer.Change(-1, -1);
            _incidentRetryTimer.Change(-1, -1);
            if (_serviceStatusJob != null)
                _serviceStatusJob.Suspend();
        }

        public void Connect()
        {
            _incidentsService = _incidentServiceDescriptor.IncidentsService;
            // In cached configuration mode the offline service is used whatever the descriptor
            // holds.
            if (_engine.ConfigurationManager.IsCachedConfigurationMode)
            {
                _incidentsService = new IncidentOfflineService();
            }

            InitIncidentsReportDefinitionsValues();
        }

        #region Excaption Handling

        private void IncidentServiceDescriptor_IncidentsServiceChanged(object sender, IncidentsUnavailableEventArgs e)
        {
            // Events from any descriptor other than the current one are ignored.
            if (sender != _incidentServiceDescriptor)
                return;

            var isBestProvider = _incidentServiceDescriptor.IsBestIncidentsService;
            // The message is built before the mode change because ReportIncidentsServiceChange
            // inspects the current service type and server name.
            var reportMessage = ReportIncidentsServiceChange(e, isBestProvider);

            // On the best provider the retry timer is stopped; otherwise it starts so
            // FindBetterServices is tried every 60 seconds.
            if (isBestProvider)
            {
                ChangeToConnectedMode();
            }
            else
            {
                ChangeToOfflineMode();
            }

            if (!string.IsNullOrEmpty(reportMessage))
            {
                RaisePreferredServiceChanged(reportMessage);
            }
        }

        /// <summary>
        /// Detect whether the exception is Communication exception 
        /// and/or unrecoverable (in both cases it will throw ServiceUnavailableException)
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="TInv"></param>
        private void DetectExceptions(Exception ex, DateTime TInv)
        {
            // The converted reason, timeout, URL and method are logged before deciding whether to
            // switch services.
            var unavailableException = ConvertExceptionToServiceUnavailableException(ex);

            _logger.ErrorFormat(
                "Incidents server is unavailable.\r\n" +
                "Availability issue {0} - {4}\r\n" +
                "Operation Timeout: {1}\r\n" +
                "Execution Time: {2}\r\n" +
                "Service Uri: {3}\r\n" +
                "Method: {5}",
                unavailableException.Reason,
                unavailableException.Timeout,
                unavailableException.ExecutionTime,
                unavailableException.Url,
                unavailableException.Message,
                unavailableException.MethodName);


            var eventArgs = new IncidentsUnavailableEventArgs(unavailableException, _incidentServiceDescriptor);
            eventArgs.InvocationTime = TInv;
            eventArgs.FailureTime = DateTime.UtcNow;

            // Frame 1 is the caller of DetectExceptions, so FailedMethod names the method whose
            // service call failed, such as CheckIncidentStatus.
            var sf = new StackFrame(1);
            eventArgs.FailedMethod = sf.GetMethod().Name;

            // The outgoing envelope size is attached only when the current service tracks it.
            if (_incidentsService != null && _incidentsService is ITrackSoapMessageSize)
            {
                eventArgs.EnvelopSize = ((ITrackSoapMessageSize)_incidentsService).LastOutgoingMessageSize;
            }

            // When the event args ask for another try the current service is kept; otherwise the
            // dispatcher drops to offline mode, so the single retry each caller then makes goes to
            // the offline service.
            if (eventArgs.TryAgain)
                return;

            ChageToOfflineMode(eventArgs);
        }

        /// <summary>
        /// Change mode to Offline.
        /// </summary>
        /// <param name="args"></param>
        private void ChageToOfflineMode(IncidentsUnavailableEventArgs args)
        {
            // Without a descriptor nothing changes.
            if (_incidentServiceDescriptor == null)
                return;

            // The offline service is applied together with the failure details, and the engine's
            // check-in data counts the error and keeps the full exception chain as the last error.
            _incidentsService = new IncidentOfflineService();
            _incidentServiceDescriptor.ApplyServiceProvider(null, _incidentsService, args);
            UserManagement.CheckInData.CheckInData checkInData = _engine.CheckInData;
            checkInData.IncidentReporterErrorCount = checkInData.IncidentReporterErrorCount + 1;
            _engine.CheckInData.IncidentReporterLastError = sxDebug.GetRecursiveException(args.ExceptionDetails);
        }


        /// <summary>
        /// Convert Exception to ServiceUnavailableException
        /// </summary>
        /// <param name="ex"></param>
        private ServiceUnavailableException ConvertExceptionToServiceUnavailableException(Exception ex)
        {
            // Rethrowing lets the catch clauses choose the reason by exception type: socket errors
            // map to SocketError, missing endpoints to NoEndpoint, faulted channels to TimeOut,
            // anything else to Unknown, and an existing ServiceUnavailableException is returned as
            // is.
            try
            {
                throw ex;
            }
            catch (System.Net.Sockets.SocketException eSock)
            {
                return new ServiceUnavailableException("Incidents service is unavailable."
                    , eSock
                    , ServiceUnavailableReason.SocketError);
            }
            catch (System.ServiceModel.EndpointNotFoundException eEp)
            {
                return new ServiceUnavailableException("Incidents service is unavailable."
                    , eEp
                    , ServiceUnavailableReason.NoEndpoint);
            }
            catch (System.ServiceModel.CommunicationObjectFaultedException eCOF)
            {
                return new ServiceUnavailableException("Incidents service is unavailable."
                    , eCOF
                    , ServiceUnavailableReason.TimeOut);
            }
            catch (ServiceUnavailableException)
            {
                return ex as ServiceUnavailableException;
            }
            catch (Exception E)
            {
                return new ServiceUnavailableException("Incidents service is unavailable."
                    , E
                    , ServiceUnavailableReason.Unknown);
            }
        }

        private string ReportIncidentsServiceChange(IncidentsUnavailableEventArgs eventArgs, bool isBestProvider)
        {
            // Picks one of three messages: a disconnect warning when there is no descriptor or the
            // offline service is active, a warning when a non-preferred service is in use, or an
            // information message when the preferred cloud service is back. Any other combination
            // returns an empty string, so the handler raises no event.
            var provider = eventArgs.Descriptor;
            var message = new StringBuilder();
            var messageType = EventLogEntryType.Warning;

            try
            {
                var offlineUsed = false;
                if (provider == null || _incidentsService is IncidentOfflineService)
                {
                    offlineUsed = true;

                    message.AppendLine("ZalriVio Incidents Server is disconnected. Switching to offline mode.");
                    _logger.Warn(message.ToString());
                }
                else if (isBestProvider == false)
                {
                    offlineUsed = true;

                    if (_incidentsService is IncidentsWSClientWrapper)
                    {
                        message.AppendLine("ZalriVio Incidents service was replaced due to connection problems.");
                        message.AppendLine(string.Format(
                            "Current ZalriVio Incidents server: {0} (Cloud Service)", _currentServerName));
                    }
                    else
                    {
                        message.AppendLine(string.Format(
                            "ZalriVio preferred incidents service is unavailable. Current incidents service: '{0}'.",
                            _currentServerName));
                    }

                    _logger.Warn(message.ToString());
                }
                else if (_incidentsService is IncidentsWSClientWrapper)
                {
                    messageType = EventLogEntryType.Information;

                    message.AppendLine("Preferred ZalriVio Incidents service connection was restored.");
                    message.AppendLine(string.Format("Current ZalriVio Incidents server: {0} (Cloud Service)",
                        _currentServerName));

                    _logger.Info(message.ToString());
                }
                else
                {
                    // Ignore unexpected service change.
                    return string.Empty;
                }

                // Warnings also carry the failure message, reason and envelope size from the event
                // args.
                if (offlineUsed)
                {
                    message.AppendLine(string.Format("{0} Availability reason - {1},Message Size: {2}",
                        eventArgs.ExceptionDetails.Message, eventArgs.ExceptionDetails.Reason,
                        eventArgs.EnvelopSize
                    ));
                }

                var reportMessage = message.ToString();

                // Force log the change.
                if (_engine != null)
                {
                    // Forced event-log entry with event id 1001, written even when the message is
                    // informational.
                    _engine.ForceLog(reportMessage, messageType, 1001, true);
                }

                return reportMessage;
            }
            catch (Exception e)
            {
                // Errors while building or logging the message are traced and turn into an empty
                // result instead of reaching the event handler.
                sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0,
                    "An error occurred while reporting configuration service changes.\r\n{0}",
                    sxEventLog.GetExceptionDescription(e, true));
                return string.Empty;
            }
        }

        #endregion

        private void ChangeToOfflineMode()
        {
            // Status follows the service actually in use; the retry timer then first fires after
            // 60 seconds and repeats every 60 seconds.
            UpdateToOfflineStatus();

            _incidentRetryTimer.Change(TimeSpan.FromSeconds(60),
                TimeSpan.FromSeconds(60));
        }

        private void ChangeToConnectedMode()
        {
            // UpdateToOfflineStatus sets Connected or Disconnected from the service type, so this
            // can still leave the status Disconnected if the offline service is current; the retry
            // timer is stopped either way.
            UpdateToOfflineStatus();

            var reset = _incidentRetryTimer.Change(-1, -1);
        }

        private void UpdateToOfflineStatus()
        {
            if (_incidentsService is IncidentOfflineService)
            {
                _status = WSClient.IncidentServiceConnectionStatus.Disconnected;
            }
            else
            {
                _status = WSClient.IncidentServiceConnectionStatus.Connected;
            }
        }

        /// <summary>
        /// Keeps retry-timer callbacks from overlapping; it is set under _objServicesUpdating and
        /// cleared in the callback's finally block.
        /// </summary>
        private bool _isServicesUpdating = false;
        private Timer _incidentRetryTimer = null;

        private void IncidentRetryTimer_Timer(object state)
        {
            // A callback that finds a run already in progress returns at once instead of probing
            // again.
            lock (_objServicesUpdating)
            {
                if (_isServicesUpdating)
                    return;

                _isServicesUpdating = true;
            }

            try
            {
                // If the descriptor is missing or already on its best service,
                // ChangeToConnectedMode stops the retry timer.
                if (_incidentServiceDescriptor == null || _incidentServiceDescriptor.IsBestIncidentsService)
                {
                    ChangeToConnectedMode();
                    return;
                }

                // Candidates are probed in order and the first that answers a status request
                // replaces the current service; exceptions are swallowed so the timer keeps
                // firing.
                foreach (var service in _incidentServiceDescriptor.FindBetterServices())
                {
                    IIncidentDispatcher connection;
                    string checkErr;
                    if (CheckConnection(service, out connection, out checkErr))
                    {
                        ChangeService(service, connection);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
            finally
            {
                _isServicesUpdating = false;
            }
        }

        private void ChangeService(IncidentServiceProvider provider, IIncidentDispatcher connection)
        {
            // The descriptor is read once into a local so every later line uses the same instance.
            var descriptor = _incidentServiceDescriptor;
            if (descriptor == null)
                return;

            _incidentsService = connection;

            descriptor.ApplyServiceProvider(provider, connection,
                new IncidentsUnavailableEventArgs(new ServiceUnavailableException(), descriptor));

            // After the provider is applied, a refresh is queued on the report worker so
            // _incidentsService is re-read from the descriptor there.
            ReInitIncidentsService();
        }

        private void ReInitIncidentsService()
        {
            var request = _worker.Add(new ThreadStart(RefreshIncidentsService));
        }

        private void RefreshIncidentsService()
        {
            try
            {
                // Skipped until the engine's public configuration is loaded.
                if (!_engine.PublicConfiguration.IsPublicConfigurationLoaded || _incidentServiceDescriptor == null)
                    return;

                // A null service from the descriptor is replaced with the offline one, so this
                // path never leaves _incidentsService null.
                _incidentsService = _incidentServiceDescriptor.IncidentsService ?? new IncidentOfflineService();
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("An error occurred while changing Incidents service provider.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Check that connection to incidents service provider is Ok.
        /// </summary>
        /// <param name="incidentProvider"></param>
        /// <param name="connection"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        private bool CheckConnection(IncidentServiceProvider incidentProvider, out IIncidentDispatcher connection,
            out string err)
        {
            // Creates a fresh connection for the provider and probes it; a null provider returns
            // false without creating anything.
            connection = null;
            err = string.Empty;
            if (incidentProvider == null)
                return false;

            connection = incidentProvider.CreateService();
            if (_incidentServiceDescriptor == null)
                return false;

            if (CheckConnection(connection, out err))
                return true;

            // On a failed probe the connection is disposed when it supports IDisposable, disposal
            // errors are ignored, and the out value is set to null.
            try
            {
                if (connection is IDisposable)
                    ((IDisposable)connection).Dispose();
            }
            catch (Exception)
            {
            }

            connection = null;
            return false;
        }

        public bool CheckConnection(IIncidentDispatcher givenConnection, out string err)
        {
            err = string.Empty;
            try
            {
                // With no database name it returns false and err stays empty.
                if (!IsValidConnection())
                    return false;

                var request = new BaseIncidentRequest();
                request.Identifier = _client;
                request.DBFriendlyName = DBFriendlyName;

                // HandleResponse throws for an unsuccessful reply, which the catch turns into
                // false with the message in err. A successful probe also updates
                // CurrentNotifierDescriptor and the alerts factory's service state, as for any
                // call.
                var response = givenConnection.CheckIncidentsServiceStatus(request);
                HandleResponse(response);
                return true;
            }
            catch
                (Exception e)
            {
                err = e.Message;
                return false;
            }
        }

        private void SyncOldIncidents(object state)
        {
            // Nothing is queued while disconnected or while the previous sync request is still
            // running, so at most one old-incident sync is pending at a time.
            lock (_syncOldIncidentsWorker)
            {
                if (_status == IncidentServiceConnectionStatus.Disconnected)
                    return;

                if (_syncOldIncidentsRequest != null)
                    if (!_syncOldIncidentsRequest.IsCompleted)
                        return;

                _syncOldIncidentsRequest = _syncOldIncidentsWorker.Add(new ThreadStart(SyncOldIncidents));
            }
        }

        private void SyncOldIncidents()
        {
            try
            {
                // Asks the service for its old incidents; a failed call throws and is logged
                // below, ending this run.
                var response = GetOldIncidents();
                foreach (var inc in response.IncidentBasicDataCollection)
                {
                    ContinuedIncidentsObservationKeyDescriptor key =
                        new ContinuedIncidentsObservationKeyDescriptor(
                            inc.Identifier.KeyDescriptor.TriggerId,
                            inc.Identifier.KeyDescriptor.RecordGlobalId,
                            inc.Identifier.KeyDescriptor.IncidentType);

                    // An incident the local alerts factory no longer knows by trigger, record and
                    // incident type gets a Closed task, so the server side can be closed; the task
                    // is built only if QueueTask's checks pass.
                    if (!AlertsFactory.Current.TryGetIncident(key.Key, out var incident))
                    {
                        QueueTask(eIncidentState.Closed, () => new IncidentQueueTask(inc, new BaseIncidentRequest()
                        {
                            Identifier = _client, DBFriendlyName = DBFriendlyName
                        }, eIncidentState.Closed));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Unexpected error occurred during Sync Old Incidents Pulse.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Periodical handling of existed tasks
        /// Pop a number of tasks from queue and start to handle it. 
        /// </summary>
        /// <param name="state"></param>
        private void SyncLoop(object state)
        {
            // Same guard as the old-incident timer, using _worker and _proccessIncidentRequest, so
            // report runs never overlap.
            lock (_worker)
            {
                if (_status == IncidentServiceConnectionStatus.Disconnected)
                    return;

                if (_proccessIncidentRequest != null)
                    if (!_proccessIncidentRequest.IsCompleted)
                        return;

                _proccessIncidentRequest = _worker.Add(new ThreadStart(SyncLoop));
            }
        }

        private void SyncLoop()
        {
            ProcessIncidents();
        }

        private void ProcessIncidents()
        {
            try
            {
                // The time skew and the registry disable flag are refreshed on every pulse before
                // the enable checks.
                IncidentsTimeSkew.ReadIncidentsTimeSkew();
                AlertsFactory.Current.ValidateDisableIncidentsFromRegistry();
                if (AlertsFactory.Current.DisableIncidents || _disableIncidentsReport == false)
                    return;

                // Expired head tasks are dropped even on instances that are not master, since this
                // runs before the master check.
                DeleteOldIncidents();

                var incidentQueueTaskDictionary = new Dictionary<string, IncidentQueueTask>();

                if (MasterSvc == null)
                    throw new Exception("Master Service is null");
                // IsMaster returns false as written here, so this pulse reports nothing unless an
                // override says the instance is master.
                if (IsMaster() == false)
                {
                    return;
                }

                // Tasks are peeked, not dequeued, from the shared queue, so a task leaves it only
                // when the service confirms a report or says to remove it. Up to
                // IncidentsPulseTotalCapacity tasks are copied and split into batches; 100 tasks
                // with a batch size of 30 give batches of 30, 30, 30 and 10.
                var tasks = _queue.PeekBatch(_incidentsParameters.IncidentsPulseTotalCapacity);
                if (tasks.Count == 0)
                    return;

                var batch = GetIncidentQueueTaskBatch(tasks, _incidentsParameters.IncidentsPulseBatchSize);
                while (batch.Count > 0) //Batch loop
                {
                    _logger.Debug(String.Format("function=IncidentsPulseInternal tasks.count={0}.", batch.Count));

                    var incBasicDataCollection = new Collection<IncidentBasicData>();
                    // Enumerate loop
                    foreach (IncidentQueueTask task in batch)
                    {
                        // The server is told each task's identifier and the state it wants to
                        // report; the dictionary maps the key back to the task, and a later task
                        // with the same key replaces an earlier one.
                        incBasicDataCollection.Add(new IncidentBasicData
                        {
                            Identifier = task.BasicData.Identifier,
                            IncidentState = task.TaskType
                        });
                        incidentQueueTaskDictionary[task.Key] = task;
                    }

                    // A failed status call throws out of the loop and ends the pulse; tasks
                    // reported in earlier batches stay removed and the rest remain queued.
                    var response = CheckIncidentStatus(incBasicDataCollection);

                    if (response == null)
                        throw new Exception("incidents Status Response is null");

                    Collection<IncidentData> incidentsData, RemoveIncidentsData;
                    Collection<IncidentQueueTask> removedTasks;
                    incidentsData = CreateIncidentsData(response, incidentQueueTaskDictionary,
                        out RemoveIncidentsData, out removedTasks);
                    // Tasks marked Report go to the server; the remove list, built from
                    // RemoveFromBuffer statuses, only feeds follow-up actions.
                    ReportIncidentsToServer(incidentsData, removedTasks);

                    HandleFollowUpActions(RemoveIncidentsData);

                    batch = GetIncidentQueueTaskBatch(tasks, _incidentsParameters.IncidentsPulseBatchSize);
                } // Batch loop End
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Unexpected error occurred during Incidents Pulse.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void HandleFollowUpActions(Collection<IncidentData> incidentsData)
        {
            // Only Alive entries are sent, so Created and Closed removals produce no follow-up
            // request.
            var aliveIncidents =
                new Collection<IncidentData>(
                    incidentsData.Where(x => x.IncidentState == eIncidentState.Alive).ToList());

            if (aliveIncidents.Count == 0)
                return;

            _logger.Debug(String.Format("function=HandleFollowUpActions aliveIncidents.Count={0}",
                aliveIncidents.Count));

            var request = new ReportIncidentRequest();
            request.Identifier = _client;
            request.DBFriendlyName = DBFriendlyName;
            request.IncidentDataCollection = new Collection<IncidentData>(aliveIncidents.ToList());
            try
            {
                _incidentsService.HandleFollowUpActions(request);
            }
            catch (Exception ex)
            {
                // A failure is logged once per incident and not rethrown, so the pulse goes on
                // with the next batch.
                foreach (IncidentData incidentData in aliveIncidents)
                {
                    _logger.ErrorFormat(
                        "Failed to send email notification for incident {0}.\r\n{1}",
                        incidentData.Identifier, sxEventLog.GetExceptionDescription(ex, true));
                }
            }
        }

        private Collection<IncidentData> CreateIncidentsData(CheckIncidentsStatusResponse response,
            Dictionary<string, IncidentQueueTask> incidentQueueTaskDictionary,
            out Collection<IncidentData> incidentsDataRemoveItem,
            out Collection<IncidentQueueTask> removedTasks
        )
        {
            // Splits the server's verdicts into the returned report list, the follow-up list and
            // the tasks to hand to the local processor. Any status other than Report or
            // RemoveFromBuffer leaves the task queued.
            Collection<IncidentData> incidentsData = new Collection<IncidentData>();
            incidentsDataRemoveItem = new Collection<IncidentData>();
            removedTasks = new Collection<IncidentQueueTask>();

            foreach (IncidentReportStatus status in response.IncidentReportStatusCollection)
            {
                IncidentQueueTask incidentQueueTask;
                _logger.Debug(String.Format("function=CreateIncidentsData incidentId={0} ReportingStatus={1}.",
                    status.Key, status.ReportingStatus));

                switch (status.ReportingStatus)
                {
                    case eIncidentsReportingStatus.Report:

                        // A key the server returns that is not among this pulse's tasks is
                        // skipped.
                        if (!incidentQueueTaskDictionary.TryGetValue(status.Key, out incidentQueueTask))
                        {
                            continue;
                        }

                        try
                        {
                            // ShouldReportIncident returns true as written here; when an override
                            // refuses a trigger type the task is not reported and stays queued.
                            if (!ShouldReportIncident(incidentQueueTask.Incident.Trigger.ConfigElement.TriggerType))
                            {
                                continue;
                            }
                            IncidentData incidentData = CreateIncidentData(incidentQueueTask.Incident, incidentQueueTask.BasicData,
                                incidentQueueTask.TaskType);

                            incidentsData.Add(incidentData);
                            removedTasks.Add(incidentQueueTask);
                        }
                        catch (StressCountersEmptyException)
                        {
                            // A task whose conversion throws StressCountersEmptyException is
                            // dropped from the queue rather than retried on later pulses.
                            _queue.Remove(status.Key);
                        }
                        break;

                    case eIncidentsReportingStatus.RemoveFromBuffer:
                    {
                        // The task leaves the queue at once; when it is known, its data is kept
                        // only for follow-up actions.
                        _queue.Remove(status.Key);
                        if (incidentQueueTaskDictionary.TryGetValue(status.Key, out incidentQueueTask))
                        {
                            try
                            {
                                IncidentData incidentData = CreateIncidentData(incidentQueueTask.Incident,
                                    incidentQueueTask.BasicData,
                                    incidentQueueTask.TaskType);


                                incidentsDataRemoveItem.Add(incidentData);
                            }
                            catch (Exception ex)
                            {
                                // A conversion failure only costs the follow-up, since the task is
                                // already out of the queue.
                                _logger.Error("Error creating IncidentData for RemoveFromBuffer: " + ex.Message);
                            }
                        }

                        break;
                    }

                    default:
                        break;
                }
            }

            return incidentsData;
        }


        private void ReportIncidentsToServer(Collection<IncidentData> incidentsData,
            Collection<IncidentQueueTask> removedTasks)
        {
            if (incidentsData.Count > 0)
            {
                _logger.Debug(String.Format("function=ReportIncidentsToServer incidentsData.count={0}",
                    incidentsData.Count));
                // The local processor sees the tasks before the service call, unless the registry
                // switch turns it off.
                if (IsfollowUpOnCloudTeendedForThisMachine())
                {
                    _processIncidet.ProcessIncident(removedTasks);
                }

                ReportIncidentResponse reportIncResponse = ReportIncidents(incidentsData);
                long reportedIncidents = 0;
                foreach (IncidentReportStatus status in reportIncResponse.IncidentReportStatusCollection)
                {
                    _logger.DebugFormat(
                        "function=ReportIncidentsToServer incidentId={0} IncidentState={1} Reported={2}",
                        status.Key,
                        status.IncidentState,              
                        status.Reported);
                    // Only statuses marked Reported count and leave the queue; the others stay for
                    // the next pulse.
                    if (status.Reported)
                    {
                        ++reportedIncidents;
                        AlertsFactory.IncidentsActivityObject.ReportedIncidents.Increment();
                        var key = new ContinuedIncidentsObservationKeyDescriptor(
                            status.Identifier.KeyDescriptor.TriggerId,
                            status.Identifier.KeyDescriptor.RecordGlobalId,
                            status.Identifier.KeyDescriptor.IncidentType);

                        // For a newly created incident the server-assigned id is written back to
                        // the alerts factory under the trigger, record and type key.
                        if (status.IncidentState == eIncidentState.Created) //Send updated incidentServerId
                        {
                            AlertsFactory.Current.UpdateIncidentServerId(key.Key, status.Identifier.ServrIncidentId);
                        }

                        _queue.Remove(status.Key);
                    }
                }

                // Overwritten per batch, so after a pulse it holds the count of the last batch
                // only.
                AlertsFactory.IncidentsActivityObject.LastReportedBatch.Value = reportedIncidents;
            }
        }

        private static bool IsfollowUpOnCloudTeendedForThisMachine()
        {
            try
            {
                // Reads IncidentReporterEnable read-only from the MonitorSvc key in the hive of
                // the well-known NetworkService SID under HKEY_USERS.
                using (var key =
                       Registry.Users.OpenSubKey("S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc", false))
                {
                    object incidentReporterEnableValue = key?.GetValue("IncidentReporterEnable", 1);
                    if (incidentReporterEnableValue is int value)
                    {
                        var incidentReporterEnable = value;
                        return incidentReporterEnable == 1;
                    }
                }
            }
            catch
            {
            }

            // Only an integer other than 1 yields false; a missing key or value, a non-integer
            // value or any error yields true.
            return true; // By default report incidents without checking.
        }

        /// <summary>
        /// Overridable; false here, which makes ProcessIncidents return before reporting.
        /// </summary>
        protected virtual bool IsMaster()
        {
            return false;
        }

        /// <summary>
        /// Overridable filter by trigger type; true here, so every task with a Report verdict is
        /// reported.
        /// </summary>
        protected virtual bool ShouldReportIncident(int triggerType)
        {
            return true;
        }

        /// <summary>
        /// Get a batch from queue
        /// </summary>
        /// <param name="taskQueue"></param>
        /// <param name="batchSize"></param>
        /// <returns></returns>
        private Collection<IncidentQueueTask> GetIncidentQueueTaskBatch(Queue<IncidentQueueTask> taskQueue, int batchSize)
        {
            // Dequeues from the local copy until batchSize tasks are taken or it runs out; a batch
            // size of zero or less gives an empty batch, which ends the batch loop at once.
            var tasks = new Collection<IncidentQueueTask>();
            while ((taskQueue.Count > 0) && (batchSize > 0))
            {
                tasks.Add(taskQueue.Dequeue());
                batchSize--;
            }

            return tasks;
        }

        /// <summary>
        /// Remove old, unreported incidents.
        /// </summary>
        private void DeleteOldIncidents()
        {
            // Only the head of the queue is examined, so removal stops at the first task that is
            // not old and newer tasks behind it are untouched.
            IncidentQueueTask task = _queue.Peek();

            bool canPrintDetails = false;
            if (_incidentServiceDescriptor != null)
            {
                canPrintDetails = !_incidentServiceDescriptor.OfflineMode;
            }

            var removedOldIncidentsDetails = new List<string>();

            var removedOldIncidents = 0;

            // Details are collected only when the instance is master or was identified or master
            // within the last 15 minutes, and the descriptor is not offline; otherwise tasks are
            // removed silently and the count stays zero, so no warning is written.
            bool shouldLogErrors = (IsMaster()
                || MasterSvc.LastIdentificationTime > DateTime.Now - TimeSpan.FromMinutes(15)
                || (MasterSvc.LastTimeAsMaster ?? DateTime.MinValue) > DateTime.Now - TimeSpan.FromMinutes(15))
                && canPrintDetails;
            while (task != null && task.Incident.IsOldIncident(_oldIncidentDuration))
            {
                if (shouldLogErrors)
                {
                    removedOldIncidents++;
                    string detailsString = GetTaskDetailsString(task);
                    if (!string.IsNullOrEmpty(detailsString))
                    {
                        removedOldIncidentsDetails.Add(detailsString);
                    }
                }

                _queue.Remove(task);
                task = _queue.Peek();
            }

            if (removedOldIncidents > 0 && shouldLogErrors)
            {
                try
                {
                    foreach (string description in removedOldIncidentsDetails)
                    {
                        _logger.Debug(description);
                        _logger.Debug("\r\n");
                    }
                }
                catch (Exception exc)
                {
                    _logger.Error("Failed to get incident task details during enumeration.", exc);
                }

                // Forced warning with event id 1201 giving how many old tasks were dropped.
                _engine.ForceLog(
                    string.Format(
                        "{0} old incidents that were not reported had been cleared while ZalriVio Incidents Service was unavailable.",
                        removedOldIncidents), EventLogEntryType.Warning, 1201, true);
            }
        }

        private string GetTaskDetailsString(IncidentQueueTask taskObj)
        {
            try
            {
                // Any failure while reading the task, such as a null member, is logged and yields
                // null, which DeleteOldIncidents skips.
                return "Task Details:\r\n" +
                       "==============" +
                       string.Format("\r\nTaskType: {0}", taskObj.TaskType) +
                       "\r\nRecord Identity: " + taskObj.Incident.Record?.Identity + "," +
                       "\r\nIncidentType: " + taskObj.Incident.IncidentType.ToString() + "," +
                       "\r\nIncidentKey: " + taskObj.BasicData.Identifier.KeyDescriptor.Key.ToString() + "," +
                       "\r\nIncidentState: " + taskObj.BasicData.IncidentState.ToString() +
                       string.Format(",\r\nIncidentTime: {0}", taskObj.Incident.TimeNow) +
                       ",\r\nPropertis:," +
                       GetPropertiesString(taskObj.Incident);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get incident task details.", ex);
                return null;
            }
        }

        private string GetPropertiesString(Incident incident)
        {
            try
            {
                // Lists IncidentsProperties and then AdditionalProperties, one line each; a null
                // value prints as empty text.
                var propertiesString = new StringBuilder();
                foreach (var kvp in incident.IncidentsProperties)
                {
                    propertiesString.AppendLine("Property Name: " + kvp.Key + ", Property Value: " +
                                                (kvp.Value == null ? null : kvp.Value.ToString()));
                }

                foreach (var kvp in incident.AdditionalProperties)
                {
                    propertiesString.AppendLine("Property Name: " + kvp.Key + ", Property Value: " +
                                                (kvp.Value == null ? null : kvp.Value.ToString()));
                }

                return propertiesString.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get incident task details.", ex);
                return null;
            }
        }

        #endregion IAlertsDispatcher Implementation

        #region IPaConsumer Implementation

        /// <summary>
        /// Raised from HandleResponse on the first notifier descriptor received and whenever its
        /// IsInPenalty flag changes.
        /// </summary>
        public event EventHandler<IncidentsPenaltyChangedEventArgs> IncidentsPenaltyChanged;

        private void RaiseIncidentsPenalty(bool isInPenalty)
        {
            if (IncidentsPenaltyChanged != null)
            {
                IncidentsPenaltyChanged(this, new IncidentsPenaltyChangedEventArgs(isInPenalty));
            }
        }

        private void HandleResponse(BaseIncidentResponse response)
        {
            // A null response or one without a notifier descriptor returns at once, without
            // checking IsSuccess.
            if (response == null || response.NotifierDescriptor == null)
            {
                return;
            }

            // A descriptor differing from the current one replaces it; the penalty event fires
            // only for the first descriptor or a change in IsInPenalty.
            if (CurrentNotifierDescriptor == null ||
                CurrentNotifierDescriptor.IsEqual(response.NotifierDescriptor) == false)
            {
                if (CurrentNotifierDescriptor == null ||
                    CurrentNotifierDescriptor.IsInPenalty != response.NotifierDescriptor.IsInPenalty)
                {
                    RaiseIncidentsPenalty(response.NotifierDescriptor.IsInPenalty);
                }

                CurrentNotifierDescriptor = response.NotifierDescriptor;
            }

            // On success the alerts factory learns whether the offline service answered, or
            // whether the notifier is in penalty and since when; the offline case does not read
            // the descriptor.
            if (response.IsSuccess)
            {
                if (_incidentsService is IncidentOfflineService)
                {
                    AlertsFactory.Current.OnIncidentsServiceResponse(false, true, false);
                    return;
                }

                if (CurrentNotifierDescriptor.IsInPenalty)
                {
                    AlertsFactory.Current.OnIncidentsServiceResponse(CurrentNotifierDescriptor.IsMonitor, false, true,
                        CurrentNotifierDescriptor.PenaltySinceDateUtc);
                    return;
                }

                AlertsFactory.Current.OnIncidentsServiceResponse(CurrentNotifierDescriptor.IsMonitor, false, false);
                return;
            }

            // Past the success branch the method always throws, with the service's error details
            // when present; callers catch this as a failed call.
            if (response.oException != null)
            {
                throw new IncidentDispatcherResponseException(response.oException.Message,
                    response.oException.ErrorCode, response.oException.StackTrace, response.oException.ErrorData);
            }

            throw new IncidentDispatcherResponseException("Incidents response came back with error but no details.");
        }

        #endregion IPaConsumer Implementation

        private void CheckIncidentsServiceStatusJob()
        {
            // Runs every 30 seconds from the worker runspace and skips while disconnected.
            if (_status == IncidentServiceConnectionStatus.Disconnected)
                return;

            // The flag keeps a second probe from starting while one is still running on the thread
            // pool; CheckIncidentsServiceStatus clears it in its finally block.
            lock (_syncUpdatingService)
            {
                if (_isUpdatingService)
                    return;

                _isUpdatingService = true;
            }

            var job = _threadPoolRunspace.Create(new JobActionMethod(CheckIncidentsServiceStatus), null).Begin();
        }

        private void CheckIncidentsServiceStatus()
        {
            // The start time is passed to DetectExceptions as the invocation time of the failed
            // call.
            DateTime beginInvocation = DateTime.UtcNow;
            try
            {
                try
                {
                    if (!IsValidConnection())
                        return;

                    var request = new BaseIncidentRequest();
                    request.Identifier = _client;
                    request.DBFriendlyName = DBFriendlyName;

                    BaseIncidentResponse response = null;
                    try
                    {
                        response = _incidentsService.CheckIncidentsServiceStatus(request);
                    }
                    catch (Exception ex)
                    {
                        DetectExceptions(ex, beginInvocation);
                        // One retry after DetectExceptions, which may already have switched to the
                        // offline service, so the retry can go there instead.
                        response = _incidentsService.CheckIncidentsServiceStatus(request);
                    }

                    HandleResponse(response);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error occurred during Check Incidents Service Status.", ex);
                }
            }
            catch (Exception ex)
            {
                // Any remaining error is wrapped, passed to DetectExceptions and logged, not
                // rethrown, so the job keeps its schedule.
                DetectExceptions(ex, beginInvocation);
                _logger.ErrorFormat("Unexpected error occurred during Check Incidents Service Status.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                lock (_syncUpdatingService)
                {
                    _isUpdatingService = false;
                }
            }
        }

        private CheckIncidentsStatusResponse CheckIncidentStatus(Collection<IncidentBasicData> incidentsBasicData)
        {
            DateTime beginInvocation = DateTime.UtcNow;
            try
            {
                // Without a database name an empty response is returned and the service is not
                // called.
                if (!IsValidConnection())
                    return new CheckIncidentsStatusResponse();

                var request = new CheckIncidentsStatusRequest();
                request.Identifier = _client;
                request.DBFriendlyName = DBFriendlyName;
                request.IncidentsBasicDataCollection = incidentsBasicData;

                CheckIncidentsStatusResponse response = null;
                // One retry after DetectExceptions, then HandleResponse, which throws on an
                // unsuccessful reply; any failure goes to DetectExceptions again and is rethrown
                // wrapped, ending the caller's pulse.
                try
                {
                    response = _incidentsService.CheckIncidentsStatus(request);
                }
                catch (Exception ex)
                {
                    DetectExceptions(ex, beginInvocation);
                    response = _incidentsService.CheckIncidentsStatus(request);
                }

                HandleResponse(response);
                return response;
            }
            catch (Exception ex)
            {
                DetectExceptions(ex, beginInvocation);
                throw new Exception("Error occurred during check incidents status.", ex);
            }
        }

        private ReportIncidentResponse ReportIncidents(Collection<IncidentData> incidentsData)
        {
            DateTime beginInvocation = DateTime.UtcNow;
            try
            {
                // Same call, retry and error pattern as CheckIncidentStatus, sending the converted
                // incident data.
                if (!IsValidConnection())
                    return new ReportIncidentResponse();

                var request = new ReportIncidentRequest();
                request.Identifier = _client;
                request.DBFriendlyName = DBFriendlyName;
                request.IncidentDataCollection = incidentsData;

                ReportIncidentResponse response = null;
                try
                {
                    response = _incidentsService.ReportIncidents(request);
                }
                catch (Exception ex)
                {
                    DetectExceptions(ex, beginInvocation);
                    response = _incidentsService.ReportIncidents(request);
                }

                HandleResponse(response);
                return response;
            }
            catch (Exception ex)
            {
                DetectExceptions(ex, beginInvocation);
                throw new Exception("Error occurred during report incidents.", ex);
            }
        }

        /// <summary>
        /// Same pattern again; the returned collection drives SyncOldIncidents.
        /// </summary>
        public GetOldIncidentsResponse GetOldIncidents()
        {
            DateTime beginInvocation = DateTime.UtcNow;
            try
            {
                if (!IsValidConnection())
                    return new GetOldIncidentsResponse();

                var request = new GetOldIncidentsRequest();
                request.Identifier = _client;
                request.DBFriendlyName = DBFriendlyName;

                GetOldIncidentsResponse response = null;
                try
                {
                    response = _incidentsService.GetOldIncidents(request);
                }
                catch (Exception ex)
                {
                    DetectExceptions(ex, beginInvocation);
                    response = _incidentsService.GetOldIncidents(request);
                }

                HandleResponse(response);
                return response;
            }
            catch (Exception ex)
            {
                DetectExceptions(ex, beginInvocation);
                throw new Exception("Error occurred during Get Old Incidents.", ex);
            }
        }

        public GetDefaultTemplatesResponse GetDefaultTemplates()
        {
            GetDefaultTemplatesResponse response = null;
            try
            {
                // Unlike the other calls there is no retry and no DetectExceptions: any failure,
                // including one from HandleResponse, is logged and an empty response is returned.
                if (!IsValidConnection())
                    return new GetDefaultTemplatesResponse();

                var request = new GetDefaultTemplatesRequest();
                request.Identifier = _client;
                request.DBFriendlyName = DBFriendlyName;

                response = _incidentsService.GetDefaultTemplates(request);
                HandleResponse(response);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not retrieve default templates", ex);
                response = new GetDefaultTemplatesResponse();
            }

            return response;
        }

        /// <summary>
        /// Add the incident to the queue as a new task
        /// </summary>
        /// <param name="e"></param>
        public void IncidentStarted(IncidentsEventArgs e)
        {
            _logger.Debug("[" + e.Incident?.TriggerId + "] [" +
                          e.Incident?.Trigger?.TriggerName + "] IncidentsCloudDispatcher started");
            // Queues a Created task, subject to AddTask's duplicate check.
            AddTask(e, eIncidentState.Created);
        }

        /// <summary>
        /// Add the incident to the queue as a close task
        /// </summary>
        /// <param name="e"></param>
        public void IncidentEnded(IncidentsEventArgs e)
        {
            _logger.Debug("[" + e.Incident?.TriggerId + "] [" +
                          e.Incident?.Trigger?.TriggerName + "] IncidentsCloudDispatcher ended");
            // Queues a Closed task, subject to the same duplicate check.
            AddTask(e, eIncidentState.Closed);

        }

        /// <summary>
        /// Add the incident to the queue as an is-alive task
        /// </summary>
        /// <param name="e"></param>
        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
            try
            {
                _logger.Debug("[" + e.Incident?.TriggerId + "] [" +
                              e.Incident?.Trigger?.TriggerName + "] IncidentsCloudDispatcher notify is alive Key=" +
                              e.Incident.Key);
                // Alive tasks bypass the duplicate check when the event carries a resend
                // behaviour, so resends can be queued within the interval.
                AddTask(e, eIncidentState.Alive);
            }
            catch (Exception ex)
            {
                _logger.Error("Unexpected error occurred during incident notify.\r\n" +
                              sxEventLog.GetExceptionDescription(ex, true));
            }
        }
        
        #region Convert IncidentData <--> Incident

        private IncidentData CreateIncidentData(Incident incident, IncidentBasicData incidentBasicData,
            eIncidentState currentState)
        {
            // The state comes from the task rather than the incident, and the record location,
            // actions and properties come from the incident's info.
            var incidentData = new IncidentData
            {
                ExplicitClosed = incident.ClosedExplicit,
                Identifier = incidentBasicData.Identifier,
                IncidentState = currentState
            };

            var info = incident.GetIncidentInfo();
            incidentData.ListOfActions = incident.GetServerActions();
            incidentData.ListOfProperties = info.IncidentProperties;

            incidentData.RecordData.ComputerId = info.ComputerId;
            incidentData.RecordData.FolderId = info.FolderId;
            incidentData.RecordData.TableName = info.TableName;
            incidentData.isAdvanced = incident.Trigger.ConfigElement.AdvancedTriggerSettings != null;
            incidentData.incidentType = incident.Trigger.ConfigElement.TriggerType;

            return incidentData;
        }

        #endregion

        private void AddTask(IncidentsEventArgs incidentEvent, eIncidentState newState)

        {
            try
            {
                // Any exception in here, such as a null incident or trigger, is logged and the
                // event is dropped.
                if (incidentEvent == null)
                    return;

                // Incidents whose trigger does not support cloud dispatch never enter the queue.
                if (!incidentEvent.Incident.Trigger.IsCloudDispatchSupported)
                    return;

                _logger.Debug($"[{incidentEvent.Incident.TriggerId}] Trying to add incident created at {incidentEvent.Incident.TimeNow}. "
                              + $"Incident state={newState}. "
                              + $"CreateTime={incidentEvent.Incident.Trigger.CreationTime}. "
                              + "IncidentSubject=" + incidentEvent.Incident.Record.IncidentSubject
                );
                // Created and Closed for the same record are tracked as separate keys because the
                // state is part of the key.
                var idsString = new IncidentTrackingKey()
                {
                    TriggerId = incidentEvent.Incident.TriggerId,
                    RecordGlobalId = incidentEvent.Incident.RecordGlobalId,
                    State = newState
                };

                DateTime prvAddDateTime;
                // An Alive event with a resend behaviour skips the time check entirely.
                var isTrgShouldTrigger = newState == eIncidentState.Alive 
                                         && incidentEvent?.ResendAction?.ResendBehavior != null;
                if (this._incidentIdLastDispatchTime.TryGetValue(idsString, out prvAddDateTime)
                    && !isTrgShouldTrigger)
                {
                    // A repeat is dropped when less than _timeBetweenIdenticalIncidents has passed
                    // since the last one: with 300000 ms, an entry at 10:00:00 blocks the same key
                    // at 10:03:00 but not at 10:06:00.
                    if ((incidentEvent.Incident.TimeNow - prvAddDateTime).Subtract(
                            TimeSpan.FromMilliseconds(_timeBetweenIdenticalIncidents)).TotalMilliseconds < 0)
                    {
                        _logger.Debug(
                            $"[{incidentEvent.Incident.TriggerId}] (state= {newState}) won't be added to dispatchQueue, same IncidentId/State was already added at {prvAddDateTime} (Interval = {_timeBetweenIdenticalIncidents} ms)");
                        return;
                    }
                }

                _logger.Debug(
                    $"[{incidentEvent.Incident.TriggerId}] Adding trigger (state={newState}) created at {incidentEvent.Incident.TimeNow}. "
                    + $"(Origin CreationTime={incidentEvent.Incident.Trigger.CreationTime})."
                    + "IncidentSubject=" + incidentEvent.Incident.Record.IncidentSubject);
                // The time is recorded before queueing, so it is stored even when QueueTask then
                // declines the task, for example while not online, and repeats within the interval
                // are still dropped.
                this._incidentIdLastDispatchTime.AddOrUpdate(idsString, incidentEvent.Incident.TimeNow,
                    (s, time) => incidentEvent.Incident.TimeNow);
                EnqueueIncidentTask(incidentEvent, newState);

                // Trimmed only once the map passes MaxHashMapSize.
                if (_incidentIdLastDispatchTime.Count > MaxHashMapSize)
                {
                    PurgeOldIncidents();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(
                    $"Unexpected error occurred during incident {newState}.\r\n" +
                    sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void PurgeOldIncidents()
        {
            try
            {
                // Removes entries last set more than 60 minutes before DateTime.Now;
                // ConcurrentDictionary allows removal during enumeration. If every entry is newer,
                // the map stays above the limit and the purge runs again on the next queued
                // incident.
                foreach (var incidentIdLastDispatchTimeKey in _incidentIdLastDispatchTime)
                {
                    var dt = DateTime.Now;
                    if (dt.Subtract(incidentIdLastDispatchTimeKey.Value).TotalMinutes > OldIncidentTimePeriod)
                    {
                        _logger.Debug(
                            $"Trying to remove very old incidentdId= {incidentIdLastDispatchTimeKey.Key.TriggerId}/State= {incidentIdLastDispatchTimeKey.Key.State} created at {incidentIdLastDispatchTimeKey.Value}.");
                        var success =
                            _incidentIdLastDispatchTime.TryRemove(incidentIdLastDispatchTimeKey.Key, out dt);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        #region Internal Helpers

        /// <summary>
        /// Tell us whether the connection is valid
        /// False in case that the DB name is empty
        /// </summary>
        private bool IsValidConnection()
        {
            // OnSessionEnded clears the name, so after a session ends requests and queueing stop
            // here until it is set again.
            return !String.IsNullOrEmpty(_incidentsDbName);
        }

        private void EnqueueIncidentTask(IncidentsEventArgs incidentEvent, eIncidentState state)
        {
            // The task is built through a factory so it is created only after QueueTask's checks
            // pass; building it reads DBFriendlyName, which throws when the name is empty.
            QueueTask(state, () => new IncidentQueueTask(incidentEvent.Incident, new BaseIncidentRequest()
            {
                Identifier = _client, DBFriendlyName = DBFriendlyName
            }, state));
        }

        private void QueueTask(eIncidentState state, Func<IncidentQueueTask> taskAction)
        {
            DateTime beginInvocation = DateTime.UtcNow;
            try
            {
                // Nothing is queued unless the engine is online and a database name is set.
                if (_engine.LoginMode != OnlineStatus.Online)
                    return;

                if (!IsValidConnection())
                    return;

                var task = taskAction();
                // The entry time is stamped on the incident just before it is queued.
                task.Incident.IncidentEnteredQueue = DateTime.Now;
                _logger.Info("AddTask --> _queue.Enqueue(task)   TriggerId= " + task.Incident.TriggerId +
                             "  RecordGlobalId= " + task.Incident.RecordGlobalId + "  ObjectName= '" +
                             task.Incident.Record.ObjectName + "'");
                _queue.Enqueue(task);
            }
            catch (DBNameIsNullException dbEx)
            {
                // An empty name reported by DBFriendlyName is handled as a service failure, which
                // may switch to the offline service.
                DetectExceptions(dbEx, beginInvocation);
            }
            catch (ObjectDisposedException)
            {
                // Occurs because the queue is already destroyed (when the console is closed)
            }
            catch (Exception e)
            {
                _logger.Error("Failed to queue incident task.", e);
            }
        }

        /// <summary>
        /// Wrap MasterIdentifier
        /// </summary>
        /// <param name="identifierObj"></param>
        /// <returns></returns>
        private ClientIdentifier PrepareMasterIdentifier(Calnorix.ZalriVio.Master.Client.Identifier identifierObj)
        {
            // Copies the identifier fields into the ClientIdentifier sent with every request.
            return new ClientIdentifier()
            {
                CallerId = identifierObj.ClientId,
                IsMonitor = identifierObj.IsMonitor,
                NotifierDescription = identifierObj.NotifierDescription,
                OrganizationId = identifierObj.OrganizationId,
                OrganizationName = identifierObj.OrganizationName
            };
        }

        #endregion Internal Helpers

        public int GetIncidentsBufferCount()
        {
            try
            {
                // -1 signals that the count could not be read.
                return _queue.Count;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public void ClearIncidentsBuffer()
        {
            try
            {
                // Errors while clearing are ignored.
                _queue.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Trigger Service not aware sql servers list changes.
        /// Update avalable servers list.
        /// </summary>
        /// <param name="session"></param>
        public void UpdateAvailableServers(ZalriVioSession session)
        {
            // The database name is refreshed even before the descriptor exists; the service list
            // is refreshed only once InitProvider has created the descriptor.
            _incidentsDbName = Director.CloudDirector.Director.GetOrganizationDBConnection(session);
            if (_incidentServiceDescriptor != null)
            {
                _incidentServiceDescriptor.RefreshAvailableServices(session);
            }
        }
        public void OnSessionInitialized(ZalriVioSession session)
        {
            // no implmentation
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
            // The switch changes only when incidents configuration exists; it stores the inverse
            // of the organization's DisableIncidentsReport, and initialisation starts when
            // reporting is on.
            var config = _engine.ConfigurationManager.GetIncidentsConfiguration();
            if (config != null)
                _disableIncidentsReport = !_organizationSettingsComponent.OrganizationSettings.DisableIncidentsReport;

            if (_disableIncidentsReport)
            {
                InitIfRequiredIncidentDispatcheService(session);
            }
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
            // Switches to the offline service and stops the timers, then clears the database name
            // so IsValidConnection fails until the next initialisation.
            UninitIncidentReporter();
            _incidentsDbName = String.Empty;
        }

        private void InitIfRequiredIncidentDispatcheService()
        {
            InitIfRequiredIncidentDispatcheService(ZalriVioSession.Current);
        }

        private void InitIfRequiredIncidentDispatcheService(ZalriVioSession cu)
        {
            // Initialisation starts only for online sessions; offline logins leave the dispatcher
            // stopped.
            if (cu.LoginMode == OnlineStatus.Online)
                BeginInitServiceDescriptor(cu);
        }

        private void Current_OrganizationSettingsUpdated(object sender, OrganizationSettingsUpdatedEventArgs e)
        {
            // Only a change to the DisableIncidentsReport setting is acted on.
            if (e.IsDisableIncidentsReportChanged)
            {
                SetDisableIncidentsReportInternal(e.NewDisableIncidentsReport);
            }
        }

        private void SetDisableIncidentsReportInternal(bool value)
        {
            lock (_lockIncidentsReportEnable)
            {
                // value is the organization's new DisableIncidentsReport and the field holds its
                // inverse, so equality here means nothing changed. Enabling reporting initialises
                // for the current session; disabling switches to offline and stops, all under the
                // lock.
                if (_disableIncidentsReport == !value)
                {
                    return;
                }

                if (!value)
                {
                    _disableIncidentsReport = true;
                    InitIfRequiredIncidentDispatcheService();
                }
                else
                {
                    _disableIncidentsReport = false;
                    UninitIncidentReporter();
                }
            }
        }

        private void UninitIncidentReporter()
        {
            // The descriptor gets the offline service with null event args before Stop clears the
            // queue and timers.
            this._incidentsService = new IncidentOfflineService();
            if (_incidentServiceDescriptor != null)
            {
                _incidentServiceDescriptor.ApplyServiceProvider(null, _incidentsService, null);
            }

            Stop();
        }

        public void Dispose()
        {
            // Unhooks the descriptor event, clears the dedupe map and disposes both workers and
            // both runspaces; runspace disposal errors are ignored.
            if (_incidentServiceDescriptor != null)
            {
                _incidentServiceDescriptor.IncidentsServiceChanged -=
                    IncidentServiceDescriptor_IncidentsServiceChanged;
            }

            if (this._incidentIdLastDispatchTime != null)
            {
                this._incidentIdLastDispatchTime.Clear();
            }

            if (_worker != null)
            {
                _worker.Dispose();
            }

            if (_syncOldIncidentsWorker != null)
            {
                _syncOldIncidentsWorker.Dispose();
            }

            try
            {
                if (_workerRunspace != null)
                    _workerRunspace.Dispose();
            }
            catch
            {
            }

            try
            {
                if (_threadPoolRunspace != null)
                    _threadPoolRunspace.Dispose();
            }
            catch
            {
            }
        }

        private async void InitIncidentsReportDefinitionsValues()
        {
            // Contains no await, so it runs to completion on the calling thread.
            if (_engine.EmailTemplateManager == null)
            {
                return;
            }

            // Templates are fetched only when the default list exists and is empty, so a loaded
            // list is not replaced.
            if (_engine.EmailTemplateManager.DefaultsTemplates != null &&
                _engine.EmailTemplateManager.DefaultsTemplates.Count == 0)
            {
                GetDefaultTemplatesResponse response = GetDefaultTemplates();
                if (response.IsSuccess && response.DefaultTemplates != null)
                {
                    // Fetched templates are marked as defaults and the two-character sequence
                    // backslash-t in their bodies becomes a tab before conversion.
                    response.DefaultTemplates.ForEach(template =>
                    {
                        template.IsDefault = true;
                        template.Body = template.Body.Replace("\\t", "\t");
                    });
                    _engine.EmailTemplateManager.DefaultsTemplates = response.DefaultTemplates
                        .Select(template => template.ToCoreModel())
                        .ToList();
                    // The template dictionary is rebuilt synchronously, blocking until it
                    // completes.
                    _engine.EmailTemplateManager.InitTemplatesDictionary().GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Key for the dedupe map; as a struct its default equality and hash compare all three
        /// fields, so two keys match only when trigger id, record id and state all match.
        /// </summary>
        private struct IncidentTrackingKey
        {
            public string TriggerId { get; set; }

            public string RecordGlobalId { get; set; }

            public eIncidentState State { get; set; }
        }
    }
}
