/*
 * Periodically pulls view data from a data provider, turns it into sample event args through a
 * sample creator, and publishes them on DataSampled, while forwarding management actions straight
 * to the provider. Start claims the running state under a lock, resets the sample creator, reads
 * configuration, starts the provider, clamps the interval, arms a repeating timer and runs one
 * fetch at once. Each timer tick repeats that fetch using the current cancellation token. A failed
 * fetch raises CollectionError and calls Stop, which halts the timer, cancels the token, marks the
 * collector inactive and stops the provider.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Represent data collector.
    /// </summary>
    public class DataCollector : IDataCollector, IActionProvider, IDisposable
    {
        /// <summary>
        /// Start raises any shorter configured interval to this value, so a configured 5 becomes 10
        /// and the timer period becomes 10000 ms.
        /// </summary>
        private const int MinimumInterval = 10; // Seconds
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ZalriVio.Horizon.API.DataCollector");
        private readonly IConfigurationProvider _configurationProvider;
        private readonly IDataProvider _dataProvider;
        private readonly ISampleCreator _sampleCreator;
        /// <summary>
        /// Guards _inactive and the replacement and cancellation of _workerTokenSource, so Start
        /// and Stop see a consistent running state.
        /// </summary>
        private readonly object lockObj = new object();
        private DataCollectorConfiguration _configuration;
        /// <summary>
        /// True while no collection runs: set by the constructor and Stop, cleared by Start. While
        /// it is false, Start returns false at once, so a second Start does nothing.
        /// </summary>
        private bool _inactive;
        private ViewData _viewData;
        private System.Timers.Timer _timer;
        /// <summary>
        /// Replaced on each Start because a cancelled source cannot be reset. The timer handler
        /// reads this field at every tick, so ticks after Stop see a cancelled token.
        /// </summary>
        private CancellationTokenSource _workerTokenSource = new CancellationTokenSource();
        public DataCollector(IConfigurationProvider configurationProvider, IDataProvider provider,
                             ISampleCreator sampleCreator)
        {
            _configurationProvider = configurationProvider ??
                                     throw new ArgumentNullException(nameof(configurationProvider));
            _dataProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            _sampleCreator = sampleCreator ?? throw new ArgumentNullException(nameof(sampleCreator));
            _inactive = true;
        }

        /// <summary>
        /// Indicates error has been occurred during data collection.
        /// </summary>
        public virtual event ErrorEventHandler CollectionError;

        /// <summary>
        /// Indicates data has been sampled.
        /// </summary>
        public event Action<SampleEventArgs> DataSampled;

        private void RaiseCollectionError(Exception ex)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe between the null
            // check and the call from causing a null reference.
            var localOnError = CollectionError;
            localOnError?.Invoke(this, new ErrorEventArgs(ex));
        }

        /// <summary>
        /// Initialize the Horizon data collector and connect to the data provider.
        /// </summary>
        /// <returns>true is succeeded. Otherwise false.</returns>
        public Task<Response> Init()
        {
            return _dataProvider.Init();
        }

        /// <summary>
        /// Start data collection.
        /// </summary>
        /// <returns>Indicates start operation has been succeeded.</returns>
        public async Task<bool> Start()
        {
            try
            {
                lock (lockObj)
                {
                    // The check and the flag change sit in one lock, so two concurrent Start calls
                    // cannot both get past this point.
                    if (!_inactive) return false;
                    _workerTokenSource = new CancellationTokenSource();
                    _inactive = false;
                }

                _sampleCreator.Reset();
                // Configuration is read on every Start, so changed settings apply only after a
                // restart.
                _configuration = _configurationProvider.GetCollectorConfiguration();
                if (!await _dataProvider.Start())
                {
                    log.Warn("Start Horizon Data collector - Failed to connect to the provider.");
                    // Stop sets _inactive back to true, so a later Start can try again.
                    await Stop();
                    return false;
                }

                // SetTimer multiplies this value by 1000, so it must be clamped before the timer
                // is created.
                if (_configuration.Interval < MinimumInterval)
                {
                    log.Warn($"Start Horizon Data collector - Interval is too short. Setting to {MinimumInterval} seconds.");
                    _configuration.Interval = MinimumInterval;
                }

                // register for updates
                SetTimer();

                // start update iterations 
                await RetrieveStreamedUpdates(_workerTokenSource.Token);

                // Returns true once the first fetch has been tried. Fetch failures are caught
                // inside RetrieveStreamedUpdates and reported through CollectionError rather than
                // through this result.
                return true;
            }
            catch (Exception ex)
            {
                // Reached when reading configuration, starting the provider or creating the timer
                // throws. The collector is stopped before the error is raised to subscribers.
                log.Error("Error occurs during data collection", ex);
                await Stop();

                RaiseCollectionError(ex);

                return false;
            }
        }

        private void SetTimer()
        {
            // Disposes any timer left from an earlier Start, so only one timer fires ticks.
            _timer?.Dispose();

            // The timer takes milliseconds, so an interval of 10 seconds becomes 10000.
            _timer = new System.Timers.Timer(_configuration.Interval * 1000);
            // Hook up the Elapsed event for the timer. 
            _timer.Elapsed += OnTimedEvent;
            // AutoReset keeps the timer firing every period until Stop or Dispose. Elapsed runs on
            // thread-pool threads.
            _timer.AutoReset = true;
            _timer.Start();
        }

        /// <summary>
        /// This is async void because it is an event handler. Exceptions must be caught here, since
        /// nothing awaits this method.
        /// </summary>
        private async void OnTimedEvent([SuppressMessage("ReSharper", "UnusedParameter.Local")]
                                        object source, ElapsedEventArgs e)
        {
            try
            {
                await RetrieveStreamedUpdates(_workerTokenSource.Token);
            }
            catch (Exception ex)
            {
                log.Error("Timer-triggered data refresh failed", ex);
                RaiseCollectionError(ex);
            }
        }

        private async Task RetrieveStreamedUpdates(CancellationToken cancellationToken)
        {
            // With a cancelled token the fetch is skipped, but the worker-ended message is still
            // logged.
            if (!cancellationToken.IsCancellationRequested)
                try
                {
                    var result = await _dataProvider.GetData(_configuration);

                    // Holds only the latest result, including null, and replaces the previous one.
                    _viewData = result;

                    if (_viewData == null)
                        log.Warn("RefreshData - No data received from the provider.");
                    else
                    {
                        log.Info("RefreshData - New data received from the provider.");

                        SetRecords(_viewData);
                    }
                }
                catch (Exception ex)
                {
                    HandleRefreshDataError(ex);
                    // A failed fetch stops the whole collection, timer included. Collecting again
                    // needs a new Start.
                    await Stop();
                }

            log.Info("RefreshData - Worker ended.");
        }

        /// <summary>
        /// Builds the args, checks them, then publishes. It is virtual, so a derived class can
        /// change how received data becomes samples.
        /// </summary>
        protected virtual void SetRecords(ViewData data)
        {
            SampleEventArgs args = _sampleCreator.GetSampleEventArgs(data);

            UpdateErrors(args);

            OnDataSampled(args);
        }

        private void OnDataSampled(SampleEventArgs e)
        {
            Action<SampleEventArgs> localOnSample = DataSampled;
            localOnSample?.Invoke(e);
        }

        private void UpdateErrors(SampleEventArgs e)
        {
            // This only logs. SetRecords still publishes the args afterwards, even when they or
            // ToUpdate are null.
            if (e?.ToUpdate == null)
            {
                log.Error("UpdateErrors - Called with null parameter.");
                return;
            }
        }

        private void HandleRefreshDataError(Exception ex)
        {
            log.Error("RefreshData - Failed to get data", ex);
            RaiseCollectionError(ex);
        }

        /// <summary>
        /// Stop the data collection.
        /// </summary>
        public async Task Stop()
        {
            log.Info("Stopping Horizon data collection provider...");
            // The timer is stopped first so no new ticks begin. The null-conditional covers a Stop
            // before SetTimer has run, such as after the provider fails to start.
            _timer?.Stop();
            lock (lockObj)
            {
                // Ticks that start after this see a cancelled token and skip fetching. A fetch
                // already past the check still completes.
                _workerTokenSource.Cancel();
                _inactive = true;
            }
            await _dataProvider.Stop();
        }

        /// <summary>
        /// Check if Horizon View API is supported.
        /// </summary>
        /// <returns>true if Horizon API is supported. Otherwise, false.</returns>
        public async Task<bool> IsSupported()
        {
            // Support is judged by whether the provider's Init response reports failure. That Init
            // also runs the provider's own initialisation.
            var result = await _dataProvider.Init();
            return !result.Failed;
        }

        /// <summary>
        /// Test connectivity to Horizon View API.
        /// </summary>
        /// <returns>True if succeeded. Otherwise, false.</returns>
        public Task<ConnectionInfo> TestConnection()
        {
            return _dataProvider.TestConnection();
        }

        /// <summary>
        /// Updates the default connection info.
        /// </summary>
        /// <param name="connectionSetting">The new connection info</param>
        /// <returns></returns>
        public Task UpdateConnectionSettings(ConnectionSetting connectionSetting)
        {
            return _dataProvider.UpdateConnectionSettings(connectionSetting);
        }

        /// <summary>
        /// This and the methods below pass the id unchanged to the matching provider call and
        /// return its Response. They keep no state and work whether or not collection is running.
        /// </summary>
        public Task<Response> EnablePool(string desktopId)
        {
            return _dataProvider.EnablePool(desktopId);
        }

        public Task<Response> DisablePool(string desktopId)
        {
            return _dataProvider.DisablePool(desktopId);
        }

        public Task<Response> EnablePoolProvisioning(string desktopId)
        {
            return _dataProvider.EnablePoolProvisioning(desktopId);
        }

        public Task<Response> DisablePoolProvisioning(string desktopId)
        {
            return _dataProvider.DisablePoolProvisioning(desktopId);
        }

        public Task<Response> EnterMaintenanceMode(string machineId)
        {
            return _dataProvider.EnterMaintenanceMode(machineId);
        }

        public Task<Response> ExitMaintenanceMode(string machineId)
        {
            return _dataProvider.ExitMaintenanceMode(machineId);
        }

        public Task<Response> RestartMachine(string machineId)
        {
            return _dataProvider.RestartMachine(machineId);
        }

        public Task<Response> RecoverMachine(string machineId)
        {
            return _dataProvider.RecoverMachine(machineId);
        }

        public Task<Response> DisconnectSession(string sessionId)
        {
            return _dataProvider.DisconnectSession(sessionId);
        }

        public Task<Response> LogOffSession(string sessionId)
        {
            return _dataProvider.LogOffSession(sessionId);
        }

        public Task<Response> LogOffSessionForcibly(string sessionId)
        {
            return _dataProvider.LogOffSessionForcibly(sessionId);
        }

        public Task<Response> EnableConnectionServer(string connectionServerId)
        {
            return _dataProvider.EnableConnectionServer(connectionServerId);
        }

        public Task<Response> DisableConnectionServer(string connectionServerId)
        {
            return _dataProvider.DisableConnectionServer(connectionServerId);
        }

        public Task<Response> EnableRdsServer(string rdsServerId)
        {
            return _dataProvider.EnableRdsServer(rdsServerId);
        }

        public Task<Response> DisableRdsServer(string rdsServerId)
        {
            return _dataProvider.DisableRdsServer(rdsServerId);
        }

        public Task<Response> EnableFarm(string farmId)
        {
            return _dataProvider.EnableFarm(farmId);
        }

        public Task<Response> DisableFarm(string farmId)
        {
            return _dataProvider.DisableFarm(farmId);
        }

        public Task<Response> EnableFarmProvisioning(string farmId)
        {
            return _dataProvider.EnableFarmProvisioning(farmId);
        }

        public Task<Response> DisableFarmProvisioning(string farmId)
        {
            return _dataProvider.DisableFarmProvisioning(farmId);
        }

        public Task<Response> EnableHorizonApplicationPool(string applicationPoolId)
        {
            return _dataProvider.EnableHorizonApplicationPool(applicationPoolId);
        }

        public Task<Response> DisableHorizonApplicationPool(string applicationPoolId)
        {
            return _dataProvider.DisableHorizonApplicationPool(applicationPoolId);
        }

        /// <summary>
        /// Releases the provider, the token source and the timer, and drops all event subscribers
        /// so this object no longer holds their handlers.
        /// </summary>
        public void Dispose()
        {
            _dataProvider?.Dispose();
            _workerTokenSource?.Dispose();
            _timer?.Dispose();
            CollectionError = null;
            DataSampled = null;
        }
    }
}
