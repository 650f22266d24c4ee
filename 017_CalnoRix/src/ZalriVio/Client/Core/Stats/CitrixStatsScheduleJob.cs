/*
 * Every five minutes, collects data-collection statistics for Citrix site connections from the
 * "Main" records database and reports them through the stats controller. The constructor builds
 * one StatModel whose State.ConnectionsStats list is reused across cycles. DoJob clears and
 * refills that list through FillStats, then reports it only when it holds entries. FillStats keeps
 * connections that are XenDesktop, assigned by the tree filter and connected, and builds either a
 * CollectionStatistics with full and incremental counters for ObviNex connections or a
 * ConnectionStatistics for the rest. UpdateCommonConnectionStats fills in the fields both kinds
 * share. Counter helpers read PerfData values from connection properties and default to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Stats.Telemetry;
using CalnoRix.Services;
using FolderTreeSync;

namespace ZalriVio.Client.Core.Stats
{
    internal class CitrixStatsScheduleJob : CalnoRix.ZalriVio.Client.RepetitiveJob
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("CitrixStatsScheduleJob");

        /// <summary>
        /// This is the "Main" database from the cluster catalog, looked up once in the constructor.
        /// </summary>
        private readonly IRecordsDB _recordsDB;
        /// <summary>
        /// The model is built once and reused every cycle; it is null if building failed, which
        /// makes every DoJob return without doing anything.
        /// </summary>
        private readonly StatModel<StatsReport> _stats;

        public CitrixStatsScheduleJob(IClusterController clusterController)
        {
            _recordsDB = clusterController.Cluster.DBCatalog["Main"];
            _stats = GenerateStatModel();
        }

        /// <summary>
        /// Describes the report as module "CitrixDataCollection", group 3, with the whole state
        /// under the key "stats". Any exception while building is swallowed and null is returned,
        /// so a bad model disables reporting instead of failing construction of the job.
        /// </summary>
        private StatModel<StatsReport> GenerateStatModel()
        {
            try
            {
                var stats = new ModelBuilder<StatsReport>()
                    .Module("CitrixDataCollection")
                    .Group(3)
                    .AppendKeyValue("stats", m => m)
                    .BuildStatModel();

                // The empty list is created here so that FillStats can clear it and add to it
                // without a null check.
                stats.Level = LogLevel.Info;
                stats.State.ConnectionsStats = new List<ConnectionDetails>();

                return stats;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override TimeSpan GetJobInterval()
        {
            return TimeSpan.FromMinutes(5);
        }

        protected override void DoJob(System.Threading.CancellationToken token)
        {
            try
            {
                // _stats is null only when GenerateStatModel failed, leaving no model to fill or
                // report.
                if (_stats == null)
                {
                    return;
                }

                this.FillStats();
                // Reporting is skipped when no connection qualified, which includes the case where
                // the tree filter was missing.
                if (_stats.State.ConnectionsStats.Any())
                {
                    // The same model object is reported each cycle; the null-conditional skips
                    // reporting when no controller is returned.
                    StatsController.GetController()?.ReportStats(new List<IStatModel> { _stats });
                }
            }
            catch (Exception e)
            {
                // Any failure while filling or reporting is logged and ends the cycle; the next
                // run starts again from a cleared list.
                Log.Error($"Failed to report Citrix stats", e);
            }
        }

        private void FillStats()
        {
            // The list is cleared first so the report holds only this cycle's connections, even
            // when the method returns early below.
            _stats.State.ConnectionsStats.Clear();
            // Without an ITreeFilter the assigned connections cannot be chosen, so nothing is
            // collected this cycle and DoJob reports nothing.
            var treeFilter = ServiceDirector.TryGetService<ITreeFilter>();
            if (treeFilter == null)
            {
                Log.Warn("Tree Filter is missing");
                return;
            }

            // The filters run in order: XenDesktop connections only, then those the tree filter
            // assigns, then connected ones. ToList materialises the result before the loop.
            var connections = _recordsDB.QueryTable<paXDSiteConnection>("Folders").Where(c => c.IsXenDesktop).Where(c => treeFilter.IsExtensionConnectionAssigned(c)).Where(c => c.IsConnected).ToList();
            foreach (var connection in connections)
            {
                // ObviNex connections report full and incremental collection separately; the
                // others get one time counter and one request counter per resource type.
                if (connection.IsObviNex)
                {
                    _stats.State.ConnectionsStats.Add(GetObviNexConnectionStats(connection));
                }
                else
                {
                    // Each ...Time value is the current PerfData value of the matching
                    // CVADDataCollection property, or 0 if that property is absent. Each
                    // ...Requests value is the same kind of number rounded to an int.
                    // LastSuccessfulCollectionTime is read directly as a DateTime and does not go
                    // through GetNullableData.
                    var connectionStats = new ConnectionStatistics
                        {
                            LastSuccessfulCollectionTime = connection.GetPropertyData<DateTime>("CVADLastSuccessfulDataCollection"),

                            TotalTime = GetCounter(connection, "CVADDataCollectionTotalTime"),

                            ApplicationsTime = GetCounter(connection, "CVADDataCollectionApplicationsTime"),
                            ApplicationsRequests = GetCounterInt(connection, "CVADDataCollectionApplicationsRequests"),

                            ApplicationInstancesTime = GetCounter(connection, "CVADDataCollectionApplicationInstancesTime"),
                            ApplicationInstancesRequests = GetCounterInt(connection, "CVADDataCollectionApplicationInstancesRequests"),

                            CatalogsTime = GetCounter(connection, "CVADDataCollectionCatalogsTime"),
                            CatalogsRequests = GetCounterInt(connection, "CVADDataCollectionCatalogsRequests"),

                            CloudConnectorsTime = GetCounter(connection, "CVADDataCollectionCloudConnectorsTime"),
                            CloudConnectorsRequests = GetCounterInt(connection, "CVADDataCollectionCloudConnectorsRequests"),

                            DeliveryGroupsTime = GetCounter(connection, "CVADDataCollectionDeliveryGroupsTime"),
                            DeliveryGroupsRequests = GetCounterInt(connection, "CVADDataCollectionDeliveryGroupsRequests"),

                            MachinesTime = GetCounter(connection, "CVADDataCollectionMachinesTime"),
                            MachinesRequests = GetCounterInt(connection, "CVADDataCollectionMachinesRequests"),

                            ResourceLocationsTime = GetCounter(connection, "CVADDataCollectionResourceLocationsTime"),
                            ResourceLocationsRequests = GetCounterInt(connection, "CVADDataCollectionResourceLocationsRequests"),
                            SessionsTime = GetCounter(connection, "CVADDataCollectionSessionsTime"),
                            SessionsRequests = GetCounterInt(connection, "CVADDataCollectionSessionsRequests"),

                            ConnectionFailureLogsTime = GetCounter(connection, "CVADDataCollectionConnectionFailureLogsTime"),
                            ConnectionFailureLogsRequests = GetCounterInt(connection, "CVADDataCollectionConnectionFailureLogsRequests"),

                            ConnectionsTime = GetCounter(connection, "CVADDataCollectionConnectionsTime"),
                            ConnectionsRequests = GetCounterInt(connection, "CVADDataCollectionConnectionsRequests")
                        };
                    // Adds the identity, collector, state, retry and throttling fields that
                    // ObviNex stats also carry.
                    UpdateCommonConnectionStats(connectionStats, connection);

                    _stats.State.ConnectionsStats.Add(connectionStats);
                }
            }
        }

        /// <summary>
        /// Timestamps go through GetNullableData, so an unset time is reported as null. Catalogs,
        /// cloud connectors, delivery groups and resource locations have only full counters; the
        /// other resource types have both full and incremental ones.
        /// </summary>
        private static CollectionStatistics GetObviNexConnectionStats(paXDSiteConnection connection)
        {
            var connectionStats = new CollectionStatistics
                                      {
                                          LastFullCollectionTime = GetNullableData<DateTime>(connection, "CVADLastFullDataCollection"),
                                          LastIncrementalCollectionTime = GetNullableData<DateTime>(connection, "CVADLastIncrementalDataCollection"),
                                          LastErrorCollectionTime = GetNullableData<DateTime>(connection, "CVADLastErrorDataCollection"),

                                          FullReloadTime = GetCounter(connection, "CVADDataCollectionFullReloadTime"),
                                          IncrementalReloadTime = GetCounter(connection, "CVADDataCollectionIncrementalReloadTime"),

                                          ApplicationsFullRequests = GetCounterInt(connection, "CVADDataCollectionApplicationsFullRequests"),
                                          ApplicationsIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionApplicationsIncrementalRequests"),
                                          ApplicationsFullTime = GetCounter(connection, "CVADDataCollectionApplicationsFullTime"),
                                          ApplicationsIncrementalTime = GetCounter(connection, "CVADDataCollectionApplicationsIncrementalTime"),

                                          ApplicationInstancesFullRequests = GetCounterInt(connection, "CVADDataCollectionApplicationInstancesFullRequests"),
                                          ApplicationInstancesIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionApplicationInstancesIncrementalRequests"),
                                          ApplicationInstancesFullTime = GetCounter(connection, "CVADDataCollectionApplicationInstancesFullTime"),
                                          ApplicationInstancesIncrementalTime = GetCounter(connection, "CVADDataCollectionApplicationInstancesIncrementalTime"),

                                          CatalogsFullRequests = GetCounterInt(connection, "CVADDataCollectionCatalogsFullRequests"),
                                          CatalogsFullTime = GetCounter(connection, "CVADDataCollectionCatalogsFullTime"),

                                          CloudConnectorsFullRequests = GetCounterInt(connection, "CVADDataCollectionCloudConnectorsFullRequests"),
                                          CloudConnectorsFullTime = GetCounter(connection, "CVADDataCollectionCloudConnectorsFullTime"),

                                          DeliveryGroupsFullRequests = GetCounterInt(connection, "CVADDataCollectionDeliveryGroupsFullRequests"),
                                          DeliveryGroupsFullTime = GetCounter(connection, "CVADDataCollectionDeliveryGroupsFullTime"),

                                          MachinesFullRequests = GetCounterInt(connection, "CVADDataCollectionMachinesFullRequests"),
                                          MachinesIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionMachinesIncrementalRequests"),
                                          MachinesFullTime = GetCounter(connection, "CVADDataCollectionMachinesFullTime"),
                                          MachinesIncrementalTime = GetCounter(connection, "CVADDataCollectionMachinesIncrementalTime"),

                                          ResourceLocationsFullRequests = GetCounterInt(connection, "CVADDataCollectionResourceLocationsFullRequests"),
                                          ResourceLocationsFullTime = GetCounter(connection, "CVADDataCollectionResourceLocationsFullTime"),

                                          SessionsFullRequests = GetCounterInt(connection, "CVADDataCollectionSessionsFullRequests"),
                                          SessionsIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionSessionsIncrementalRequests"),
                                          SessionsFullTime = GetCounter(connection, "CVADDataCollectionSessionsFullTime"),
                                          SessionsIncrementalTime = GetCounter(connection, "CVADDataCollectionSessionsIncrementalTime"),

                                          ConnectionFailureLogsFullRequests = GetCounterInt(connection, "CVADDataCollectionConnectionFailureLogsFullRequests"),
                                          ConnectionFailureLogsIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionConnectionFailureLogsIncrementalRequests"),
                                          ConnectionFailureLogsFullTime = GetCounter(connection, "CVADDataCollectionConnectionFailureLogsFullTime"),
                                          ConnectionFailureLogsIncrementalTime = GetCounter(connection, "CVADDataCollectionConnectionFailureLogsIncrementalTime"),

                                          ConnectionsFullRequests = GetCounterInt(connection, "CVADDataCollectionConnectionsFullRequests"),
                                          ConnectionsIncrementalRequests = GetCounterInt(connection, "CVADDataCollectionConnectionsIncrementalRequests"),
                                          ConnectionsFullTime = GetCounter(connection, "CVADDataCollectionConnectionsFullTime"),
                                          ConnectionsIncrementalTime = GetCounter(connection, "CVADDataCollectionConnectionsIncrementalTime"),
                                      };
            UpdateCommonConnectionStats(connectionStats, connection);

            return connectionStats;
        }

        /// <summary>
        /// Takes the ConnectionDetails type so that ConnectionStatistics and CollectionStatistics
        /// share one filling path. State is the Tag of the CVADDataCollectionState PerfData, and
        /// the numeric fields use GetCounterInt, so missing properties give 0.
        /// </summary>
        private static void UpdateCommonConnectionStats(ConnectionDetails stats, paXDSiteConnection connection)
        {
            stats.ConnectionId = connection.ObjectGuid;
            stats.ConnectionName = connection.sName;
            stats.DataCollector = connection.GetPropertyData<string>("CVADDataCollectionMachine");
            stats.State = connection.GetPropertyData<PerfData>("CVADDataCollectionState").Tag;
            stats.RetryCount = GetCounterInt(connection, "CVADDataCollectionRetryCount");
            stats.RetryCountLastHour = GetCounterInt(connection, "CVADDataCollectionRetryCountLastHour");
            stats.MachinesThrottlingErrors = GetCounterInt(connection, "CVADDataCollectionMachinesThrottlingErrors");
            stats.SessionsThrottlingErrors = GetCounterInt(connection, "CVADDataCollectionSessionsThrottlingErrors");
            stats.ApplicationsThrottlingErrors = GetCounterInt(connection, "CVADDataCollectionApplicationsThrottlingErrors");
            stats.ApplicationInstancesThrottlingErrors = GetCounterInt(connection, "CVADDataCollectionApplicationInstancesThrottlingErrors");
        }

        /// <summary>
        /// A default DateTime value, which here means the property is unset, becomes null; any
        /// other value is returned unchanged.
        /// </summary>
        private static DateTime? GetNullableData<T>(paRecord paRecord, string propertyName) where T : struct
        {
            var val = paRecord.GetPropertyData<DateTime>(propertyName);
            if (val == default(DateTime))
            {
                return null;
            }

            return val;
        }

        private static float GetCounter(paRecord paRecord, string propertyName)
        {
            // Returns 0 when the property holds no PerfData, so a missing counter reads the same
            // as a zero one.
            return paRecord.GetPropertyData<PerfData>(propertyName)?.fCurrentValue ?? 0;
        }
        
        private static int GetCounterInt(paRecord paRecord, string propertyName)
        {
            // Math.Round with no mode rounds halves to even: 2.5 gives 2, 3.5 gives 4 and 2.6
            // gives 3.
            return (int)Math.Round(GetCounter(paRecord, propertyName));
        }
    }
}
