/*
 * Periodically gathers license usage records from the local aggregation store of every cluster
 * node. It feeds them into central license data, or, in independent site mode, into a separate
 * storage. The constructor builds a LicenseUsageStatsDataCollector over the local and central
 * aggregation databases, then a LicenseRestrictionsHandler over that collector's restrictions
 * manager. It also subscribes the handler to the manager's crossed-restrictions event. Each DoJob
 * cycle queries the LicenseRestrictions and LicenseCache tables from all nodes in parallel,
 * updates the central data and then asks the restrictions manager to check for crossings.
 * OnStopping disposes the handler.
 */
using License.WS.Shared.DataContracts;

using log4net;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;

using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Linq;

namespace A
{
    internal class LES : RepetitiveJob, ILicenseUsageData
    {
        /// <summary>
        /// Used as the starting LicenseAggregationInterval; the public property can change it
        /// later.
        /// </summary>
        private const int DefaultAggregationIntervalInSec = 30;

        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.LicenseUsageDataCollector");
        private LicenseUsageStatsDataCollector _dc;
        private LicenseRestrictionsHandler _licenseRestrictionsHandler;
        /// <summary>
        /// Used at construction to reach the DB catalog, and on every cycle to enumerate cluster
        /// nodes.
        /// </summary>
        private IClusterController _clusterController;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly ILicenseAggregationDataStorage _licenseAggregationDataStorage;
        private readonly ILocalAggregationStatsInspector _localAggregationStatsInspector;

        /// <summary>
        /// Backing field for LicenseAggregationInterval, whose value GetJobInterval returns.
        /// </summary>
        private TimeSpan _licenseAggregationInterval;

        /// <summary>
        /// clusterController must be non-null because its Cluster is dereferenced below; the three
        /// helpers are checked explicitly and throw ArgumentNullException when null.
        /// </summary>
        public LES(IClusterController clusterController, LicenseInfo licenseInfo, IIndependentSitesHelper independentSitesHelper, ILicenseAggregationDataStorage licenseAggregationDataStorage, ILocalAggregationStatsInspector localAggregationStatsInspector)
        {
            _clusterController = clusterController;
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _licenseAggregationDataStorage = licenseAggregationDataStorage ?? throw new ArgumentNullException(nameof(licenseAggregationDataStorage));
            _localAggregationStatsInspector = localAggregationStatsInspector ?? throw new ArgumentNullException(nameof(localAggregationStatsInspector));

            LicenseAggregationInterval = TimeSpan.FromSeconds(DefaultAggregationIntervalInSec);

            // The collector must be created before the handler, because the handler's constructor
            // argument and the LicenseRestrictions property both read dc.
            dc = new LicenseUsageStatsDataCollector(clusterController.Cluster.DBCatalog["Local Aggregation"], clusterController.Cluster.DBCatalog["Central Aggregation"], licenseInfo);
            licenseRestrictionsHandler = new LicenseRestrictionsHandler(clusterController, dc.LicenseRestrictions);
            // LicenseRestrictions resolves through dc, so this attaches LicenseCrossed to the
            // event source of the collector's restrictions manager.
            LicenseRestrictions.RestrictionsManagerEvents.CrossedRestrictions += licenseRestrictionsHandler.LicenseCrossed;
        }

        /// <summary>
        /// Only the constructor assigns the collector, through the private setter.
        /// </summary>
        public LicenseUsageStatsDataCollector dc
        {
            get => _dc;
            private set => _dc = value;
        }

        /// <summary>
        /// Publicly settable; replacing it does not move the event subscription made in the
        /// constructor, and OnStopping disposes whichever instance is current at that point.
        /// </summary>
        public LicenseRestrictionsHandler licenseRestrictionsHandler
        {
            get => _licenseRestrictionsHandler;
            set => _licenseRestrictionsHandler = value;
        }

        public TimeSpan LicenseAggregationInterval
        {
            get => _licenseAggregationInterval;
            set => _licenseAggregationInterval = value;
        }

