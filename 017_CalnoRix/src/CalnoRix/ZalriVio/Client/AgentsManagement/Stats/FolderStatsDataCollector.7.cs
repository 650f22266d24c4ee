/*
 * Builds statistics records for virtual-desktop folders, sites, machines and sessions by counting,
 * summing and averaging values read from monitored records. Each collector starts a new
 * ZalriVioRecordData tagged STATS and fills it through AddOrUpdateProperty, wrapping numbers with
 * Stat(). GetHorizonStats counts the live sessions per path once. It hands that dictionary to the
 * folder and site builders and merges their output with the other stat sources. The path helpers
 * compare paths without regard to case and treat a backslash as the separator between levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.VMWareHorizon;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Logging;
using CalnoRix.Logging.Common;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Reports the computer count, the computers whose registration state reads 0, and the
        /// minimum, maximum and average of xdSessions. Min, Max and Average throw on an empty
        /// sequence, so callers must pass at least one record.
        /// </summary>
        private ZalriVioRecordData CollectSessionStats(IEnumerable<paRecord> records)
        {
            int maxStale = 3;
            var ret = new ZalriVioRecordData(STATS);
            ret.AddOrUpdateProperty("xdComputers", records.Count().Stat());
            // maxStale is passed as the second KeyValue argument here. Records whose value is not
            // 0 are left out of the unmanaged count.
            ret.AddOrUpdateProperty("UnmanagedXDComputers", records.Where(r => r.KeyValue<double>("xdRegistrationState", maxStale) == 0).Count().Stat());
            ret.AddOrUpdateProperty("MinSessionPerComputer", records.Min(x => x.KeyValue<float>("xdSessions")).Stat());
            ret.AddOrUpdateProperty("MaxSessionPerComputer", records.Max(x => x.KeyValue<float>("xdSessions")).Stat());
            ret.AddOrUpdateProperty("XDAvgSessions", records.Average(x => x.KeyValue<float>("xdSessions")).Stat());
            return ret;
        }

        private static ZalriVioRecordData CollectLaunchAttemptStats(IEnumerable<paRecord> records)
        {
            // The list is built once because the loop below walks it six times.
            var recordsLIst = records.ToList();
            var ret = new ZalriVioRecordData(STATS);

            // Each output property keeps its source key's name, so the first and second items of
            // each pair are the same.
            var properties = new[]
            {
                new Tuple<string, string>("CVADSuccessfulLaunchAttempts5min", "CVADSuccessfulLaunchAttempts5min"),
                new Tuple<string, string>("CVADSuccessfulLaunchAttempts15min", "CVADSuccessfulLaunchAttempts15min"),
                new Tuple<string, string>("CVADFailedLaunchAttempts5min", "CVADFailedLaunchAttempts5min"),
                new Tuple<string, string>("CVADFailedLaunchAttempts15min", "CVADFailedLaunchAttempts15min"),
                new Tuple<string, string>("CVADLaunchAttempts5min", "CVADLaunchAttempts5min"),
                new Tuple<string, string>("CVADLaunchAttempts15min", "CVADLaunchAttempts15min"),
            };

            for (int i = 0; i < properties.Length; i++)
            {
                var property = properties[i];
                // Sums one counter over every record. For example, CVADLaunchAttempts5min values
                // of 2, 0 and 5 give 7.
                ret.AddOrUpdateProperty(property.Item1, recordsLIst.Sum(x => x.KeyValueFrom<float>(property.Item2)).Stat());
            }
            return ret;
        }
        /// <summary>
        /// Produces two counts: registration state equal to 0, and maintenance mode equal to
        /// exactly 1.0.
        /// </summary>
        private ZalriVioRecordData CollectMachineStats(IEnumerable<paRecord> records)
        {
            int maxStale = 3;
            var ret = new ZalriVioRecordData(STATS);

            ret.AddOrUpdateProperty("UnmanagedXDComputers", records.Where(r => r.KeyValue<double>("xdRegistrationState", maxStale) == 0).Count().Stat());
            ret.AddOrUpdateProperty("HZMachinesInMaintenanceMode", records.Count(r => r.KeyValueFrom<double>("xdMaintenanceMode") == 1.0).Stat());

            return ret;
        }

        private ZalriVioRecordData CollectSessionCounts(IEnumerable<paRecord> sessions)
        {
            int maxStale = 1;
            var ret = new ZalriVioRecordData(STATS);

            // The logon duration is aggregated over all sessions before the state filter below
            // narrows the set.
            CounterStat logonDuration = sessions.Select(x => x.KeyValue<CounterStat>("xdAverageLogonDuration")).AggSum();
            ret.AddOrUpdateProperty("xdAverageLogonDuration", logonDuration);

            // Keeps only sessions whose state reads 0, using a staleness limit of 1. The result is
            // made into a list so the two counts below reuse it.
            sessions = sessions.Where(x => x.KeyValue<double>("xdSessionState", maxStale) == 0).ToList();
            // Sessions with a null or empty sUserAccount are treated as system sessions. For
            // example, 5 state-0 sessions with 2 empty accounts give counts of 5 and 3.
            var nonSystemSessions = sessions.Where(x => !string.IsNullOrEmpty(x.KeyValue<string>("sUserAccount"))).ToList();

            ret.AddOrUpdateProperty("UnmanagedXDSessions", sessions.Count().Stat());
            ret.AddOrUpdateProperty("UnmanagedXDSessionsNonSystem", nonSystemSessions.Count().Stat());
            return ret;
        }

        private ZalriVioRecordData CollectSiteStats(paRecord rec)
        {
            ZalriVioRecordData ret = new ZalriVioRecordData(STATS);
            var site = rec as paXDContainer;
            // A record that is not a container gets back an empty STATS record with no RecordId.
            if (site == null) return ret;

            ret.RecordId = site.Path;
            // Counts the published applications in ProcessGroups whose FathersPath starts with the
            // site's XPath.
            int numOfPublishedApp = recordsDB.QueryTable<paXDPublishedApplicationRecord>("ProcessGroups")
                .Count(CreateAppContainerFilter(site));

            ret.AddOrUpdateProperty("XdpublishedAppForSite", numOfPublishedApp.Stat());
            ret.AddOrUpdateProperty("XDSiteGuid", rec.SingleProperty("XDSiteGuid"));
            ret.AddOrUpdateProperty("xdSiteName", rec.SingleProperty("xdSiteName"));
            ret.AddOrUpdateProperty("xdLicenseServerName", rec.SingleProperty("xdLicenseServerName"));

            // Passes the published-app count to SetExcludeFromParent, while the three site
            // identity properties are not passed.
            SetExcludeFromParent(ret, new[] { "XdpublishedAppForSite" });

            return ret;

        }

        private static Func<paXDPublishedApplicationRecord, bool> CreateAppContainerFilter(paXDContainer container)
        {
            // A null FathersPath never matches. This is a plain prefix test with no separator
            // check.
            return x => x.FathersPath?.StartsWith(container.XPath) ?? false;
        }

        private static bool IsPathUnderAny(string srcPath, IEnumerable<string> patterns)
        {
            // Returns false for a null path. An empty pattern list also returns false.
            if (srcPath == null) return false;

            foreach (var path in patterns)
            {
                if (IsPathUnder(path, srcPath))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the path equals the pattern or continues past it with a backslash,
        /// ignoring case. For pattern "A\B", the path "a\b\c" matches and "A\BC" does not.
        /// </summary>
        private static bool IsPathUnder(string srcPath, string pattern)
        {
            if (srcPath == null) return false;

            // check it's starts with the pattern.
            if (!srcPath.StartsWith(pattern, StringComparison.OrdinalIgnoreCase)) return false;

            // should be equal if the path len is the same
            if ((srcPath.Length - pattern.Length) == 0) return true;

            // should be path
            return srcPath[pattern.Length] == '\\';
        }

        private static Func<paXDPublishedApplicationRecord, bool> CreateAppSiteFilter(paXDSiteConnection site)
        {
            // Same prefix rule as CreateAppContainerFilter, keyed by a site connection's XPath.
            return x => x.FathersPath?.StartsWith(site.XPath) ?? false;
        }

        public IEnumerable<ZalriVioRecordData> GetHorizonStats()
        {
            // These caches are created fresh on each call and handed to the builders below.
            var cachedFolder = new Dictionary<string, PodStatus>();
            var cachedFolderXDSite = new Dictionary<string, FarmInfo>();

            // Maps each PathStr to its number of non-deleted sessions that are connected or
            // disconnected.
            var sessions = recordsDB.Query("XD_Sessions")
                .Where(x => x.Deleted == false)
                .Where(x => x.Status == paMigratedApp.eStatus.connected || x.Status == paMigratedApp.eStatus.disconnected
                )
                .GroupBy(r => r.PathStr)
                .ToDictionary(x => x.Key, x => x.Count());

            var statsFromFolders = GetDesktopPoolStats(cachedFolder, sessions);
            var statsFromXDSites = BuildFolderStats(cachedFolderXDSite, sessions);
            var sessionAndBrokerStats = BuildSessionAndBrokerStats();
            // Produces one stats record per Folders entry of the XD orchestration type. Select is
            // deferred, so CreateHorizonSiteStats runs only when the result is enumerated.
            var xenDesktopRecord = recordsDB.QueryTable<paXDSiteConnection>("Folders")
                .Where(x => x.RecordTypeEnum == VMwareRAO.RecordEnumType._Orchestration_XD).Select(CreateHorizonSiteStats);

            var uagStats = BuildUagStats();
            var nicStats = GetNicStats();

            // Union drops duplicates by the default equality of ZalriVioRecordData.
            return statsFromFolders
                .Union(statsFromXDSites)
                .Union(sessionAndBrokerStats)
                .Union(xenDesktopRecord)
                .Union(uagStats)
                .Union(nicStats);
        }

        /// <summary>
        /// Counts records per severity level. Medium, High and Critical get their own named
        /// properties, and every other level goes to otherCountName.
        /// </summary>
        private void AddRecordsBySeverity(IEnumerable<paRecord> records, ZalriVioRecordData record, string levelTwoCountName, string levelThreeCountName, string levelFourCountName, string otherCountName)
        {
            // A null sequence adds no properties.
            if (records != null)
            {
                var recordsGroupedBySeverityLevels = records.GroupBy(s => s.RecordSeverityLevel);
                if (recordsGroupedBySeverityLevels == null) return;
                var t = recordsGroupedBySeverityLevels.ForEach(group =>
                {
                    string propertyName;
                    switch (group.Key)
                    {
                        case eRecordSeverityLevel.Medium:
                            propertyName = levelTwoCountName;
                            break;
                        case eRecordSeverityLevel.High:
                            propertyName = levelThreeCountName;
                            break;
                        case eRecordSeverityLevel.Critical:
                            propertyName = levelFourCountName;
                            break;
                        default:
                            propertyName = otherCountName;
                            break;
                    }
                    // Each group writes its count under the chosen name, so two unmapped levels
                    // both target otherCountName.
                    record.AddOrUpdateProperty(propertyName, group.Count().Stat());
                });
            }
        }
    }
}
