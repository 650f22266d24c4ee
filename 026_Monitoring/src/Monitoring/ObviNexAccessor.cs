/*
 * Wraps a snapshot collector for a remote monitoring API: it signs in, runs collection,
 * republishes each collected snapshot, keeps health and throttling counters, and performs enable,
 * disable and maintenance-mode actions. Login must run first, because it builds the token client
 * and the collector that Start, GetSitesInfo and the management actions all use. The configuration
 * properties are read when Login builds the collector, so they need to be set before it. Each
 * collector event flows through OnSnapshotCollected, which updates the counters and timestamps and
 * then raises either SnapshotCollected or DataCollectionAborted. Management actions find their
 * target in the collector's LastSnapshot and send a request to a client scoped to that target's
 * site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ObviNex.API;
using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using ObviNex.API.Services;
using ObviNex.API.Settings;
using WelteRel.API.Models;
using log4net;

namespace Monitoring
{
    /// <summary>
    /// A single instance serves collection, fault tracking and management actions, all sharing the
    /// collector and token client created by Login.
    /// </summary>
    internal class ObviNexAccessor : IObviNexAccessor, IObviNexCollectionTracker, IObviNexManagementActionProvider
    {
        /// <summary>
        /// Used only by the management actions below, which log each success and failure before any
        /// exception is rethrown.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger("ObviNex.API");

        /// <summary>
        /// Stays null until Login runs, and each later Login replaces it; Start and GetSitesInfo
        /// check for null and throw InvalidOperationException.
        /// </summary>
        private SnapshotCollector _monitorDataCollector;
        /// <summary>
        /// Reused by every management client, so actions go out under the same credentials as
        /// collection.
        /// </summary>
        private AuthenticationClient _tokenClient;
        private readonly IHttpCallDecorator _httpCallDecorator;
        private readonly string _monitorHttpCallsStatsUriBase;
        private readonly IMonitorReporter _dataCollectorEventsLogger;
        private readonly IHttpCallLogger _dataCollectorErrorsLogger;

        /// <summary>
        /// monitorHttpUriBase is stored without a null check and is only handed to the collector
        /// when Login runs.
        /// </summary>
        public ObviNexAccessor(IHttpCallDecorator httpCallDecorator,
            string monitorHttpUriBase,
            IMonitorReporter dataCollectorEventsLogger,
            IHttpCallLogger dataCollectorErrorsLogger)
        {
            _httpCallDecorator = httpCallDecorator ?? throw new ArgumentNullException(nameof(httpCallDecorator));
            _monitorHttpCallsStatsUriBase = monitorHttpUriBase;
            _dataCollectorEventsLogger = dataCollectorEventsLogger ?? throw new ArgumentNullException(nameof(dataCollectorEventsLogger));
            _dataCollectorErrorsLogger = dataCollectorErrorsLogger ?? throw new ArgumentNullException(nameof(dataCollectorErrorsLogger));
        }

        /// <summary>
        /// Sets up sign-in with the current proxy and SSL settings, then creates the collector from
        /// the current property values together with the shared fault state.
        /// </summary>
        public async Task Login(string customerId, string clientId, string password)
        {            
            _tokenClient = new AuthenticationClient(_dataCollectorEventsLogger, customerId, clientId, password);
            _tokenClient.WebProxy = WebProxy;
            _tokenClient.IgnoreSSLErrors = IgnoreSSLErrors;

            // Awaited before the collector is created, so if getting the token fails, Login throws
            // and no new collector is built.
            ObviNex.Authentication.Token token = await _tokenClient.GetToken();
            // The local host name identifies this collector in DataCollectorName.
            DataCollectorName = Dns.GetHostName();

            _monitorDataCollector = new SnapshotCollector(_dataCollectorEventsLogger,
                _dataCollectorErrorsLogger,
                _tokenClient,
                _httpCallDecorator,
                DataSchedulerConfig,
                PageSize,
                _dataCollectionFault,
                _monitorHttpCallsStatsUriBase,
                MonitorRegion,
                UseCustomerBasedUri,
                BreakdownSettings,
				UnassignedMachinesDesktopGroupId);
        }

        /// <summary>
        /// Subscribes before running so no snapshot event is missed; the await lasts until the
        /// collector's run completes, after which the reporter is flushed.
        /// </summary>
        public async Task Start()
        {
            if (_monitorDataCollector == null)
            {
                throw new System.InvalidOperationException("Failed to start. Login info is missing.");
            }

            _monitorDataCollector.MonitorDataCollected += OnSnapshotCollected;
            
            await _monitorDataCollector.RunCollectionAsync();
            _dataCollectorEventsLogger.Flush();
        }        

        /// <summary>
        /// Throttling counts are updated first, then the health fields, and only then are
        /// subscribers notified, so handlers see current values.
        /// </summary>
        private void OnSnapshotCollected(object sender, DataCollectedEventArgs<ObviNexSnapshot> args)
        {
            UpdateThrottlingErrors(args.Snapshot);            

            IsLastDataCollectionSuccessful = args.IsLastSnapshotSuccessful;
            LastCollectionDuration = args.Duration;
            // A failed run keeps the previous success time; a successful one stamps the local UTC
            // clock, not a time taken from the event.
            LastSuccessfulDataCollectionTimestamp = args.IsLastSnapshotSuccessful ? DateTimeOffset.UtcNow : LastSuccessfulDataCollectionTimestamp;
            UpdateLastCollectionTimeStamp(args);

            // A snapshot is forwarded if this run succeeded or if any earlier run did. For
            // example, if run one succeeds and run two fails, run two still raises
            // SnapshotCollected; only when no run has succeeded yet is the run reported as
            // aborted.
            if (args.IsLastSnapshotSuccessful || args.LastSuccessfulSnapshotTimestamp != null)
            {
                SnapshotCollected?.Invoke(this, args.Snapshot);
            }
            else
            {
                OnDataCollectionAborted(args.Exception);
            }
        }        

        /// <summary>
        /// Exactly one timestamp changes per event, and failure takes precedence: a failed full
        /// reload updates only LastErrorCollectionTimestamp.
        /// </summary>
        private void UpdateLastCollectionTimeStamp(DataCollectedEventArgs<ObviNexSnapshot> args)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;

            if (!args.IsLastSnapshotSuccessful)
                LastErrorCollectionTimestamp = now;
            else if (args.IsFullReload)
                LastFullCollectionTimestamp = now;
            else
                LastIncrementalCollectionTimestamp = now;
        }

        /// <summary>
        /// Does nothing before Login. Unsubscribing before stopping means no later event reaches
        /// subscribers, and the collector is kept, so Start can subscribe it again.
        /// </summary>
        public void Stop()
        {
            if (_monitorDataCollector == null)
                return;

            _monitorDataCollector.MonitorDataCollected -= OnSnapshotCollected;
            _monitorDataCollector.Stop();
            _dataCollectorEventsLogger.Reset();
        }                        

        private void OnDataCollectionAborted(Exception exception) =>
                DataCollectionAborted?.Invoke(this, exception);
        

        /// <summary>
        /// Raised for successful runs and, once any run has succeeded, also for failed ones.
        /// </summary>
        public event Action<object, ObviNexSnapshot> SnapshotCollected;

        /// <summary>
        /// Raised only while no snapshot has succeeded yet, carrying the exception from the event
        /// arguments.
        /// </summary>
        public event Action<object, Exception> DataCollectionAborted;

        /// <summary>
        /// Needs only a completed Login, not a finished collection run.
        /// </summary>
        public async Task<List<Site>> GetSitesInfo()
        {
            if (_monitorDataCollector == null)
            {
                throw new System.InvalidOperationException("Failed to gather site info. Login info is missing.");
            }

            return await _monitorDataCollector.GetSites();
        }

        /// <summary>
        /// The name key is first turned into a full name, which is used both for matching and in
        /// log text. Each failure is logged and rethrown unchanged to the caller.
        /// </summary>
        public async Task EnableDisableDesktopGroup(string nameKey, bool value)
        {
            string dgFullName = GetDGFullNameFromNameKey(nameKey);
            try
            {
                // Matches on either the short name or the full name; if several groups match, the
                // first one found in the dictionary wins.
                DeliveryGroup dg = _monitorDataCollector.LastSnapshot?.Delivery?.DeliveryGroups?.Values.FirstOrDefault(_ => _.Name == nameKey || _.FullName == dgFullName);
                if (dg == null || string.IsNullOrEmpty(dg.SiteId))
                    throw new InvalidOperationException($"Cannot determine Site ID for delivery group '{dgFullName}'. Ensure data has been collected.");

                // A new client is built for each call and scoped to the group's site, which is why
                // a missing SiteId stops the call earlier.
                CvadManagementClient managementClient = new CvadManagementClient(_dataCollectorEventsLogger, _dataCollectorErrorsLogger, _tokenClient, dg.SiteId);
                // true enables the group and false disables it, through the Enable option.
                await managementClient.UpdateDeliveryGroupAsync(dg.Id, ChangeDGOption.Enable, value);

                _logger.Info($"Successfully {(value ? "enabled" : "disabled")} delivery group '{dgFullName}'");
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to {(value ? "enable" : "disable")} delivery group '{dgFullName}'", ex);
                throw;
            }
        }

        /// <summary>
        /// The application is found by its published name, and its site comes from a delivery group
        /// it belongs to.
        /// </summary>
        public async Task EnableDisableApplication(string name, bool value)
        {
            try
            {
                Cloud.Obrotro.Monitor.Model.Application application = _monitorDataCollector.LastSnapshot?.Monitor?.Applications?.Values.FirstOrDefault(_ => _.PublishedName == name);
                if (application == null)
                    throw new InvalidOperationException($"Application '{name}' not found in last snapshot. Ensure data has been collected.");

                // Pairs the application's desktop group Ids, compared as strings, with group
                // Uuids, and uses the first matching group's site; `== true` turns a null
                // DesktopGroups list into no match.
                DeliveryGroup dg = _monitorDataCollector.LastSnapshot?.Delivery?.DeliveryGroups?.Values.FirstOrDefault(_ => application.DesktopGroups?.Any(desktopGroup => desktopGroup.Id.ToString() == _.Uuid) == true);
                if (dg == null || string.IsNullOrEmpty(dg.SiteId))
                    throw new InvalidOperationException($"Cannot determine Site ID for application '{name}'. Ensure the application is associated with a delivery group.");

                CvadManagementClient managementClient = new CvadManagementClient(_dataCollectorEventsLogger, _dataCollectorErrorsLogger, _tokenClient, dg.SiteId);
                await managementClient.SetApplicationEnabledAsync(application.Id.ToString(), value);

                _logger.Info($"Successfully {(value ? "enabled" : "disabled")} application '{name}'");
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to {(value ? "enable" : "disable")} application '{name}'", ex);
                throw;
            }
        }

        /// <summary>
        /// Follows the same lookup as EnableDisableDesktopGroup but sends the MaintenanceMode
        /// option.
        /// </summary>
        public async Task ToggleDesktopGroupMaintenanceMode(string nameKey, bool value)
        {
            string dgFullName = GetDGFullNameFromNameKey(nameKey);
            try
            {
                DeliveryGroup dg = _monitorDataCollector.LastSnapshot?.Delivery?.DeliveryGroups?.Values.FirstOrDefault(_ => _.Name == nameKey || _.FullName == dgFullName);
                if (dg == null || string.IsNullOrEmpty(dg.SiteId))
                    throw new InvalidOperationException($"Cannot determine Site ID for delivery group '{dgFullName}'. Ensure data has been collected.");

                CvadManagementClient managementClient = new CvadManagementClient(_dataCollectorEventsLogger, _dataCollectorErrorsLogger, _tokenClient, dg.SiteId);
                await managementClient.UpdateDeliveryGroupAsync(dg.Id, ChangeDGOption.MaintenanceMode, value);

                _logger.Info($"Successfully {(value ? "enabled" : "disabled")} maintenance mode for delivery group '{dgFullName}'");
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to {(value ? "enable" : "disable")} maintenance mode for delivery group '{dgFullName}'", ex);
                throw;
            }
        }

        public async Task ToggleMachineMaintenanceMode(string name, bool value)
        {
            try
            {
                // Matching ignores case and any domain prefix, but the request below uses the
                // machine's full stored name.
                Cloud.Obrotro.Monitor.Model.Machine machine = _monitorDataCollector.LastSnapshot?.Monitor?.Machines?.Values.FirstOrDefault(_ => string.Equals(GetRawMachineNameWithoutDomain(_.Name), name, StringComparison.OrdinalIgnoreCase));
                if (machine == null)
                    throw new InvalidOperationException($"Machine '{name}' not found in last snapshot. Ensure data has been collected.");

                if (string.IsNullOrEmpty(machine.DeliveryGroup?.Id))
                    throw new InvalidOperationException($"Delivery group for machine '{name}' is unknown.");

                DeliveryGroup dg = null;
                // The group is looked up by key rather than by a scan; `!= true` also catches a
                // missing snapshot or dictionary, where the whole expression is null.
                if (_monitorDataCollector.LastSnapshot?.Delivery?.DeliveryGroups?.TryGetValue(machine.DeliveryGroup.Id, out dg) != true)
                    throw new InvalidOperationException($"Delivery group for machine '{name}' was not found.");

                // Also guards against a null entry stored under the key.
                if (dg == null || string.IsNullOrEmpty(dg.SiteId))
                    throw new InvalidOperationException($"Cannot determine Site ID for machine '{name}'. Ensure the machine is associated with a delivery group.");

                CvadManagementClient managementClient = new CvadManagementClient(_dataCollectorEventsLogger, _dataCollectorErrorsLogger, _tokenClient, dg.SiteId);
                await managementClient.SetMachineMaintenanceModeAsync(machine.Name, value);

                _logger.Info($"Successfully {(value ? "enabled" : "disabled")} maintenance mode for machine '{name}'");
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to {(value ? "enable" : "disable")} maintenance mode for machine '{name}'", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the part after a single backslash, so "DOMAIN\PC01" becomes "PC01"; a name with
        /// no backslash, or with two or more, comes back unchanged, as do null and empty.
        /// </summary>
        private static string GetRawMachineNameWithoutDomain(string machineName)
        {
            if (string.IsNullOrEmpty(machineName))
                return machineName;

            string[] parts = machineName.Split('\\');
            if (parts.Length != 2)
                return machineName;

            return parts[1];
        }

        /// <summary>
        /// Returns the FullName of the first group whose Name equals the key exactly; otherwise it
        /// returns the key itself, so a caller can pass a full name directly.
        /// </summary>
        private string GetDGFullNameFromNameKey(string nameKey)
        {            
            DeliveryGroup dg = _monitorDataCollector.LastSnapshot?.Delivery?.DeliveryGroups?.Values.FirstOrDefault(_ => _.Name == nameKey);
            return dg == null ? nameKey : dg.FullName;
        }

        #region IDataCollectionFaults interface
        /// <summary>
        /// Handed to the collector at Login; the fault properties below read and write this object.
        /// </summary>
        private readonly DataCollectionFaultsState _dataCollectionFault = new DataCollectionFaultsState();

        /// <summary>
        /// Sliding one-hour window of throttling timestamps, pruned on every snapshot.
        /// </summary>
        private List<DateTime> _LastHourErrorTimeStamp = new List<DateTime>();
        internal void UpdateThrottlingErrors(ObviNexSnapshot currentSnapshot)
        {
            // Gathers the eleven per-endpoint call statistics of the snapshot, so every section of
            // the snapshot must be non-null.
            HttpCallsStat[] httpCallsStats = new HttpCallsStat[]
            {
                currentSnapshot.Location.ResourceLocationsHttpCallsStat,
                currentSnapshot.Location.CloudConnectorsHttpCallsStat,
                currentSnapshot.Delivery.CatalogsHttpCallsStat,
                currentSnapshot.Delivery.DeliveryGroupsHttpCallsStat,
                currentSnapshot.Monitor.AppInstancesHttpCallsStat,
                currentSnapshot.Monitor.ApplicationsHttpCallsStat,
                currentSnapshot.Monitor.MachinesHttpCallsStat,
                currentSnapshot.Monitor.SessionsHttpCallsStat,
                currentSnapshot.Monitor.UsersHttpCallsStat,
                currentSnapshot.Monitor.ConnectionFailureLogHttpCallsStat,
                currentSnapshot.Monitor.ConnectionsHttpCallsStat
            };

            List<DateTime> clientErrors = new List<DateTime>();
            foreach (HttpCallsStat httpStat in httpCallsStats)
                clientErrors.AddRange(httpStat.TakeThrottlingErrors());
            // The per-snapshot count covers only the timestamps taken in this call.
            ThrottlingErrorsForLastSnapshot = clientErrors.Count;

            _LastHourErrorTimeStamp.AddRange(clientErrors);
            // Drops entries older than one hour before now. For example, 3 new errors plus 5 from
            // 70 minutes ago leave a count of 3. The comparison against DateTime.UtcNow assumes
            // the timestamps are in UTC.
            _LastHourErrorTimeStamp = _LastHourErrorTimeStamp.Where(c => c > DateTime.UtcNow.AddHours(-1)).ToList();
            ThrottlingErrorsForLastHour = _LastHourErrorTimeStamp.Count;
        }
        #endregion

        #region properties
        public int PageSize { get; set; }
        /// <summary>
        /// The default schedule applies unless it is replaced before Login.
        /// </summary>
        public MonitorDataSchedulerConfig DataSchedulerConfig { get; set; } = MonitorDataSchedulerConfig.Default;

        #region IDataCollectionFaults Interface
        public int TotalErrors => _dataCollectionFault.TotalErrors;

        public int ThrottlingErrors => _dataCollectionFault.ThrottlingErrors;

        public int CollectionModifiedErrors => _dataCollectionFault.CollectionModifiedErrors;

        /// <summary>
        /// Forwards to the shared fault state rather than keeping a separate value.
        /// </summary>
        public int MaxConcecutiveErrors
        {
            get => _dataCollectionFault.MaxConsecutiveErrors;
            set => _dataCollectionFault.MaxConsecutiveErrors = value;
        }

        public double MaxDelayInSecondsAfterError { get => _dataCollectionFault.MaxDelayInSec; set => _dataCollectionFault.MaxDelayInSec = value; }

        public int ConcecutiveErrors => _dataCollectionFault.ConsecutiveErrors;

        public double LongestModelQueryInMs => _dataCollectionFault.LongestModelQuery;

        /// <summary>
        /// Set on every event, whether or not the run failed.
        /// </summary>
        public TimeSpan LastCollectionDuration { get; private set; }

        public DateTimeOffset? LastSuccessfulDataCollectionTimestamp { get; private set; }

        public DateTimeOffset? LastFullCollectionTimestamp { get; private set; }

        public DateTimeOffset? LastIncrementalCollectionTimestamp { get; private set; }

        public DateTimeOffset? LastErrorCollectionTimestamp { get; private set; }

        public bool IsLastDataCollectionSuccessful { get; private set; }
        #endregion

        /// <summary>
        /// Applied to the token client only when Login runs.
        /// </summary>
        public IWebProxy WebProxy { get; set; }

        public bool IgnoreSSLErrors { get; set; } = false;

        /// <summary>
        /// Valid only after Login, since the collector is created there.
        /// </summary>
        public WelteRel.API.Services.MonitorDataQueryURLFactory DataQueryUriFactory => _monitorDataCollector.ODataUriFactory;

        /// <summary>
        /// Set by Login to the local host name.
        /// </summary>
        public string DataCollectorName { get; private set; }

        public int ThrottlingErrorsForLastHour { get; private set; } = 0;
        public int ThrottlingErrorsForLastSnapshot { get; private set; } = 0;

        /// <summary>
        /// Passed to the collector at Login together with UseCustomerBasedUri; an empty string is
        /// the default.
        /// </summary>
        public string MonitorRegion { get; set; } = string.Empty;

        public bool UseCustomerBasedUri { get; set; } = false;

        public BreakdownSettings BreakdownSettings { get; set; }

        /// <summary>
        /// Passed unchanged to the collector when Login runs.
        /// </summary>
        public string UnassignedMachinesDesktopGroupId { get; set; }
        #endregion
    }
}
