/*
 * CloudLoggerImpl queues entries from Log under _syncRoot, and a repeating background job runs
 * OnFlush to send each queued batch to an events-reporter service. Log and enabling reporting call
 * ScheduleIfNeedBe, which resumes the job unless reporting is off or a penalty is running, and
 * OnFlush suspends it again on each run. A failed send starts a one-minute penalty, and the third
 * failed send in a row disables the logger. CloudLogger does nothing with entries, and its static
 * Logger returns the ServiceDirector registration or registers a new CloudLogger.
 */
using System;
using System.Collections.Generic;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Runspaces;
using CalnoRix.Core.CalnoRix.CloudLogger;
using CalnoRix.Core.WebServices;
using System.Web.Services;
using System.Reflection;
using ZalriVioEvents.Lib;

namespace CalnoRix.ZalriVio.Client
{
    public class CloudLoggerImpl : ICloudLogger
    {
        #region Consts
        /// <summary>
        /// Number of failures that only cause a penalty; the next one disables the logger.
        /// </summary>
        private const short MaxFailuresAllowed = 2;
        /// <summary>
        /// DateTime.MinValue means no penalty yet; OnFlush moves it one minute ahead on a failure,
        /// and InPenalty compares it with the local clock.
        /// </summary>
        private DateTime _cloudDisabledPenaltyExpiry = DateTime.MinValue;

        #endregion

        #region Data Members

        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ActionJob _logger;
        private paConsoleEngine _consoleEngine;
        private readonly List<ZalriVioEvent> _eventsToSend;
        private readonly object _syncRoot;
        private readonly Guid _processId;
        private BackgroundWorkerRunspace _bgWorkerRunspace;
        private bool _reportingEnabled;
        /// <summary>
        /// Volatile because Log reads it without taking _syncRoot while OnFlush, run by the
        /// background job, sets it; nothing here sets it back to false.
        /// </summary>
        private volatile bool _disabled;
        private short _numOfFailures;
        private TimeSpan _sendEventsFrequency = TimeSpan.FromSeconds(1);

        #endregion

        #region Constructors

        public CloudLoggerImpl(paConsoleEngine engine)
        {
            _processId = Guid.NewGuid();
            _bgWorkerRunspace = RunspaceFactory.Create<BackgroundWorkerRunspace>("CloudLogerWorker");
            _bgWorkerRunspace.SingleConcurrentJob = true;
            // The job is suspended before StartIn, RepeatExecution and Begin are called;
            // ScheduleIfNeedBe is the only caller of Resume in this class.
            _logger = _bgWorkerRunspace.Create(OnFlush, null);
            _logger.Suspend();
            _logger.StartIn(GetSendEventsFrequency()).RepeatExecution(GetSendEventsFrequency());
            _logger.Begin();
            _eventsToSend = new List<ZalriVioEvent>();
            _consoleEngine = engine;
            _syncRoot = new object();
            if (ConsoleEdition.IsConsoleInCuForVMwareHorizonMode)
                _disabled = true;
        }

        #endregion

        #region ICloudLogger Members

        public bool ReportingEnabled
        {
            get { return _reportingEnabled; }
            set
            {
                _reportingEnabled = value;

                // Only enabling triggers scheduling; while reporting is false, OnFlush returns
                // before touching the queue, so events queued in the meantime are kept.
                if (_reportingEnabled)
                    ScheduleIfNeedBe();
            }
        }

        public void Log(CloudEventEntry entry)
        {
            // The debug line runs even when the logger is disabled; any exception while reading
            // session data is logged at debug level and does not stop Log.
            try
            {
                if (_consoleEngine.CurrentSession != null)
                    _log.DebugFormat("SessionId: {0} ,ProcessId: {1} ,StartTime: {2} ,EndTime: {3} ,CategoryId: {4} ,EventId: {5} ,NumAttribute: {6} ,TextAttribute: {7}", _consoleEngine.CurrentSession.SessionContext.SessionId.ToString(), _processId.ToString(), entry.StartTime, entry.EndTime, entry.CategoryId, entry.EventId, entry.NumAttribute1, entry.TextAttribute1);
            }
            catch (Exception exception)
            {
                _log.Debug("Unexpected error on Log Entry When Cloud logger is Disabled.", exception);
            }
            if (_disabled)
                return;

            if (ConsoleEdition.IsConsoleInCuForVMwareHorizonMode)
            {
                _disabled = true;
                return;
            }

            var sessionId = Guid.Empty.ToString();

            var currentSession = _consoleEngine.CurrentSession;
            // Without a current session the entry is dropped, not queued.
            if (currentSession == null)
            {
                return;
            }

            // If SessionContext is null the chain yields null, so the event carries a null
            // SessionId instead of the empty-Guid default set above.
            sessionId = currentSession?.SessionContext?.SessionId.ToString();
            var zalriVioEvent = new ZalriVioEvent
            {
                SessionId = sessionId,
                ProcessId = _processId.ToString(),
                CategoryId = entry.CategoryId,
                EndTime = entry.EndTime,
                EventId = entry.EventId,
                NumAttribute = entry.NumAttribute1,
                StartTime = entry.StartTime,
                TextAttribute = entry.TextAttribute1
            };

            lock (_syncRoot)
            {
                _eventsToSend.Add(zalriVioEvent);
            }

            // Each logged entry resumes the flush job unless reporting is off or a penalty is
            // running; during a penalty, entries accumulate in the queue.
            ScheduleIfNeedBe();
        }

