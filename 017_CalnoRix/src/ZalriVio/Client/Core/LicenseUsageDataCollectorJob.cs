using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using License.WS.Shared.DataContracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;

namespace ZalriVio.Client.Core
{
    /// <summary>
    /// Every 30 seconds by default, gathers licence records from all cluster nodes. In
    /// independent-site mode it only stores them; otherwise it merges them centrally and checks the
    /// licence limits.
    /// </summary>
    internal class LicenseUsageDataCollectorJob : CalnoRix.ZalriVio.Client.RepetitiveJob, ILicenseUsageData
    {

        #region Private Propery Definiations
        /// <summary>
        /// This constant is not referenced in the code shown; GetGeneratedRecords runs
        /// Parallel.ForEach with its default degree of parallelism.
        /// </summary>
        private const int MaxParallelism = 30;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.LicenseUsageDataCollector");

        private LicenseUsageStatsDataCollector _licenseUsageDataCollector;
        private LicenseRestrictionsHandler _licenseRestrictionsHandler;

        #region *** members ***

        private readonly IClusterController _clusterController;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly LicenseAggregationDataStorage _licenseAggregationDataStorage;

        private readonly ILocalAggregationStatsInspector _localAggregationStatsInspector;

        #endregion

        #region *** private properties ***

        private TimeSpan _aggregationInterval;

        #endregion

        #endregion

        #region Public Property Definiations

        public LicenseUsageStatsDataCollector dc
        {
            get { return this._licenseUsageDataCollector; }
            private set { this._licenseUsageDataCollector = value; }
        }

        public LicenseRestrictionsHandler licenseRestrictionsHandler
        {
            get
            {
                return _licenseRestrictionsHandler;
            }

            set
            {
                _licenseRestrictionsHandler = value;
            }
        }

        public TimeSpan LicenseAggregationInterval
        {
            get
            {
                return this._aggregationInterval;
            }

            set
            {
                this._aggregationInterval = value;
            }
        }

        /// <summary>
        ///     Gets the license cache.
        /// </summary>
        /// <value>The license cache.</value>
        public LicenseCachedObject LicenseCache => this.dc?.LicenseCache;

        /// <summary>
        ///     The license restrictions
        /// </summary>
        public LicenseRestrictionsManager LicenseRestrictions => this.dc?.LicenseRestrictions;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// The helper, storage and inspector are required, but the cluster controller is not
        /// null-checked; it is dereferenced right away when the collector is built.
        /// </summary>
        public LicenseUsageDataCollectorJob(IClusterController clusterController, LicenseInfo license, IIndependentSitesHelper independentSitesHelper,
            LicenseAggregationDataStorage licenseAggregationDataStorage,
            ILocalAggregationStatsInspector localAggregationStatsInspector)
        {
            this._clusterController = clusterController;
            this._independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            this._licenseAggregationDataStorage = licenseAggregationDataStorage ?? throw new ArgumentNullException(nameof(licenseAggregationDataStorage));
            this._localAggregationStatsInspector = localAggregationStatsInspector ?? throw new ArgumentNullException(nameof(localAggregationStatsInspector));
            this.LicenseAggregationInterval = TimeSpan.FromSeconds(30);
            // The collector reads the node's own usage from "Local Aggregation" and writes merged
            // data to "Central Aggregation".
            this.dc = new LicenseUsageStatsDataCollector(clusterController.Cluster.DBCatalog["Local Aggregation"], clusterController.Cluster.DBCatalog["Central Aggregation"], license);
            this.licenseRestrictionsHandler = new LicenseRestrictionsHandler(this._clusterController, this.dc.LicenseRestrictions);

            // register handle for license crossed
            LicenseRestrictions.RestrictionsManagerEvents.CrossedRestrictions += this.licenseRestrictionsHandler.LicenseCrossed;
        }

        #endregion
        #region Job Task's Definiations

