/*
 * Builds per-folder statistics records for a hypervisor inventory. It reads each needed table from
 * recordsDB once into an array, groups the rows by a folder path, key or name, and turns each
 * group into one stats record through a builder method. All resulting records are joined into one
 * sequence. The small builders at the end each count the records in one group under a fixed
 * property name; the GPU builder also adds severity counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Returns the union of every stats set built below. Callers get one mixed sequence and
        /// must tell entries apart by their folder keys and property names.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> GetHypervisorStats()
        {
            // One filter instance with association mask 2 is shared by the computer-view,
            // datastore and datastores-on-hosts steps. It also holds a reference back to this
            // collector.
            var filter = new FolderRecordFilter { Collector = this, AssociationMask = 2 };
            // Each query is turned into an array so that the several groupings over the same table
            // read stored rows rather than querying again.
            var hosts = recordsDB.Query("Hosts").ToArray();
            var vms = recordsDB.Query("VMs").ToArray();
            var computerView = recordsDB.Query("ComputerView").ToArray();
            var datastores = recordsDB.Query("Datastores").ToArray();
            var datastoresOnHosts = recordsDB.Query("Datastores on Hosts").ToArray();
            var gpus = recordsDB.Query("GPUs").ToArray();
            var vgpus = recordsDB.Query("vGPUs").ToArray();
            var folders = recordsDB.Query("Folders").ToArray();

            var xdBrokerFolders = computerView.Where(filter.HasAssociation);
            
            // Runs on the host and VM arrays before they are grouped below.
            AggregateUnmanagedVmCount(hosts, vms);


            var hypervisorStats = hosts.GroupBy(DelegateCache.Instance.GetItemFolderPath).MapToStats(AggregateHostStats);
            var ESXi_VMStats = vms.GroupBy(DelegateCache.Instance.GetEntryFolderPath).MapToStats(GetVMStats);

            var gpuStatsPerHypervisorName = gpus.GroupBy(DelegateCache.Instance.GetGroupFolderPath).Where(DelegateCache.Instance.HasGroupKey).MapToStats(BuildGpuStats);
            var vgpuStatsPerHypervisorName = vgpus.GroupBy(DelegateCache.Instance.GetRecordFolderName).Where(DelegateCache.Instance.HasGroupKeyValue).MapToStats(BuildVgpuStats);

            // ToList fixes these stats objects, so MarkExcludedFields edits the same instances
            // that later go into the union instead of freshly rebuilt ones.
            var xdVDAFolderStats = GroupRecordsByKey(xdBrokerFolders, "xdVDAFolderPath").MapToStats(GetVMStats).ToList();
            var xdBrokerStats = GroupRecordsByKey(xdBrokerFolders, "xdBrokerFolderPath").MapToStats(GetVMStats).ToList();

            MarkExcludedFields(xdVDAFolderStats);
            MarkExcludedFields(xdBrokerStats);
            
            // Datastores on hosts feed two different stats sets: this one by record key, skipping
            // groups without a non-empty key, and hostDatastoreStats by record name over accepted
            // rows only.
            var datastoreStatsPerHostName = datastoresOnHosts.GroupBy(filter.GetRecordKey).Where(DelegateCache.Instance.HasNonEmptyGroupKey).MapToStats(GetDatastoreStats);
            var datastoreStatsPerVCName = datastores.GroupBy(DelegateCache.Instance.GetHypervisorFolderPath).Where(DelegateCache.Instance.HasGroupName).MapToStats(GetHypervisorDatastoreStats);
            var datastoreFolderStats = datastores.Where(filter.IsFolderRecord).ToList().GroupBy(filter.GetRecordPath).MapToStats(GetDatastoreFolderStats);
            var hostDatastoreStats = datastoresOnHosts.Where(filter.IsAccepted).GroupBy(filter.GetRecordName).MapToStats(GetHostDatastoreStats);

            // Folder rows are split three ways by separate predicates, each with its own grouping
            // key and builder.
            var folderStats = folders.Where(DelegateCache.Instance.IsVolatileFolderNotStub).GroupBy(filter.GetRecordParentPath).MapToStats(BuildFolderStats);
            var clusterStats = folders.Where(DelegateCache.Instance.IsHypervisorFolderOfType2).GroupBy(DelegateCache.Instance.GetFolderPathOfFolder).MapToStats(BuildClusterStats);
            var datacenterStats = folders.Where(DelegateCache.Instance.IsHypervisorFolderOfType3).GroupBy(DelegateCache.Instance.GetPathOfRecord2).MapToStats(BuildDatacenterStats);

            // LINQ Union removes duplicates using the default equality of ZalriVioRecordData, so
            // equal entries from different sets appear only once.
            var animaCountToAggregate = hypervisorStats.Union(ESXi_VMStats).
                                                        Union(datastoreStatsPerHostName).
                                                        Union(datastoreStatsPerVCName).
                                                        Union(datastoreFolderStats).
                                                        Union(hostDatastoreStats).
                                                        Union(xdVDAFolderStats).
                                                        Union(xdBrokerStats).
                                                        Union(folderStats).
                                                        Union(clusterStats).
                                                        Union(datacenterStats).
                                                        Union(gpuStatsPerHypervisorName).
                                                        Union(vgpuStatsPerHypervisorName);

            return animaCountToAggregate;

        }

        /// <summary>
        /// Produces one stats record for a GPU group. For a group of 3 GPU records, "GPUs" is set
        /// to 3 and the four stress-level counts are added alongside it.
        /// </summary>
        private ZalriVioRecordData BuildGpuStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);
            // The group is materialized once, because it is read both for the count and by
            // AddSeverityCounts.
            var recs = records.ToList();
            result.AddOrUpdateProperty("GPUs", recs.Count.Stat());
            AddSeverityCounts(recs, result, "LowStressedGpusCount", "MidStressedGpusCount", "HighStressedGpusCount", "CriticalStressedGpusCount");
            return result;
        }

        /// <summary>
        /// Like the cluster and datacenter builders below, this sets a single count property equal
        /// to the number of records in the group, with STATS and an empty string as the record's
        /// identity.
        /// </summary>
        private ZalriVioRecordData BuildVgpuStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);
            result.AddOrUpdateProperty("vGPUs", records.Count().Stat());
            return result;
        }

        private ZalriVioRecordData BuildClusterStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);
            result.AddOrUpdateProperty("Clusters", records.Count().Stat());
            return result;
        }

        private ZalriVioRecordData BuildDatacenterStats(IEnumerable<paRecord> records)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);
            result.AddOrUpdateProperty("Datacenters", records.Count().Stat());
            return result;
        }
    }
}
