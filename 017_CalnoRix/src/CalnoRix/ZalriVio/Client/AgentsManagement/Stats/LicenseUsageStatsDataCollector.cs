/*
 * Turns license restriction counters and the license cache into records and merges them into a
 * records database, either for the local node or, after summing every node's records, for the
 * central store. GatherLocalLicenseData writes the current counters and cache to the local
 * database and then asks the restrictions manager to check for crossed limits.
 * UpdateCentralLicenseData rebuilds the shared restrictions manager and a fresh cache from all
 * reported records, keeps running maximums, swaps in the new cache and writes current and maximum
 * records centrally. Both paths end in GatherLicenseStatistics, which builds accessors through
 * GatherLicenseRestrictions and GatherLicenseCacheStats and commits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using License.WS.Shared.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class LicenseUsageStatsDataCollector
    {
        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.LicenseUsageStatsDataCollector");

        /// <summary>
        /// Replaced as a whole by UpdateCentralLicenseData, and read by GatherLicenseCacheStats
        /// whenever a cache record is built.
        /// </summary>
        public LicenseCachedObject LicenseCache { get; private set; }

        public LicenseRestrictionsManager LicenseRestrictions { get; private set; }
        

        /// <summary>
        /// Uses the given cache and restrictions manager as they are, so counter changes made here
        /// are seen by every other holder of those objects.
        /// </summary>
        public LicenseUsageStatsDataCollector(IRecordsDB localAggDB, IRecordsDB centralAggDB, LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager)
        {
            LicenseRestrictions = restrictionsManager;
            LicenseCache = licenseCache;
            init(localAggDB, centralAggDB);
        }

        /// <summary>
        /// Builds its own restrictions manager from the license info, then a cache bound to that
        /// manager, so the manager must exist before the cache is created.
        /// </summary>
        public LicenseUsageStatsDataCollector(IRecordsDB localAggDB, IRecordsDB centralAggDB, LicenseInfo licenseInfo)
        {
            LicenseRestrictions = new LicenseRestrictionsManager(true);
            LicenseRestrictions.SetLicenseInfo(licenseInfo);
            LicenseCache = new LicenseCachedObject(LicenseRestrictions);

            init(localAggDB, centralAggDB);
        }

        /// <summary>
        /// Resource names that GatherLicenseStatistics merges the cache and restrictions records
        /// into.
        /// </summary>
        public const string LICENSE_CACHE = "LicenseCache";
        public const string LICENSE_RESTRICTIONS = "LicenseRestrictions";

        private IRecordsDB m_localAggDB;
        private IRecordsDB m_centralAggDB;

        /// <summary>
        /// Record ids, created once in init and reused by every later gather, so each kind of
        /// record keeps the same id for the life of this instance.
        /// </summary>
        private string m_localLicenseGuid;
        private string m_localCacheGuid;
        private string m_centralLicenseGuid;
        private string m_autoMergedLicenseGuid;
        private string m_centralCacheGuid;

        private void init(IRecordsDB localAggDB, IRecordsDB centralAggDB) 
        {
            m_localAggDB = localAggDB;
            m_centralAggDB = centralAggDB;

            m_localLicenseGuid = Guid.NewGuid().ToString();
            m_localCacheGuid = Guid.NewGuid().ToString();

            m_centralLicenseGuid = Guid.NewGuid().ToString();
            // Id of the central maximum-status record, kept apart from the current-status record
            // so both can be stored in the same resource.
            m_autoMergedLicenseGuid = Guid.NewGuid().ToString();

            m_centralCacheGuid = Guid.NewGuid().ToString();
        }

        public void GatherLocalLicenseData()
        {
            GatherLicenseStatistics(
                LicenseRestrictions.CurrentStatus,
                LicenseRestrictions.MaxStatus,
                m_localAggDB,
                m_localLicenseGuid,
                m_localCacheGuid);

            // Runs after the write, so the stored record shows the counters as they were before
            // any limit check.
            LicenseRestrictions.CheckIfCrossedRestrictions();
        }

        public LicenseCacheDataAccessor GatherLicenseCacheStats(string guid, IRecordsDB aggDB)
        {
            var result = new LicenseCacheDataAccessor(guid, aggDB)
            {
                TotalVMs = LicenseCache.TotalVMs,
                TotalHosts = LicenseCache.TotalHosts,
                XenServerHosts = LicenseCache.XenServerHosts,
                NutanixHosts = LicenseCache.NutanixHosts,
                VSphereHosts = LicenseCache.VSphereHosts,
                HyperVServerHosts = LicenseCache.HyperVServerHosts,
                XDSessions = LicenseCache.XDSessions,
                CloudInstances = LicenseCache.CloudInstances
            };

            // Stores the NetScaler host map as an items/item XML string with id and value
            // attributes, the same shape UpdateNetscalerGradeStatistics parses back.
            var xml = new XElement("items", from i in LicenseCache.ConnectedNetScalersHostIds select new XElement("item", new XAttribute("id", i.Key), new XAttribute("value", i.Value)));
            result.NetScalerGrade = xml.ToString();
            result.NetScalers = LicenseCache.NetScalers;
            result.UnmanagedVMs = LicenseCache.UnManagedVMs;
            // Only the number of client metrics sessions is stored, not the sessions themselves.
            result.ClientMetricsSessions = LicenseCache.ClientMetricsSessions.Count;

            return result;
        }

        public LicenseRestrictionsDataAccessor GatherLicenseRestrictions(Restrictions restrictions, string guid, IRecordsDB aggDB, bool isMaxStatus = false)
        {
            // Copies the counters into a record under the given id; MaxStatus becomes 1 when the
            // record holds maximums and 0 for current values.
            var result = new LicenseRestrictionsDataAccessor(guid, aggDB)
            {
                SessionGrade = restrictions.SessionsGrade,
                ConnectedUserSessions = restrictions.ConnectedUserSessionsCount,
                GPServers = restrictions.GPServersCount,
                WorkStations = restrictions.WorkStationsCount,
                TerminalServerSessions = restrictions.TerminalServerSessions,
                TertminalServers = restrictions.TertminalServersCount,
                CloudInstance = restrictions.CloudInstance,
                NetScaler = restrictions.NetScaler,
                UnmanagedVms = restrictions.UnmanagedVms,
                MaxStatus = Convert.ToInt32(isMaxStatus)
            };
            return result;
        }

        public void UpdateCentralLicenseData(IEnumerable<ZalriVioRecordData> allLicenseRestrictions, IEnumerable<ZalriVioRecordData> allLicenseCache)
        {
            // Starts from a reset manager and an empty cache so the totals below are rebuilt from
            // the records alone and not added onto earlier totals.
            LicenseRestrictions.ResetLicenseRestrictionsManager();
            var newCache = new LicenseCachedObject(LicenseRestrictions);

            foreach (var restrictionRecord in allLicenseRestrictions)
            {
                // Each counter is the sum over all records; for example, SessionsGrade values 3
                // and 4 from two records give 7.
                LicenseRestrictions.CurrentStatus.SessionsGrade += Convert.ToInt32(restrictionRecord.Properties["SessionsGrade"].Value);
                LicenseRestrictions.CurrentStatus.ConnectedUserSessionsCount += Convert.ToInt32(restrictionRecord.Properties["ConnectedUserSessions"].Value);
                LicenseRestrictions.CurrentStatus.GPServersCount += Convert.ToInt32(restrictionRecord.Properties["GPServers"].Value);
                LicenseRestrictions.CurrentStatus.WorkStationsCount += Convert.ToInt32(restrictionRecord.Properties["WorkStations"].Value);
                LicenseRestrictions.CurrentStatus.TerminalServerSessions += Convert.ToInt32(restrictionRecord.Properties["TerminalServerSessions"].Value);
                LicenseRestrictions.CurrentStatus.TertminalServersCount += Convert.ToInt32(restrictionRecord.Properties["TertminalServers"].Value);
                LicenseRestrictions.CurrentStatus.CloudInstance += Convert.ToInt32(restrictionRecord.Properties["CloudInstance"].Value);
                LicenseRestrictions.CurrentStatus.UnmanagedVms += Convert.ToInt32(restrictionRecord.Properties["UnmanagedVms"].Value);
                LicenseRestrictions.CurrentStatus.NetScaler += Convert.ToInt32(restrictionRecord.Properties["NetScaler"].Value);
            }

            // Must follow the summing loop, since maximums are compared against the new totals.
            UpdateMaxLicenseRestrictins();

            // Sets the NetScaler grade in both current and maximum status, which
            // UpdateMaxLicenseRestrictins does not cover.
            UpdateNetscalerGradeStatistics(allLicenseCache, newCache);

            foreach (var cacheObject in allLicenseCache)
            {
                newCache.SetPropertiesValues(cacheObject);
            }

            // The swap comes before the write so GatherLicenseCacheStats reads the merged cache
            // rather than the previous one.
            LicenseCache = newCache;

            // The central write is the only path that also stores a maximum-status record.
            GatherLicenseStatistics(
                LicenseRestrictions.CurrentStatus,
                LicenseRestrictions.MaxStatus,
                m_centralAggDB,
                m_centralLicenseGuid,
                m_centralCacheGuid,
                true,
                m_autoMergedLicenseGuid);
        }

        private void UpdateNetscalerGradeStatistics(IEnumerable<ZalriVioRecordData> allLicenseCache, LicenseCachedObject newCache)
        {
            var connectedNetscalers = new Dictionary<string, int>();

            foreach (var cacheObject in allLicenseCache)
            {
                // Reads the NetScalerGrade XML of one cache record into id and value pairs.
                var values = from item in XElement.Parse(cacheObject.Properties["NetScalerGrade"].Value.ToString()).Descendants("item")
                          let id = (string)item.Attribute("id")
                          let value = (int)item.Attribute("value")
                          select new { id, value };

                // ToDictionary throws if one record lists the same id twice; across records,
                // values for a shared id are added together.
                foreach (var hostGuidToVMs in values.ToDictionary(g => g.id, g => g.value))
                {
                    if (connectedNetscalers.ContainsKey(hostGuidToVMs.Key))
                        connectedNetscalers[hostGuidToVMs.Key] += hostGuidToVMs.Value;
                    else
                        connectedNetscalers[hostGuidToVMs.Key] = hostGuidToVMs.Value;
                }
            }

            // The grade is the number of distinct host ids: records listing h1,h2 and h2,h3 give
            // 3, since h2 counts once.
            LicenseRestrictions.CurrentStatus.NetscalerGrade = connectedNetscalers.Count;

            // Raises the maximum grade only when the new count is higher.
            if (LicenseRestrictions.MaxStatus.NetscalerGrade < LicenseRestrictions.CurrentStatus.NetscalerGrade)
                LicenseRestrictions.MaxStatus.NetscalerGrade = LicenseRestrictions.CurrentStatus.NetscalerGrade;
        }

        /// <summary>
        /// Zeroes the counters and the cache values.
        /// </summary>
        private void resetCentralLicenseRestrictions()
        {
            resetLicenseStatistics();
            LicenseCache.ResetValues();
        }

        private void resetLicenseStatistics()
        {
            // Sets both current and maximum of nine counters to 0; NetscalerGrade is not reset
            // here.
            LicenseRestrictions.CurrentStatus.SessionsGrade = LicenseRestrictions.MaxStatus.SessionsGrade = 0;
            LicenseRestrictions.CurrentStatus.ConnectedUserSessionsCount = LicenseRestrictions.MaxStatus.ConnectedUserSessionsCount = 0;
            LicenseRestrictions.CurrentStatus.GPServersCount = LicenseRestrictions.MaxStatus.GPServersCount = 0;
            LicenseRestrictions.CurrentStatus.WorkStationsCount = LicenseRestrictions.MaxStatus.WorkStationsCount = 0;
            LicenseRestrictions.CurrentStatus.TerminalServerSessions = LicenseRestrictions.MaxStatus.TerminalServerSessions = 0;
            LicenseRestrictions.CurrentStatus.TertminalServersCount = LicenseRestrictions.MaxStatus.TertminalServersCount = 0;
            LicenseRestrictions.CurrentStatus.CloudInstance = LicenseRestrictions.MaxStatus.CloudInstance = 0;
            LicenseRestrictions.CurrentStatus.NetScaler = LicenseRestrictions.MaxStatus.NetScaler = 0;
            LicenseRestrictions.CurrentStatus.UnmanagedVms = LicenseRestrictions.MaxStatus.UnmanagedVms = 0;
        }

        /// <summary>
        /// Ratchets each maximum up to the current total and never lowers it: a max of 5 with
        /// current 8 becomes 8, and a later current of 3 leaves it at 8.
        /// </summary>
        private void UpdateMaxLicenseRestrictins()
        {
            LicenseRestrictions.MaxStatus.SessionsGrade = LicenseRestrictions.MaxStatus.SessionsGrade >= LicenseRestrictions.CurrentStatus.SessionsGrade ? LicenseRestrictions.MaxStatus.SessionsGrade : LicenseRestrictions.CurrentStatus.SessionsGrade;
            LicenseRestrictions.MaxStatus.ConnectedUserSessionsCount = LicenseRestrictions.MaxStatus.ConnectedUserSessionsCount < LicenseRestrictions.CurrentStatus.ConnectedUserSessionsCount ? LicenseRestrictions.CurrentStatus.ConnectedUserSessionsCount : LicenseRestrictions.MaxStatus.ConnectedUserSessionsCount;
            LicenseRestrictions.MaxStatus.GPServersCount = LicenseRestrictions.MaxStatus.GPServersCount < LicenseRestrictions.CurrentStatus.GPServersCount ? LicenseRestrictions.CurrentStatus.GPServersCount : LicenseRestrictions.MaxStatus.GPServersCount;
            LicenseRestrictions.MaxStatus.WorkStationsCount = LicenseRestrictions.MaxStatus.WorkStationsCount < LicenseRestrictions.CurrentStatus.WorkStationsCount ? LicenseRestrictions.CurrentStatus.WorkStationsCount : LicenseRestrictions.MaxStatus.WorkStationsCount;
            LicenseRestrictions.MaxStatus.TerminalServerSessions = LicenseRestrictions.MaxStatus.TerminalServerSessions < LicenseRestrictions.CurrentStatus.TerminalServerSessions ? LicenseRestrictions.CurrentStatus.TerminalServerSessions : LicenseRestrictions.MaxStatus.TerminalServerSessions;
            LicenseRestrictions.MaxStatus.TertminalServersCount = LicenseRestrictions.MaxStatus.TertminalServersCount < LicenseRestrictions.CurrentStatus.TertminalServersCount ? LicenseRestrictions.CurrentStatus.TertminalServersCount : LicenseRestrictions.MaxStatus.TertminalServersCount;
            LicenseRestrictions.MaxStatus.CloudInstance = LicenseRestrictions.MaxStatus.CloudInstance < LicenseRestrictions.CurrentStatus.CloudInstance ? LicenseRestrictions.CurrentStatus.CloudInstance : LicenseRestrictions.MaxStatus.CloudInstance;
            LicenseRestrictions.MaxStatus.NetScaler = LicenseRestrictions.MaxStatus.NetScaler < LicenseRestrictions.CurrentStatus.NetScaler ? LicenseRestrictions.CurrentStatus.NetScaler : LicenseRestrictions.MaxStatus.NetScaler;
            LicenseRestrictions.MaxStatus.UnmanagedVms = LicenseRestrictions.MaxStatus.UnmanagedVms < LicenseRestrictions.CurrentStatus.UnmanagedVms ? LicenseRestrictions.CurrentStatus.UnmanagedVms : LicenseRestrictions.MaxStatus.UnmanagedVms;
        }

        private void GatherLicenseStatistics(Restrictions current, Restrictions max, IRecordsDB aggDB,
            string currentStatisticsGuid, string cacheGuid, bool includMaxStatus = false, string maxStatiticsGuid = null)
        {
            // The current-status record is always built and written; the cache record is built
            // from whatever LicenseCache holds now.
            var restrictionsAccessorForCurrent = GatherLicenseRestrictions(current, currentStatisticsGuid, aggDB);

            var licenseCacheAccessor = GatherLicenseCacheStats(cacheGuid, aggDB);

            var restrictionsAccessors = new List<ZalriVioRecordData>() { restrictionsAccessorForCurrent.GetDirtyData() };
            // Only when includMaxStatus is true is a second record with maxStatiticsGuid and
            // MaxStatus 1 added to the same merge.
            if (includMaxStatus)
            {
                var restrictionsAccessorForMax = GatherLicenseRestrictions(max, maxStatiticsGuid, aggDB, includMaxStatus);
                restrictionsAccessors.Add(restrictionsAccessorForMax.GetDirtyData());
            }

            // Restrictions and cache records are merged and committed separately, one commit per
            // resource.
            aggDB.Merge(new ResourceDescriptor(LICENSE_RESTRICTIONS,RecordsDBQueryType.Records), restrictionsAccessors).Commit();

            aggDB.Merge(new ResourceDescriptor(LICENSE_CACHE, RecordsDBQueryType.Records), new List<ZalriVioRecordData>() { licenseCacheAccessor.GetDirtyData() }).Commit();
        }
    }
}   
