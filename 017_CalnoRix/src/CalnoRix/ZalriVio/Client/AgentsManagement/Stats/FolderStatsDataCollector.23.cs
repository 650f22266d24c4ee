/*
 * Holds a single shared, stateless set of small accessor, predicate and factory methods for the
 * folder statistics collector. Each method takes one record, grouping, key-value pair or tuple, so
 * it fits a LINQ selector or filter. They read named properties and counters from paRecord and
 * related types, test folder and connection kinds, and supply group keys. A few build
 * ZalriVioRecordData results, either directly or by handing a materialized list to static builders
 * on FolderStatsDataCollector. No method reads or writes shared state, so calls can come in any
 * order.
 */
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using System;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public partial class FolderStatsDataCollector
	{
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// The only instance of this class; the class has no fields, so one object serves every
			/// caller.
			/// </summary>
			internal static readonly DelegateCache Instance = new DelegateCache();

			#region Horizon Cloud sessions

			/// <summary>
			/// The as-casts in these Horizon getters turn a property value of any other type into
			/// null instead of throwing, so callers must expect null PerfData.
			/// </summary>
			internal PerfData GetHorizonLastCollectionDuration(paRecord record) => record.GetProperty("CUHorizonLastCollectionDuration") as PerfData;

			internal PerfData GetHorizonLongestModelQuery(paRecord record) => record.GetProperty("CUHorizonLongestModelQuery") as PerfData;

			internal PerfData GetHorizonSessionNotAuthenticatedErrors(paRecord record) => record.GetProperty("CUHorizonSessionNotAuthenticatedErrors") as PerfData;

			internal PerfData GetHorizonTimeoutErrors(paRecord record) => record.GetProperty("CUHorizonTimeoutErrors") as PerfData;

			internal PerfData GetHorizonMaxCollectionDuration(paRecord record) => record.GetProperty("CUHorizonMaxCollectionDuration") as PerfData;

			internal PerfData GetHorizonRequestedEntityMissing(paRecord record) => record.GetProperty("CUHorizonRequestedEntityDoesntExist") as PerfData;

			internal PerfData GetHorizonErrors(paRecord record) => record.GetProperty("CUHorizonErrors") as PerfData;

			internal PerfData GetHorizonConnectionErrors(paRecord record) => record.GetProperty("CUHorizonConnectionErrors") as PerfData;

			internal PerfData GetHorizonConnectivityData(paRecord record) => record.GetProperty("CUHorizonConnectivityDataCollection") as PerfData;

			internal PerfData GetHorizonInfrastructureData(paRecord record) => record.GetProperty("CUHorizonInfrastructureDataCollection") as PerfData;

			internal PerfData GetHorizonMachineData(paRecord record) => record.GetProperty("CUHorizonMachineDataCollection") as PerfData;

			internal PerfData GetHorizonPoolData(paRecord record) => record.GetProperty("CUHorizonPoolDataCollection") as PerfData;

			internal PerfData GetHorizonSessionData(paRecord record) => record.GetProperty("CUHorizonSessionDataCollection") as PerfData;

			/// <summary>
			/// Meant to be paired with HasCycleTimestamp: a stored value of 5 passes, while 0 or a
			/// negative value counts as no successful cycle.
			/// </summary>
			internal long GetHorizonLastSuccessfulCycleTimestamp(paRecord record) => record.GetPropertyData<long>("CUHorizonLastSuccessfullCycleTimestamp");

			internal bool HasCycleTimestamp(long timestamp) => timestamp > 0;

			#endregion // Horizon Cloud sessions

			#region Horizon Cloud - Pods

			/// <summary>
			/// These three methods read the same "xduserSessions" counter and return it as a float.
			/// </summary>
			internal float GetUserSessionCount(paRecord session) => session.GetCounterValue("xduserSessions");

			internal float GetUserSessionCountCopy(paRecord session) => session.GetCounterValue("xduserSessions");

			internal float GetUserSessionCountRaw(paRecord session) => session.GetCounterValue("xduserSessions");

			/// <summary>
			/// Pairs the session with its "hzSource" string. The source may be null, so HasSource
			/// must run before IsRemoteDesktopSource, which calls Equals on the source directly.
			/// </summary>
			internal SourcedValue<paRecord, string> CreateRecordWithSource(paRecord session)
			{
				return new SourcedValue<paRecord, string>(session, session.GetPropertyData<string>("hzSource"));
			}

			internal bool HasSource(SourcedValue<paRecord, string> c) => c.source != null;

			internal bool IsRemoteDesktopSource(SourcedValue<paRecord, string> c) => c.source.Equals("Remote Desktop Services");

			internal paRecord GetVda(SourcedValue<paRecord, string> c) => c.Value;

			/// <summary>
			/// Null-safe, and it matches only the exact, case-sensitive string "True"; "true",
			/// "False" or a missing property all give false.
			/// </summary>
			internal bool IsMaintenanceModeOn(paRecord record)
			{
				var maintenanceMode = record.GetPropertyData<string>("hzMaintenanceMode");
				var par = (maintenanceMode != null) && maintenanceMode.Equals("True");

				return par;
			}

			/// <summary>
			/// Precondition: the record must hold a PerfData under "xdLogonDuration", because
			/// Stat() is called directly on the cast result.
			/// </summary>
			internal CounterStat GetXdLogonStat(paRecord c) => (c.GetProperty("xdLogonDuration") as PerfData).Stat();

			/// <summary>
			/// Null and empty user accounts are both treated as absent.
			/// </summary>
			internal bool HasUserAccount(paRecord c) => !string.IsNullOrEmpty(c.GetPropertyData<string>("sUserAccount"));

			/// <summary>
			/// Precondition: the record must be a paXDSessionRecord, because the as-cast result is
			/// dereferenced without a check; GetXdParentId has the same requirement.
			/// </summary>
			internal bool IsHorizonSession(paRecord record) => (record as paXDSessionRecord).Connection.IsHorizon;

			internal bool HasSessionUserAccount(paRecord c) => !string.IsNullOrEmpty(c.GetPropertyData<string>("sUserAccount"));

			internal string GetXdParentId(paRecord record) => (record as paXDSessionRecord).Parent.ID;

			internal string GetGroupKey3(IGrouping<string, paRecord> group) => group.Key;

			/// <summary>
			/// Count() enumerates the whole group each time it is called.
			/// </summary>
			internal int CountGroupItems(IGrouping<string, paRecord> group) => group.Count();

			/// <summary>
			/// The parameter is already typed paXDSiteConnection, so the type pattern only confirms
			/// it is non-null. The result is true only for XDSite entities whose configuration
			/// folder type is Horizon.
			/// </summary>
			internal bool IsSiteWithExtensionType(paXDSiteConnection connection)
			{
				return connection.EntityType == eEntityType.XDSite &&
					connection is paXDSiteConnection site &&
					site.XDConfiguration.eXDFolderTypes == global::ZalriVio.Common.Enums.ExtensionTypes.Horizon;
			}

			internal CalnoRix.Common.eRecordSeverityLevel GetRecordSeverity(paRecord session) => session.RecordSeverityLevel;

			// When AppInsight not enabled - exclude from sessionRecords
			internal bool IsAssociationMaskClear(paRecord c) => c.GetPropertyData<int>("AssociationMask").MaskNOT(1);

			internal bool HasOwnerAccount(paRecord c) => !string.IsNullOrEmpty(c.GetPropertyData<string>("sUserAccount"));

			#endregion // Horizon Cloud - Pods

			#region XenApp/Horizon Sites

			/// <summary>
			/// Accepts only non-null, non-stub folders of the DesktopPools type.
			/// </summary>
			internal bool IsActiveFolderType9(paXDResourceFolder folder)
			{
				return folder != null &&
					folder.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.DesktopPools &&
					!folder.IsStubRecord;
			}

			/// <summary>
			/// A missing or non-PerfData "HzAvailableMachines" counts as 0, so it is excluded. For
			/// example, a current value of 3 passes, while 0 or a negative value fails.
			/// </summary>
			internal bool HasAvailableMachines(KeyValuePair<string, paRepositoryRecord> pair)
			{
				var availableMachines = pair.Value.GetProperty("HzAvailableMachines") as PerfData;
				var value = availableMachines == null ? 0f : availableMachines.fCurrentValue;

				return value > 0f;
			}

			/// <summary>
			/// Precondition: the record must be a paXDSessionRecord, because Connection is read
			/// from the as-cast result.
			/// </summary>
			internal bool IsHorizonConnection(paRecord record) => (record as paXDSessionRecord).Connection.IsHorizon;

			internal string GetSessionFolderPath2(paRecord session) => session.sFolderPath;

			#endregion // XenApp/Horizon Sites

			#region Horizon Vendor Accounts

			/// <summary>
			/// Precondition: the record must be a paXDBrokerRecord.
			/// </summary>
			internal bool IsHorizonBrokerConnection(paRecord record) => (record as paXDBrokerRecord).Connection.IsHorizon;

			internal string GetFolderPath(paRecord record) => record.sFolderPath;

			internal string GetFolderPathAlt(paRecord record) => record.sFolderPath;

			/// <summary>
			/// Materializes the sequence with ToList before passing it to the static CreateUagStats
			/// builder.
			/// </summary>
			internal ZalriVioRecordData BuildZalriVioRecords(IEnumerable<paRecord> records) => FolderStatsDataCollector.CreateUagStats(records.ToList());

			internal int GetTotalActiveConnections(paRecord session) => session.GetPropertyData<int>("TotalActiveConnections");

			internal float GetServicesInErrorCount(paRecord session) => session.GetCounterValue("ServicesInErrorCount");

			internal int GetAuthenticatedSessionCount(paRecord session) => session.GetPropertyData<int>("AuthenticatedSessionCount");

			internal int GetCpuCores(paRecord session) => session.GetPropertyData<int>("CpuCores");

			internal float GetTotalCpuLoadPercent(paRecord session) => session.GetCounterValue("TotalCpuLoadPercent");

			internal float GetUsedDiskSpacePercent(paRecord session) => session.GetCounterValue("UsedDiskSpacePercent");

			internal float GetBlastSessionCapacityPercent(paRecord session) => session.GetCounterValue("BlastSessionCapacityPercent");

			internal float GetPcoipSessionCapacityPercent(paRecord session) => session.GetCounterValue("PcoipSessionCapacityPercent");

			internal float GetMemoryUtilizationPercent(paRecord session) => session.GetCounterValue("MemoryUtilizationPercent");

			internal string GetRecordFolderPath2(paRecord record) => record.sFolderPath;

			/// <summary>
			/// Materializes the group with ToList and builds its statistics with the static
			/// CreateNicCountStats.
			/// </summary>
			internal ZalriVioRecordData BuildZalriVioRecordsFromGroup(IEnumerable<paRecord> records) => FolderStatsDataCollector.CreateNicCountStats(records.ToList());

			/// <summary>
			/// Accepts non-null, non-stub folders whose type is either Farms or ApplicationPools.
			/// </summary>
			internal bool IsActiveFolderType7Or11(paXDResourceFolder folder)
			{
				return folder != null &&
					(folder.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.Farms ||
					 folder.FolderType == global::ZalriVio.Common.Enums.XDFolderTypes.ApplicationPools) &&
					!folder.IsStubRecord;
			}

			/// <summary>
			/// Precondition: the record must be a paXDVDARecord.
			/// </summary>
			internal bool IsHorizonVdaConnection(paRecord record) => (record as paXDVDARecord).Connection.IsHorizon;

			internal string GetSessionFolderName(paRecord session) => session.sFolderPath;

			#endregion // Horizon Vendor Accounts

			#region Hosts

			internal string GetItemFolderPath(paRecord record) => record.sFolderPath;

			internal string GetEntryFolderPath(paRecord record) => record.sFolderPath;

			/// <summary>
			/// Takes the grouping key from the collector's static GetHostFolderPath rather than
			/// from sFolderPath.
			/// </summary>
			internal string GetGroupFolderPath(paRecord record) => FolderStatsDataCollector.GetHostFolderPath(record);

			/// <summary>
			/// Groups with a null or empty key fail this check and the three other key checks
			/// below.
			/// </summary>
			internal bool HasGroupKey(IGrouping<string, paRecord> group) => !string.IsNullOrEmpty(group.Key);

			internal string GetRecordFolderName(paRecord record) => FolderStatsDataCollector.GetFolderName(record);

			internal bool HasGroupKeyValue(IGrouping<string, paRecord> group) => !string.IsNullOrEmpty(group.Key);

			internal bool HasNonEmptyGroupKey(IGrouping<string, paRecord> group) => !string.IsNullOrEmpty(group.Key);

			/// <summary>
			/// Reads the "hFolderPath" property instead of the record's sFolderPath.
			/// </summary>
			internal string GetHypervisorFolderPath(paRecord record) => record.GetPropertyData<string>("hFolderPath");

			internal bool HasGroupName(IGrouping<string, paRecord> group) => !string.IsNullOrEmpty(group.Key);

			/// <summary>
			/// All three conditions must hold: a hypervisor-folder entity type, the record
			/// implements IVolatileFolder, and it is not a stub.
			/// </summary>
			internal bool IsVolatileFolderNotStub(paRecord c)
			{
				return c.EntityType == eEntityType.TypeDataHyperVisorFolder &&
					c is IVolatileFolder folder &&
					!folder.IsStubRecord;
			}

			/// <summary>
			/// Matches only a non-stub organization record that is both an IVolatileFolder and a
			/// paHypervisorFolder whose folder type is Root.
			/// </summary>
			internal bool IsHypervisorFolderOfType2(paRecord hypervisorRoot)
			{
				return hypervisorRoot.EntityType == eEntityType.TypeCommonOrganization &&
					hypervisorRoot is IVolatileFolder volatileFolder &&
					!volatileFolder.IsStubRecord &&
					hypervisorRoot is paHypervisorFolder folder &&
					folder.FolderType == global::ZalriVio.Common.Enums.HFolderType.Root;
			}

			internal string GetFolderPathOfFolder(paRecord record) => record.sFolderPath;

			/// <summary>
			/// Same checks as IsHypervisorFolderOfType2, but the folder type must be DatastoreRoot.
			/// </summary>
			internal bool IsHypervisorFolderOfType3(paRecord c)
			{
				return c.EntityType == eEntityType.TypeCommonOrganization &&
					c is IVolatileFolder folder &&
					!folder.IsStubRecord &&
					c is paHypervisorFolder hfolder &&
					hfolder.FolderType == global::ZalriVio.Common.Enums.HFolderType.DatastoreRoot;
			}

			internal string GetPathOfRecord2(paRecord record) => record.sFolderPath;

			internal string GetPropertyUpdateName2(PropertyUpdate update) => update.PropertyName;

			/// <summary>
			/// Convert.ToString returns an empty string for a null property value, so records
			/// without a HostKey fall into an empty key that HasHostKeyName filters out.
			/// </summary>
			internal string GetHostKeyString(paRecord c) => System.Convert.ToString(c.GetProperty("HostKey"));

			/// <summary>
			/// Turns a grouping into a key and member-count pair. For example, three records
			/// sharing HostKey "h1" give ("h1", 3).
			/// </summary>
			internal Tuple<string, int> CreateHostCountTuple(IGrouping<string, paRecord> c) => Tuple.Create(c.Key, c.Count());

			internal bool HasHostKeyName(Tuple<string, int> c) => !string.IsNullOrEmpty(c.Item1);

			/// <summary>
			/// Turns a host pair into a "Hosts" record named by the key, with the count stored as
			/// UnmanagedVMCount. The pair ("h1", 3) becomes host h1 with UnmanagedVMCount 3.
			/// </summary>
			internal ZalriVioRecordData BuildHostRecord(Tuple<string, int> c)
			{
				var folder = new ZalriVioRecordData("Hosts", c.Item1);
				folder.AddOrUpdateProperty("UnmanagedVMCount", c.Item2);
				return folder;
			}

			#endregion // Hosts

			#region Horizon Hosts

			internal float GetCpuUsage(paRecord session) => session.GetCounterValue("CPUUsage");

			internal float GetMemUsage(paRecord session) => session.GetCounterValue("MemUsage");

			internal float GetRunningVmCount(paRecord session) => session.GetCounterValue("RunningVMCount");

			/// <summary>
			/// Combines the transmit and receive drop counters into one PerfData through
			/// SumCounters.
			/// </summary>
			internal PerfData GetDroppedPacketsSum(paRecord session) => session.SumCounters(new[] { "DroppedTx", "DroppedRx" });

			internal PerfData GetNicUsage(paRecord session) => session.GetPropertyData<PerfData>("nicUsage");

			internal PerfData GetDataStoreRwIops(paRecord session) => session.GetPropertyData<PerfData>("DataStoreRWIOps");

			/// <summary>
			/// Combines read and write datastore latency into one PerfData the same way.
			/// </summary>
			internal PerfData GetDataStoreLatencySum(paRecord session) => session.SumCounters(new[] { "DataStoreReadLatency", "DataStoreWriteLatency" });

			internal int GetCpuPackageCount(paRecord session) => session.GetPropertyData<int>("CPUTotalPachages");

			#endregion // Horizon Hosts

			#region VMware Datastore

			internal object GetDatastoreGuid(paRecord datastoreRecord) => datastoreRecord.GetProperty("DatastoreGuid");

			internal double GetCapacity(paRecord datastoreRecord) => System.Convert.ToDouble(datastoreRecord.GetProperty("Capacity"));

			internal float GetFreeSpace(paRecord datastoreRecord) => datastoreRecord.GetCounterValue("FreeSpace");

			internal float GetReadIops(paRecord datastoreRecord) => datastoreRecord.GetCounterValue("ReadIOPS");

			internal float GetWriteIops(paRecord datastoreRecord) => datastoreRecord.GetCounterValue("WriteIOPS");

			internal PerfData GetReadLatency(paRecord datastoreRecord) => datastoreRecord.GetPropertyData<PerfData>("ReadLatency");

			internal PerfData GetWriteLatency(paRecord datastoreRecord) => datastoreRecord.GetPropertyData<PerfData>("WriteLatency");

			#endregion // VMware Datastore

			#region Stats join

			/// <summary>
			/// These four accessors all expose RecordId, and the stats join uses them as its
			/// grouping and matching key.
			/// </summary>
			internal string GetRecordDataIdText(ZalriVioRecordData data) => data.RecordId;

			internal string GetRecordIdGroupKey(IGrouping<string, ZalriVioRecordData> group) => group.Key;

			internal string GetRecordDataIdentity(ZalriVioRecordData data) => data.RecordId;

			internal string GetRecordDataIdValue(ZalriVioRecordData data) => data.RecordId;

			#endregion // Stats join
		}
	}
}
