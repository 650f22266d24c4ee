/*
 * Every five minutes, reads data-collection statistics from the XenDesktop site connections in the
 * Folders table of the Main records database and reports them through the statistics controller.
 * The constructor builds one stat model whose State list is reused: each DoJob run clears and
 * refills it in FillCitrixStats, then reports it only if at least one connection was added.
 * Connections flagged IsObviNex get a CollectionStatistics with separate full and incremental
 * figures, the others a ConnectionStatistics, and both get their shared fields from
 * FillCommonProps. Numeric properties come from PerfData current values, and a missing one counts
 * as zero.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Stats;
using log4net;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FolderTreeSync
{
	internal class CitrixStatsScheduleJob : RepetitiveJob
	{
		private readonly IRecordsDB _recordsDB;
		/// <summary>
		/// Null when building the model failed, in which case every DoJob run returns at once;
		/// otherwise its State.ConnectionsStats list is shared by all runs and rebuilt on each one.
		/// </summary>
		private readonly StatModel<StatsReport> _citrixStatsModel;
		private static readonly ILog Log = LogManager.GetLogger("CitrixStatsScheduleJob");

		public CitrixStatsScheduleJob(IClusterController controller)
		{
			// The catalog entry keyed Main is looked up once here; the controller itself is not
			// kept.
			_recordsDB = controller.Cluster.DBCatalog["Main"];
			_citrixStatsModel = BuildCitrixStatsModel();
		}

		private StatModel<StatsReport> BuildCitrixStatsModel()
		{
			try
			{
				// One key, stats, is registered under module CitrixDataCollection in the Common
				// group, and its selector returns the whole report object, so the full State is
				// what gets reported.
				var model = new ModelBuilder<StatsReport>().Module("CitrixDataCollection").Group(StatGroup.Common).AppendKeyValue<StatsReport>("stats", (m) => (m)).BuildStatModel();
				model.Level = LogLevel.Info;
				// The list must exist before the first run, because FillCitrixStats clears it and
				// DoJob calls Any on it without checking for null.
				model.State.ConnectionsStats = new List<ConnectionDetails>();
				return model;
			}
			catch (Exception)
			{
				// Any failure while building is swallowed and gives null, which turns the job into
				// a no-op rather than failing construction.
				return null;
			}
		}

		protected override TimeSpan GetJobInterval()
		{
			return TimeSpan.FromMinutes(5);
		}

		protected override void DoJob(CancellationToken token)
		{
			try
			{
				if (_citrixStatsModel == null)
				{
					return;
				}
				// Refilling before the Any check means that a run with no matching connections, or
				// with no tree filter, reports nothing instead of resending the previous run's
				// list.
				FillCitrixStats();
				if (_citrixStatsModel.State.ConnectionsStats.Any())
				{
					// If no controller is available the collected stats are dropped for this run;
					// the list is rebuilt on the next run anyway.
					var statsController = StatsController.GetController();
					var models = new List<IStatModel>() { _citrixStatsModel };
					statsController?.ReportStats(models);
				}
			}
			catch (Exception ex)
			{
				// Failures from reading properties or reporting are logged here and do not
				// propagate out of DoJob.
				Log.Error("Failed to report Citrix stats", ex);
			}
		}

		private void FillCitrixStats()
		{
			// Clearing first keeps only this run's connections in the report; it also leaves the
			// list empty when the tree filter is missing and the method returns early.
			_citrixStatsModel.State.ConnectionsStats.Clear();
			// The filter is resolved on every run, so if it is unavailable now it is looked up
			// again five minutes later.
			var treeFilter = ServiceDirector.TryGetService<ITreeFilter>(null);
			if (treeFilter == null)
			{
				Log.Warn("Tree Filter is missing");
				return;
			}
			// A connection is kept only if it is XenDesktop, assigned according to the tree
			// filter, and connected; the query is fully evaluated into a list before any stats are
			// built.
			foreach (var connection in (from c in _recordsDB.QueryTable<paXDSiteConnection>("Folders") where c.IsXenDesktop where treeFilter.IsExtensionConnectionAssigned(c) where c.IsConnected select c).ToList<paXDSiteConnection>())
			{
				paXDSiteConnection siteConnection = connection;
				// ObviNex connections carry separate full and incremental counters and timestamps,
				// so they use a different stats type from the single set of time and request
				// figures built below.
				if (siteConnection.IsObviNex)
				{
				_citrixStatsModel.State.ConnectionsStats.Add(CreateObviNexStats(siteConnection));
				}else{
				// Times stay as float current values, while request counts are rounded to whole
				// numbers. LastSuccessfulCollectionTime is read directly, so a missing value is
				// not turned into null the way the timestamps in CreateObviNexStats are.
				var stats = new ConnectionStatistics
				{
					LastSuccessfulCollectionTime = siteConnection.GetPropertyData<DateTime>("CVADLastSuccessfulDataCollection"),
					TotalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionTotalTime"),
					ApplicationsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationsTime"),
					ApplicationsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationsRequests"),
					ApplicationInstancesTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationInstancesTime"),
					ApplicationInstancesRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationInstancesRequests"),
					CatalogsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionCatalogsTime"),
					CatalogsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionCatalogsRequests"),
					CloudConnectorsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionCloudConnectorsTime"),
					CloudConnectorsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionCloudConnectorsRequests"),
					DeliveryGroupsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionDeliveryGroupsTime"),
					DeliveryGroupsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionDeliveryGroupsRequests"),
					MachinesTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionMachinesTime"),
					MachinesRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionMachinesRequests"),
					ResourceLocationsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionResourceLocationsTime"),
					ResourceLocationsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionResourceLocationsRequests"),
					SessionsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionSessionsTime"),
					SessionsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionSessionsRequests"),
					ConnectionFailureLogsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionFailureLogsTime"),
					ConnectionFailureLogsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionFailureLogsRequests"),
					ConnectionsTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionsTime"),
					ConnectionsRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionsRequests")
				};
				// Both stats types are ConnectionDetails, so identity, state, retry counts and
				// throttling errors are set by the one shared method after the type-specific
				// fields.
				FillCommonProps(stats, siteConnection);
				_citrixStatsModel.State.ConnectionsStats.Add(stats);
				}
			}
		}

		private static CollectionStatistics CreateObviNexStats(paXDSiteConnection siteConnection)
		{
			// Timestamps equal to default(DateTime) become null. Catalogs, cloud connectors,
			// delivery groups and resource locations have only full-collection counters here;
			// applications, application instances, machines, sessions, connection failure logs and
			// connections have both full and incremental ones, plus overall full and incremental
			// reload times.
			var stats = new CollectionStatistics
			{
				LastFullCollectionTime = GetNullableDateTimeProperty(siteConnection, "CVADLastFullDataCollection"),
				LastIncrementalCollectionTime = GetNullableDateTimeProperty(siteConnection, "CVADLastIncrementalDataCollection"),
				LastErrorCollectionTime = GetNullableDateTimeProperty(siteConnection, "CVADLastErrorDataCollection"),
				FullReloadTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionFullReloadTime"),
				IncrementalReloadTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionIncrementalReloadTime"),
				ApplicationsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationsFullRequests"),
				ApplicationsIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationsIncrementalRequests"),
				ApplicationsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationsFullTime"),
				ApplicationsIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationsIncrementalTime"),
				ApplicationInstancesFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationInstancesFullRequests"),
				ApplicationInstancesIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationInstancesIncrementalRequests"),
				ApplicationInstancesFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationInstancesFullTime"),
				ApplicationInstancesIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionApplicationInstancesIncrementalTime"),
				CatalogsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionCatalogsFullRequests"),
				CatalogsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionCatalogsFullTime"),
				CloudConnectorsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionCloudConnectorsFullRequests"),
				CloudConnectorsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionCloudConnectorsFullTime"),
				DeliveryGroupsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionDeliveryGroupsFullRequests"),
				DeliveryGroupsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionDeliveryGroupsFullTime"),
				MachinesFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionMachinesFullRequests"),
				MachinesIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionMachinesIncrementalRequests"),
				MachinesFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionMachinesFullTime"),
				MachinesIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionMachinesIncrementalTime"),
				ResourceLocationsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionResourceLocationsFullRequests"),
				ResourceLocationsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionResourceLocationsFullTime"),
				SessionsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionSessionsFullRequests"),
				SessionsIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionSessionsIncrementalRequests"),
				SessionsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionSessionsFullTime"),
				SessionsIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionSessionsIncrementalTime"),
				ConnectionFailureLogsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionFailureLogsFullRequests"),
				ConnectionFailureLogsIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionFailureLogsIncrementalRequests"),
				ConnectionFailureLogsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionFailureLogsFullTime"),
				ConnectionFailureLogsIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionFailureLogsIncrementalTime"),
				ConnectionsFullRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionsFullRequests"),
				ConnectionsIncrementalRequests = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionConnectionsIncrementalRequests"),
				ConnectionsFullTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionsFullTime"),
				ConnectionsIncrementalTime = GetNumericPropertyValue(siteConnection, "CVADDataCollectionConnectionsIncrementalTime")
			};
			FillCommonProps(stats, siteConnection);
			return stats;
		}

		/// <summary>
		/// Sets the fields every ConnectionDetails shares, keyed by the connection's ObjectGuid and
		/// name. State is the Tag of the PerfData stored under CVADDataCollectionState rather than
		/// a numeric value, and the retry and throttling counts go through the same rounding as the
		/// request counts.
		/// </summary>
		private static void FillCommonProps(ConnectionDetails stats, paXDSiteConnection siteConnection)
		{
			stats.ConnectionId = siteConnection.ObjectGuid;
			stats.ConnectionName = siteConnection.sName;
			stats.DataCollector = siteConnection.GetPropertyData<string>("CVADDataCollectionMachine");
			stats.State = siteConnection.GetPropertyData<PerfData>("CVADDataCollectionState").Tag;
			stats.RetryCount = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionRetryCount");
			stats.RetryCountLastHour = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionRetryCountLastHour");
			stats.MachinesThrottlingErrors = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionMachinesThrottlingErrors");
			stats.SessionsThrottlingErrors = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionSessionsThrottlingErrors");
			stats.ApplicationsThrottlingErrors = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationsThrottlingErrors");
			stats.ApplicationInstancesThrottlingErrors = GetNumericPropertyValueIntRounded(siteConnection, "CVADDataCollectionApplicationInstancesThrottlingErrors");
		}

		/// <summary>
		/// Treats default(DateTime), which is DateTime.MinValue, as meaning no collection has
		/// happened: that value gives null, and any other time is returned unchanged.
		/// </summary>
		private static DateTime? GetNullableDateTimeProperty(paRecord record, string key)
		{
			var time = record.GetPropertyData<DateTime>(key);
			return ((time == default(DateTime)) ? (DateTime?)null : time);
		}

		/// <summary>
		/// Reads the PerfData stored under key and returns its fCurrentValue; when no PerfData is
		/// found the null-conditional access gives null and the result is 0, so absent counters
		/// report as zero instead of throwing.
		/// </summary>
		private static float GetNumericPropertyValue(paRecord record, string key)
		{
			var sessionExtensionData = record.GetPropertyData<PerfData>(key);
			return sessionExtensionData?.fCurrentValue ?? 0;
		}

		private static int GetNumericPropertyValueIntRounded(paRecord record, string key)
		{
			// Math.Round by default rounds halves to the even neighbour, so 2.5 gives 2, 3.5 gives
			// 4 and 2.6 gives 3; the already whole result is then cast to int.
			return (int)Math.Round(GetNumericPropertyValue(record, key));
		}
	}
}
