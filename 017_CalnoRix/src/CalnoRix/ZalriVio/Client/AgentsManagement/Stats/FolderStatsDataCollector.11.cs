/*
 * Builds folder-level statistic records (ZalriVioRecordData created with STATS) and tags them with
 * properties that steer aggregation. BuildFolderStats copies named counters from a vSAN folder
 * record and its parent. AggregateHostStats folds a set of host records into counts, sums and
 * averages. AggregateUnmanagedVmCount writes one stats record per parent path of vCenter/vSphere
 * adapters to recordsDB in a single folder-aggregation transaction. The static helpers attach
 * exclusion and unification flags with semicolon-joined field lists, and the path helpers resolve
 * a folder path for a record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        #region Input Helpers
        /// <summary>
        /// Only the first record is read, and Cast is lazy, so only that element is converted to
        /// paVsanFolder. vSAN counters come from that folder and the datastore, host and VM
        /// counters from its Parent. Each property takes its counter's name, except
        /// DatastoreFreeSpace.
        /// </summary>
        private ZalriVioRecordData BuildFolderStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);

            var c = records.Cast<paVsanFolder>().FirstOrDefault();
            var f = c.Parent;
            result.AddOrUpdateProperty("vSANHealth", c.GetCounter("vSANHealth").Stat());
            result.AddOrUpdateProperty("vSANFreeCapacity", c.GetCounter("vSANFreeCapacity").Stat());
            result.AddOrUpdateProperty("vSANCongestions", c.GetCounter("vSANCongestions").Stat());
            result.AddOrUpdateProperty("vSANCacheHitRate", c.GetCounter("vSANCacheHitRate").Stat());
            result.AddOrUpdateProperty("vSANInboundPacketLossRate", c.GetCounter("vSANInboundPacketLossRate").Stat());
            result.AddOrUpdateProperty("ReadCacheHitRate", c.GetCounter("ReadCacheHitRate").Stat());
            result.AddOrUpdateProperty("vSANOutboundPacketLossRate", c.GetCounter("vSANOutboundPacketLossRate").Stat());
            result.AddOrUpdateProperty("WriteBufferMinFreePercentage", c.GetCounter("WriteBufferMinFreePercentage").Stat());
            result.AddOrUpdateProperty("CriticalStressedHosts", c.GetCounter("CriticalStressedHosts").Stat());

            result.AddOrUpdateProperty("DatastoreCount", f.GetCounter("DatastoreCount").Stat());
            result.AddOrUpdateProperty("TotalDatastoresCapacity", f.GetCounter("TotalDatastoresCapacity").Stat());
            // Unlike its neighbours, this value comes from the class field datastorePerfData
            // rather than from a counter on the parent folder.
            result.AddOrUpdateProperty("DatastoreFreeSpace", datastorePerfData.Stat());
            result.AddOrUpdateProperty("DatastoreReadIOPS", f.GetCounter("DatastoreReadIOPS").Stat());
            result.AddOrUpdateProperty("DatastoreWriteIOPS", f.GetCounter("DatastoreWriteIOPS").Stat());
            result.AddOrUpdateProperty("DatastoreReadLatency", f.GetCounter("DatastoreReadLatency").Stat());
            result.AddOrUpdateProperty("DatastoreWriteLatency", f.GetCounter("DatastoreWriteLatency").Stat());
            result.AddOrUpdateProperty("DatastoreReadRate", f.GetCounter("DatastoreReadRate").Stat());
            result.AddOrUpdateProperty("DatastoreWriteRate", f.GetCounter("DatastoreWriteRate").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskReadIOPS", f.GetCounter("VMVirtualDiskReadIOPS").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskWriteIOPS", f.GetCounter("VMVirtualDiskWriteIOPS").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskReadsKBps", f.GetCounter("VMVirtualDiskReadsKBps").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskWritesKBps", f.GetCounter("VMVirtualDiskWritesKBps").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskReadLatency", f.GetCounter("VMVirtualDiskReadLatency").Stat());
            result.AddOrUpdateProperty("VMVirtualDiskWritLatency", f.GetCounter("VMVirtualDiskWritLatency").Stat());
            result.AddOrUpdateProperty("ReadWriteAverageDiskLatency", f.GetCounter("ReadWriteAverageDiskLatency").Stat());
            
            result.AddOrUpdateProperty("VMHostCount", f.GetCounter("VMHostCount").Stat());
            result.AddOrUpdateProperty("HostCount", f.GetCounter("HostCount").Stat());
            result.AddOrUpdateProperty("RunningVMCount", f.GetCounter("RunningVMCount").Stat());
            result.AddOrUpdateProperty("CriticalStressedHostsCount", f.GetCounter("CriticalStressedHostsCount").Stat());
            result.AddOrUpdateProperty("LowStressedHostsCount", f.GetCounter("LowStressedHostsCount").Stat());
            result.AddOrUpdateProperty("MidStressedHostsCount", f.GetCounter("MidStressedHostsCount").Stat());
            result.AddOrUpdateProperty("HighStressedHostsCount", f.GetCounter("HighStressedHostsCount").Stat());
            result.AddOrUpdateProperty("AvgHostCPU", f.GetCounter("AvgHostCPU").Stat());
            result.AddOrUpdateProperty("AvgHostMem", f.GetCounter("AvgHostMem").Stat());
            result.AddOrUpdateProperty("HostAverageDiskIOPS", f.GetCounter("HostAverageDiskIOPS").Stat());
            result.AddOrUpdateProperty("HostNICaverageusage", f.GetCounter("HostNICaverageusage").Stat());
            result.AddOrUpdateProperty("HAStatus", f.GetCounter("HAStatus").Stat());
            result.AddOrUpdateProperty("DRSStatus", f.GetCounter("DRSStatus").Stat());
            result.AddOrUpdateProperty("VMHostCPUUsage", f.GetCounter("VMHostCPUUsage").Stat());
            result.AddOrUpdateProperty("VMCPUReady", f.GetCounter("VMCPUReady").Stat());
            result.AddOrUpdateProperty("VMPhysicalMemoryUsed", f.GetCounter("VMPhysicalMemoryUsed").Stat());
            result.AddOrUpdateProperty("VMActiveMemory", f.GetCounter("VMActiveMemory").Stat());
            result.AddOrUpdateProperty("GPUs", f.GetCounter("GPUs").Stat());
            result.AddOrUpdateProperty("vGPUs", f.GetCounter("vGPUs").Stat());
            return result;
        }

        /// <summary>
        /// Adds two properties to every record in the list: ExcludeFromRoot set to true, and
        /// ExcludeFields listing that record's properties.
        /// </summary>
        private static void MarkExcludedFields(List<ZalriVioRecordData> list)
        {
            foreach (var x in list)
            {
                x.AddOrUpdateProperty("ExcludeFromRoot", true);

                // Each property is rendered as its name, a dot and the QueryLevel read through
                // ReadPropertyValue, and the entries are joined with semicolons. For example,
                // properties HostCount and AvgHostCPU with levels 1 and 2 give
                // "HostCount.1;AvgHostCPU.2".
                var excludedFields = string.Join(";", x.Properties.Select(p => $"{p.PropertyName}.{p.ReadPropertyValue((XmlSchemaStatisticProperty y) => y.QueryLevel)}"));
                x.AddOrUpdateProperty("ExcludeFields", excludedFields);
            }
        }

        private static void SetExcludeFromParent(ZalriVioRecordData record, string[] excludedFields)
        {
            // With an empty array the record is left untouched, so no ExcludeFromParent flag ever
            // appears without a field list. A null array throws ArgumentNullException from Any.
            if (!excludedFields.Any()) return;
            record.AddOrUpdateProperty("ExcludeFromParent", true);
            var akfList = string.Join(";", excludedFields);
            record.AddOrUpdateProperty("ExcludeFromParentFieldList", akfList);
        }

        /// <summary>
        /// Same pattern as SetExcludeFromParent: no fields means nothing is written. Otherwise the
        /// key is stored and the fields are joined, so key "k" with fields "a" and "b" stores "k"
        /// and "a;b".
        /// </summary>
        private static void SetUnificationFields(ZalriVioRecordData record, string key, string[] fields)
        {
            if (!fields.Any()) return;
            record.AddOrUpdateProperty("AggregationUnificationKey", key);
            var akfList = string.Join(";", fields);
            record.AddOrUpdateProperty("FieldsForUnification", akfList);
        }

        private string GetFolderPath(paRecord record)
        {
            // Returns the first of the record's folder paths, or null when it has none.
            return record.GetFolderPaths().FirstOrDefault();
        }

        private string GetHostFolderPath(paRecord record)
        {
            // Only a paDSHARecord resolves the path through its grandparent. Any other type, or a
            // missing parent, makes the null-conditional chain yield null.
            var result = (record as paDSHARecord)?.Parent?.Parent?.Path;
            if (!string.IsNullOrEmpty(result))
                return result;

            // Fallback for non-paDSHARecord records, or when the grandparent path is null or
            // empty: the path stored in the record's hFolderPath property.
            return record.GetPropertyData<string>("hFolderPath");
        }
        #endregion

        private void AggregateUnmanagedVmCount(IEnumerable<paRecord> currentHosts, IEnumerable<paRecord> allHosts)
        {
            try
            {
                const int MINIMAL_HOST_SUM = 1;
                // Only adapters of type vCenter or vSphere are kept. ToList materialises them once
                // before grouping.
                var hostAdapters = allHosts.Where(_ => _.Type == ArtificialHierarchyType.vCenter || _.Type == ArtificialHierarchyType.vSphere).ToList();

                // Produces one stats record per distinct ParentPath among those adapters. The
                // Select is deferred, so the records are built only when ForEach enumerates them
                // inside the transaction.
                var totalStatFolderRecords = hostAdapters.GroupBy(_ => _.ParentPath)
                    .Select(_ => Tuple.Create(_.Key, _.Count()))
                    .Where(_ => _.Item2 >= MINIMAL_HOST_SUM)
                    .Select(_ =>
                {
                    var vmh = string.Empty;
                    var statFolder = new ZalriVioRecordData(STATS, vmh);
                    // Each record asks to exclude HostCount both from the root (ExcludeFields) and
                    // from the parent (ExcludeFromParentFieldList).
                    statFolder.AddOrUpdateProperty("ExcludeFromRoot", true);
                    statFolder.AddOrUpdateProperty("ExcludeFromParent", true);
                    statFolder.AddOrUpdateProperty("ExcludeFields", "HostCount");
                    statFolder.AddOrUpdateProperty("ExcludeFromParentFieldList", "HostCount");
                    return statFolder;
                });

                // All records go through one FolderAggergation transaction. Commit runs only after
                // every record has been added.
                var transaction = recordsDB.CreateTransaction(DBTransactionType.FolderAggergation);
                var responseIn = totalStatFolderRecords.ForEach(transaction.AddMergeStatsToFolder);
                transaction.Commit();
            }
            catch (Exception e)
            {
                // Any exception, whether from building, adding or committing, is logged and
                // swallowed, so the caller continues and a failed transaction is never committed.
                Log.Error("Error while aggregating host unmanaged VM count.", e);
            }
        }
        
        /// <summary>
        /// Reduces a set of host records to one stats record. Counts and most totals are sums over
        /// hosts, while NIC usage, disk IOPS and read/write latency use Avg.
        /// </summary>
        private ZalriVioRecordData AggregateHostStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);

            // Materialised once, so the Count and the many Sum and Avg passes below do not
            // re-enumerate the source.
            var hostChecks = records.ToList();

            result.AddOrUpdateProperty("HostCount", hostChecks.Count().Stat());
            // The four severity bucket counts are filled by AddSeverityCounts into the same
            // result, under the property names passed here.
            AddSeverityCounts(hostChecks, result, "LowStressedHostsCount", "MidStressedHostsCount", "HighStressedHostsCount", "CriticalStressedHostsCount");

            result.AddOrUpdateProperty("AvgHostCPU", hostChecks.Sum(_ => _.AvgHostCPU).Stat());
            result.AddOrUpdateProperty("AvgHostMem", hostChecks.Sum(_ => _.AvgHostMem).Stat());
            // Example: three hosts running 2, 0 and 5 VMs give RunningVMCount 7.
            result.AddOrUpdateProperty("RunningVMCount", hostChecks.Sum(_ => _.CountOfRunningVms).Stat());

            result.AddOrUpdateProperty("HostNICdroppedpackets", hostChecks.Sum(_ => _.HostNICdroppedPacketsPerfData).Stat());
            result.AddOrUpdateProperty("HostNICaverageusage", hostChecks.Avg(_ => _.HostNICaverageUsagePerfData ).Stat());
            result.AddOrUpdateProperty("HostAverageDiskIOPS", hostChecks.Avg(_ => _.HostAverageDiskIOPsPerfData).Stat());
            result.AddOrUpdateProperty("ReadWriteAverageDiskLatency", hostChecks.Avg(_ => _.HostAverageReadWriteLatencyPerfData).Stat());
            // SumHostCPUSockets is stored as the sum of each host's CPUCoresCount.
            result.AddOrUpdateProperty("SumHostCPUSockets", hostChecks.Sum(_ => _.CPUCoresCount).Stat());
            return result;
        }
    }
}