        protected override TimeSpan GetJobInterval()
        {
            return this.LicenseAggregationInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            // The cycle is counted before the try block, so failed cycles are counted too.
            this._localAggregationStatsInspector.IncrementLicenseAggregationCycles();
            try
            {
                // The two record sets are fetched as separate sweeps over all nodes, so they may
                // come from slightly different moments.
                var licenseRestrictions = this.GetGeneratedRecords("LicenseRestrictions");
                var licenseCache = this.GetGeneratedRecords("LicenseCache");

                // An independent site stores the raw concatenated records and skips both the
                // central merge and the limit check.
                if (this._independentSitesHelper.IsIndependentSiteMode)
                {
                    this._licenseAggregationDataStorage.SetAggregatedData(licenseRestrictions.Concat(licenseCache).ToArray());
                    return;
                }

                this.dc.UpdateCentralLicenseData(licenseRestrictions, licenseCache);
                // The limit check runs only after the central data is updated, so it sees this
                // cycle's totals; a crossing fires the CrossedRestrictions event handled by the
                // restrictions handler.
                this.dc.LicenseRestrictions.CheckIfCrossedRestrictions();
            }
            catch (Exception e)
            {
                Log.Error("An error occurred while aggregating license usage from remote nodes", e);
            }
        }

        /// <summary>
        /// Queries every node in parallel; a node that throws or returns null is logged and
        /// skipped, so the result can be partial or empty without any error.
        /// </summary>
        private ZalriVioRecordData[] GetGeneratedRecords(string recordName)
        {
            var descriptor = new ResourceDescriptor(recordName, RecordsDBQueryType.Records) {Scheme = "Local Aggregation"};
            var nodes = this._clusterController.Cluster.Nodes.ToArray();
            // A ConcurrentBag is used because the parallel callbacks add results at the same time;
            // the order of nodes in the result is not fixed.
            var result = new ConcurrentBag<ZalriVioRecordData[]>();
            Parallel.ForEach(nodes, (node) =>
            {
                try
                {
                    var data = node.Query(descriptor);
                    if (data != null)
                        result.Add(data);
                }
                catch (Exception e)
                {
                    Log.Error("Error querying a single node for its license usage.", e);
                }
            });
            return result.SelectMany(v => v).ToArray();
        }

        protected override void OnStopping()
        {
            this.licenseRestrictionsHandler.Dispose();
        }

        #region Stats Containers Geneartions

        /// <summary>
        /// Column names for the licence usage records; the string values are the stored names, so
        /// changing one breaks matching with existing data.
        /// </summary>
        public class XDDataCollectorColumns
        {
            /// <summary>
            ///     Sessions grade
            /// </summary>
            public const string Sessions = "SessionsGrade";

            /// <summary>
            ///     Connected user sessions
            /// </summary>
            public const string UserSession = "ConnectedUserSessions";

            /// <summary>
            ///     GP_SERVERS
            /// </summary>
            public const string GpServers = "GPServers";

            /// <summary>
            ///     Work Stations
            /// </summary>
            public const string WorkStations = "WorkStations";

            /// <summary>
            ///     TERM_SESSIONS
            /// </summary>
            public const string TerminalServerSessions = "TerminalServerSessions";

            /// <summary>
            ///     TERMINAL_SERVERS
            /// </summary>
            public const string TerminalServers = "TertminalServers";

            /// <summary>
            ///     Cloud instances
            /// </summary>
            public const string CloudInstance = "CloudInstance";

            /// <summary>
            ///     How many NetScalers are in the connection.
            /// </summary>
            public const string NetScaler = "NetScaler";

            /// <summary>
            ///     Unmanaged VMs
            /// </summary>
            public const string UnmanagedVms = "UnmanagedVms";

            /// <summary>
            ///     NS_GRADE
            /// </summary>
            public const string NetScalerGrade = "NetScalerGrade";
        }

