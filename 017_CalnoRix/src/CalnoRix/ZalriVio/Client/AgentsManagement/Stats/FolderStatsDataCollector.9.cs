/*
 * Builds the statistics records for gateway appliances, their network adapters and desktop pools
 * from the records database. Each record is a ZalriVioRecordData created with STATS and an empty
 * string, then filled through AddOrUpdateProperty. In GetDesktopPoolStats, ApplyPoolConnectionInfo
 * first writes pod name and connection kind into the caller's poolIDToPodName dictionary. Only
 * then can BuildDesktopPoolStats run, because it reads that dictionary by indexer. The per-folder
 * pool records are then unioned with machine stats grouped from VDA records.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Performance.CounterDBv2;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        #region Helpers
        /// <summary>
        /// Collapses a set of appliance records into one stats record. Apart from the count, every
        /// value is a plain sum over the set, including those named Avg: two appliances with
        /// hzCpuLoadAvg 20 and 30 yield 50. An empty set gives a count of 0 and sums of 0.
        /// </summary>
        private static ZalriVioRecordData CreateUagStats(IReadOnlyCollection<paRecord> uags)
        {
            ZalriVioRecordData control = new ZalriVioRecordData(STATS, string.Empty);
            control.AddOrUpdateProperty("HzUagCount", uags.Count.Stat());
            // Connection, session and core counts are read as int, while error counts and the Avg
            // metrics are read as float.
            control.AddOrUpdateProperty("HzUagActiveConnectionsCount", uags.Sum(x => x.GetPropertyData<int>("hzActiveConnectionsCount")).Stat());
            control.AddOrUpdateProperty("HzUagServicesInErrorCount", uags.Sum(x => x.GetPropertyData<float>("hzSvcInErrCount")).Stat());
            control.AddOrUpdateProperty("HzUagAuthenticatedSessionsCount", uags.Sum(x => x.GetPropertyData<int>("hzAuthenticatedSessionsCount")).Stat());
            control.AddOrUpdateProperty("HzUagCPUCoresCount", uags.Sum(x => x.GetPropertyData<int>("proc_cores")).Stat());

            control.AddOrUpdateProperty("HzUagCpuLoadAvg", uags.Sum(x => x.GetPropertyData<float>("hzCpuLoadAvg")).Stat());
            control.AddOrUpdateProperty("HzUagUsedDiskSpaceAvg", uags.Sum(x => x.GetPropertyData<float>("hzUsedDiskSpaceAvg")).Stat());

            control.AddOrUpdateProperty("HzUagBlastSessionCapacityAvg", uags.Sum(x => x.GetPropertyData<float>("hzBlastSessionCapacityAvg")).Stat());
            control.AddOrUpdateProperty("HzUagPCoIPSessionCapacityAvg", uags.Sum(x => x.GetPropertyData<float>("hzPCoIPSessionCapacityAvg")).Stat());
            control.AddOrUpdateProperty("HzUagMemoryUtilizationPercentAvg", uags.Sum(x => x.GetPropertyData<float>("hzMemoryUtilizationPercentAvg")).Stat());

            return control;
        }

        /// <summary>
        /// Groups the UAG_NICs rows by their sHost value, yielding one stats record per host. A
        /// host with three NIC rows gives HzUagNicCount 3. LINQ GroupBy keeps rows with a null
        /// sHost together in one group of their own.
        /// </summary>
        private IEnumerable<ZalriVioRecordData> GetNicStats()
        {
            return recordsDB.Query("UAG_NICs")
                .GroupBy(x => x.GetPropertyData<string>("sHost"))
                .MapToStats(x => CreateNicCountStats(x.ToList()));
        }

        /// <summary>
        /// Only the group size is recorded, so the record carries no host identity of its own.
        /// </summary>
        private static ZalriVioRecordData CreateNicCountStats(IReadOnlyCollection<paRecord> uags)
        {
            ZalriVioRecordData control = new ZalriVioRecordData(STATS, string.Empty);
            control.AddOrUpdateProperty("HzUagNicCount", uags.Count.Stat());
            return control;
        }

        private IEnumerable<ZalriVioRecordData> GetDesktopPoolStats(Dictionary<string, PodStatus> poolIDToPodName, Dictionary<string, int> poolIDToTotalUserSessions)
        {
            // Keeps only folders whose Horizon type is a pool folder. The same sequence is
            // iterated again by ApplyPoolConnectionInfo and by the Select below.
            var poolFolders = recordsDB.QueryTable<paXDResourceFolder>("Folders").Where(x => x.HorizonFolderType == paEnums.FolderType.PoolFolder);
            // Drops VDA rows with no actualSessions value and groups the rest by hzPoolId. ToList
            // materialises the groups before each one is handed to CollectMachineStats.
            var xdVdaRecords = recordsDB.Query("XD_VDA").Where(x => x.GetPropertyData<int?>("actualSessions") != null).GroupBy(x => x.GetPropertyData<string>("hzPoolId")).ToList().MapToStats(CollectMachineStats);

            // Must come before the Select below. BuildDesktopPoolStats indexes poolIDToPodName
            // directly, and this call creates the entry for every non-empty pool id.
            ApplyPoolConnectionInfo(poolIDToPodName, poolFolders);

            // The Select is lazy, so BuildDesktopPoolStats runs only when the caller enumerates
            // the result. Union also drops items that the default equality comparer treats as
            // equal.
            var res = poolFolders.Select(x => BuildDesktopPoolStats(x, poolIDToPodName, poolIDToTotalUserSessions)).Union(xdVdaRecords);
            return res;
        }

        /// <summary>
        /// Fills one PodStatus per pool id with the pod name and whether the pool's site connection
        /// is Horizon Standard. Folders with an empty hzPoolId are skipped. When two folders share
        /// an id, the last one processed decides the values.
        /// </summary>
        private static void ApplyPoolConnectionInfo(Dictionary<string, PodStatus> poolIDToPodName, IEnumerable<paXDResourceFolder> poolFolders)
        {
            foreach (var pool in poolFolders)
            {
                var poolId = pool.GetPropertyData<string>("hzPoolId");
                if (string.IsNullOrEmpty(poolId)) continue;

                EnsureEntry<PodStatus>(poolId, poolIDToPodName);

                // RDS pools sit one folder level deeper than other pools, so their pod is found
                // three parents up rather than two. A missing ancestor gives a null pod name.
                poolIDToPodName[poolId].PodName = pool.IsRdsDesktopPool() ? pool.Parent?.Parent?.Parent?.Identity : pool.Parent?.Parent?.Identity;

                var connectionRecord = pool.GetConnectionRecord() as paXDSiteConnection;
                poolIDToPodName[poolId].IsHorizonStandardConnection = connectionRecord.XDConfiguration.IsHorizonStandard;
            }
        }

        /// <summary>
        /// Produces the stats record for one pool folder. A folder without hzPoolId returns an
        /// empty record, which matches the ids skipped in ApplyPoolConnectionInfo.
        /// </summary>
        private ZalriVioRecordData BuildDesktopPoolStats(paRecord pools, Dictionary<string, PodStatus> poolIDToPodName, Dictionary<string, int> poolIDToTotalUserSessions)
        {
            ZalriVioRecordData control = new ZalriVioRecordData(STATS, string.Empty);

            string poolId = pools.GetPropertyData<string>("hzPoolId");
            if (string.IsNullOrEmpty(poolId)) return control;

            // The pod name is blanked for Horizon Standard connections, so only pools on other
            // connection kinds are tagged with a pod.
            string podName = poolIDToPodName[poolId].IsHorizonStandardConnection ? string.Empty : poolIDToPodName[poolId].PodName;
            control.AddOrUpdateProperty("hzPod", podName);
            // Adds 1 per pool, so summing this property over records counts the pools.
            control.AddOrUpdateProperty("HzDesktopPools", 1f.Stat());

            var m_iAvailableMachines = pools.GetPropertyData("HzAvailableMachines") as PerfData;
            // Kept apart from the stat so it can be used in the availability check further down.
            // It is null when the property is missing or is not PerfData.
            var availableMachies = m_iAvailableMachines?.fCurrentValue;

            control.AddOrUpdateProperty("HzAvailableMachines", m_iAvailableMachines?.Stat());

            var m_iAvailableDesktopPoolMachines = pools.GetPropertyData("HzAvailableDesktopPoolMachines") as PerfData;
            control.AddOrUpdateProperty("HzAvailableDesktopPoolMachines", m_iAvailableDesktopPoolMachines.Stat());

            var m_iAvailableRdsDesktopPoolMachines = pools.GetPropertyData("HzAvailableRdsDesktopPoolMachines") as PerfData;
            control.AddOrUpdateProperty("HzAvailableRdsDesktopPoolMachines", m_iAvailableRdsDesktopPoolMachines.Stat());

            var m_iMachinesInUse = pools.GetPropertyData("HzMachinesInUse") as PerfData;
            control.AddOrUpdateProperty("HzMachinesInUse", m_iMachinesInUse.Stat());

            var m_iProblematicMachines = pools.GetPropertyData("HzProblematicMachines") as PerfData;
            control.AddOrUpdateProperty("HzProblematicMachines", m_iProblematicMachines.Stat());

            var m_iPreparingMachines = pools.GetPropertyData("HZPreparingMachines") as PerfData;
            control.AddOrUpdateProperty("HZPreparingMachines", m_iPreparingMachines.Stat());

            var m_iDisconnectedSessionsPoolsOnly = pools.GetPropertyData("HzDisconnectedSessionsPoolsOnly") as PerfData;
            control.AddOrUpdateProperty("HzDisconnectedSessionsPoolsOnly", m_iDisconnectedSessionsPoolsOnly.Stat());

            // Session totals are looked up by the folder's record ID, not by hzPoolId. A pool with
            // no entry reports 0.
            int totalUserSessions = 0;
            if (poolIDToTotalUserSessions.ContainsKey(pools.ID))
            {
                totalUserSessions = poolIDToTotalUserSessions[pools.ID];
            }
            control.AddOrUpdateProperty("HzTotalUserSessions", totalUserSessions.Stat());

            var poolEnabled = pools.GetPropertyData<bool>("hzPoolEnabled");
            var poolProtocolChoice = pools.GetPropertyData<bool>("hzAllowUsersToChooseProtocol");

            // A pool is available only when it is enabled and has more than zero available
            // machines. When availableMachies is null the lifted comparison is false, so an
            // enabled pool with no data counts as not available.
            var poolAvailable = poolEnabled && availableMachies > 0;

            control.AddOrUpdateProperty("HzDesktopPoolAvailbility", poolAvailable ? "Available" : "Not available");
            control.AddOrUpdateProperty("hzPoolEnabled", poolEnabled);
            control.AddOrUpdateProperty("hzAllowUsersToChooseProtocol", poolProtocolChoice);

            control.AddOrUpdateProperty("hzMachinesSource", pools.GetPropertyData<string>("hzMachinesSource"));
            control.AddOrUpdateProperty("hzProvisioningEnabled", pools.GetPropertyData<bool>("hzProvisioningEnabled"));

            // Encoded as 1 or 0 so that summing HzAvailableDesktopPools over pools gives the
            // number of available pools.
            int poolAvail = poolAvailable ? 1 : 0;
            control.AddOrUpdateProperty("HzAvailableDesktopPools", poolAvail.Stat());

            var m_iMachineCount = pools.GetPropertyData("hzMachineCount") as PerfData;
            // Unlike the other PerfData values, this stores a stat of the current value rather
            // than of the PerfData itself. The result is null when the property is absent.
            control.AddOrUpdateProperty("hzMachineCount", m_iMachineCount?.fCurrentValue.Stat());

            var m_iAppsCount = pools.GetPropertyData("HzAppsCount") as PerfData;
            control.AddOrUpdateProperty("HzAppsCount", m_iAppsCount.Stat());

            // The remaining properties are copied from the folder unchanged, under the same names.
            control.AddOrUpdateProperty("hzPoolType", pools.GetPropertyData("hzPoolType"));

            control.AddOrUpdateProperty("hzlastProvisioningError", pools.GetPropertyData("hzlastProvisioningError"));

            control.AddOrUpdateProperty("hzUserAssigment", pools.GetPropertyData("hzUserAssigment"));

            control.AddOrUpdateProperty("hzDefaultDisplayProtocol", pools.GetPropertyData("hzDefaultDisplayProtocol"));

            control.AddOrUpdateProperty("hzAutomaticLogoffPolicy", pools.GetPropertyData("hzAutomaticLogoffPolicy"));

            control.AddOrUpdateProperty("hzAssociatedvCenterUrl", pools.GetPropertyData("hzAssociatedvCenterUrl"));

            control.AddOrUpdateProperty("sOSCaption", pools.GetPropertyData("sOSCaption"));

            control.AddOrUpdateProperty("hzSupportedDomains", pools.GetPropertyData("hzSupportedDomains"));

            control.AddOrUpdateProperty("hzPowerPolicy", pools.GetPropertyData("hzPowerPolicy"));

            control.AddOrUpdateProperty("hzImageQuality", pools.GetPropertyData("hzImageQuality"));

            control.AddOrUpdateProperty("hzAutomaticLogoffTimeout", pools.GetPropertyData("hzAutomaticLogoffTimeout"));

            control.AddOrUpdateProperty("hzvRamSize", pools.GetPropertyData("hzvRamSize"));

            control.AddOrUpdateProperty("hzInstantCloneCurrentImageState", pools.GetPropertyData("hzInstantCloneCurrentImageState"));

            control.AddOrUpdateProperty("hzInstantClonePendingImageState", pools.GetPropertyData("hzInstantClonePendingImageState"));

            control.AddOrUpdateProperty("hzLastModified", pools.GetPropertyData("hzLastModified"));

            control.AddOrUpdateProperty("HzPrimaryConnectionServer", pools.GetPropertyData("HzPrimaryConnectionServer"));

            control.AddOrUpdateProperty("hzMaxNumberOfMonitors", pools.GetPropertyData("hzMaxNumberOfMonitors"));

            control.AddOrUpdateProperty("hzAccessGroup", pools.GetPropertyData("hzAccessGroup"));

            control.AddOrUpdateProperty("hzPendingImageParentVMPath", pools.GetPropertyData("hzPendingImageParentVMPath"));

            control.AddOrUpdateProperty("hzPendingImageSnapshotPath", pools.GetPropertyData("hzPendingImageSnapshotPath"));

            control.AddOrUpdateProperty("hzFarmId", pools.GetPropertyData("hzFarmId"));

            control.AddOrUpdateProperty("XDSiteGuid", pools.GetPropertyData("XDSiteGuid"));

            control.AddOrUpdateProperty("hzSite", pools.GetPropertyData("hzSite"));

            control.AddOrUpdateProperty("HZPoolDisplayName", pools.GetPropertyData("HZPoolDisplayName"));

            return control;
        }

        /// <summary>
        /// Adds a fresh T only when the key is absent. An existing entry keeps its earlier values,
        /// and repeated ids share a single entry.
        /// </summary>
        private static void EnsureEntry<T>(String poolID, Dictionary<string, T> poolIDToPodName) where T : new()
        {
            if (!poolIDToPodName.ContainsKey(poolID))
            {
                T pmi = new T();
                poolIDToPodName.Add(poolID, pmi);
            }
        }
        #endregion
    }
}