        /// <summary>
        /// Both properties return null when dc is null.
        /// </summary>
        public LicenseCachedObject LicenseCache => dc?.LicenseCache;
        public LicenseRestrictionsManager LicenseRestrictions => dc?.LicenseRestrictions;
        /// <summary>
        /// Override that supplies the current LicenseAggregationInterval to the RepetitiveJob base.
        /// </summary>
        protected override TimeSpan GetJobInterval()
        {
            return LicenseAggregationInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            // The cycle counter is incremented before the try, so a cycle that fails is still
            // counted.
            _localAggregationStatsInspector.IncrementLicenseAggregationCycles();
            try
            {
                // Each table is fetched by its own parallel sweep over all nodes.
                var restrictionsRecords = GetRecordsFromAllNodes("LicenseRestrictions");
                var licenseCacheRecords = GetRecordsFromAllNodes("LicenseCache");

                // In independent site mode, both record sets are stored together as one array and
                // the cycle ends, skipping the central update and the restriction check.
                if (_independentSitesHelper.IsIndependentSiteMode)
                {
                    _licenseAggregationDataStorage.Store(restrictionsRecords.Concat(licenseCacheRecords).ToArray());
                    return;
                }

                // Restrictions are checked only after the central data has been updated with this
                // cycle's records.
                dc.UpdateCentralLicenseData(restrictionsRecords, licenseCacheRecords);
                dc.LicenseRestrictions.CheckIfCrossedRestrictions();
            }
            catch (Exception e)
            {
                // Any failure, including in storage or in the restriction check, is logged here
                // and not rethrown.
                _logger.Error("An error occurred while aggregating license usage from remote nodes", e);
            }
        }

        private ZalriVioRecordData[] GetRecordsFromAllNodes(string table)
        {
            // Targets the named table in each node's Local Aggregation scheme.
            var descriptor = new ResourceDescriptor(table, RecordsDBQueryType.Records)
            {
                Scheme = "Local Aggregation",
            };

            // The node list is copied into an array once, so the parallel loop iterates a fixed
            // set.
            var nodes = _clusterController.Cluster.Nodes.ToArray();
            // ConcurrentBag lets parallel iterations add results from several threads; it does not
            // preserve node order.
            var recordsFromNodes = new ConcurrentBag<ZalriVioRecordData[]>();

            Parallel.ForEach(nodes, node =>
            {
                try
                {
                    // A node returning null adds nothing, and a node that throws is logged and
                    // skipped, so the result may cover only part of the cluster.
                    var nodeRecordsData = node.Query(descriptor);
                    if (nodeRecordsData != null)
                    {
                        recordsFromNodes.Add(nodeRecordsData);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error("Error querying a single node for its license usage.", e);
                }
            });

            // Flattens the per-node arrays into one array; with no nodes or no answers the result
            // is empty.
            return recordsFromNodes.SelectMany(x => x).ToArray();
        }

        protected override void OnStopping()
        {
            // Disposes the handler instance that is current when the job stops.
            licenseRestrictionsHandler.Dispose();
        }

        /// <summary>
        /// Resource name constants; none is read inside LES itself.
        /// </summary>
        public class AllNodesAggregatedResourceNames
        {
            public const string SessionsGrade = "SessionsGrade";
            public const string ConnectedUserSessions = "ConnectedUserSessions";
            public const string GPServers = "GPServers";
            public const string WorkStations = "WorkStations";
            public const string TerminalServerSessions = "TerminalServerSessions";
            public const string TertminalServers = "TertminalServers";
            public const string CloudInstance = "CloudInstance";
            public const string NetScaler = "NetScaler";
            public const string UnmanagedVms = "UnmanagedVms";
            public const string NetScalerGrade = "NetScalerGrade";
        }

        /// <summary>
        /// Value names for hypervisor, Horizon, Azure and AVD data; each string equals its
        /// identifier exactly, misspellings included, so renaming a constant also changes the name
        /// used.
        /// </summary>
        public class HyperVisorDBNames
        {
            public const string TotalVMs = "TotalVMs";
            public const string TotalHosts = "TotalHosts";
            public const string XenServerHosts = "XenServerHosts";
            public const string NutanixHosts = "NutanixHosts";
            public const string VSphereHosts = "VSphereHosts";
            public const string HyperVServerHosts = "HyperVServerHosts";
            public const string XDSessions = "XDSessions";
            public const string CloudInstances = "CloudInstances";
            public const string NetScalers = "NetScalers";
            public const string UnmanagedVMs = "UnmanagedVMs";
            public const string NetScalerGrade = "NetScalerGrade";
            public const string NetScalerRestrictions = "NetScalerRestrictions";

            public const string HorizononEnv = "HorizononEnv";
            public const string HorizononPods = "HorizononPods";
            public const string HorizononPools = "HorizononPools";
            public const string HorizonFarms = "HorizonFarms";
            public const string HorizonAppPools = "HorizonAppPools";
            public const string HorizonSessions = "HorizonSessions";
            public const string HorizonMachines = "HorizonMachines";

            public const string ClientMetricsSessions = "ClientMetricsSessions";

            public const string AzureSubscriptions = "AzureSubscriptions";
            public const string AzureMachines = "AzureMachines";
            public const string AzureResourceGroups = "AzureResourceGroups";

            public const string AVDWorkSpaces = "AVDWorkSpaces";
            public const string AVDMachines = "AVDMachines";
            public const string AVDApplicationGroups = "AVDApplicationGroups";
            public const string AVDHostPools = "AVDHostPools";
        }
    }
}
