/*
 * Periodically aggregates license usage across the cluster. On each cycle it queries every cluster
 * node in parallel for "LicenseRestrictions" and then "LicenseCache" records in the Local
 * Aggregation scheme. In independent-sites mode the combined records go to the aggregation data
 * storage. Otherwise they update the central license data, and restrictions are then checked. A
 * crossing is handled by the LicenseRestrictionsHandler subscribed in the constructor, and that
 * handler is disposed when the job stops. The collector's license cache and restrictions manager
 * are exposed to other code through ILicenseUsageData.
 */
using ZalriVio.WCFConnector.Engines;
using License.WS.Shared.DataContracts;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace FolderTreeSync
{
    /// <summary>
    /// Repetitive job used for license usage aggregation purposes
    /// </summary>
    internal class LicenseUsageAggregationJob: RepetitiveJob, ILicenseUsageData
    {
        /// <summary>
        /// Seconds between cycles by default; the constructor converts it into
        /// LicenseAggregationInterval.
        /// </summary>
        private const int LicenseWaitTime = 30;
        public LicenseUsageStatsDataCollector DataCollector { get; private set; }
        /// <summary>
        /// Created in the constructor and disposed in OnStopping; replacing it through the setter
        /// leaves the originally subscribed handler attached to the crossing event.
        /// </summary>
        public LicenseRestrictionsHandler licenseRestrictionsHandler { get; set; }


        /// <summary>
        /// Not null-checked, but it is dereferenced in the constructor to reach the DB catalog, so
        /// a null cluster fails there.
        /// </summary>
        private readonly IClusterController _masterClusterController;
        
        /// <summary>
        /// Independent sites helper used to detect independent-sites mode
        /// </summary>
        private readonly IIndependentSitesHelper _independentSitesHelper;

        /// <summary>
        /// Data storage for license aggregation usage data retrieved from all Orchestrators
        /// </summary>
        private readonly AggregationDataSource _licenseAggregationDataStorage;

        /// <summary>
        /// Local aggregation stats inspector
        /// </summary>
        private readonly ILocalAggregationStatsInspector _localAggregationStatsInspector;

        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.LicenseUsageDataCollector");

        public LicenseUsageAggregationJob(
            IClusterController cluster,
            LicenseInfo license,
            IIndependentSitesHelper independentSitesHelper,
            AggregationDataSource licenseAggregationDataStorage,
            ILocalAggregationStatsInspector localAggregationStatsInspector)
        {
            _masterClusterController = cluster;
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _licenseAggregationDataStorage = licenseAggregationDataStorage ?? throw new ArgumentNullException(nameof(licenseAggregationDataStorage));
            _localAggregationStatsInspector = localAggregationStatsInspector ?? throw new ArgumentNullException(nameof(localAggregationStatsInspector));

            LicenseAggregationInterval = TimeSpan.FromSeconds(LicenseWaitTime);

            // Must be created before the handler and the event subscription below, because
            // LicenseRestrictions reads through DataCollector and would otherwise be null.
            DataCollector = new LicenseUsageStatsDataCollector(
                _masterClusterController.Cluster.DBCatalog["Local Aggregation"],
                _masterClusterController.Cluster.DBCatalog["Central Aggregation"],
                license);


            licenseRestrictionsHandler = new LicenseRestrictionsHandler(_masterClusterController, DataCollector.LicenseRestrictions);
            // Wires restriction crossings, raised after CheckIfCrossedRestrictions in DoJob, to
            // the handler.
            LicenseRestrictions.RestrictionsManagerEvents.CrossedRestrictions +=
                licenseRestrictionsHandler.LicenseCrossed;
        }

        /// <summary>
        /// Each constant's value is its own name spelled the same, so any consumer matching these
        /// strings depends on that exact spelling.
        /// </summary>
        public class LicenseStatKeys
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
        /// Cluster-level keys, also equal to their names; NetScalerGrade appears in both key
        /// classes with the same value.
        /// </summary>
        public class ClusterStatKeys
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

        public System.TimeSpan LicenseAggregationInterval { get; set; }

        /// <summary>
        /// Null only if DataCollector is null, which cannot happen after the constructor has
        /// completed.
        /// </summary>
        public LicenseCachedObject LicenseCache => DataCollector?.LicenseCache;
        public LicenseRestrictionsManager LicenseRestrictions => DataCollector?.LicenseRestrictions;

        protected override System.TimeSpan GetJobInterval()
        {
            return LicenseAggregationInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            // Counted before the try block, so a cycle is recorded even when aggregation fails.
            _localAggregationStatsInspector.IncrementLicenseAggregationCycles();
            try
            {
                // Getting all restrictions from different Orchestrators
                var ciLicenseRestrictions =
                    RetrieveAllRecordsOfTypeFromLocalAggregationConnector("LicenseRestrictions");

                // Getting all cache from different Orchestrators
                var ciLicenseCache =
                    RetrieveAllRecordsOfTypeFromLocalAggregationConnector("LicenseCache");

                // In independent-sites mode the central data is not updated and restrictions are
                // not checked; restriction records come first in the saved array, followed by
                // cache records.
                if (_independentSitesHelper.IsIndependentSiteMode)
                {
                    var biLicenseRestrictions = ciLicenseRestrictions.Concat(ciLicenseCache);
                    _licenseAggregationDataStorage.SaveRecords(biLicenseRestrictions.ToArray());
                }
                else
                {
                    // Updating first lets the restriction check see this cycle's data.
                    DataCollector.UpdateCentralLicenseData(ciLicenseRestrictions, ciLicenseCache);
                    DataCollector.LicenseRestrictions.CheckIfCrossedRestrictions();
                }
            }
            catch (Exception ex)
            {
                // Per-node failures are already handled inside the retrieval, so errors reaching
                // this point come from the storage, update or check steps.
                _logger.Error("An error occurred while aggregating license usage from remote nodes", ex);

            }
        }

        /// <summary>
        /// Returns all Orchestrators records matching the given record type from the local aggregation.
        /// </summary>
        /// <param name="recordType">Record type.</param>
        private ZalriVioRecordData[] RetrieveAllRecordsOfTypeFromLocalAggregationConnector(string recordType)
        {
            // The Scheme value selects the per-node local aggregation store, the same name used in
            // the constructor's catalog lookup.
            var resourceDescriptor = new ResourceDescriptor(recordType, RecordsDBQueryType.Records)
            {
                Scheme = "Local Aggregation"
            };

            // Snapshots the node list so that the parallel loop enumerates a fixed array.
            var clusterNodes = _masterClusterController.Cluster.Nodes.ToArray();

            // A concurrent bag is used because node results are added from several threads at
            // once; the order of the flattened results is therefore not defined.
            var results = new ConcurrentBag<ZalriVioRecordData[]>();

            Parallel.ForEach(clusterNodes, node =>
            {
                try
                {
                    var result = node.Query(resourceDescriptor);
                    // A node that returns null adds nothing. For example, with three nodes where
                    // one returns two records, one returns null and one throws, the result is a
                    // two-record array, and a cluster with no nodes yields an empty array.
                    if (result != null)
                    {
                        results.Add(result);
                    }
                }
                catch (Exception ex)
                {
                    // A failing node is logged and skipped, so one bad node does not abort the
                    // whole query.
                    _logger.Error("Error querying a single node for its license usage.", ex);
                }
            });

            return results.SelectMany(x => x).ToArray();
        }

        protected override void OnStopping()
        {
            // Releases the handler created in the constructor when the job stops.
            licenseRestrictionsHandler.Dispose();
        }
    }
}