        /// <summary>
        /// Second set of column names; values are stored keys, and the "Horizonon" spellings must
        /// stay as they are.
        /// </summary>
        public class XDDataCollectorColumnsV2
        {
            /// <summary>
            ///     Number of total VMs
            /// </summary>
            public const string TotalVms = "TotalVMs";

            /// <summary>
            ///     Number of total hosts
            /// </summary>
            public const string TotalHosts = "TotalHosts";

            /// <summary>
            ///     Number of total XenServer hosts
            /// </summary>
            public const string XenServerHosts = "XenServerHosts";

            /// <summary>
            ///     Number of total Nutanix hosts
            /// </summary>
            public const string NutanixHosts = "NutanixHosts";

            /// <summary>
            ///     Number of total vSphere hosts
            /// </summary>
            public const string VSphereHosts = "VSphereHosts";

            /// <summary>
            ///     Number of total Hyper-V hosts
            /// </summary>
            public const string HyperVServerHosts = "HyperVServerHosts";

            /// <summary>
            ///     Number of total XD sessions
            /// </summary>
            public const string XDSessions = "XDSessions";

            /// <summary>
            ///     Number of total ObviNex instances
            /// </summary>
            public const string CloudInstances = "CloudInstances";

            /// <summary>
            ///     Number of total NetScalers
            /// </summary>
            public const string NetScalers = "NetScalers";

            /// <summary>
            ///     Number of total unmanaged VMs
            /// </summary>
            public const string UnmanagedVMs = "UnmanagedVMs";

            /// <summary>
            ///     NetScaler NS_GRADE
            /// </summary>
            public const string NetScalerGrade = "NetScalerGrade";

            /// <summary>
            ///     Number of total NetScaler restrictions
            /// </summary>
            public const string NetScalerRestrictions = "NetScalerRestrictions";

            /// <summary>
            ///     Number of total environments (standard and cloud)
            /// </summary>
            public const string HorizononEnv = "HorizononEnv";

            /// <summary>
            ///     Number of total pods
            /// </summary>
            public const string HorizononPods = "HorizononPods";

            /// <summary>
            ///     Number of total desktop pools
            /// </summary>
            public const string HorizononPools = "HorizononPools";

            /// <summary>
            ///     Number of total RDS farms
            /// </summary>
            public const string HorizonFarms = "HorizonFarms";

            /// <summary>
            ///     Number of total application pools
            /// </summary>
            public const string HorizonAppPools = "HorizonAppPools";

            /// <summary>
            ///     Number of total sessions
            /// </summary>
            public const string HorizonSessions = "HorizonSessions";

            /// <summary>
            ///     Number of total machines
            /// </summary>
            public const string HorizonMachines = "HorizonMachines";

            /// <summary>
            ///     Number of total sessions
            /// </summary>
            public const string ClientMetricsSessions = "ClientMetricsSessions";

            /// <summary>
            ///     Number of Azure subscriptions
            /// </summary>
            public const string AzureSubscriptions = "AzureSubscriptions";

            /// <summary>
            ///     Number of Azure machines
            /// </summary>
            public const string AzureMachines = "AzureMachines";

            /// <summary>
            ///     Number of Azure resource groups
            /// </summary>
            public const string AzureResourceGroups = "AzureResourceGroups";

            /// <summary>
            ///     Number of Azure AVD Workspaces in portal
            /// </summary>
            public const string AVDWorkSpaces = "AVDWorkSpaces";

            /// <summary>
            ///     Number of Azure AVD Machines in portal
            /// </summary>
            public const string AVDMachines = "AVDMachines";

            /// <summary>
            ///     Number of Azure AVD Application in portal
            /// </summary>
            public const string AVDApplicationGroups = "AVDApplicationGroups";

            /// <summary>
            ///     Number of Azure AVD Hostpool in portal
            /// </summary>
            public const string AVDHostPools = "AVDHostPools";
        }
        #endregion
        #endregion
    }
}