        #endregion

        #region Private Methods     

        private void ScheduleIfNeedBe()
        {
            if (InPenalty || !ReportingEnabled)
                return;
            _logger.Resume();
            return;
        }

        private TimeSpan GetSendEventsFrequency()
        {
            return _sendEventsFrequency;
        }

        private void OnFlush()
        {
            // Suspended first, so after this run, whatever its outcome, the job waits for the next
            // ScheduleIfNeedBe.
            _logger.Suspend();

            List<ZalriVioEvent> events;
            lock (_syncRoot)
            {
                if (_disabled || InPenalty || !ReportingEnabled)
                    return;

                // The queue is copied and cleared under the lock so Log can keep adding while the
                // batch is sent outside it; a failed batch is not put back.
                events = new List<ZalriVioEvent>(_eventsToSend);
                _eventsToSend.Clear();
            }

            try
            {
                if (events.Count == 0)
                    return;

                var metadata = CloudMetadataProvider.Provider.GetCloudMetadata();

                var eventsReporterServiceUrl = metadata.EventsReporterUrl;

                // A request is sent only when org info exists, using the org's
                // EventsReporterK8sService URL if listed; without org info the batch is dropped
                // and the run counts as a success.
                if (_consoleEngine.CurrentSession.OrganizationContext.OrgInfo != null)
                {
                    if (_consoleEngine.CurrentSession.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("EventsReporterK8sService"))
                    {
                        eventsReporterServiceUrl = _consoleEngine.CurrentSession.OrganizationContext.OrgInfo.ServicesUrl["EventsReporterK8sService"];
                    }
                    using (var client = new CloudLoggerMicroSrvcClient(eventsReporterServiceUrl))
                    {
                        var request = new EventReportRequest();
                        request.ZalriVioEvents = events;
                        request.AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
                        var response = client.ReportEvents(request);

                        // A null response counts as success; IsSuccess false becomes an exception
                        // so the catch below counts it as a failure.
                        if (response != null)
                        {
                            if (!response.IsSuccess)
                            {
                                throw new Exception(response.oException?.Message);
                            }
                        }

                    }
                }


                // A success resets the failure count, so only failed sends in a row lead to
                // disabling.
                _numOfFailures = 0;
                _sendEventsFrequency = TimeSpan.FromSeconds(1);
            }
            catch (Exception exception)
            {
                lock (_syncRoot)
                {
                    // Example: the count goes from 0 to 1, then from 1 to 2, with a one-minute
                    // penalty each time; on the third failure the count is already 2, so the
                    // logger is disabled and the queue cleared.
                    if (_numOfFailures >= MaxFailuresAllowed)
                    {
                        _disabled = true;
                        _eventsToSend.Clear();
                        _log.Warn("Cloud logging is disabled after 3 failures.", exception);
                        return;
                    }
                    _numOfFailures += 1;
                    _sendEventsFrequency = TimeSpan.FromMinutes(1);
                    _log.Warn($"Cloud logging is in penalty after {_numOfFailures} failure.", exception);
                    _cloudDisabledPenaltyExpiry = DateTime.Now.Add(TimeSpan.FromMinutes(1));
                }
            }
        }

        private bool InPenalty => _cloudDisabledPenaltyExpiry.CompareTo(DateTime.Now) > 0;
        #endregion
    }

    #region Other Implementation

    public class CloudLogger : ICloudLogger
    {

        #region Constructors

        public CloudLogger()
        {
        }

        #endregion

        #region Public Static Properties

        /// <summary>
        /// Any exception from GetService, not only a missing registration, leads to a new no-op
        /// CloudLogger being registered and returned.
        /// </summary>
        public static ICloudLogger Logger
        {
            get
            {
                ICloudLogger cloudLogger;
                try
                {
                    cloudLogger = ServiceDirector.GetService<ICloudLogger>();
                }
                catch (Exception)
                {
                    CloudLogger cloudLogger2 = new CloudLogger();
                    ServiceDirector.SetService<ICloudLogger>(cloudLogger2);
                    cloudLogger = cloudLogger2;
                }
                return cloudLogger;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Entries are ignored; ReportingEnabled is only stored and has no effect.
        /// </summary>
        public void Log(CloudEventEntry entry)
        {
        }

        #endregion

        #region Properties

        bool _reportingEnabled = false;
        public bool ReportingEnabled
        {
            get { return _reportingEnabled; }
            set { _reportingEnabled = value; }
        }

        #endregion
    }

    #endregion
}
