/*
 * Runs as a repeating job that gathers license usage records from every cluster node and feeds
 * them to a LicenseUsageStatsDataCollector. The constructor builds that collector from the Local
 * Aggregation and Central Aggregation catalog entries and wires a LicenseRestrictionsHandler to
 * its CrossedRestrictions event. Each run, DoJob queries all nodes in parallel for the
 * LicenseRestrictions and LicenseCache resources, passes the merged arrays to
 * UpdateCentralLicenseData and then checks for crossed restrictions, which can raise that event.
 * Stopping disposes the handler, and LicenseCache and LicenseRestrictions pass through the
 * collector's data.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.Licenses;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Records;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Tracers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System.ServiceModel.Web;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Configuration.Restrictions;
using ZalriVio.WCFConnector.Engines;
using log4net;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class LicenseUsageDataCollector : RepetitiveJob, ILicenseUsageData
    {
        /// <summary>
        /// Returns the current LicenseAggregationInterval, which the constructor sets to 30
        /// seconds; assigning the property changes what this returns.
        /// </summary>
        protected override System.TimeSpan GetJobInterval()
        {
            return LicenseAggregationInterval;
        }

        private static readonly ILog log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.LicenseUsageDataCollector");

        /// <summary>
        /// Gives access to the node list and the database catalog, used both in the constructor and
        /// by every per-run node query.
        /// </summary>
        private IClusterController _cluster;

        private TimeSpan _licenseAggregationInterval;
        public TimeSpan LicenseAggregationInterval
        {
            get
            {
                return _licenseAggregationInterval;
            }
            set
            {
                _licenseAggregationInterval = value;
            }
        }

        private LicenseUsageStatsDataCollector _dataCollector;
        /// <summary>
        /// Assigned only in the constructor, so the restriction handler and the event subscription
        /// made there refer to this same collector instance.
        /// </summary>
        public LicenseUsageStatsDataCollector dc
        {
            get
            {
                return _dataCollector;
            }
            private set
            {
                _dataCollector = value;
            }
        }

        private LicenseRestrictionsHandler _licenseRestrictionsHandler;

        /// <summary>
        /// Publicly settable, but the CrossedRestrictions subscription made in the constructor
        /// stays bound to the handler created there, while OnStopping disposes whatever instance
        /// this holds at that time.
        /// </summary>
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

        private const int DefaultLicenseAggregationIntervalSeconds = 30;
        public class LicenseRestrictionsCols
        {
            public const string SessionGrade = "SessionsGrade";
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



        public class LicenseCacheCols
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

            #region Horizon

            public const string HorizonEnv = "HorizononEnv";
            public const string HorizonPods = "HorizononPods";
            public const string HorizonPools = "HorizononPools";
            public const string HorizonFarms = "HorizonFarms";
            public const string HorizonAppPools = "HorizonAppPools";
            public const string HorizonSessions = "HorizonSessions";
            public const string HorizonMachines = "HorizonMachines";
            #endregion

            public const string ClientMetricsSessions = "ClientMetricsSessions";
            public const string AzureSubscriptions = "AzureSubscriptions";
            public const string AzureMachines = "AzureMachines";
            public const string AzureResourceGroups = "AzureResourceGroups";
        }

        /// <summary>
        /// The null-conditional access yields null only while dc is unset, and dc is set by the
        /// constructor before it returns.
        /// </summary>
        public CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject LicenseCache
        {
            get { return dc?.LicenseCache; }
        }
        public global::ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager LicenseRestrictions
        {
            get { return dc?.LicenseRestrictions; }
        }

        public LicenseUsageDataCollector(IClusterController cluster, License.WS.Shared.DataContracts.LicenseInfo licenseInfo)
        {
            _cluster = cluster;
            // Starts at DefaultLicenseAggregationIntervalSeconds (30 seconds) until a caller
            // assigns another interval.
            LicenseAggregationInterval = TimeSpan.FromSeconds(DefaultLicenseAggregationIntervalSeconds);
            // Both aggregation catalog entries are looked up by name and passed in this order, so
            // cluster.Cluster.DBCatalog must have both when the job is built.
            dc = new LicenseUsageStatsDataCollector
            (
            cluster.Cluster.DBCatalog["Local Aggregation"],
            cluster.Cluster.DBCatalog["Central Aggregation"],
            licenseInfo
            );

            // The handler is built on the collector's own restriction manager before subscribing,
            // so a crossing found by CheckIfCrossedRestrictions in DoJob reaches LicenseCrossed.
            licenseRestrictionsHandler = new LicenseRestrictionsHandler(cluster, dc.LicenseRestrictions);
            dc.LicenseRestrictions.RestrictionsManagerEvents.CrossedRestrictions +=
                new EventHandler<CrossedRestrictionsEventArgs>(licenseRestrictionsHandler.LicenseCrossed);
        }

        /// <summary>
        /// Asks every cluster node for the named resource in its Local Aggregation scheme and
        /// concatenates the answers. Nodes are queried concurrently, so results go into a
        /// ConcurrentBag, which gives them no set order. A node that throws is logged and skipped,
        /// and a null answer is dropped. With three nodes where one fails, the array holds only the
        /// other two nodes' records; with no nodes it is empty.
        /// </summary>
        private CalnoRix.ZalriVio.Schema.ZalriVioRecordData[] RetrieveSourceRecords(string resName)
        {
            IClusterController ic = _cluster;
            var ress = new ResourceDescriptor(resName, RecordsDBQueryType.Records) { Scheme = "Local Aggregation" };

            // Copying the node list to an array gives the parallel loop a fixed set to iterate
            // even if the cluster's node collection changes meanwhile.
            var clusterNodes = ic.Cluster.Nodes.ToArray();
            var subresults = new ConcurrentBag<CalnoRix.ZalriVio.Schema.ZalriVioRecordData[]>();


            Parallel.ForEach(clusterNodes, (node) =>
            {
                try
                {
                    var res = node.Query(ress);
                    if (res != null)
                    {
                        subresults.Add(res);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error querying a single node for its license usage.", ex);
                }
            });

            // Flattens the per-node arrays into one array of records.
            return subresults.SelectMany(x => x).ToArray();
        }

        /// <summary>
        /// Queries the local and all remote nodes for license usage.
        /// </summary>
        protected override void DoJob(System.Threading.CancellationToken token)
        {
            try
            {
                // Both resources are fetched before any update, so UpdateCentralLicenseData gets
                // restriction and cache records from the same pass; an exception in either fetch
                // skips the update and the check for this run.
                CalnoRix.ZalriVio.Schema.ZalriVioRecordData[] resL = RetrieveSourceRecords("LicenseRestrictions");
                CalnoRix.ZalriVio.Schema.ZalriVioRecordData[] resLC = RetrieveSourceRecords("LicenseCache");

                dc.UpdateCentralLicenseData(resL, resLC);
                // Runs after the update, so the crossing check sees this run's data; a crossing
                // raises the event wired in the constructor.
                dc.LicenseRestrictions.CheckIfCrossedRestrictions();

            }
            catch (Exception ex)
            {
                // Any exception is logged and kept inside DoJob rather than passed to the job base
                // class.
                log.Error("An error occurred while aggregating license usage from remote nodes", ex);
            }
        }

        protected override void OnStopping()
        {
            // Releases the handler instance the property holds at this point.
            licenseRestrictionsHandler.Dispose();
        }

    }
}
