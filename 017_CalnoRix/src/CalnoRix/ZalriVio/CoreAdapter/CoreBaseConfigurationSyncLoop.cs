/*
 * Polls a configuration client on a repeating background job, applies each response to the active
 * components and tracks whether the service can be reached. Activate stores the components, status
 * and intervals, then creates and starts the job on the subclass's Runspace. Each run of
 * PerformSyncLoop requests pending updates, hands them to the components helper and records the
 * resulting sync status. After three failures in a row the connection is reported Disconnected and
 * polling slows to one minute, and one success restores the configured interval. Deactivate aborts
 * the job and clears the job, the failure count, the components and the sync status.
 */
using ZalriVio.Configuration.Contracts;
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    /// <summary>
    /// Subclasses supply only the logger and the runspace; TClient is used only as a type argument
    /// of the client and helper interfaces.
    /// </summary>
    public abstract class CoreBaseConfigurationSyncLoop<TComponent, TClient> where TComponent : IBaseConfigurationComponent where TClient : class
    {
        #region Data Members

        private readonly IReadCoreBaseConfigurationClient<TComponent, TClient> _readCoreConfigurationClient;
        private readonly ICoreBaseConfigurationComponentsHelper<TComponent> _configurationComponentsHelper;
        private readonly ICoreBaseConfigurationStatsInspector _configurationStatsInspector;
        /// <summary>
        /// Null until Activate sets it, so the first assignment there always raises
        /// ConnectionStatusChanged.
        /// </summary>
        private ConfigurationConnectionStatus? _connectionStatus;
        /// <summary>
        /// Set by Activate and cleared by Deactivate; the error path of PerformSyncLoop reads it to
        /// tell that the loop was stopped.
        /// </summary>
        private ICoreJob _mainJob;
        /// <summary>
        /// Number of consecutive failed polls before the loop reports Disconnected and switches to
        /// ReducedSyncLoopInterval.
        /// </summary>
        private const int BaseRequestFailureAllowed = 3;
        private TimeSpan _syncLoopInterval;
        /// <summary>
        /// Counts consecutive failures since the last successful poll; a success and Deactivate
        /// both reset it to zero.
        /// </summary>
        private int _failedRequestsCount;
        private IReadOnlyCollection<TComponent> _activeComponents;
        private TimeSpan _allowedOfflineTime;
        private CoreConfigurationSyncStatus _syncStatus;
        /// <summary>
        /// Guards the body of each poll so two runs never process a response at the same time;
        /// Deactivate does not take this lock.
        /// </summary>
        private readonly object _syncContextObject = new object();

        #endregion

        #region Properties

        protected abstract ILog Log { get; }

        protected abstract ICoreRunspace Runspace { get; }

        /// <summary>
        /// Poll interval used once the failure limit has been reached.
        /// </summary>
        private static TimeSpan ReducedSyncLoopInterval => TimeSpan.FromMinutes(1);

        #endregion

        #region Constructors

        protected CoreBaseConfigurationSyncLoop(IReadCoreBaseConfigurationClient<TComponent, TClient> readCoreConfigurationClient,
            ICoreBaseConfigurationComponentsHelper<TComponent> configurationComponentsHelper,
            ICoreBaseConfigurationStatsInspector configurationStatsInspector)
        {
            _readCoreConfigurationClient = readCoreConfigurationClient ?? throw new ArgumentNullException(nameof(readCoreConfigurationClient));
            _configurationComponentsHelper = configurationComponentsHelper ?? throw new ArgumentNullException(nameof(configurationComponentsHelper));
            _configurationStatsInspector = configurationStatsInspector ?? throw new ArgumentNullException(nameof(configurationStatsInspector));
        }

        #endregion

        #region Implementation of ICoreBaseConfigurationSyncLoop

        public void Activate(IReadOnlyCollection<TComponent> activeComponents, CoreConfigurationSyncStatus syncStatus, TimeSpan allowedOfflineTime, TimeSpan syncLoopInterval)
        {
            ActiveComponents = activeComponents;
            AllowedOfflineTime = allowedOfflineTime;
            SyncStatus = syncStatus;
            SyncLoopInterval = syncLoopInterval;
            var coreConfigurationSyncStatus = syncStatus;
            // A null sync status, or one not loaded from the service, starts the loop as Disconnected.
            // Otherwise it starts as Connected.
            ConnectionStatus = (coreConfigurationSyncStatus == null || !coreConfigurationSyncStatus.IsLoadedFromService) ? ConfigurationConnectionStatus.Disconnected : ConfigurationConnectionStatus.Connected;
            // The repeat interval is set before Begin; PerformSyncLoop later changes it through
            // UpdatePendingUpdatesSyncInterval.
            _mainJob = Runspace.Create(PerformSyncLoop, null);
            _mainJob.RepeatExecution(syncLoopInterval);
            var job = _mainJob.Begin();
        }

        /// <summary>
        /// Clearing _mainJob makes a poll that fails after this point return before logging or
        /// counting. Resetting the counter means a later Activate needs three fresh failures before
        /// going Disconnected.
        /// </summary>
        public void Deactivate()
        {
            _mainJob?.Abort();
            _mainJob = null;
            _failedRequestsCount = 0;
            ActiveComponents = null;
            SyncStatus = null;
        }

        private void PerformSyncLoop()
        {
            try
            {
                lock (_syncContextObject)
                {
                    // A component with no model descriptor contributes a null name, which
                    // string.Join writes as an empty entry.
                    var requestedModelNames = ActiveComponents?.Select(comp => comp.ModelDescriptor?.ModelName) ?? Enumerable.Empty<string>();
                    Log.Debug("eventName=requestLongPolling ActiveComponents=" + string.Join(";", requestedModelNames));
                    // Blocks the job thread until the request completes; GetAwaiter().GetResult()
                    // rethrows the original exception rather than an AggregateException, so the
                    // catch clauses below see its real type.
                    var request = _readCoreConfigurationClient.GetPendingUpdates(RequestMode.ExtensionsAndWPAgentOnly, ActiveComponents).GetAwaiter().GetResult();
                    var updatedModuleNames = request.Item1?.ModuleUpdates?.Select(update => update.ModuleName) ?? Enumerable.Empty<string>();
                    Log.Debug("eventName=responseLongPolling ModuleUpdates=" + string.Join(";", updatedModuleNames));

                    // When the helper returns null, a new status is stamped with the current UTC
                    // time and keeps the previous Version and IsLoadedFromService, or 0 and false
                    // if there was no previous status.
                    SyncStatus = _configurationComponentsHelper.UpdateComponents(request.Item1, ActiveComponents, request.Item2) ?? new CoreConfigurationSyncStatus(DateTime.UtcNow, SyncStatus?.Version ?? 0, SyncStatus?.IsLoadedFromService ?? false);
                    // The count is reset and the configured interval restored only when a success
                    // follows at least one failure, for example after three failures had moved
                    // polling to one minute.
                    if (_failedRequestsCount > 0)
                    {
                        _failedRequestsCount = 0;
                        UpdatePendingUpdatesSyncInterval(SyncLoopInterval);
                    }

                    ConnectionStatus = ConfigurationConnectionStatus.Connected;
                }
            }
            catch (GetPendingUpdatesRequestCanceledException)
            {
                Log.Debug("GetPendingUpdatesRequest was canceled due to changes submit");
            }
            catch (Exception e)
            {
                // The error total is raised even when the loop has already been deactivated.
                _configurationStatsInspector.IncrementErrorTotal();
                if (_mainJob == null)
                {
                    return;
                }

                Log.Warn("An error occurred while syncing configuration.", e);
                _failedRequestsCount++;
                // With the limit of three, the first two failures keep the current interval and
                // the third sets Disconnected and one-minute polling. A fourth assigns
                // Disconnected again, which raises no event and leaves the interval unchanged.
                if (_failedRequestsCount >= BaseRequestFailureAllowed)
                {
                    ConnectionStatus = ConfigurationConnectionStatus.Disconnected;
                    UpdatePendingUpdatesSyncInterval(ReducedSyncLoopInterval);
                }

                // Checked on every failure, not only after the limit, so the event can fire on
                // each failed poll while the configuration stays outdated. Its args carry the time
                // elapsed since the last successful connection and the allowed limit.
                if (SyncStatus.IsConfigurationOutdated(AllowedOfflineTime))
                {
                    OfflineRestrictionCrossed?.Invoke(this, new OfflineRestrictionEventArgs(DateTimeOffset.UtcNow - SyncStatus.LastSuccessfulConnectionTimestamp, AllowedOfflineTime));
                }
            }
        }

        private void UpdatePendingUpdatesSyncInterval(TimeSpan interval)
        {
            // Skips both the log line and the reschedule when the job already repeats at the
            // requested interval.
            if (_mainJob.RepeatInterval != interval)
            {
                Log.Info($"Setting pending updates interval to {interval:g}");
                _mainJob.RepeatExecution(interval);
            }
        }

        private TimeSpan SyncLoopInterval
        {
            get => _syncLoopInterval;
            set => _syncLoopInterval = value;
        }

        private int FailedRequestsCount
        {
            get => _failedRequestsCount;
            set => _failedRequestsCount = value;
        }

        private IReadOnlyCollection<TComponent> ActiveComponents
        {
            get => _activeComponents;
            set => _activeComponents = value;
        }

        /// <summary>
        /// Read on each failed poll, so a new value applies from the next failure.
        /// </summary>
        public TimeSpan AllowedOfflineTime
        {
            get => _allowedOfflineTime;
            set => _allowedOfflineTime = value;
        }

        public CoreConfigurationSyncStatus SyncStatus
        {
            get => _syncStatus;
            private set => _syncStatus = value;
        }

        public event EventHandler<OfflineRestrictionEventArgs> OfflineRestrictionCrossed;

        /// <summary>
        /// The event is raised only when the value actually changes, so repeated Connected or
        /// Disconnected assignments are silent.
        /// </summary>
        public ConfigurationConnectionStatus? ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                var oldConnectionStatus = _connectionStatus;
                _connectionStatus = value;
                if (oldConnectionStatus != value)
                {
                    ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ConnectionStatusChanged;

        #endregion
    }
}
