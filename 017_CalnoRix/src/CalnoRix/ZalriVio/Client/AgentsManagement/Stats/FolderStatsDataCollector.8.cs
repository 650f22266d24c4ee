/*
 * Builds statistics records from folder-grouped data in the records database: per-farm scoreboards
 * for active resource folders, counts of unmanaged sessions, broker stats and UAG stats.
 * BuildFolderStats loads the qualifying folders once and registers their farm ids in the caller's
 * farms dictionary. It then lazily maps each folder through BuildFarmStats, which also reads the
 * caller's sessions dictionary keyed by folder ID. The session, broker and UAG builders group
 * query rows by a folder path and pass each group to MapToStats.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using static System.Extensions;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats {
	public partial class FolderStatsDataCollector {

		/// <summary>
		/// Counts the session records that pass both IsAssociationMaskClear and HasOwnerAccount and
		/// stores that number as the one UnmanagedHZSessions stat, so an empty group yields 0.
		/// </summary>
		private ZalriVioRecordData BuildUnmanagedSessionsStats(IEnumerable<paRecord> sessionRecords) {
			var unmanagedSessions = sessionRecords.Where(DelegateCache.Instance.IsAssociationMaskClear).Where(DelegateCache.Instance.HasOwnerAccount);

			var data = new ZalriVioRecordData(FolderStatsDataCollector.STATS, string.Empty);

			data.AddOrUpdateProperty("UnmanagedHZSessions", unmanagedSessions.Count().Stat());

			return data;
		}

		private IEnumerable<ZalriVioRecordData> BuildFolderStats(Dictionary<string, FarmInfo> farms, Dictionary<string, int> sessions) {

			// ToList runs the query once, so RegisterFarms and the later mapping work on the same
			// folder list.
			var hzStats = (from hz in this.recordsDB.QueryTable<paXDResourceFolder>("Folders")
						   where DelegateCache.Instance.IsActiveFolderType9(hz)
						   select hz).ToList();

			RegisterFarms(farms, hzStats);

			// The Select is deferred, so BuildFarmStats runs only when the caller enumerates the
			// result, and again on each re-enumeration. Farm registration has already run eagerly
			// by then.
			return hzStats.Select(folderData => this.BuildFarmStats(folderData, farms, sessions));

		}

		/// <summary>
		/// Passes each folder's hzFarmId to EnsureEntry on the shared farms dictionary and skips
		/// folders whose id is null or empty.
		/// </summary>
		private static void RegisterFarms(Dictionary<string, FarmInfo> farms, IEnumerable<paXDResourceFolder> folders) {
			foreach (var farm in folders) {
				string farmId = farm.GetPropertyData<string>("hzFarmId");
				if (!string.IsNullOrEmpty(farmId)) {
					EnsureEntry<FarmInfo>(farmId, farms);
				}
			}
		}

		private ZalriVioRecordData BuildFarmStats(paRecord folderData, Dictionary<string, FarmInfo> farms, Dictionary<string, int> sessions) {

			var scoreboard = new ZalriVioRecordData(FolderStatsDataCollector.STATS, string.Empty);
			var farmId = folderData.GetPropertyData<string>("hzFarmId");
			// A folder without a farm id still yields a record, only an empty one, so the output
			// keeps one record per folder.
			if (string.IsNullOrEmpty(farmId)) {
				return scoreboard;
			}
			scoreboard.AddOrUpdateProperty("hzFarmId", farmId);

			scoreboard.AddOrUpdateProperty("HzFarms", 1f.Stat());

			var availableMachines = folderData.GetProperty("HzAvailableMachines") as PerfData;
			float? availableMachinesValue = availableMachines?.fCurrentValue;

			var inMaintenance = folderData.GetProperty("HZMachinesInMaintenanceMode") as PerfData;

			var folderDataPoolId = folderData.GetProperty("hzPoolId") as string;
			float? dataFarms = availableMachinesValue;
			// GetValueOrDefault turns a missing value into 0, so the farm starts as available only
			// when the folder reports more than zero machines. For example, 3 gives true, while
			// null or 0 gives false.
			bool isFarmAvailalbe = dataFarms.GetValueOrDefault() > 0f & dataFarms.HasValue;

			// When the folder has a pool id, any child passing HasAvailableMachines can mark the
			// farm available even if the folder's own count is 0. The machine-count stats in the
			// else branch are not written for such folders.
			if (!folderDataPoolId.IsNullOrEmpty()) {

				if ((folderData as paXDResourceFolder)?.Children is IEnumerable<KeyValuePair<string, paRepositoryRecord>> children) {
					isFarmAvailalbe = isFarmAvailalbe | children.Any(DelegateCache.Instance.HasAvailableMachines);
				}
			}
			else {
				scoreboard.AddOrUpdateProperty("HzAvailableMachines", availableMachines?.Stat());
				scoreboard.AddOrUpdateProperty("HZMachinesInMaintenanceMode", inMaintenance?.Stat());

				var machinesInUse = folderData.GetProperty("HzMachinesInUse") as PerfData;
				scoreboard.AddOrUpdateProperty("HzMachinesInUse", machinesInUse?.Stat());

				var problematicCount = folderData.GetProperty("HzProblematicMachines") as PerfData;
				scoreboard.AddOrUpdateProperty("HzProblematicMachines", problematicCount?.Stat());

				var preparingMachines = folderData.GetProperty("HZPreparingMachines") as PerfData;
				scoreboard.AddOrUpdateProperty("HZPreparingMachines", preparingMachines?.Stat());

				var hzMachineCount = folderData.GetProperty("hzMachineCount") as PerfData;
				scoreboard.AddOrUpdateProperty("hzMachineCount", hzMachineCount?.Stat());

			}

			// A farm is available only when HzFarmEnable parses as true and the check above
			// passed. Because & does not short-circuit, IsFarmEnabled is called in every case.
			bool hz24 = (this.IsFarmEnabled(folderData) & isFarmAvailalbe);
			scoreboard.AddOrUpdateProperty("HzFarmAvailbility", hz24 ? "Available" : "Not available");

			var folderWasAvailalbe = hz24 ? 1 : 0;
			scoreboard.AddOrUpdateProperty("HzAvailableFarms", folderWasAvailalbe.Stat());

			var apps = folderData.GetProperty("HzAppsCount") as PerfData;
			scoreboard.AddOrUpdateProperty("HzAppsCount", apps?.Stat());

			var app = folderData.GetProperty("HzDisconnectedSessionsFarmsOnly") as PerfData;
			scoreboard.AddOrUpdateProperty("HzDisconnectedSessionsFarmsOnly", app?.Stat());

			int totalSessions = 0;
			// Folders missing from the sessions dictionary report 0 sessions.
			if (sessions.ContainsKey(folderData.ID)) {
				totalSessions = sessions[folderData.ID];
			}
			scoreboard.AddOrUpdateProperty("HzTotalUserSessions", totalSessions.Stat());

			scoreboard.AddOrUpdateProperty("XDSiteGuid", folderData.GetProperty("XDSiteGuid"));
			scoreboard.AddOrUpdateProperty("hzSite", folderData.GetProperty("hzSite"));
			scoreboard.AddOrUpdateProperty("HzFarmType", folderData.GetProperty("HzFarmType"));
			scoreboard.AddOrUpdateProperty("hzPod", folderData.GetProperty("hzPod"));
			scoreboard.AddOrUpdateProperty("hzlastProvisioningError", folderData.GetProperty("hzlastProvisioningError"));
			scoreboard.AddOrUpdateProperty("hzDefaultDisplayProtocol", folderData.GetProperty("hzDefaultDisplayProtocol"));
			scoreboard.AddOrUpdateProperty("hzAutomaticLogoffPolicy", folderData.GetProperty("hzAutomaticLogoffPolicy"));
			scoreboard.AddOrUpdateProperty("hzAutomaticLogoffTimeout", folderData.GetProperty("hzAutomaticLogoffTimeout"));
			scoreboard.AddOrUpdateProperty("HzEmptySessionPolicy", folderData.GetProperty("HzEmptySessionPolicy"));
			scoreboard.AddOrUpdateProperty("HzEmptySessionTimeout", folderData.GetProperty("HzEmptySessionTimeout"));
			scoreboard.AddOrUpdateProperty("hzInstantCloneCurrentImageState", folderData.GetProperty("hzInstantCloneCurrentImageState"));
			scoreboard.AddOrUpdateProperty("hzInstantClonePendingImageState", folderData.GetProperty("hzInstantClonePendingImageState"));
			scoreboard.AddOrUpdateProperty("hzPendingImageParentVMPath", folderData.GetProperty("hzPendingImageParentVMPath"));
			scoreboard.AddOrUpdateProperty("HzPrimaryConnectionServer", folderData.GetProperty("HzPrimaryConnectionServer"));
			scoreboard.AddOrUpdateProperty("hzAccessGroup", folderData.GetProperty("hzAccessGroup"));
			scoreboard.AddOrUpdateProperty("hzPendingImageSnapshotPath", folderData.GetProperty("hzPendingImageSnapshotPath"));
			scoreboard.AddOrUpdateProperty("HzSupportedSessionTypes", folderData.GetProperty("HzSupportedSessionTypes"));

			scoreboard.AddOrUpdateProperty("hzMachinesSource", folderData.GetPropertyData<string>("hzMachinesSource"));
			scoreboard.AddOrUpdateProperty("HzFarmEnable", folderData.GetPropertyData<string>("HzFarmEnable"));
			scoreboard.AddOrUpdateProperty("hzProvisioningEnabled", folderData.GetPropertyData<bool>("hzProvisioningEnabled"));
			return scoreboard;
		}

		/// <summary>
		/// The TryParse result is ignored, but TryParse sets enabled to false when the text is null
		/// or not a boolean, so such farms count as disabled.
		/// </summary>
		public bool IsFarmEnabled(paRecord farm) {
			bool enabled;
			bool success = bool.TryParse(farm.GetPropertyData<string>("HzFarmEnable"), out enabled);

			return enabled;
		}

		private IEnumerable<ZalriVioRecordData> BuildSessionAndBrokerStats() {
			// Horizon session rows are grouped by folder path, and each group becomes one
			// unmanaged-sessions record.
			var sessionsByBrokerId = from record in this.recordsDB.Query("XD_Sessions")
									 where DelegateCache.Instance.IsHorizonConnection(record)
									 group record by DelegateCache.Instance.GetSessionFolderPath2(record);

			var sessionStats = sessionsByBrokerId.MapToStats(this.BuildUnmanagedSessionsStats);

			// Brokers are grouped by GetFolderPath, not by the DelegateCache path helper used for
			// sessions, and each group goes to CollectHorizonStats.
			var brokerStats = (from br in this.recordsDB.Query("XD_Brokers")
							   where DelegateCache.Instance.IsHorizonBrokerConnection(br)
							   group br by GetFolderPath(br)).MapToStats(this.CollectHorizonStats);

			// Union removes duplicate records between the broker and session stats, using the
			// equality of ZalriVioRecordData.
			return brokerStats.Union(sessionStats);
		}

		private IEnumerable<ZalriVioRecordData> BuildUagStats() {
			// UAG rows are not filtered: every row is grouped by GetFolderPathAlt, and
			// BuildZalriVioRecords builds the records for each group.
			var uags = (from u in this.recordsDB.Query("UAGs")
						group u by DelegateCache.Instance.GetFolderPathAlt(u));
			var uagStats = uags.MapToStats(DelegateCache.Instance.BuildZalriVioRecords);

			return uagStats;
		}
	}
}
