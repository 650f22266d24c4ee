/*
 * Builds per-folder statistics records for Citrix and Horizon sites, brokers, VDAs, sessions and
 * computers without an installed agent, reading each source table from recordsDB.
 * GetXenDesktopStats filters each table, groups rows by path and turns each group into one STATS
 * record through a builder method. It then unions all the resulting sequences into one output. The
 * per-site builders share one pattern: they create an empty STATS record, add counters and write
 * the site path as its id.
 */
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.HorizonEvents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Sys;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Persistence;
using CalnoRix.ZalriVio.Client.Records.DB.Schema;
using CalnoRix.ZalriVio.Client.Records.DB.Schema.RecordTables.Ecology;
using CalnoRix.ZalriVio.Client.Records.DB.Schema.RecordTables.Ecology.Orchestration;
using CalnoRix.ZalriVio.Client.Records.EntityModel;
using CalnoRix.ZalriVio.Client.Records.Events;
using CalnoRix.ZalriVio.Client.Records.Store;
using CalnoRix.ZalriVio.Client.Records.Store.Loader;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Models;
using CalnoRix.ZalriVio.Orchestration.Client;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.SDK;
using CalnoRix.ZalriVio.XenDesktop;
using CalnoRix.DataAccess;
using CalnoRix.DataAccess.DataTransformation;
using CalnoRix.DataAccess.DataTransformation.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using static CalnoRix.ZalriVio.Client.AgentsManagement.Ecology.paEcologyManager;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Each source runs through its own filter and its own per-path builder, so a new statistic
        /// can be added as one more sequence in the final union.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> GetXenDesktopStats(IEnumerable<Records.paFolderRecord> folders)
        {
            var sites = recordsDB.QueryTable<paXDResourceFolder>("Folders").Where(x => x.IsConnected);
            // The cutoff is 15 minutes before the current UTC time, whatever the variable name
            // says.
            var oneDayAgo = (DateTime.UtcNow - TimeSpan.FromMinutes(15));
            // Counts connection-failure log rows per EventIdentifier from the cutoff onward. Rows
            // with no identifier are dropped. For example, ids A, A, B in the window give {A: 2,
            // B: 1}.
            var eventsCount = recordsDB.QueryTable<ConnectionFailureLogRecord>("CitrixConnectionFailureLog")
                .Select(x=>new {eventId = x.GetPropertyData<string>("EventIdentifier"),time= x.GetPropertyData<DateTime>("EventTime") })
            .Where(x => x.eventId != null)
            .Where(x => x.time >= oneDayAgo)
            .GroupBy(x=>x.eventId)
            .ToDictionary(g => g.Key, g => g.Count());
            // Yields one empty STATS record for each connected folder, with no id written.
            var ha = sites.Select(
                                                          s => new ZalriVioRecordData(STATS, string.Empty)
                                                          {
                                                          });
            // Keeps only XDBroker rows, groups them by Path and passes each group to MapToStats
            // with CreateBrokerStats as the per-group builder.
            var xdStats = recordsDB.Query("XD_Brokers").Where(x => x.ItemType == EntityTypes.XDBroker)
                .GroupBy(x => x.Path).MapToStats(CreateBrokerStats);

            // VDA rows pass only when IsXenDesktopAssociated accepts them. They are then grouped
            // by path and summarised by CollectSessionStats.
            var xdStatsVDAs = recordsDB.Query("XD_VDA").Where(IsXenDesktopAssociated)
                .GroupBy(x => x.Path).MapToStats(CollectSessionStats);

            // Only connected XDSession rows are grouped, so disconnected sessions add nothing to
            // the session counts.
            var xdStatsSessions = recordsDB.Query("XD_Sessions").Where(x => x.ItemType == EntityTypes.XDSession && x.IsConnected)
                .GroupBy(x => x.Path).MapToStats(CollectSessionCounts);
            // Yields one empty STATS record per CtrlUpTopContainerFolder, with the folder path
            // written as its id.
            var uninstalledAgentNotifications = folders.Where(p => p.ItemType == EntityTypes.CtrlUpTopContainerFolder)
                .Select(c =>new ZalriVioRecordData(STATS, string.Empty)
                { }
                                                          .WriteId(c.Path));
            // Takes connected computers whose AgentInstallStatus is anything other than Installed
            // and groups them by InstallFolderPath. ToList materialises the records, so
            // MarkExcludedFields works on the same instances that are later unioned.
            var uninstalledAgents = recordsDB.Query("ComputerView")
                .Where(p => p.ItemType == EntityTypes.Computer && p.IsConnected && p.GetPropertyData<AgentInstallStatus>("AgentInstallStatus") != AgentInstallStatus.Installed)
                .GroupBy(r => r.GetPropertyData<string>("InstallFolderPath")).MapToStats(CollectLaunchAttemptStats).ToList();
            MarkExcludedFields(uninstalledAgents);
            // Union removes duplicates using the element type's equality, and the combined
            // sequence is only produced when enumerated.
            return ha
                .Union(xdStats)
                .Union(xdStatsVDAs)
                .Union(xdStatsSessions)
                .Union(uninstalledAgentNotifications)
                .Union(uninstalledAgents);
        }

        /// <summary>
        /// A record passes only if its AssociationMask passes MaskAND with 4 and its EucPlatform is
        /// Citrix. Every other record returns false.
        /// </summary>
        private bool IsXenDesktopAssociated(paRecord record)
        {
            if (RecordExtensions.MaskAND(record.GetPropertyData<int>("AssociationMask"), 4))
            {
                return record.GetPropertyData<EucPlatform>("EucPlatform") == EucPlatform.Citrix;
            }
            return false;
        }

        /// <summary>
        /// Stores the group size as CitrixConnections. No id is written here, and an empty group
        /// yields a stat of 0.
        /// </summary>
        private ZalriVioRecordData CreateCitrixConnectionsStats(IEnumerable<paRecord> connections)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            crd.AddOrUpdateProperty("CitrixConnections", StatsExtensions.Stat(connections.Count()));
            return crd;
        }

        /// <summary>
        /// Stores the group size as ObviNexConnections, with no id written.
        /// </summary>
        private ZalriVioRecordData CreateObviNexConnectionsStats(IEnumerable<paRecord> connections)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            crd.AddOrUpdateProperty("ObviNexConnections", StatsExtensions.Stat(connections.Count()));
            return crd;
        }

        /// <summary>
        /// Stores the group size as CitrixAndCloudConnections, with no id written.
        /// </summary>
        private ZalriVioRecordData CreateCitrixAndCloudConnectionsStats(IEnumerable<paRecord> connections)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            crd.AddOrUpdateProperty("CitrixAndCloudConnections", StatsExtensions.Stat(connections.Count()));
            return crd;
        }

        /// <summary>
        /// A null AzureSubscriptionsEnabled counts as enabled because of GetValueOrDefault(true).
        /// Only an explicit false suppresses the per-site connection count of 1. The published-app
        /// count is added either way and is tagged with unification fields when unificationKey is
        /// non-empty.
        /// </summary>
        private ZalriVioRecordData CreateCloudSiteStats(paXDSiteConnection site, string unificationKey)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            if (AzureSubscriptionsEnabled.GetValueOrDefault(true))
            {
                crd.AddOrUpdateProperty("ObviNexConnections", StatsExtensions.Stat(1));
            }
            AddPublishedAppCount(site, crd, unificationKey);
            crd.WriteId(site.Path);
            return crd;
        }

        /// <summary>
        /// Unlike the Citrix and cloud builders, this one adds no published-app count. It holds
        /// only the optional connection stat and the site id.
        /// </summary>
        private ZalriVioRecordData CreateCitrixAndCloudSiteStats(paXDSiteConnection site)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            if (AzureSubscriptionsEnabled.GetValueOrDefault(true))
            {
                crd.AddOrUpdateProperty("CitrixAndCloudConnections", StatsExtensions.Stat(1));
            }
            crd.WriteId(site.Path);
            return crd;
        }

        /// <summary>
        /// Passes null as the unification key, so the published-app count is stored without
        /// unification fields.
        /// </summary>
        private ZalriVioRecordData CreateCitrixSiteStats(paXDSiteConnection site)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            if (AzureSubscriptionsEnabled.GetValueOrDefault(true))
            {
                crd.AddOrUpdateProperty("CitrixConnections", StatsExtensions.Stat(1));
            }
            AddPublishedAppCount(site, crd, null);
            crd.WriteId(site.Path);
            return crd;
        }

        private void AddPublishedAppCount(paXDSiteConnection site, ZalriVioRecordData crd, string unificationKey = null)
        {
            // Counts published-application records in ProcessGroups that match this site's filter.
            // A site with no apps stores a stat of 0.
            int publishedApps = recordsDB.QueryTable<paXDPublishedApplicationRecord>("ProcessGroups").Count(CreateAppSiteFilter(site));
            crd.AddOrUpdateProperty("XdpublishedAppForSite", StatsExtensions.Stat(publishedApps));
            // A null or empty key skips SetUnificationFields. Only XdpublishedAppForSite is marked
            // when a key is given.
            if (!string.IsNullOrEmpty(unificationKey))
            {
                SetUnificationFields(crd, unificationKey, new string[] { "XdpublishedAppForSite" });
            }
        }

        /// <summary>
        /// Name and HorizonConnections are written only when the subscription flag is true or
        /// unset. The collector performance counters are read only for connected sites. A
        /// disconnected site therefore gets at most the name, the connection stat and its path id.
        /// </summary>
        private ZalriVioRecordData CreateHorizonSiteStats(paXDSiteConnection s)
        {
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            if (AzureSubscriptionsEnabled.GetValueOrDefault(true))
            {
                crd.AddOrUpdateProperty("Name", s.Identity);
                crd.AddOrUpdateProperty("HorizonConnections", StatsExtensions.Stat(1));
            }
            if (s.IsConnected)
            {
                // Each value is cast with as, so a child value that is missing or not PerfData
                // becomes null before Stat is called on it.
                var errors = (s.GetChildPerfDataValue("CUHorizonErrors") as PerfData);
                var connectionErrors = (s.GetChildPerfDataValue("CUHorizonConnectionErrors") as PerfData);
                var connectivityDataCollection = (s.GetChildPerfDataValue("CUHorizonConnectivityDataCollection") as PerfData);
                var infrastructureDataCollection = (s.GetChildPerfDataValue("CUHorizonInfrastructureDataCollection") as PerfData);
                var machineDataCollection = (s.GetChildPerfDataValue("CUHorizonMachineDataCollection") as PerfData);
                var poolDataCollection = (s.GetChildPerfDataValue("CUHorizonPoolDataCollection") as PerfData);
                var sessionDataCollection = (s.GetChildPerfDataValue("CUHorizonSessionDataCollection") as PerfData);
                var lastCollectionDuration = (s.GetChildPerfDataValue("CUHorizonLastCollectionDuration") as PerfData);
                var longestModelQuery = (s.GetChildPerfDataValue("CUHorizonLongestModelQuery") as PerfData);
                var sessionNotAuthenticatedErrors = (s.GetChildPerfDataValue("CUHorizonSessionNotAuthenticatedErrors") as PerfData);
                var timeoutErrors = (s.GetChildPerfDataValue("CUHorizonTimeoutErrors") as PerfData);
                var maxCollectionDuration = (s.GetChildPerfDataValue("CUHorizonMaxCollectionDuration") as PerfData);
                // The last-success timestamp is read as a raw long property and stored as is, not
                // wrapped by Stat like the counters.
                var lastSuccessfullCycleTimestamp = s.GetPropertyData<long>("CUHorizonLastSuccessfullCycleTimestamp");
                crd.AddOrUpdateProperty("CUHorizonErrors", errors.Stat());
                crd.AddOrUpdateProperty("CUHorizonConnectionErrors", connectionErrors.Stat());
                crd.AddOrUpdateProperty("CUHorizonConnectivityDataCollection", connectivityDataCollection.Stat());
                crd.AddOrUpdateProperty("CUHorizonInfrastructureDataCollection", infrastructureDataCollection.Stat());
                crd.AddOrUpdateProperty("CUHorizonMachineDataCollection", machineDataCollection.Stat());
                crd.AddOrUpdateProperty("CUHorizonPoolDataCollection", poolDataCollection.Stat());
                crd.AddOrUpdateProperty("CUHorizonSessionDataCollection", sessionDataCollection.Stat());
                crd.AddOrUpdateProperty("CUHorizonLastCollectionDuration", lastCollectionDuration.Stat());
                crd.AddOrUpdateProperty("CUHorizonLongestModelQuery", longestModelQuery.Stat());
                crd.AddOrUpdateProperty("CUHorizonSessionNotAuthenticatedErrors", sessionNotAuthenticatedErrors.Stat());
                crd.AddOrUpdateProperty("CUHorizonTimeoutErrors", timeoutErrors.Stat());
                crd.AddOrUpdateProperty("CUHorizonMaxCollectionDuration", maxCollectionDuration.Stat());
                crd.AddOrUpdateProperty("CUHorizonLastSuccessfullCycleTimestamp", lastSuccessfullCycleTimestamp);
                // These three HzDC counters follow the same read-then-Stat pattern as the
                // CUHorizon counters above.
                var hzDcTotalTime = s.GetChildPerfDataValue("HzDCTotalTime") as PerfData;
                var hzDcTimeSinceNonCached = s.GetChildPerfDataValue("HzDCTimeSinceNonCached") as PerfData;
                var hzDcIsLastCycleFromCache = s.GetChildPerfDataValue("HzDCIsLastCycleFromCache") as PerfData;
                crd.AddOrUpdateProperty("HzDCTotalTime", hzDcTotalTime.Stat());
                crd.AddOrUpdateProperty("HzDCTimeSinceNonCached", hzDcTimeSinceNonCached.Stat());
                crd.AddOrUpdateProperty("HzDCIsLastCycleFromCache", hzDcIsLastCycleFromCache.Stat());
            }
            crd.WriteId(s.Path);
            return crd;
        }

        /// <summary>
        /// Summarises one path group of brokers. For example, three brokers with two connected give
        /// xdBrokersCount 3 and xdHealthyBrokers 2.
        /// </summary>
        private ZalriVioRecordData CreateBrokerStats(IEnumerable<paRecord> brokers)
        {
            int unmanagedMask = 7;
            var crd = new ZalriVioRecordData(STATS, string.Empty);
            // The sequence is materialised into an array once, so the four counts below do not
            // re-enumerate the source.
            var brokerArray = brokers as paRecord[] ?? brokers.ToArray();
            crd.AddOrUpdateProperty("xdBrokersCount", StatsExtensions.Stat(brokerArray.Count()));
            crd.AddOrUpdateProperty("xdHealthyBrokers", StatsExtensions.Stat(brokerArray.Count(b => b.IsConnected)));
            // Counts brokers whose AssociationMask passes MaskAND with 4, the same test
            // IsXenDesktopAssociated applies to VDAs.
            crd.AddOrUpdateProperty("BrokersWithVDACount", StatsExtensions.Stat(brokerArray.Count(b => RecordExtensions.MaskAND(b.GetPropertyData<int>("AssociationMask"), 4))));
            // UnmanagedBrokersCount counts brokers whose AssociationMask fails MaskAND with
            // unmanagedMask, which is the value 7.
            crd.AddOrUpdateProperty("UnmanagedBrokersCount", StatsExtensions.Stat(brokerArray.Count(b => !RecordExtensions.MaskAND(b.GetPropertyData<int>("AssociationMask"), unmanagedMask))));
            return crd;
        }
    }
}
