using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using ObviNex.API.Services;
using ObviNex.API.Settings;
using ObviNex.Authentication;
using WelteRel.API.Models;
using WelteRel.API.Services;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace ObviNex.API
{
    /// <summary>
    /// ObviNex management and monitoring api wrapper.
    /// Encapsulates all neccessary ObviNex service calls.
    /// </summary>
    public class ObviNexAccessor : IObviNexAccessor, IObviNexCollectionTracker, IObviNexManagementActionProvider
    {
        #region Public events

        /// <summary>
        /// Snapshot collected event
        /// </summary>
        public event Action<object, ObviNexSnapshot> SnapshotCollected;

        /// <summary>
        /// Data collection aborted event
        /// </summary>
        public event Action<object, Exception> DataCollectionAborted;

        #endregion Public events

        #region Public Properties

        /// <summary>
        /// Gets total errors for devivery groups collection.
        /// </summary>
        public int TotalErrors => _faultsState.TotalErrors;

        /// <summary>
        /// Gets throttling errors (http status 429).
        /// </summary>
        public int ThrottlingErrors => _faultsState.ThrottlingErrors;

        /// <summary>
        /// Gets (HttpStatusCode == 500 && Error.Message.ToLower().Contains("collection was modified"));
        /// </summary>
        public int CollectionModifiedErrors => _faultsState.CollectionModifiedErrors;

        /// <summary>
        /// Gets the value indicating limit of max concecutive errors allowed
        /// </summary>
        public int MaxConcecutiveErrors { get => _faultsState.MaxConsecutiveErrors; set => _faultsState.MaxConsecutiveErrors = value; }

        /// <summary>
        /// Gets amount of seconds to wait after consecutive error
        /// </summary>
        public double MaxDelayInSecondsAfterError { get => _faultsState.MaxDelayInSec; set => _faultsState.MaxDelayInSec = value; }

        /// <summary>
        /// Gets concecutive errors count
        /// </summary>
        public int ConcecutiveErrors => _faultsState.ConsecutiveErrors;

        /// <summary>
        /// Gets longest duration in ms for solving odata query
        /// </summary>
        public double LongestModelQueryInMs => _faultsState.LongestModelQuery;

        /// <summary>
        /// Gets last data collection duration.
        /// </summary>
        public TimeSpan LastCollectionDuration { get; private set; }

        /// <summary>
        /// Gets last successful data collection timestamp.
        /// </summary>
        public DateTime LastSuccessfulDataCollectionTimestamp { get; private set; }

        /// <summary>
        /// Gets a flag to indicate wether the last snapshot is full.
        /// </summary>
        public bool IsLastDataCollectionSuccessful { get; private set; }

        /// <summary>
        /// Gets or Sets the web proxy to use for outgoing requests
        /// </summary>
        public IWebProxy WebProxy { get; set; }

        /// <summary>
        /// Gets or Sets the ignore SSL Errors flag
        /// </summary>
        public bool IgnoreSSLErrors { get; set; } = false;

        /// <summary>
        /// ObviNex specific uri generator
        /// </summary>
        public MonitorDataQueryURLFactory ODataUriFactory => _monitorDataService.ODataUriFactory;

        /// <summary>
        /// Data collector name - the host name of this PC
        /// </summary>
        public string DataCollectorName { get; private set; }

        /// <summary>
        /// Gets the number of the throttling errors for the last hour
        /// </summary>
        public int ThrottlingErrorsForLastHour { get; private set; }

        /// <summary>
        /// Gets the number of the throttling errors for the last snapshot
        /// </summary>
        public int ThrottlingErrorsForLastSnapshot { get; private set; }

        /// <summary>
        /// Gets or sets the odata page size when submitting paged requests to citrix apis.
        /// </summary>
        public int OdataPageSize { get; set; }

        /// <summary>
        /// Gets scheduler configuration
        /// </summary>
        public MonitorDataSchedulerConfig DataSchedulerConfig { get; set; } = MonitorDataSchedulerConfig.Default;
        
        /// <summary>
        /// Gets or sets the monitor region name. If not set the default region will be used.
        /// </summary>
        public string MonitorRegion { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a flag indating wether a customer based uri should be used.
        /// </summary>
        public bool UseCustomerBasedUri { get; set; }

        /// <summary>
        /// Gets or sets the breakdown settings that will control which entities to include in snapshots
        /// </summary>
        public BreakdownSettings BreakdownSettings { get; set; }

        #endregion Public Properties

        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger("ObviNex.API");

        /// <summary>
        /// A fresh id per accessor instance, passed to the collection service to identify this
        /// collector.
        /// </summary>
        private readonly string _collectorId = Guid.NewGuid().ToString("D");

        private TokenProvider _tokenProvider = null;
        private DataCollectionService _monitorDataService = null;

        private IHttpCallDecorator _httpCallDecorator;

        private readonly string _version;

        /// <summary>
        /// Holds throttling timestamps from the last hour only, rebuilt after each snapshot.
        /// </summary>
        private List<DateTime> _throttlingErrorsTimestamps = new List<DateTime>();
        /// <summary>
        /// Shared with the collection service, which updates the error counters exposed by the
        /// properties above.
        /// </summary>
        private DataCollectionFaultsState _faultsState = new DataCollectionFaultsState();

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ObviNexAccessor(IHttpCallDecorator httpCallDecorator, string version)
        {
            _httpCallDecorator = httpCallDecorator;
            _version = version;
        }

        #endregion Constructors

        /// <summary>
        /// Logs in to obvinex
        /// </summary>
        public void Login(string customerId, string clientId, string password)
        {
            _tokenProvider = new TokenProvider(customerId, clientId, password);
            // Proxy and SSL settings must be assigned before Login; setting them afterwards does
            // not reach this token provider.
            _tokenProvider.WebProxy = WebProxy;
            _tokenProvider.IgnoreSSLErrors = IgnoreSSLErrors;

            // Blocks until the first token is fetched, so bad credentials fail here instead of on
            // the first collection run.
            var token = _tokenProvider.GetToken().Result;
            // Read only after the token succeeds, so a failed login leaves the collector name and
            // service unset.
            DataCollectorName = System.Net.Dns.GetHostName();
            // Settings are copied into the service at login, so changes to page size, region,
            // scheduler config or breakdown settings made after login take effect only on the next
            // Login.
            _monitorDataService = new DataCollectionService(_tokenProvider, _httpCallDecorator, DataSchedulerConfig, OdataPageSize, _faultsState, _version, MonitorRegion, UseCustomerBasedUri, BreakdownSettings, _collectorId);
        }

        /// <summary>
        /// Starts obvinex monitoring loop.
        /// </summary>
        public async Task Start()
        {
            // Start and GetSitesInfo require a prior Login, which is the only place the service is
            // created.
            if (_monitorDataService == null)
                throw new InvalidOperationException("Failed to start. Login info is missing.");

            // Calling Start twice subscribes the handler twice, so every snapshot would raise the
            // events twice.
            _monitorDataService.DataCollected += data_DataCollected;

            await _monitorDataService.Start();
        }

        private void data_DataCollected(object sender, DataCollectedEventArgs<ObviNexSnapshot> data)
        {
            // Runs before the success check, so throttling counts are updated for failed runs as
            // well; this assumes every snapshot carries non-null Location, Delivery and Monitor
            // stat objects.
            CalculateThrottlingMetrics(data.Snapshot);

            IsLastDataCollectionSuccessful = data.IsLastSnapshotSuccessful;
            LastCollectionDuration = data.Duration;
            // Keeps the previous timestamp on a failed run, so this only moves forward on success
            // and stays at DateTime.MinValue until the first success.
            LastSuccessfulDataCollectionTimestamp = data.IsLastSnapshotSuccessful ? DateTime.UtcNow : LastSuccessfulDataCollectionTimestamp;

            // An unsuccessful run still raises SnapshotCollected when an earlier snapshot
            // succeeded; DataCollectionAborted is raised only when no snapshot has ever succeeded.
            if (data.IsLastSnapshotSuccessful || data.LastSuccessfulSnapshotTimestamp.HasValue)
            {
                SnapshotCollected?.Invoke(this, data.Snapshot);
            }
            else
            {
                OnDataCollectionAborted(data.Exception);
            }
        }

        /// <summary>
        /// Stop obvinex monitoring loop.
        /// </summary>
        public void Stop()
        {
            if (_monitorDataService == null)
                return;

            // Unsubscribes before stopping so that a run ending during shutdown raises no further
            // events.
            _monitorDataService.DataCollected -= data_DataCollected;
            _monitorDataService.StopCollector();
        }

        private void OnDataCollectionAborted(Exception ex)
        {
            DataCollectionAborted?.Invoke(this, ex);
        }

        /// <summary>
        /// Maps a short delivery group name to its full name using the last snapshot; before any
        /// snapshot, or when no group matches, the given name is passed through unchanged. The
        /// first match wins if names repeat.
        /// </summary>
        private string ResolveFullName(string nameKey)
        {
            DeliveryGroup dg = _monitorDataService.LastSnapshot?.Delivery?.DeliveryGroups?.Values.FirstOrDefault(dge => dge.Name == nameKey);

            if (dg == null)
                return nameKey;

            return dg.FullName;
        }

        /// <summary>
        /// Retrieves site information.
        /// </summary>
        public async Task<List<Site>> GetSitesInfo()
        {
            if (_monitorDataService == null)
                throw new InvalidOperationException("Failed to gather site info. Login info is missing.");

            return await _monitorDataService.GetSitesInfo();
        }

        /// <summary>
        /// Enable or disable delivery group
        /// </summary>
        public void EnableDisableDesktopGroup(string nameKey, bool value)
        {
            string fullName = ResolveFullName(nameKey);
            // The token provider is null until Login, so management actions require a prior Login.
            SoapClient client = new SoapClient(_tokenProvider);

            try
            {
                // Runs the async SOAP call on the thread pool and blocks, so these methods stay
                // synchronous while avoiding a deadlock on a caller's synchronization context.
                Task.Run(async () =>
                {
                    await client.ChangeDesktopGroup(HttpCallDecoratorFactory.DefaultDecorator, fullName, ChangeDGOption.Enable, value);
                }).Wait();
            }
            catch (AggregateException aex)
            {
                // Rethrows the first inner exception so callers see the SOAP error instead of the
                // AggregateException wrapper; the original stack trace is lost.
                throw aex.InnerException;
            }
        }

        /// <summary>
        /// Enable or disable application
        /// </summary>
        public void EnableDisableApplication(string name, bool value)
        {
            SoapClient client = new SoapClient(_tokenProvider);

            try
            {
                Task.Run(async () =>
                {
                    await client.EnableDisableApplication(HttpCallDecoratorFactory.DefaultDecorator, name, value);
                }).Wait();
            }
            catch (AggregateException aex)
            {
                throw aex.InnerException;
            }
        }

        /// <summary>
        /// Toggles maintenance mode for delivery group
        /// </summary>
        public void ToggleDesktopGroupMaintenanceMode(string nameKey, bool value)
        {
            string fullName = ResolveFullName(nameKey);
            SoapClient client = new SoapClient(_tokenProvider);

            try
            {
                Task.Run(async () =>
                {
                    await client.ChangeDesktopGroup(HttpCallDecoratorFactory.DefaultDecorator, fullName, ChangeDGOption.MaintenanceMode, value);
                }).Wait();
            }
            catch (AggregateException aex)
            {
                throw aex.InnerException;
            }
        }

        /// <summary>
        /// Toggles maintenance mode for machine
        /// </summary>
        public void ToggleMachineMaintenanceMode(string name, bool value)
        {
            SoapClient client = new SoapClient(_tokenProvider);

            try
            {
                Task.Run(async () =>
                {
                    // The machine name is prefixed with a wildcard domain part before it is passed
                    // to the SOAP call.
                    await client.EnableMachineMaintenanceMode(HttpCallDecoratorFactory.DefaultDecorator, @"*\" + name, value);
                }).Wait();
            }
            catch (AggregateException aex)
            {
                throw aex.InnerException;
            }
        }

        /// <summary>
        /// Merges the throttling timestamps from all nine per-entity call statistics of one
        /// snapshot and keeps a rolling one-hour window across snapshots.
        /// </summary>
        private void CalculateThrottlingMetrics(ObviNexSnapshot snapshot)
        {
            List<DateTime> throttlingTimestamps = new List<DateTime>();

            throttlingTimestamps.AddRange(snapshot.Location.ResourceLocationsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Location.CloudConnectorsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Delivery.CatalogsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Delivery.DeliveryGroupsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Monitor.AppInstancesHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Monitor.ApplicationsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Monitor.MachinesHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Monitor.SessionsHttpCallsStat.ThrottlingErrorsTimestamps);
            throttlingTimestamps.AddRange(snapshot.Monitor.UsersHttpCallsStat.ThrottlingErrorsTimestamps);

            // Counts only this snapshot's timestamps, before they are merged into the hourly list.
            ThrottlingErrorsForLastSnapshot = throttlingTimestamps.Count;

            // add timestamps
            _throttlingErrorsTimestamps.AddRange(throttlingTimestamps);

            // delete old timestamps
            _throttlingErrorsTimestamps = _throttlingErrorsTimestamps.Where(t => t > DateTime.UtcNow.AddHours(-1)).ToList();

            // Example: three throttles 70 minutes ago and two in this snapshot leave a count of 2,
            // since the older three fall outside the window.
            ThrottlingErrorsForLastHour = _throttlingErrorsTimestamps.Count;
        }
    }
}
