/*
 * Periodically reads the Horizon health counters stored on each connected Horizon site connection,
 * and reports them as a diagnostic event only when they differ from the previous cycle. The
 * constructor binds the job to the cluster's "Main" records database and sets a 100-second default
 * interval, which GetJobInterval hands to the RepetitiveJob base. DoJob runs the collection, which
 * queries the folder table, builds one snapshot per connection, compares its hash with the one
 * kept from the last cycle, and reports through StatsController.
 */
using HorizonCommon.HorizonObjects;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class HorizonStatsScheduleJob : RepetitiveJob
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HorizonStatsScheduleJob");
        /// <summary>
        /// Used as seconds: the constructor turns it into the default 100-second job interval.
        /// </summary>
        private const int iFetchTaskTimeout = 100;
        /// <summary>
        /// Set once in the constructor; the collection queries its "Folders" table for site
        /// connections.
        /// </summary>
        protected IRecordsDB recordsDB;
        private TimeSpan mHorizonErrorsInterval;
        /// <summary>
        /// Maps a connection ID to the hash code of the last snapshot built for it. Nothing here
        /// removes entries, so IDs of connections that drop out of the query stay for the life of
        /// the job.
        /// </summary>
        private Dictionary<string, int> htHorizonPollingErrorCount = new Dictionary<string, int>();
        /// <summary>
        /// Can be reassigned after construction; GetJobInterval reads it on each call.
        /// </summary>
        public TimeSpan HorizonErrorsInterval
        {
            get
            {
                return mHorizonErrorsInterval;
            }
            set
            {
                mHorizonErrorsInterval = value;
            }
        }
        public HorizonStatsScheduleJob(IClusterController cluster)
        {
            this.recordsDB = cluster.Cluster.DBCatalog["Main"];
            HorizonErrorsInterval = TimeSpan.FromSeconds(iFetchTaskTimeout);
        }
        /// <summary>
        /// GetJobInterval
        /// </summary>
        protected override TimeSpan GetJobInterval()
        {
            return HorizonErrorsInterval;
        }

        /// <summary>
        /// DoJob
        /// </summary>
        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // The collection catches and logs its own exceptions, so this handler only sees
                // what escapes that method. The cancellation token is not passed on, so it does
                // not cut a running pass short.
                this.CollectHorizonErrorsInternalAsync();
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while collecting folder stats.", ex);
            }
        }
        /// <summary>
        /// Collects the health counters of the connected Horizon connections and reports them when they changed.
        /// </summary>
        private void CollectHorizonErrorsInternalAsync()
        {
            try
            {
                // Null when no tree-filter service is available; the query then keeps every
                // connected Horizon connection instead of only the assigned ones.
                var viewFilter = ServiceDirector.TryGetService<ITreeFilter>();
                // Three filters: Horizon connections only, connected ones only, and, when a filter
                // service exists, those it reports as assigned. The query is deferred until Any
                // and the loop enumerate it.
                var horizonConnections = recordsDB.QueryTable<paXDSiteConnection>("Folders").Where(c => c.IsHorizon)
                     .Where(c => c.IsConnected)
                     .Where(siteConnection => viewFilter == null || viewFilter.IsExtensionConnectionAssigned(siteConnection));
                if (horizonConnections.Any())
                {
                    foreach (var siteConnection in horizonConnections)
                    {
                        // Each counter is read as a PerfData property; a missing property or one
                        // of another type yields 0 through the null-conditional and ??, and the
                        // current value is cast to int or long. Snapshot member names differ from
                        // the stored keys in places, e.g. "CUHorizonPoolDataCollection" fills
                        // PoolDataCollectionErrors.
                        var currentStats = new HorizonCommon.HorizonObjects.DataCollectionHorizonFaultsState
                        {
                            ConnectionErrors = (int)((siteConnection.GetPropertyData("CUHorizonConnectionErrors") as PerfData)?.fCurrentValue ?? 0),
                            ConnectivityDataCollection = (int)((siteConnection.GetPropertyData("CUHorizonConnectivityDataCollection") as PerfData)?.fCurrentValue ?? 0),
                            InfrastructureDataCollection = (int)((siteConnection.GetPropertyData("CUHorizonInfrastructureDataCollection") as PerfData)?.fCurrentValue ?? 0),
                            LongestModelQuerySec = (long)((siteConnection.GetPropertyData("CUHorizonLongestModelQuery") as PerfData)?.fCurrentValue ?? 0),
                            MachineDataCollectionErrors = (int)((siteConnection.GetPropertyData("CUHorizonMachineDataCollection") as PerfData)?.fCurrentValue ?? 0),
                            SessionNotAuthenticatedErrors = (int)((siteConnection.GetPropertyData("CUHorizonSessionNotAuthenticatedErrors") as PerfData)?.fCurrentValue ?? 0),
                            PoolDataCollectionErrors = (int)((siteConnection.GetPropertyData("CUHorizonPoolDataCollection") as PerfData)?.fCurrentValue ?? 0),
                            LastFetchDataDurationSec = (long)((siteConnection.GetPropertyData("CUHorizonLastCollectionDuration") as PerfData)?.fCurrentValue ?? 0),
                            TotalErrors = (int)((siteConnection.GetPropertyData("CUHorizonErrors") as PerfData)?.fCurrentValue ?? 0),
                            SessionDataCollectionErrors = (int)((siteConnection.GetPropertyData("CUHorizonSessionDataCollection") as PerfData)?.fCurrentValue ?? 0),
                            TimeoutErrors = (int)((siteConnection.GetPropertyData("CUHorizonTimeoutErrors") as PerfData)?.fCurrentValue ?? 0),
                            MaxFetchDataDurationSec = (long)((siteConnection.GetPropertyData("CUHorizonMaxCollectionDuration") as PerfData)?.fCurrentValue ?? 0),
                            RequestedEntityDoesntExist = (int)((siteConnection.GetPropertyData("CUHorizonRequestedEntityDoesntExist") as PerfData)?.fCurrentValue ?? 0)
                        };

                        // Change detection rests on this hash alone, so it depends on how
                        // DataCollectionHorizonFaultsState computes GetHashCode; snapshots with
                        // equal hashes count as unchanged.
                        int currentStatHashCode = currentStats.GetHashCode();

                        // Starts true so a connection seen for the first time is always reported.
                        // Example: cycle 1 gives hash 42, which is added and reported; cycle 2
                        // gives 42 again and is skipped; cycle 3 gives 57, which replaces it and
                        // is reported.
                        bool bChanged = true;
                        if (htHorizonPollingErrorCount.TryGetValue(siteConnection.ID, out var val))
                        {
                            bChanged = val != currentStatHashCode;
                            // The new hash is stored before reporting, so if no controller is
                            // available or the report throws, this change is not reported again
                            // unless the counters change once more.
                            htHorizonPollingErrorCount[siteConnection.ID] = currentStatHashCode;
                        }
                        else
                        {
                            htHorizonPollingErrorCount.Add(siteConnection.ID, currentStatHashCode);
                        }

                        if (bChanged)
                        {
                            // The stored value is read as DateTime ticks in UTC, and the elapsed
                            // minutes keep their fraction, e.g. a timestamp 90 seconds old gives
                            // 1.5.
                            long lastSuccessfullCycle = siteConnection.GetPropertyData<long>("CUHorizonLastSuccessfullCycleTimestamp");
                            DateTime dtLastSuccessfullCycle = new DateTime(lastSuccessfullCycle, DateTimeKind.Utc);
                            double totalMinsAfterLastSuccessfullCycle = DateTime.UtcNow.Subtract(dtLastSuccessfullCycle).TotalMinutes;
                            // Nothing is sent when no controller is available. The tuples pair
                            // each stored counter name with the snapshot value, plus one extra
                            // entry for the elapsed minutes, and the connection's ToString names
                            // the source.
                            StatsController.GetController()?.ReportEvent("HorizonHealthDiagnostic", siteConnection.ToString(), null, new Tuple<string, object>[]
                            {
                            new Tuple<string,object>("CUHorizonErrors", currentStats.TotalErrors),
                            new Tuple<string,object>("CUHorizonLongestModelQuery", currentStats.LongestModelQuerySec),
                            new Tuple<string,object>("CUHorizonConnectionErrors", currentStats.ConnectionErrors),
                            new Tuple<string,object>("CUHorizonLastCollectionDuration", currentStats.LastFetchDataDurationSec ),
                            new Tuple<string, object>("CUHorizonConnectivityDataCollection", currentStats.ConnectivityDataCollection),
                            new Tuple<string, object>("CUHorizonPoolDataCollection", currentStats.PoolDataCollectionErrors),
                            new Tuple<string, object>("CUHorizonSessionDataCollection", currentStats.SessionDataCollectionErrors),
                            new Tuple<string, object>("CUHorizonInfrastructureDataCollection", currentStats.InfrastructureDataCollection),
                            new Tuple<string, object>("CUHorizonMachineDataCollection", currentStats.MachineDataCollectionErrors),
                            new Tuple<string, object>("CUHorizonSessionNotAuthenticatedErrors", currentStats.SessionNotAuthenticatedErrors),
                            new Tuple<string, object>("CUHorizonTimeoutErrors", currentStats.TimeoutErrors),
                            new Tuple<string, object>("CUHorizonMaxCollectionDuration", currentStats.MaxFetchDataDurationSec),
                            new Tuple<string, object>("CUHorizonRequestedEntityDoesntExist", currentStats.RequestedEntityDoesntExist),
                            new Tuple<string, object>("ElapsedTimeFromLastSuccessfullCycleMin",totalMinsAfterLastSuccessfullCycle)
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception from any connection ends the loop, so the remaining connections are
                // skipped until the next cycle and their stored hashes stay as they were.
                log.Error("An error occurred while Report Event: ", ex);
            }
        }
    }
}
