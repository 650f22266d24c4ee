/*
 * Every five minutes, builds a statistics snapshot of the data-collection health of each connected
 * XenDesktop site connection and reports it through the stats controller. The constructor takes
 * the main database and builds one StatModel<DZS>, whose State.ConnectionsStats list is reused
 * across cycles. Each DoJob clears that list and refills it with one FAS per qualifying connection
 * from the Folders table. It reports the model only if the list is non-empty. Perf values are read
 * through two helpers: one turns a missing PerfData into zero, and the other rounds counts to
 * integers.
 */
using buRegular;

using ZalriVio.Common.Enums;
using ZalriVio.Configuration.Client.Common;
using ZalriVio.Configuration.Client.Common.Models;

using log4net;

using Newtonsoft.Json;

using CalnoRix;
using CalnoRix.Common;
using CalnoRix.Common.Extensions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Agents.AgentsManager.Communication;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.XenDesktop.DataCollection;
using CalnoRix.ZalriVio.Instructions.Data.Actions.Agent.Wts;
using CalnoRix.ZalriVio.Messages.Messages.Records.Events;
using CalnoRix.ZalriVio.Modules.Logging.Models.DataCollectValues;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Modules;
using CalnoRix.Services;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace A
{
    internal class PYS : RepetitiveJob
    {
        private readonly IRecordsDB _mainDatabase;
        /// <summary>
        /// Null when building the model failed; DoJob then returns immediately on every cycle.
        /// </summary>
        private readonly StatModel<DZS> _statModel;
        private static readonly log4net.ILog _logger = LogManager.GetLogger("CitrixStatsScheduleJob");


        public PYS(IClusterController clusterController)
        {
            _mainDatabase = clusterController.Cluster.DBCatalog["Main"];
            _statModel = CreateStatModel();
        }

        /// <summary>
        /// Builds a model for module CitrixDataCollection, group 3, with key "stats" mapped to the
        /// model itself; any exception yields null, so the constructor does not fail.
        /// </summary>
        private StatModel<DZS> CreateStatModel()
        {
            try
            {
                var statModel = new ModelBuilder<DZS>()
                    .Module("CitrixDataCollection")
                    .Group(3)
                    .AppendKeyValue("stats", m => m)
                    .BuildStatModel();
                statModel.Level = LogLevel.Info;
                // The list must exist before CollectStatsFromRemoteNodes clears and fills it.
                statModel.State.ConnectionsStats = new List<FAS>();
                return statModel;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override TimeSpan GetJobInterval()
        {
            // Fixed at five minutes and not configurable.
            return TimeSpan.FromMinutes(5);
        }

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                if (_statModel == null)
                {
                    return;
                }
                CollectStatsFromRemoteNodes();
                // Nothing is reported when no connection qualified or the tree filter was missing,
                // since both cases leave the list empty.
                if (_statModel.State.ConnectionsStats.Any())
                {
                    // The same model instance is passed on every cycle; if no controller is
                    // available, the report is skipped.
                    StatsController.GetController()?.ReportStats(new List<IStatModel>
                    {
                        _statModel
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed to report Citrix stats", e);
            }
        }

        private void CollectStatsFromRemoteNodes()
        {
            // Cleared first so the report carries only this cycle's connections, including when
            // the method returns early.
            _statModel.State.ConnectionsStats.Clear();

            // The tree filter is resolved on each cycle; without it, no connection can be checked
            // for assignment.
            ITreeFilter treeFilter = ServiceDirector.TryGetService<ITreeFilter>();

            if (treeFilter == null)
            {
                _logger.Warn("Tree Filter is missing");
                return;
            }

            // Keeps XenDesktop connections that the tree filter reports as assigned and that are
            // connected; ToList runs the query before any model is built.
            foreach (paXDSiteConnection connection in _mainDatabase.QueryTable<paXDSiteConnection>("Folders")
                .Where(record => record.IsXenDesktop)
                .Where(treeFilter.IsExtensionConnectionAssigned).Where(record => record.IsConnected).ToList())
            {
                // Times are floats from GetPerfDataValue and counts are rounded ints from
                // GetPerfDataIntValue; DataCollector, State and LastSuccessfulCollectionTime are
                // read directly from the record.
                FAS model = new FAS
                {
                    ConnectionId = connection.ObjectGuid,
                    ConnectionName = connection.sName,
                    DataCollector = connection.GetPropertyData<string>("CVADDataCollectionMachine"),
                    State = connection.GetPropertyData<PerfData>("CVADDataCollectionState").Tag,
                    LastSuccessfulCollectionTime = connection.GetPropertyData<DateTime>("CVADLastSuccessfulDataCollection"),
                    TotalTime = GetPerfDataValue(connection, "CVADDataCollectionTotalTime"),
                    RetryCount = GetPerfDataIntValue(connection, "CVADDataCollectionRetryCount"),
                    RetryCountLastHour = GetPerfDataIntValue(connection, "CVADDataCollectionRetryCountLastHour"),
                    ApplicationsTime = GetPerfDataValue(connection, "CVADDataCollectionApplicationsTime"),
                    ApplicationsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionApplicationsRequests"),
                    ApplicationInstancesTime = GetPerfDataValue(connection, "CVADDataCollectionApplicationInstancesTime"),
                    ApplicationInstancesRequests = GetPerfDataIntValue(connection, "CVADDataCollectionApplicationInstancesRequests"),
                    CatalogsTime = GetPerfDataValue(connection, "CVADDataCollectionCatalogsTime"),
                    CatalogsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionCatalogsRequests"),
                    CloudConnectorsTime = GetPerfDataValue(connection, "CVADDataCollectionCloudConnectorsTime"),
                    CloudConnectorsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionCloudConnectorsRequests"),
                    DeliveryGroupsTime = GetPerfDataValue(connection, "CVADDataCollectionDeliveryGroupsTime"),
                    DeliveryGroupsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionDeliveryGroupsRequests"),
                    MachinesTime = GetPerfDataValue(connection, "CVADDataCollectionMachinesTime"),
                    MachinesRequests = GetPerfDataIntValue(connection, "CVADDataCollectionMachinesRequests"),
                    ResourceLocationsTime = GetPerfDataValue(connection, "CVADDataCollectionResourceLocationsTime"),
                    ResourceLocationsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionResourceLocationsRequests"),
                    SessionsTime = GetPerfDataValue(connection, "CVADDataCollectionSessionsTime"),
                    SessionsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionSessionsRequests"),
                    ConnectionFailureLogsTime = GetPerfDataValue(connection, "CVADDataCollectionConnectionFailureLogsTime"),
                    ConnectionFailureLogsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionConnectionFailureLogsRequests"),
                    ConnectionsTime = GetPerfDataValue(connection, "CVADDataCollectionConnectionsTime"),
                    ConnectionsRequests = GetPerfDataIntValue(connection, "CVADDataCollectionConnectionsRequests"),
                    MachinesThrottlingErrors = GetPerfDataIntValue(connection, "CVADDataCollectionMachinesThrottlingErrors"),
                    SessionsThrottlingErrors = GetPerfDataIntValue(connection, "CVADDataCollectionSessionsThrottlingErrors"),
                    ApplicationsThrottlingErrors = GetPerfDataIntValue(connection, "CVADDataCollectionApplicationsThrottlingErrors"),
                    ApplicationInstancesThrottlingErrors = GetPerfDataIntValue(connection, "CVADDataCollectionApplicationInstancesThrottlingErrors")
                };
                _statModel.State.ConnectionsStats.Add(model);
            }
        }

        /// <summary>
        /// Returns the fCurrentValue of the property's PerfData, or 0 when no PerfData is found.
        /// </summary>
        private static float GetPerfDataValue(paRecord connection, string property)
        {
            return connection.GetPropertyData<PerfData>(property)?.fCurrentValue ?? 0;
        }

        private static int GetPerfDataIntValue(paRecord connection, string property)
        {
            // Math.Round on the float, widened to double, rounds midpoints to even before the cast
            // to int, so 2.5 becomes 2 and 3.5 becomes 4.
            return (int)Math.Round(GetPerfDataValue(connection, property));
        }
    }
}
