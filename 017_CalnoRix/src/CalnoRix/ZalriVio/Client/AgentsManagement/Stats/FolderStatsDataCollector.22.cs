/*
 * Builds statistics records for folder views from a mixed set of folder records. Each collector
 * filters the input to one record kind and groups it by a folder path, URL or other key. It then
 * emits one ZalriVioRecordData of type STATS per group, carrying counters such as connection
 * state, host counts, disk space, session latency buckets, client versions, disconnect counts and
 * Horizon errors. The collectors read only their argument and class constants, so they can be
 * called in any order. CollectAgentLevelStats and CollectFolderErrorsStats return deferred queries
 * that are evaluated when enumerated.
 */
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.Common.Logging;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.StatsEngine.Results;
using CalnoRix.ZalriVio.Store.StatsEngine.Statements;
using CalnoRix.ZalriVio.Store.StatsEngine.Values;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.InformationSources;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records.Azure;
using ZalriVio.Common.UI;
using CalnoRix.UI;
using CalnoRix.ZalriVio.Client.Extension;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Reports connection state for XenDesktop site connections. Sites are grouped by
        /// configuration URL, and then each site's connection is grouped by folder type and
        /// configuration path. Each inner group yields one record keyed by the connection path, and
        /// every value comes from the last connection in that group.
        /// </summary>
        private IList<ZalriVioRecordData> CollectConnectionStats(IEnumerable<paFolderRecord> folders)
        {
            var items = new List<ZalriVioRecordData>();
            // Keeps only site connections whose entity type and configuration type are both
            // XenDesktop, so other connection kinds produce no records here.
            var instructionsByFolder = folders.OfType<paXDSiteConnection>().Where(paObj => paObj.EntityType == ZalriVioEntity.paXDSiteConnection && paObj.XDConfiguration.eXDFolderTypes == ExtensionTypes.XenDesktop).GroupBy(r => r.XDConfiguration.Url).ToDictionary(g => g.Key, g => g.ToList());
            foreach (var item in instructionsByFolder)
            {
                var sites = item.Value.Cast<paXDSiteConnection>().ToList();
                // OfType drops any connection that is not an IExtensionConnectionRecord, including
                // null ones, so a site without a usable connection adds nothing.
                var connections = sites.Select(s => s.Connection).OfType<IExtensionConnectionRecord>();
                var groupedConnections = from connection in connections
                                         group connection by new { extType = connection.XDConfiguration.eXDFolderTypes, path = connection.XDConfiguration.Path } into connectionGroup
                                         select connectionGroup;
                foreach (var connectionGroup in groupedConnections)
                {
                    var statsConnection = new ZalriVioRecordData(STATS, connectionGroup.Last().Connection.Path);
                    // The boolean IsConnected property becomes a 0/1 counter, so connected
                    // extensions can be summed across records.
                    statsConnection.AddOrUpdateProperty("ConnectedExtensions", (connectionGroup.Last().Connection.GetPropertyData<bool>("IsConnected") ? 1 : 0).Stat());
                    statsConnection.AddOrUpdateProperty("ConnectionError", connectionGroup.Last().ConnectionError);
                    statsConnection.AddOrUpdateProperty("IsConnected", connectionGroup.Last().IsConnected);
                    // SourceName is only set when an information source name exists, so a missing
                    // name leaves any earlier value untouched instead of writing null.
                    if (connectionGroup.Last().CurrentInfoSourceName != null)
                        statsConnection.AddOrUpdateProperty("SourceName", connectionGroup.Last().CurrentInfoSourceName);
                    items.Add(statsConnection);
                }
            }
            return items;
        }

        /// <summary>
        /// Counts how often each path segment appears among folder records that share the same
        /// path. Only paths held by two or more records are counted, and each segment becomes its
        /// own record keyed by the segment text.
        /// </summary>
        private IList<ZalriVioRecordData> CollectXDHostsFilter(IEnumerable<paFolderRecord> folders)
        {
            List<ZalriVioRecordData> items = new List<ZalriVioRecordData>();

            var paFolderRecords = folders.OfType<paFolderRecord>();
            // Paths that occur only once are skipped; a group needs at least two records to count.
            var instructionsByFolder = paFolderRecords.GroupBy(r => r.Path).Where(g => g.Count() > 1);

            foreach (var item in instructionsByFolder)
            {
                // Every record's path is split into segments, and the per-record counts are summed
                // by segment. For example, two records with path Site\Pool give Site = 2 and Pool
                // = 2.
                var groupedHosts = item.Select(t => t.Path).SelectMany(value => this.GetFoldersHosts(value)).GroupBy(x => x.Key)
                                          .ToDictionary(x => x.Key, x => x.Sum(y => y.Value));

                foreach (var val in groupedHosts)
                {
                    ZalriVioRecordData recordData = new ZalriVioRecordData(STATS, val.Key);
                    recordData.AddOrUpdateProperty("ConnectionHostsToFilter", val.Value.Stat());
                    items.Add(recordData);
                }
            }
            return items;
        }

        /// <summary>
        /// Splits a backslash-separated path and counts how often each segment occurs. For example,
        /// A\B\A gives A = 2 and B = 1.
        /// </summary>
        private Dictionary<string, int> GetFoldersHosts(string foldersPath)
        {
            Dictionary<string, int> folderHostsFilter = new Dictionary<string, int>();

            var folderPathArray = foldersPath.Split('\\');
            // Empty segments, from leading, trailing or doubled backslashes, are counted under the
            // empty-string key like any other segment.
            foreach (var path in folderPathArray.Select(f => f))
            {
                // TryGetValue leaves val at 0 for a segment not yet seen, so the first occurrence
                // stores 1.
                folderHostsFilter.TryGetValue(path, out int val);
                folderHostsFilter[path] = val + 1;
            }
            return folderHostsFilter;
        }


        /// <summary>
        /// For repository records whose path appears more than once, emits a count of 1 for every
        /// stub child folder. Because each duplicate record is walked, the same key can appear in
        /// several records; nothing here merges them.
        /// </summary>
        private IList<ZalriVioRecordData> CollectFolderStubStats(IEnumerable<paFolderRecord> folders)
        {
            var items = new List<ZalriVioRecordData>();

            var paRepositoryRecords = folders.OfType<paRepositoryRecord>();
            var instructionsByFolder = paRepositoryRecords.GroupBy(r => r.Path).Where(g => g.Count() > 1);
            foreach (var item in instructionsByFolder)
            {
                foreach (var row in item)
                foreach (var folder in row.Children.Values.OfType<paFolderRecord>().Where(folder => folder.IsStubRecord))
                {
                    // The key is derived from the combined repository\child path checked against
                    // all repository records, not only the current group.
                    var val = RecordHelperFunctions.CalculateIntersectionOfActiveFolders($"{row.Path}\\{folder.Path}", paRepositoryRecords);
                    var statsItem = new ZalriVioRecordData(STATS, val);
                    statsItem.AddOrUpdateProperty(ExtensionConstants.DefaultElementCountName, 1.Stat());
                    items.Add(statsItem);
                }
            }
            return items;
        }

        /// <summary>
        /// Counts ready machine records per folder path. The query is deferred, so the machines are
        /// filtered and counted again each time the result is enumerated.
        /// </summary>
        private IEnumerable<ZalriVioRecordData> CollectAgentLevelStats(IEnumerable<paFolderRecord> folders)
        {
            var paMachineRecords = folders.OfType<paMachineRecord>();
            var items = paMachineRecords.Where(machine => machine.IsReady).GroupBy(r => r.sFolderPath).Select(group =>
            {
                var badge = new ZalriVioRecordData(STATS, group.Key);
                badge.AddOrUpdateProperty("ConnectedAgentSources", group.Count().Stat());
                return badge;
            });

            return items;
        }

        /// <summary>
        /// Per folder path, adds up each disk's free-to-capacity ratio. The result is a sum of
        /// fractions, not an average or a byte total. For example, disks at 50/100 and 30/60 give
        /// 0.5 + 0.5 = 1.0.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> CalculateLogicalDiskFreeSpace(IEnumerable<paFolderRecord> folders)
        {
            var items = folders.OfType<paLogicalDiskRecord>().GroupBy(x => x.sFolderPath).Select(logicalDiskVolumes =>
                {
                    var statsItem = new ZalriVioRecordData(STATS, logicalDiskVolumes.Key);
                    float FreeSpaceSum = logicalDiskVolumes.Sum(logicalDisk =>
                    {
                        ZalriVio.Performance.PerfData PerfDataFreeSpace = logicalDisk.GetPropertyData<ZalriVio.Performance.PerfData>("FreeSpace");
                        ZalriVio.Performance.PerfData PerfDataCapacity = logicalDisk.GetPropertyData<ZalriVio.Performance.PerfData>("Capacity");
                        // A disk with zero capacity contributes 0 rather than dividing by zero.
                        return PerfDataCapacity.Value == 0 ? 0F : ((float)PerfDataFreeSpace.Value / (float)PerfDataCapacity.Value);
                    });
                    statsItem.AddOrUpdateProperty("FreeSpace", ZalriVio.Performance.PerfData.NullableStat(FreeSpaceSum));
                    return statsItem;
                });
            return items.ToList();
        }

        /// <summary>
        /// Computes used-space percentage per folder path from local disks only. Records with a
        /// blank path are dropped before grouping, and network disks are excluded from both sums.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> CalculateLogicalDiskUtilization(IEnumerable<paFolderRecord> folders)
        {
            var items = folders.
            OfType<paLogicalDiskRecord>().
            Select(x => new { Path = x.sFolderPath, LogicalDisk = x }).
            Where(x => !string.IsNullOrWhiteSpace(x.Path)).
            GroupBy(x => x.Path, x => x.LogicalDisk).
            Select(logicalDiskVolumes =>
                {
                    var statsItem = new ZalriVioRecordData(STATS, logicalDiskVolumes.Key);
                    var localDisks = logicalDiskVolumes.Where(x => !x.IsNetworkDisk);
                    // Free space is summed as PerfData values, while capacity is read as a ulong
                    // and summed as a float, so the two sums use different property types.
                    ZalriVio.Performance.PerfData freeSpaceSum = localDisks.Sum(ld => ld.GetPropertyData<ZalriVio.Performance.PerfData>("FreeSpace"));
                    float capacitySum = localDisks.Sum(ld => (float)ld.GetPropertyData<ulong>("Capacity"));

                    // With no local capacity (all network disks, or zero sizes), the record is
                    // returned without a LogicalDiskUtilization property.
                    if (capacitySum == 0F) return statsItem;

                    // For example, free space 25 out of capacity 100 gives (1 - 0.25) * 100 = 75
                    // percent.
                    double logicalDiskUtilization = (1 - (freeSpaceSum.Value / capacitySum)) * 100;
                    statsItem.AddOrUpdateProperty("LogicalDiskUtilization", ZalriVio.Performance.PerfData.NullableStat(logicalDiskUtilization));

                    return statsItem;
                });

            return items.ToList();
        }

        /// <summary>
        /// Collects the non-null owners of all folder associations and summarizes the Horizon
        /// sessions among them into one record. Grouping by isHzSession and keeping only the true
        /// key leaves at most one group, so the result has zero or one record.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> ConnectionSummaryStatsData(IEnumerable<paFolderRecord> folders)
        {
            // The array is materialized once here, so the owner lookup is not repeated by the
            // later grouping.
            IEnumerable<paRecord> items = folders
                .SelectMany(x => x.Associations)
                .Select(c => c.Owner)
                .Where(correlation => correlation != null)
                .OfType<paRecord>()
                .ToArray();

            var hzItems = items.GroupBy(x => x.GetPropertyData<bool>("isHzSession")).Where(x => x.Key)
            .Select(g => g.ToList())
            .Where(list => list.Any())
            .Select(grp =>
            {
                // The record is keyed by the folder path of the last session in the group, so
                // sessions from several folders are reported under that one path.
                var statGroup = new ZalriVioRecordData(STATS, grp.Last().sFolderPath);
                var activePool = grp.Where(x => x.GetPropertyData<SessionStatus>(ZalriVioSchema.Keys.SessionStatus) == SessionStatus.Active);

                // Each average ignores sessions that lack the metric, so missing values do not
                // pull the average toward zero.
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.SessionAverageLatency.PagePropertyName, grp.Select(x => x.GetPropertyData<PerfData>("SessionLatency")).WhereNotNull().Stats().AverageStat());

                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.SessionAverageLogonDuration.PagePropertyName, grp.Select(x => x.GetPropertyData<PerfData>("LogonDuration")).WhereNotNull().Stats().AverageStat());
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.SessionAverageUserInputDelay.PagePropertyName, grp.Select(x => x.GetPropertyData<PerfData>("UserInputDelay")).WhereNotNull().Stats().AverageStat());
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.SessionAverageBandwidth.PagePropertyName, grp.Select(x => x.GetPropertyData<PerfData>("SessionBandwidth")).WhereNotNull().Stats().AverageStat());
                // The error percentage is the number of sessions with a non-zero client error
                // code, taken as a percentage of all sessions in the group.
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.ClientHealthStatusPercentageErrors.PagePropertyName, (grp.Count(x => x.GetPropertyData<int>("ClientMetricsSessionErrorCode") != 0).GetPercentage(grp.Count())).Stat());
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.IncidentError.PagePropertyName, (grp.Count(x => x.GetPropertyData<ZalriVioSchema.IncidentStatus>("IncidentStatus") == ZalriVioSchema.IncidentStatus.Error)).Stat());

                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.ActiveSessions.PagePropertyName, activePool.Count().Stat());
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.DisconnectedSessions.PagePropertyName, grp.Count(x => x.GetPropertyData<SessionStatus>(ZalriVioSchema.Keys.SessionStatus) == SessionStatus.Disconnected).Stat());
                statGroup.AddOrUpdateProperty(paUpdateCounterFilters.TotalSessions.PagePropertyName, grp.Count.Stat());

                // Latency buckets count active sessions only: below 40, strictly between 40 and
                // 99, and above 99. A latency of exactly 40 or exactly 99 lands in none of the
                // three buckets.
                statGroup.AddOrUpdateProperty("Latency409", activePool.Select(x => x.GetPropertyData<PerfData>("SessionLatency")).WhereNotNull().Count(y => y.Value < 40).Stat());
                statGroup.AddOrUpdateProperty("Latency4099", activePool.Select(x => x.GetPropertyData<PerfData>("SessionLatency")).WhereNotNull().Count(y => y.Value > 40 && y.Value < 99).Stat());
                statGroup.AddOrUpdateProperty("Latency99", activePool.Select(x => x.GetPropertyData<PerfData>("SessionLatency")).WhereNotNull().Count(y => y.Value > 99).Stat());

                return statGroup;
            });

            return hzItems.ToList<ZalriVioRecordData>();
        }

        /// <summary>
        /// Counts client and agent source folders per version label. A client version is reduced to
        /// its major part with the prefix constant in front, so 8.1.2 becomes the prefix followed
        /// by 8. Agent versions are used as written.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> CalculateClientVersion(IEnumerable<paFolderRecord> folders)
        {
            var itemsClient = folders.OfType<paClientSourceFolder>().Select(ps =>
            {
                // A missing client version becomes the empty label, so those folders are counted
                // together under an empty key.
                var clientVersionValue = (ps as paClientSourceFolder)?.ClientVersion;
                return new
                {
                    ps = ps.sFolderPath,
                    ClientVersion = clientVersionValue == null ?
                                    ""
                                    : $"{ZalraRexMajorVersionGroupPrefix}{clientVersionValue.Split('.').FirstOrDefault()}"
                };
            });

            var itemGroupsClient = itemsClient.GroupBy(a => a.ClientVersion, x => x.ps);

            var itemsAgent = folders.OfType<paAgentSourceFolder>().Select(ps => new { ps = ps.sFolderPath, AgentVersion = ((ps as paAgentSourceFolder)?.AgentVersion ?? "") });
            var itemGroupsAgent = itemsAgent.GroupBy(a => a.AgentVersion, x => x.ps);

            // Union compares the groupings themselves, so client and agent groups are all kept.
            // Regrouping by key then merges a client label and an agent label that are equal.
            var items = itemGroupsClient.Union(itemGroupsAgent);

            return items.GroupBy(i => i.Key, t => t).Select(g =>
            {
                if (g.Count() == 0)
                {
                    return null;
                }
                var statsItem = new ZalriVioRecordData(STATS, g.First().Key);
                // The count is the total number of folder paths across every merged grouping with
                // that label.
                statsItem.AddOrUpdateProperty(ExtensionConstants.DefaultElementCountName, g.Sum(t => t.Count()).Stat());
                return statsItem;
            }).WhereNotNull().ToList();
        }

        /// <summary>
        /// Counts distinct connection failures per delivery group, read from the failure logs of
        /// non-stub broker folders.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> CollectDesktopGroupDisconnectCount(IEnumerable<paFolderRecord> folders)
        {
            // Log entries without a delivery group id are dropped, because they cannot be
            // attributed to any group.
            var source = folders.OfType<paXDResourceFolder>().Where(brokerFolder => brokerFolder.FolderType == XDFolderTypes.Brokers && !brokerFolder.IsStubRecord).SelectMany(brokerFolder => brokerFolder.ConnectionFailureLogs).Select(i => new { DeliveryGroupId = i.GetPropertyData<string>("DesktopGroupId"), FailureDate = i.GetPropertyData<DateTime>("FailureDate") }).Where(i => !string.IsNullOrEmpty(i.DeliveryGroupId)).ToList();
            // The anonymous type compares by value, so logs with the same group id and failure
            // date collapse into one failure.
            source = source.Distinct().ToList();

            var failuresByGroup = source.GroupBy(i => i.DeliveryGroupId).ToDictionary(g => g.Key, g => g.Count());

            var items = failuresByGroup.Select(pair =>
            {
                var statsItem = new ZalriVioRecordData(STATS, pair.Key);
                statsItem.AddOrUpdateProperty(ExtensionConstants.DefaultElementCountName, pair.Value.Stat());
                return statsItem;
            });

            return items.ToList();
        }

        /// <summary>
        /// Seeds zero-valued failure and connection counters for every XenDesktop broker folder
        /// path. Brokers with no activity still report explicit zeros.
        /// </summary>
        protected virtual IList<ZalriVioRecordData> CollectBrokerCoreStats(IEnumerable<paFolderRecord> folders)
        {
            var items = folders.OfType<paXDBrokerRecord>().Where(wv => wv.Connection.IsXenDesktop).Select(
            broker => new ZalriVioRecordData(STATS, broker.sFolderPath)
            {
                new CounterStat(XdConnectionConnectionFailures, 0),
                new CounterStat(XdConnectionConnections, 0)
            }).OfType<ZalriVioRecordData>().ToArray();
            return items;
        }

        /// <summary>
        /// Seeds a zero failure counter for every XenDesktop session folder path. Unlike the broker
        /// variant, it does not seed a connections counter.
        /// </summary>
        private IList<ZalriVioRecordData> CollectSessionCoreStats(IEnumerable<paFolderRecord> folders)
        {
            var items = folders.OfType<paXDSessionRecord>().Where(wv => wv.Connection.IsXenDesktop).Select(
            session => new ZalriVioRecordData(STATS, session.sFolderPath)
            {
                new CounterStat(XdConnectionConnectionFailures, 0),
            }).OfType<ZalriVioRecordData>().ToArray();
            return items;
        }

        /// <summary>
        /// Summarizes Horizon store connections into a pool statistics record with an empty key. A
        /// health record is added only when a fault or a non-empty health value exists. With no
        /// matching connections, the result is an empty sequence.
        /// </summary>
        protected IEnumerable<ZalriVioRecordData> HorizonStats(IEnumerable<paFolderRecord> folders)
        {
            var hzPools = folders
                    .OfType<paXDSiteConnection>()
                    .Where(folder => folder.EntityType == ZalriVioEntity.paXDSiteConnection
                    && folder.IsXenDesktopStoreFolder)
                    .Where(folder => folder.XDConfiguration.eXDFolderTypes == ExtensionTypes.Horizon);

            if (!hzPools.Any())
                return Enumerable.Empty<ZalriVioRecordData>();

            const string Ok = "OK";

            // Only connections that carry a HzServerHealthStatus value supply a broker health
            // counter, defaulting to 0.
            var healthStatusItem = hzPools
                .Where(record => record.GetPropertyData<PerfData>("HzServerHealthStatus") != null)
                .Select(p => p.GetCounterValue(SchemaStrings.Counter.XdBrokerHealth, 0))
                .Select(health => health.Stat());

            ZalriVioRecordData healthStatus;
            // A connection counts as faulty when its health tag is not OK, compared
            // case-insensitively. A missing status or tag compares unequal to OK, so it also
            // counts as faulty.
            var hasFaultyRecords = !hzPools.All(record => string.Compare(Ok, record.GetPropertyData<PerfData>("HzServerHealthStatus")?.Tag, true) == 0);
            // Any fault forces the health counter to 0, which overrides whatever health value a
            // healthy connection reported.
            if (hasFaultyRecords || !healthStatusItem.FirstOrDefault().IsEmpty)
            {
                healthStatus = new ZalriVioRecordData(STATS, "")
                {
                    hasFaultyRecords ? new CounterStat(paUpdateCounterFilters.XdBrokerHealth, 0) : healthStatusItem.First(),
                };
            }
            else
            {
                healthStatus = null;
            }

            // Both concurrent-session counters skip connections where the property is missing
            // before computing their statistics.
            var poolStats = new ZalriVioRecordData(STATS, "")
{
    new CounterStat(paUpdateCounterFilters.MaximumConcurrentSessions, hzPools.Select(x => x.GetPropertyData<PerfData>("HzMaxConnectionCount")).WhereNotNull().Stats()),
    new CounterStat(paUpdateCounterFilters.TotalMaximumConcurrentSessions, hzPools.Select(x => x.GetPropertyData<PerfData>("HzTotalConnections")).WhereNotNull().Stats()),
};

            return healthStatus == null ? new[] { poolStats } : new[] { poolStats, healthStatus };
        }

        /// <summary>
        /// For folders whose AssociationMask passes MaskAND with 4, builds one record of seven
        /// Horizon error counters. Each counter is read from its own PerfData property, and the
        /// same counter filter is used to convert it.
        /// </summary>
        protected virtual IEnumerable<ZalriVioRecordData> CollectFolderErrorsStats(IEnumerable<paFolderRecord> folders)
        {
            return folders
                .Where(folder => folder.GetPropertyData<int>("AssociationMask").MaskAND(4)).
                Select(folder => (Name: folder.sFolderPath, Error: folder.GetPropertyValue("CUHorizonErrors") as PerfData, ConnectionError: folder.GetPropertyValue("CUHorizonConnectionErrors") as PerfData, DataCollection: folder.GetPropertyValue("CUHorizonConnectivityDataCollection") as PerfData, InfrastructureDataCollection: folder.GetPropertyValue("CUHorizonInfrastructureDataCollection") as PerfData, MachineDataCollection: folder.GetPropertyValue("CUHorizonMachineDataCollection") as PerfData, PoolDataCollection: folder.GetPropertyValue("CUHorizonPoolDataCollection") as PerfData, SessionDataCollection: folder.GetPropertyValue("CUHorizonSessionDataCollection") as PerfData)).
                Select(folder => new ZalriVioRecordData(STATS, folder.Name)
                {
                    new CounterStat(paUpdateCounterFilters.HzErrors, folder.Error.Stats().CounterStatValue(paUpdateCounterFilters.HzErrors)),
                    new CounterStat(paUpdateCounterFilters.HzConnectionErrors, folder.ConnectionError.Stats().CounterStatValue(paUpdateCounterFilters.HzConnectionErrors)),
                    new CounterStat(paUpdateCounterFilters.HzDataCollectionErrors, folder.DataCollection.Stats().CounterStatValue(paUpdateCounterFilters.HzDataCollectionErrors)),
                    new CounterStat(paUpdateCounterFilters.HzInfrastructureDataCollectionErrors, folder.InfrastructureDataCollection.Stats().CounterStatValue(paUpdateCounterFilters.HzInfrastructureDataCollectionErrors)),
                    new CounterStat(paUpdateCounterFilters.HzMachineDataCollectionErrors,folder.MachineDataCollection.Stats().CounterStatValue(paUpdateCounterFilters.HzMachineDataCollectionErrors)),
                    new CounterStat(paUpdateCounterFilters.HzPoolDataCollectionErrors, folder.PoolDataCollection.Stats().CounterStatValue(paUpdateCounterFilters.HzPoolDataCollectionErrors)),
                    new CounterStat(paUpdateCounterFilters.HzSessionDataCollectionErrors, folder.SessionDataCollection.Stats().CounterStatValue(paUpdateCounterFilters.HzSessionDataCollectionErrors))
                });
        }

        /// <summary>
        /// Returns seven flags, one for each Horizon error counter in the same order that
        /// CollectFolderErrorsStats adds them, so index positions match. A property missing from
        /// the data yields false.
        /// </summary>
        protected virtual bool[] HorizonErrorsProperties(ZalriVioRecordData data, string windowName, string minimumVersion, int minimumWindowFlags) => new[] {
                data.GetProperty(paUpdateCounterFilters.HzErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzConnectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzDataCollectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzInfrastructureDataCollectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzMachineDataCollectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzPoolDataCollectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
                data.GetProperty(paUpdateCounterFilters.HzSessionDataCollectionErrors.PagePropertyName)?.MinimumCurrentVersion(windowName, minimumVersion, minimumWindowFlags) ?? false,
            };
    }
}
