/*
 * Every interval, copies license restriction counts and license cache totals into a LicenseStats
 * object that is registered with the stats controller, then asks the data collector to gather
 * local license data. The cluster-based constructor resolves the two aggregation databases from
 * the catalog and registers the stat model. Once registered, the stat model's State object is the
 * same instance that CollectStats writes each cycle. An optional process-count source is looked up
 * once at registration.
 */
using System;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class LicenseStatsScheduleJob : RepetitiveJob
    {
        /// <summary>
        /// Default interval in seconds; the constructor turns it into a 30-second
        /// LicenseAggregationInterval, which callers may replace through the property.
        /// </summary>
        private const int LicenseWaitTime = 30;
        private LicenseUsageStatsDataCollector _dataCollector;
        /// <summary>
        /// Holds the registered stat model's State, or a fresh instance if registration failed, so
        /// writes here are what the stats controller reports.
        /// </summary>
        private LicenseStats _statObject;

        /// <summary>
        /// Stays null when no system service or provider is found, in which case TotalProcesses is
        /// never written.
        /// </summary>
        private ISugguestPoDObserver _podObserver;

        private static readonly ILog _logger = LogManager.GetLogger("martX.ZalriVio.Client.LicenseStatsScheduleJob");

        public LicenseStatsScheduleJob(IRecordsDB localAgg, IRecordsDB centralAgg, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager)
        {
            _dataCollector = new LicenseUsageStatsDataCollector(localAgg, centralAgg, licenseCache, restrictionsManager);
            LicenseAggregationInterval = TimeSpan.FromSeconds(LicenseWaitTime);
        }

        /// <summary>
        /// Only this constructor calls RegisterStat; the other one leaves stat registration undone.
        /// </summary>
        public LicenseStatsScheduleJob(IClusterController cluster, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager)
            : this(cluster.Cluster.DBCatalog["Local Aggregation"],
            cluster.Cluster.DBCatalog["Central Aggregation"], 
            licenseCache,
            restrictionsManager)
        {
            RegisterStat();
        }

        public TimeSpan LicenseAggregationInterval { get; set; }

        protected override TimeSpan GetJobInterval()
        {
            return LicenseAggregationInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // CollectStats swallows its own exceptions, so local data gathering still runs
                // after a failed stat copy.
                CollectStats();

                _dataCollector.GatherLocalLicenseData();
            }
            catch (Exception ex)
            {
                _logger.Error("An error occurred while collecting folder stats.", ex);
            }
        }

        private void RegisterStat()
        {
            try
            {
                // The first key takes its name from the member, while the rest use explicit names
                // that differ from the field names; for example, TertminalServers is published as
                // "TS".
                var builder = new ModelBuilder<LicenseStats>();

                var statDescriptor = builder
                                .Module("license")
                                .AppendKeyValue(m => m.SessionGrade)
                                .AppendKeyValue("UserSessions", m => m.UserSessions)
                                .AppendKeyValue("XDSessions", m => m.XDSessions)
                                .AppendKeyValue("GPServers", m => m.GPServers)
                                .AppendKeyValue("Workstations", m => m.WorkStations)
                                .AppendKeyValue("TS", m => m.TertminalServers)
                                .AppendKeyValue("Cloud", m => m.CloudInstances)
                                .AppendKeyValue("NS", m => m.NetScalers)
                                .AppendKeyValue("UnmangedVMs", m => m.UnmanagedVms)
                                .AppendKeyValue("VMs", m => m.TotalVMs)
                                .AppendKeyValue("Hosts", m => m.TotalHosts)
                                .AppendKeyValue("Processes", m => m.TotalProcesses)
                                .BuildStatModel();

                var statController = ServiceDirector.TryGetService<IStatsController>();
                statController?.AddStat(statDescriptor);
                // Taken even when no stats controller is available, so the object is still filled
                // each cycle but nothing reports it.
                _statObject = statDescriptor.State;

                InitStatObservers();
            }
            catch (Exception)
            {
                // The fallback instance is not registered anywhere, so later updates to it are
                // never published.
                _statObject = new LicenseStats();
            }
        }

        /// <summary>
        /// Lookup failures are deliberately swallowed, leaving _podObserver null.
        /// </summary>
        private void InitStatObservers()
        {
            try
            {
                var system = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Client.ISystem>();
                if (system != null)
                {
                    _podObserver =system.GetProvider<ISugguestPoDObserver>();
                }
            }
            catch
            {
            }
        }

        private void CollectStats()
        {
            try
            {
                var licenseCache = _dataCollector.LicenseCache;

                // Session, server, cloud, NetScaler and unmanaged-VM counts come from the
                // restrictions status, while XD sessions, VMs and hosts come from the license
                // cache.
                var restrictions = _dataCollector.LicenseRestrictions.CurrentStatus;

                _statObject.SessionGrade = restrictions.SessionsGrade;
                _statObject.UserSessions = restrictions.ConnectedUserSessionsCount;
                _statObject.XDSessions = licenseCache.XDSessions;
                _statObject.GPServers = restrictions.GPServersCount;
                _statObject.WorkStations = restrictions.WorkStationsCount;
                _statObject.TertminalServers = restrictions.TerminalServerSessions;
                _statObject.CloudInstances = restrictions.CloudInstance;
                _statObject.NetScalers = restrictions.NetScaler;
                _statObject.UnmanagedVms = restrictions.UnmanagedVms;
                _statObject.TotalVMs = licenseCache.TotalVMs;
                _statObject.TotalHosts = licenseCache.TotalHosts;

                // Without an observer TotalProcesses keeps its previous value, zero on a new
                // instance.
                if (_podObserver != null)
                {
                    _statObject.TotalProcesses = _podObserver.ProcessCount;
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Plain mutable counters shared between the registered stat model and CollectStats.
    /// </summary>
    public class LicenseStats
    {
        public int SessionGrade;
        public int UserSessions;
        public int XDSessions;
        public int GPServers;
        public int WorkStations;
        public int TertminalServers;
        public int CloudInstances;
        public int NetScalers;
        public int UnmanagedVms;
        public int TotalVMs;
        public int TotalHosts;
        public int TotalProcesses;
    }
}
