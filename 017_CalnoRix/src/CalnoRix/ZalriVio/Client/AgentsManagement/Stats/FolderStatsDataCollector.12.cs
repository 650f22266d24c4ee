/*
 * Builds folder-level statistics records for several kinds of monitored records: vSphere clusters,
 * datastores, vSAN, NetScaler appliances and GPU folders. Each Calc method takes a group of
 * records and returns a new ZalriVioRecordData named STATS, filled through AddOrUpdateProperty
 * with counts, sums, averages or per-key extremes. GetNetScalersStats is the public entry point
 * here: it reads connection records, maps each connection folder to its parent path, groups load
 * balancer and gateway records by that parent, and joins their stats with the stats of each
 * connection. The helpers at the end classify records or derive folder keys from folder paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// The group is enumerated once for each statistic below, so a deferred sequence is
        /// evaluated again on every Count, Sum and Avg call.
        /// </summary>
        private ZalriVioRecordData CalcForVsphereCluster(IEnumerable<paRecord> recordsGroup)
        {
            var statGroupData = new ZalriVioRecordData(STATS, string.Empty);
            var exclusionFilter = new MaskExclusionFilter { Mask = 1 };
            // The filtered records are materialized once, so VMCount counts only the records that
            // the filter with Mask 1 keeps, while VMHostCount counts every record in the group.
            var vmRecords = recordsGroup.
                Where(exclusionFilter.ExcludesMask).ToList();


            statGroupData.AddOrUpdateProperty("VMHostCount", recordsGroup.Count().Stat());
            statGroupData.AddOrUpdateProperty("VMCount", vmRecords.Count().Stat());


            // The four names are the output properties for the severity buckets that
            // AddSeverityCounts fills from the same group.
            AddSeverityCounts(recordsGroup, statGroupData, "LowStressedVMs",
                "MidStressedVMs", "HighStressedVMs", "CriticalStressedVMs");


            // Item1 is the output statistic and Item2 the source property read from each record,
            // and these integer values are summed. For example, two records with MemUsage 100 and
            // 300 give VMPhysicalMemoryUsed 400.
            var intProps = new[]
            {
                Tuple.Create("VMPhysicalMemoryUsed", "MemUsage"),
                Tuple.Create("VMActiveMemory", "ActiveMemory")
            };

            // These pairs use the same layout, but each value is read as perf data and averaged
            // across the group instead of summed.
            var floatProps = new[]
            {
                Tuple.Create("VMVirtualDiskReadIOPS", "vDiskReadOpsPerSec"),
                Tuple.Create("VMVirtualDiskWriteIOPS", "vDiskWriteOpsPerSec"),
                Tuple.Create("VMVirtualDiskReadsKBps", "vDiskReadPerSec"),
                Tuple.Create("VMVirtualDiskWritesKBps", "vDiskWritePerSec"),
                Tuple.Create("VMHostCPUUsage", "CPUUsage"),
                Tuple.Create("VMCPUReady", "CPUReady"),
                Tuple.Create("VMVirtualDiskReadLatency", "vDiskReadLatency"),
                Tuple.Create("VMVirtualDiskWritLatency", "vDiskWriteLatency")
            };

            foreach (var prop in intProps)
            {
                statGroupData.AddOrUpdateProperty(prop.Item1,
                    recordsGroup.Sum(record => record.Int(prop.Item2)).Stat());
            }

            foreach (var prop in floatProps)
            {
                statGroupData.AddOrUpdateProperty(prop.Item1,
                    recordsGroup.Avg(record => record.PerfData(prop.Item2)).Stat());
            }

            return statGroupData;
        }

        public IEnumerable<ZalriVioRecordData> GetNetScalersStats()
        {
            var netScalerConnections = recordsDB.QueryTable<paNetScalerConnection>("NetScalers").ToArray();

            // Keys compare case-insensitively. A later connection with the same folder path
            // overwrites the parent stored by an earlier one, and a connection with no Parent maps
            // to the empty string, so all such groups share the key "".
            var infoFolder = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var netScalerConnection in netScalerConnections)
            {
                infoFolder[netScalerConnection.sFolderPath] = netScalerConnection.Parent?.Path ?? string.Empty;
            }

            // Every LoadBalancers record's sFolderPath must be a key of infoFolder, because the
            // dictionary indexer throws KeyNotFoundException for a missing key. Since GroupBy is
            // deferred, that lookup happens only when the result is enumerated.
            var loadBalancers = recordsDB.Query("LoadBalancers").
                GroupBy(record => infoFolder[record.sFolderPath]);

            // Gateway records follow the same rule: their folder paths must also appear among the
            // connection folders.
            var gateways = recordsDB.Query("Gateways").
                GroupBy(record => infoFolder[record.sFolderPath]);

            var result1 = netScalerConnections.Select(CalcNetScalerConnectionStats);
            var result2 = loadBalancers.MapToStats(BuildLoadBalancerStats);
            var result3 = gateways.MapToStats(BuildGatewayStats);

            // Union removes duplicates under the default equality of ZalriVioRecordData, and the
            // query is deferred, so the stats are computed only when the caller enumerates the
            // result.
            return result1.
                Union(result2).
                Union(result3);
        }

        /// <summary>
        /// Each connection contributes 1 to NetScalerAppliances, and 1 or 0 to ConnectedNetScalers
        /// depending on IsConnected. Traffic, percentage and session counters are added only while
        /// the connection is connected.
        /// </summary>
        private ZalriVioRecordData CalcNetScalerConnectionStats(paNetScalerConnection netScalerConnection)
        {
            var statGroupDataNS = new ZalriVioRecordData(STATS, string.Empty);

            statGroupDataNS.AddOrUpdateProperty("NetScalerAppliances", 1.Stat());
            statGroupDataNS.AddOrUpdateProperty("IsConnected", netScalerConnection.IsConnected);
            statGroupDataNS.AddOrUpdateProperty("SourceName", netScalerConnection.CurrentInfoSourceName);

            if (netScalerConnection.IsConnected)
            {
                statGroupDataNS.AddOrUpdateProperty("ConnectedNetScalers", 1.Stat());
                statGroupDataNS.AddOrUpdateProperty("NetScalerTotalBytesInsec", netScalerConnection.GetCounterValue("NetScalerBytesIn").Stat());
                statGroupDataNS.AddOrUpdateProperty("NetScalerTotalBytesOutsec", netScalerConnection.GetCounterValue("NetScalerBytesOut").Stat());

                // The LB and gateway up percentages come from the LBUp and GWUp perf data, each
                // taken relative to its TotalLBs or TotalGWs counterpart.
                statGroupDataNS.AddOrUpdateProperty("NetScalerPercentageofLBsUp", netScalerConnection.
                    GetPropertyData<Performance.PerfData>("LBUp").Percent(netScalerConnection.GetPropertyData<Performance.PerfData>("TotalLBs")).Stat());
                statGroupDataNS.AddOrUpdateProperty("NetScalerPercentageofGWsUp", netScalerConnection.
                    GetPropertyData<Performance.PerfData>("GWUp").Percent(netScalerConnection.GetPropertyData<Performance.PerfData>("TotalGWs")).Stat());

                statGroupDataNS.AddOrUpdateProperty("NetScalerTotalHDXSessions",
                    netScalerConnection.GetCounterValue("HDXSessionsNumber").Stat());

                statGroupDataNS.AddOrUpdateProperty("NetScalerTotalLBUsersConnections",
                    netScalerConnection.GetCounterValue("LBConnections").Stat());

                statGroupDataNS.AddOrUpdateProperty("NetScalerTotalSSLUsers",
                    netScalerConnection.GetCounterValue("SSLUsers").Stat());

                // The unsaved-config flag is set unless SavedConfig exists, parses as a bool, and
                // is true. A value of "True" sets nothing, while a missing property, a value "no"
                // that fails to parse, or "false" each add a count of 1.
                var savedConfig = false;
                var objUnSavedConfig = netScalerConnection.GetProperty("SavedConfig");
                if (!(objUnSavedConfig != null && bool.TryParse(objUnSavedConfig.ToString(), out savedConfig )
                      && savedConfig))
                {
                    statGroupDataNS.AddOrUpdateProperty("NetScalerApplianceswithUnsavedConfig",
                        1.Stat());
                }
            }
            else
            {
                // A disconnected connection records its error text and a zero for
                // ConnectedNetScalers, and gets none of the counter properties above.
                statGroupDataNS.AddOrUpdateProperty("ConnectionError",
                    netScalerConnection.ConnectionError);

                statGroupDataNS.AddOrUpdateProperty("ConnectedNetScalers", 0.Stat());
            }

            return statGroupDataNS;
        }

        /// <summary>
        /// Counts the distinct hFolderPath values in the group. Records that are not paDSHARecord
        /// map to null, and Distinct counts null as one value. For example, folders A, A and B give
        /// 2.
        /// </summary>
        private ZalriVioRecordData CalcForVsphereDatastoreCluster(IEnumerable<paRecord> recordsGroup)
        {
            var statGroupData = new ZalriVioRecordData(STATS, string.Empty);

            statGroupData.AddOrUpdateProperty("HostsDatastoreCount",
                recordsGroup.Select(GetDatastoreHostFolder).Distinct().Count().Stat());

            return statGroupData;
        }

        /// <summary>
        /// Capacity, free space, IOPS and rates are summed over all datastores in the group, while
        /// the two latencies are averaged from perf data.
        /// </summary>
        private ZalriVioRecordData CalcForDatastoresStats(IEnumerable<paRecord> recordsGroup)
        {
            var statGroupData = new ZalriVioRecordData(STATS, string.Empty);
            statGroupData.AddOrUpdateProperty("DatastoreCount", recordsGroup.Count().Stat());
            statGroupData.AddOrUpdateProperty("TotalDatastoresCapacity", recordsGroup.Sum(record => record.Float("Capacity")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreFreeSpace", recordsGroup.Sum(record => record.Float("ProvisionedSpace")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreReadIOPS", recordsGroup.Sum(record => record.Float("DatastoreReadIOPS")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreWriteIOPS", recordsGroup.Sum(record => record.Float("DatastoreWriteIOPS")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreReadLatency", recordsGroup.Avg(record => record.PerfData("DatastoreReadLatency")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreWriteLatency", recordsGroup.Avg(record => record.PerfData("DatastoreWriteLatency")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreReadRate", recordsGroup.Sum(record => record.Float("DatastoreReadRate")).Stat());
            statGroupData.AddOrUpdateProperty("DatastoreWriteRate", recordsGroup.Sum(record => record.Float("DatastoreWriteRate")).Stat());

            return statGroupData;
        }

        /// <summary>
        /// Each CalcByPredicate call names the property, groups by vSANClusterName, and passes a
        /// seed with its comparer. Free capacity and health use float.MaxValue with
        /// MaxValueComparer, and congestions use float.MinValue with MinValueComparer.
        /// </summary>
        private ZalriVioRecordData CalcForVsan(IEnumerable<paRecord> recordsGroup)
        {
            var resultStats = new ZalriVioRecordData(STATS, string.Empty);
            resultStats.AddOrUpdateProperty("vSANFreeCapacity", recordsGroup.CalcByPredicate("vSANFreeCapacity", "vSANClusterName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("vSANHealth", recordsGroup.CalcByPredicate("vSANHealth", "vSANClusterName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("vSANCongestions", recordsGroup.CalcByPredicate("vSANCongestions", "vSANClusterName", float.MinValue, MinValueComparer));
            resultStats.AddOrUpdateProperty("vSANDiskConfiguration", recordsGroup.GetVsanDiskConfiguration());
            return resultStats;
        }

        /// <summary>
        /// The host variant keys most properties by HostName, with only congestions keyed by
        /// vSANClusterName. Here congestions are computed with the float.MaxValue seed and
        /// MaxValueComparer.
        /// </summary>
        private ZalriVioRecordData CalcForVsanHost(IEnumerable<paRecord> recordsGroup)
        {
            var resultStats = new ZalriVioRecordData(STATS, string.Empty);
            resultStats.AddOrUpdateProperty("vSANCongestions", recordsGroup.CalcByPredicate("vSANCongestions", "vSANClusterName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("vSANInboundPacketLossRate", recordsGroup.CalcByPredicate("vSANInboundPacketLossRate", "HostName", float.MinValue, MinValueComparer));
            resultStats.AddOrUpdateProperty("vSANOutboundPacketLossRate", recordsGroup.CalcByPredicate("vSANOutboundPacketLossRate", "HostName", float.MinValue, MinValueComparer));
            resultStats.AddOrUpdateProperty("vSANCacheHitRate", recordsGroup.CalcByPredicate("vSANCacheHitRate", "HostName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("WriteBufferMinFreePercentage", recordsGroup.CalcByPredicate("WriteBufferMinFreePercentage", "HostName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("ReadCacheHitRate", recordsGroup.CalcByPredicate("ReadCacheHitRate", "HostName", float.MaxValue, MaxValueComparer));
            resultStats.AddOrUpdateProperty("vSANDiskConfiguration", recordsGroup.GetVsanDiskConfiguration());
            return resultStats;
        }

        /// <summary>
        /// Returns true only for a paDatastoreRecord whose DatastoreType is non-empty and, once
        /// lowercased, equals VsanDatastoreTypeValue. Only the record's value is lowercased, so the
        /// constant must be lowercase to match.
        /// </summary>
        private bool IsVsphereDatastore(paRecord rec)
        {
            var record = rec as paDatastoreRecord;
            if (record == null)
            {
                return false;
            }
            var dt = record.Properties["DatastoreType"];
            if (dt != null && string.IsNullOrEmpty(dt.GetStringValue()) == false)
            {
                return dt.GetStringValue().ToLower().Equals(VsanDatastoreTypeValue);
            }

            return false;
        }

        /// <summary>
        /// Returns the stored flag only when vSANEnalbed holds a boxed bool. A string such as
        /// "true", a missing property, or a record that is not a paDSHARecord all give false.
        /// </summary>
        private bool IsVsanEnabled(paRecord record)
        {
            var rec = record as paDSHARecord;

            if (rec != null && rec.GetProperty("vSANEnalbed") is bool)
            {
                return (bool)rec.GetProperty("vSANEnalbed");
            }

            return false;
        }

        /// <summary>
        /// Returns null for records that are not paDSHARecord. The direct cast throws
        /// InvalidCastException if hFolderPath holds a non-null value that is not a string.
        /// </summary>
        private string GetDatastoreHostFolder(paRecord rec)
        {
            var record = rec as paDSHARecord;
            if (record == null)
            {
                return null;
            }


            return (string)record.GetProperty("hFolderPath");
        }

        /// <summary>
        /// Removes a trailing "\Physical GPUs" segment, matched case-insensitively, so GPU records
        /// group under their host folder. For example, "Site\Host1\Physical GPUs" becomes
        /// "Site\Host1", and any other path is returned unchanged.
        /// </summary>
        private static string GetGPUFolder(paRecord folder)
        {
            var dsName = folder.sFolderPath;
            const string chk = @"\Physical GPUs";
            return dsName.EndsWith(chk, StringComparison.OrdinalIgnoreCase) ? dsName.Substring(0, dsName.Length - chk.Length) : dsName;
        }

        /// <summary>
        /// Works the same way for a trailing "\vGPU Profiles" segment, leaving paths without that
        /// suffix as they are.
        /// </summary>
        private static string GetvGPUFolder(paRecord folder)
        {
            var vGpuName = folder.sFolderPath;
            const string chk = @"\vGPU Profiles";
            return vGpuName.EndsWith(chk, StringComparison.OrdinalIgnoreCase) ? vGpuName.Substring(0, vGpuName.Length - chk.Length) : vGpuName;
        }
    }
}
