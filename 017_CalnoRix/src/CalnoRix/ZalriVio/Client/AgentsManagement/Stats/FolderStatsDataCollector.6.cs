/*
 * Builds statistics records for a folder from agent records: cloud connector counts, Horizon
 * connection server aggregates, and XenDesktop delivery group counters. Each method creates a
 * fresh ZalriVioRecordData with STATS and an empty string, then fills it through
 * AddOrUpdateProperty, wrapping most numbers with Stat(). Most predicates and selectors come from
 * the shared DelegateCache.Instance, while the filter objects are built per call with a Mask of 7.
 * The three methods share no state, and each returns its own record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.XenDesktop;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public partial class FolderStatsDataCollector
	{
		/// <summary>
		/// Counts connectors three ways over the same recordSet: those matching the context's
		/// IsExcluded predicate, all records, and those DelegateCache reports as active. Each Count
		/// enumerates recordSet again.
		/// </summary>
		private ZalriVioRecordData CollectCloudConnectorStats(IEnumerable<paRecord> recordSet)
		{
			CloudConnectorStatsContext connectorContext = new CloudConnectorStatsContext();
			// Mask is assigned before the context's predicate is passed to Count below.
			connectorContext.Mask = 7;
			ZalriVioRecordData zalriVioRecordData = new ZalriVioRecordData(STATS, string.Empty);
			zalriVioRecordData.AddOrUpdateProperty("CloudConnectors", recordSet.Count(connectorContext.IsExcluded).Stat());
			zalriVioRecordData.AddOrUpdateProperty("ConnectorCount", recordSet.Count().Stat());
			zalriVioRecordData.AddOrUpdateProperty("ConnectedCloudConnectors", recordSet.Count(DelegateCache.Instance.IsConnectorActive).Stat());
			return zalriVioRecordData;
		}

		private ZalriVioRecordData CollectHorizonStats(IEnumerable<paRecord> recordSet)
		{
			ExcludedAssociationFilter associationFilter = new ExcludedAssociationFilter();
			associationFilter.Mask = 7;
			ZalriVioRecordData zalriVioRecordData = new ZalriVioRecordData(STATS, string.Empty);
			// Materialises the input once, reusing it if it is already an array, so the many
			// Count, Select and Where passes below do not re-enumerate a lazy sequence.
			paRecord[] array = recordSet as paRecord[] ?? recordSet.ToArray();
			// Only healthy servers feed the CU* metrics below. Server count, max connections,
			// total connections and the association counts use every record in array. For example,
			// 3 servers with 2 healthy give HzConnectionServers 3 and HzHealthyConnectionServers
			// 2.
			List<paRecord> list = array.Where(DelegateCache.Instance.IsHzServerHealthy).ToList();
			zalriVioRecordData.AddOrUpdateProperty("HzConnectionServers", array.Count().Stat());
			zalriVioRecordData.AddOrUpdateProperty("HzHealthyConnectionServers", list.Count.Stat());
			zalriVioRecordData.AddOrUpdateProperty("HzMaxConnectionCount", array.Select(DelegateCache.Instance.GetMaxConnectionStat).AggMax());
			// The per-server total connection stats are combined with AggSum, and that result is
			// passed through Avg before it is stored.
			zalriVioRecordData.AddOrUpdateProperty("HzTotalConnections", array.Select(DelegateCache.Instance.GetTotalConnectionStat).AggSum().Avg());
			zalriVioRecordData.AddOrUpdateProperty("BrokersWithVDACount", array.Count(DelegateCache.Instance.IsAssociationMaskFour).Stat());
			zalriVioRecordData.AddOrUpdateProperty("UnmanagedBrokersCount", array.Count(associationFilter.IsNotAssociated).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonErrors", list.Sum(DelegateCache.Instance.GetHorizonErrors).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonConnectionErrors", list.Sum(DelegateCache.Instance.GetHorizonConnectionErrors).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonConnectivityDataCollection", list.Sum(DelegateCache.Instance.GetHorizonConnectivityData).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonInfrastructureDataCollection", list.Sum(DelegateCache.Instance.GetHorizonInfrastructureData).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonMachineDataCollection", list.Sum(DelegateCache.Instance.GetHorizonMachineData).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonPoolDataCollection", list.Sum(DelegateCache.Instance.GetHorizonPoolData).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonSessionDataCollection", list.Sum(DelegateCache.Instance.GetHorizonSessionData).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonLastCollectionDuration", list.Sum(DelegateCache.Instance.GetHorizonLastCollectionDuration).Stat());
			// This one and the two Max calls below take the largest value among the healthy
			// servers. The other CU* figures are summed across them.
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonLongestModelQuery", list.Max(DelegateCache.Instance.GetHorizonLongestModelQuery).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonSessionNotAuthenticatedErrors", list.Sum(DelegateCache.Instance.GetHorizonSessionNotAuthenticatedErrors).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonTimeoutErrors", list.Sum(DelegateCache.Instance.GetHorizonTimeoutErrors).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonMaxCollectionDuration", list.Max(DelegateCache.Instance.GetHorizonMaxCollectionDuration).Stat());
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonRequestedEntityDoesntExist", list.Max(DelegateCache.Instance.GetHorizonRequestedEntityMissing).Stat());
			// Takes the first timestamp, in healthy-list order, that passes HasCycleTimestamp. If
			// none does, FirstOrDefault yields 0. Unlike the other values, it is stored as a raw
			// long without Stat().
			long lastSuccessfulCycleTimestamp = list.Select(DelegateCache.Instance.GetHorizonLastSuccessfulCycleTimestamp).FirstOrDefault(DelegateCache.Instance.HasCycleTimestamp);
			zalriVioRecordData.AddOrUpdateProperty("CUHorizonLastSuccessfullCycleTimestamp", lastSuccessfulCycleTimestamp);
			return zalriVioRecordData;
		}

		/// <summary>
		/// Static, so it uses only the given folder record and the connection error count supplied
		/// by the caller.
		/// </summary>
		private static ZalriVioRecordData CollectXenDesktopStats(paRecord zalriVioFolderRecord, int connectionErrorCount)
		{
			// The writer gets its Source and Target before any counter name is handed to
			// WriteCounter. stats refers to the same Target object, so the properties added
			// afterwards land in the same record.
			CounterPropertyWriter counterWriter = new CounterPropertyWriter();
			counterWriter.Source = zalriVioFolderRecord;
			counterWriter.Target = new ZalriVioRecordData(STATS, string.Empty);
			ZalriVioRecordData stats = counterWriter.Target;
			((IEnumerable<string>)new []
			{
				"xdTotalDesktops",
				"FolderxdUserSessions",
				"xdDesktopsInUse",
				"xdDesktopsAvailable",
				"xdDesktopsDisconnected",
				"xdDesktopsNeverRegistered",
				"xdDesktopsPreparing",
				"xdDesktopsUnregistered",
				"xdFailedMachines",
				"xdUserConnectionFailuresPerHour",
				"XDFolderPublishedInstancesInUse",
				"XDFolderDesktopInstancesInUse",
				"XDFolderPublishedAppsInUse",
				"xdPublishedApplications",
				"XDFolderInUsePublishedRatio",
				"CVADSuccessfulLaunchAttempts5min",
				"CVADSuccessfulLaunchAttempts15min",
				"CVADFailedLaunchAttempts5min",
				"CVADFailedLaunchAttempts15min",
				"CVADLaunchAttempts5min",
				"CVADLaunchAttempts15min",
				"CVADLaunchAttemptsFailureRate5min",
				"CVADLaunchAttemptsFailureRate15min"
			}).ForEach(counterWriter.WriteCounter);
			// A constant 1 for this folder's delivery group.
			stats.AddOrUpdateProperty("xdDeliveryGroups", 1.Stat());
			// Case-insensitive match against the enum name, so "available" gives 1. A missing or
			// null property compares unequal and gives 0.
			bool isAvailable = string.Equals(zalriVioFolderRecord.GetPropertyData<string>("xdDeliveryGroupAvailability"), MachineAvailabiltyEnum.Available.ToString(), StringComparison.OrdinalIgnoreCase);
			stats.AddOrUpdateProperty("xdDeliveryGroupsAvailable", (isAvailable ? 1 : 0).Stat());
			// These site and state properties are copied as raw values from the folder record
			// without Stat().
			stats.AddOrUpdateProperty("XDSiteGuid", zalriVioFolderRecord.GetPropertyValue("XDSiteGuid"));
			stats.AddOrUpdateProperty("xdSiteName", zalriVioFolderRecord.GetPropertyValue("xdSiteName"));
			stats.AddOrUpdateProperty("xdLicenseServerName", zalriVioFolderRecord.GetPropertyValue("xdLicenseServerName"));
			stats.AddOrUpdateProperty("xdEnabled", zalriVioFolderRecord.GetPropertyValue("xdEnabled"));
			stats.AddOrUpdateProperty("xdMaintenanceMode", zalriVioFolderRecord.GetPropertyValue("xdMaintenanceMode"));
			// Uses the caller's count rather than a property of the folder record.
			stats.AddOrUpdateProperty("CVADConnectionFailures15min", connectionErrorCount.Stat());
			return stats;
		}
	}
}
