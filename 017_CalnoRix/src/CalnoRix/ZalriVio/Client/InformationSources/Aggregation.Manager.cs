/*
 * Rolls per-machine, per-datastore and per-host counters up into folder-level stats objects, and
 * rolls per-machine process data up into one record per process parent. AccumulateRecords sums
 * machine storage counters into a ConnectionStats. When IsSupportedHypervisor accepts the
 * container, it passes on to AccumulateDatastores, which keeps the lowest or highest vSAN value
 * across datastores and vSAN-enabled hosts through FindMinCounter and FindMaxCounter.
 * UpdateExecutables queries each machine's processes from recordsDB, merges them per parent and
 * averages CPU, then appends one ProcessGroups record per parent to the caller's transaction.
 * CreateFolderStat picks the stats class for a container by testing its type in a fixed order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// The main records store that the aggregation queries and writes through.
        /// </summary>
        protected IRecordsDB recordsDB;
        protected IRepositoryTree tree;
        protected IRepositoryTreeAdapter repositoryTreeAdapter;

        /// <summary>
        /// Stores the three dependencies as given; recordsDB is the store that UpdateExecutables
        /// queries for processes.
        /// </summary>
        public AggregationMetricsManager(IRecordsDB recordsDB, IRepositoryTree tree, IRepositoryTreeAdapter treeAdapter)
        {
            this.recordsDB = recordsDB;
            this.tree = tree;
            this.repositoryTreeAdapter = treeAdapter;
        }

        public TimeSpan FolderAggregationInterval { get; set; }

        public TimeSpan ProcessAggregationInterval { get; set; }

        #region Static

        /// <summary>
        /// Adds the managed objects' metrics to their related folder's containing object stats instance
        /// </summary>
        /// <param name="folderHierarchy">the stats of the containing folder</param>
        /// <param name="machines">the records which metrics will be added to the container</param>
        /// <param name="datastores">datastores related to the containing object</param>
        /// <param name="networkInterfaces">the NICs related to the containing object</param>
        /// <param name="container">the container the records currently reside in</param>
        private void AccumulateRecords(ConnectionStats folderHierarchy, IEnumerable<paRecord> machines, IEnumerable<paDatastoreRecord> datastores, IEnumerable<paDSHARecord> networkInterfaces, paRepositoryRecord container)
        {
            // Returns before any accumulation, the vSAN part included, when the connection is down
            // or there are no machines; Count() enumerates the sequence once just for this test.
            if (!folderHierarchy.IsConnected || machines == null || machines.Count() == 0)
            {
                return;
            }
            foreach (var machine in machines)
            {
                // Each machine adds one to MachineCount, and its capacity, free space and IOPS are
                // summed, while latency and transfer rates are passed to Append on their
                // collectors rather than summed.
                folderHierarchy.MachineCount++;
                folderHierarchy.Capacity += (ulong)machine.GetCounterObject("Capacity");
                folderHierarchy.Free += machine.GetCounterValue("FreeSpace");
                folderHierarchy.IOPS_READ += machine.GetCounterValue("ReadIOPS");
                folderHierarchy.IOPS_WRITE += machine.GetCounterValue("WriteIOPS");
                folderHierarchy.AvgReadLatency.Append(machine.GetCounterObject("ReadLatency") as PerfData, 0);
                folderHierarchy.AvgWriteLatency.Append(machine.GetCounterObject("WriteLatency") as PerfData, 0);
                folderHierarchy.AvgReadTransfer.Append(machine.GetCounterObject("ReadRate") as PerfData, 0);
                folderHierarchy.AvgWriteTransfer.Append(machine.GetCounterObject("WriteRate") as PerfData, 0);
            }
            #region VSAN

            // container is cast with as, so a container of another type reaches
            // IsSupportedHypervisor as null.
            if (IsSupportedHypervisor(container as paTreeContainerEntityRecord))
            {
                AccumulateDatastores(folderHierarchy, datastores, networkInterfaces);
            }
            #endregion
        }

        private void AccumulateDatastores(ConnectionStats folderHierarchy, IEnumerable<paDatastoreRecord> datastores, IEnumerable<paDSHARecord> networkInterfaces)
        {
            if (datastores == null || datastores.Count() == 0)
            {
                return;
            }
            // Only datastores accepted by ShouldProcessDatastore feed the vSAN figures; Where is
            // lazy, so each later Count() and each helper call runs the filter again.
            var vSanDatastores = datastores.Where(ShouldProcessDatastore);
            if (vSanDatastores == null || vSanDatastores.Count() == 0)
            {
                return;
            }
            // Free capacity and health keep the lowest value and congestion the highest, each
            // tagged with the vSANClusterName of the datastore holding it.
            folderHierarchy.VSanFreeCapacity = FindMinCounter(vSanDatastores, "vSANFreeCapacity", "vSANClusterName");
            folderHierarchy.VSanDiskGroupType = GetDiskConfigurations(vSanDatastores);
            folderHierarchy.VSanHealth = FindMinCounter(vSanDatastores, "vSANHealth", "vSANClusterName");
            folderHierarchy.VSanCongestions = FindMaxCounter(vSanDatastores, "vSANCongestions", "vSANClusterName");

            // Host figures are set only when at least one host reports vSAN enabled; otherwise the
            // host-based properties keep their earlier values while the datastore figures above
            // are already set.
            var vSanHosts = FilterVsanEnabled(networkInterfaces);
            if (vSanHosts.Count == 0)
            {
                return;
            }
            // Packet loss rates keep the highest value and the cache and write-buffer figures the
            // lowest, each tagged with the HostName of the host holding it.
            folderHierarchy.VSanInboundPacketLossRate = FindMaxCounter(vSanHosts, "vSANInboundPacketLossRate", "HostName");
            folderHierarchy.VSanOutboundPacketLossRate = FindMaxCounter(vSanHosts, "vSANOutboundPacketLossRate", "HostName");
            folderHierarchy.VSanCacheHitRate = FindMinCounter(vSanHosts, "vSANCacheHitRate", "HostName");
            folderHierarchy.VSanWriteBufferMinFreePercentage = FindMinCounter(vSanHosts, "WriteBufferMinFreePercentage", "HostName");
            folderHierarchy.VSanReadCacheHitRate = FindMinCounter(vSanHosts, "ReadCacheHitRate", "HostName");
        }

        private List<paDSHARecord> FilterVsanEnabled(IEnumerable<paDSHARecord> networkInterfaces)
        {
            var vSanHosts = new List<paDSHARecord>();
            foreach (var host in networkInterfaces)
            {
                // as bool? yields null when the counter is missing or not a boxed bool, so such
                // hosts are left out along with those reporting false.
                var vSanEnabled = host.GetCounterObject("vSANEnalbed") as bool?;
                if (vSanEnabled.HasValue && vSanEnabled.Value)
                {
                    vSanHosts.Add(host);
                }
            }
            return vSanHosts;
        }

        private string GetDiskConfigurations(IEnumerable<paDatastoreRecord> datastores)
        {
            var vSanDatastoresStrings = new List<string>();
            foreach (var dataStoreRecord in datastores)
            {
                var vsanDiskConfigurationString = dataStoreRecord.GetCounterObject("vSANDiskConfiguration") as string;
                // Missing or empty configurations are skipped so they take no part in the type
                // decision.
                if (!string.IsNullOrEmpty(vsanDiskConfigurationString))
                {
                    vSanDatastoresStrings.Add(vsanDiskConfigurationString);
                }
            }
            return ResolveDiskGroupType(vSanDatastoresStrings);
        }

        private string ResolveDiskGroupType(List<string> vSanDatastoresStrings)
        {
            // Worked cases: no strings give an empty string; one string is returned unchanged;
            // [Hybrid, Hybrid] gives Hybrid; any other set of two or more, such as [Hybrid, All
            // Flash], gives All Flash/Hybrid.
            switch (vSanDatastoresStrings.Count)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return vSanDatastoresStrings.First();
                default:
                    if (vSanDatastoresStrings.All(s => s.Equals("Hybrid")))
                    {
                        return "Hybrid";
                    }
                    return "All Flash/Hybrid";
            }
        }

        ///<summary>
        /// Creates a stats instance for the folder
        ///</summary>
        /// <returns>the newly created stats instance</returns>
        private FolderStat CreateFolderStat(paTreeContainerEntityRecord folder)
        {
            // The checks run in a fixed order and the first match wins: NetScaler containers
            // first, then any container with an empty oGuid, before the XenDesktop, hypervisor and
            // AWS type tests, with a plain FolderStat as fallback.
            if (folder is paNetScalerContainer)
            {
                return new EmptyFolderStat();
            }

            // folderRecord is null when the folder is not a paFolderRecord, and that null is what
            // reaches the constructors below.
            var folderRecord = folder as paFolderRecord;

            if (folder.oGuid == Guid.Empty)
            {
                return new CompositeFolderStat(awsFolderLogic, folderRecord);
            }

            if (folder is paXDContainer)
            {
                return new XenDesktopFolderStat(folderRecord);
            }

            // Hypervisor containers get ConnectionStats, the type that AccumulateRecords and
            // AccumulateVirtualMachine fill.
            var parentFolder = folder as paHyperContainter;
            if (parentFolder != null)
            {
                return new ConnectionStats(parentFolder);
            }

            if (folder is paAwsContainer parentAWSFolder)
            {
                // An AWS container with at least one child gets AwsContainerStat; one with none
                // gets AwsEmptyContainerStat with false.
                if (parentAWSFolder.Children.Count() > 0)
                {
                    return new AwsContainerStat(awsFolderLogic, parentAWSFolder);
                }
                return new AwsEmptyContainerStat(awsFolderLogic, parentAWSFolder, false);
            }

            return new FolderStat((paTreeContainerEntityRecord)folderRecord);
        }
        #endregion

        #region IAggregationMetricsManagerDB Interface

        /// <summary>
        /// Aggregates the stats of the machines' processes per process parent
        /// </summary>
        /// <param name="machines">the machines which processes will be aggregated</param>
        /// <param name="transaction">the transaction the aggregated records are appended to</param>
        /// <returns>the aggregated records</returns>
        public List<ZalriVioRecordData> UpdateExecutables(List<paRecord> machines, CancellationToken token, DBTransaction transaction)
        {
            // Keyed by process parent id; each entry sums the figures of every machine that has
            // processes under that parent.
            var machineStats = new ConcurrentDictionary<Guid, paMachineProcSum>();
            try
            {
                foreach (var machine in machines)
                {
                    var machineRec = machine as paMachineRecord;
                    // Processes are found by their parentId property matching the machine's
                    // ObjectId; a machine that is not a paMachineRecord ends the call through the
                    // catch below with an empty list.
                    var processes = recordsDB.QueryRecordsByPropertyValue("Processes", "parentId", machineRec.ObjectId);
                    // A null query result ends the whole call with an empty list, so no record is
                    // built or appended even for machines already merged.
                    if (processes == null)
                    {
                        return new List<ZalriVioRecordData>();
                    }
                    var machineProcessStats = AggregateProcessData(processes);
                    // NumOfMachines rises by one per machine with processes under this parent;
                    // counts, CPU, memory, IOPS and load-time totals are summed, and MinWorkingSet
                    // and MaxWorkingSet keep the extremes.
                    foreach (var parent in machineProcessStats.Keys)
                    {
                        var processStats = machineStats.GetOrAdd(parent, (key) => new paMachineProcSum(key));
                        var machineProcess = machineProcessStats[parent];
                        processStats.NumOfMachines++;
                        processStats.NumOfProcesses += machineProcess.NumOfProcesses;
                        processStats.CPU += machineProcess.CPU;
                        processStats.PageFaultPerSec += machineProcess.PageFaultPerSec;
                        processStats.PrivateBytes += machineProcess.PrivateBytes;
                        processStats.WorkingSet += machineProcess.WorkingSet;
                        processStats.MinWorkingSet = Math.Min(processStats.MinWorkingSet, machineProcess.MinWorkingSet);
                        processStats.MaxWorkingSet = Math.Max(processStats.MaxWorkingSet, machineProcess.MaxWorkingSet);
                        processStats.IopsRead += machineProcess.IopsRead;
                        processStats.IopsWrite += machineProcess.IopsWrite;
                        processStats.TotalAppLoadTime += machineProcess.TotalAppLoadTime;
                        processStats.AppLoadTimeSampleCount += machineProcess.AppLoadTimeSampleCount;
                        processStats.AppLoadTimeErrorCount += machineProcess.AppLoadTimeErrorCount;
                    }
                }
                var result = new List<ZalriVioRecordData>();
                foreach (var kvPair in machineStats)
                {
                    var parentId = kvPair.Key;
                    var machineProcessSum = kvPair.Value;
                    // An entry exists only after its NumOfMachines was incremented, so the divisor
                    // is at least one; CPU 10 and 30 from two machines becomes 20, while the other
                    // figures stay totals.
                    machineProcessSum.CPU = machineProcessSum.CPU / machineProcessSum.NumOfMachines;
                    var parentRecord = BuildProcessGroupRecord(machineProcessSum, parentId.ToString());
                    // Each record is appended to the caller's transaction and also returned, in
                    // dictionary enumeration order.
                    AppendUpdate(transaction, parentRecord);
                    result.Add(parentRecord);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its nested exceptions and turned into an empty
                // list, the same result as when there are no machines.
                Log.Error(sxDebug.GetRecursiveException(ex));
                return new List<ZalriVioRecordData>();
            }
        }

        private ZalriVioRecordData BuildProcessGroupRecord(paMachineProcSum machineProcessSum, string pathId)
        {
            // The record is keyed by the parent id string under the ProcessGroups type.
            var parentRecord = new ZalriVioRecordData("ProcessGroups", pathId);

            parentRecord.AddOrUpdateProperty("Machines", machineProcessSum.NumOfMachines);
            parentRecord.AddOrUpdateProperty("Processes", machineProcessSum.NumOfProcesses);
            parentRecord.AddOrUpdateProperty("appType", "Process Aggregation");
            parentRecord.AddOrUpdateProperty("CPU", machineProcessSum.CPU);
            parentRecord.AddOrUpdateProperty("PageFaultPerSec", machineProcessSum.PageFaultPerSec);
            parentRecord.AddOrUpdateProperty("PrivateBytes", machineProcessSum.PrivateBytes);
            parentRecord.AddOrUpdateProperty("WorkingSet", machineProcessSum.WorkingSet);
            // Min and average instance figures fall back to 0 when there are no processes;
            // otherwise the average is WorkingSet over NumOfProcesses, so 600 across 3 processes
            // gives 200.
            parentRecord.AddOrUpdateProperty("cMinInstance", machineProcessSum.NumOfProcesses == 0 ? 0 : machineProcessSum.MinWorkingSet);
            parentRecord.AddOrUpdateProperty("cMaxInstance", machineProcessSum.MaxWorkingSet);
            parentRecord.AddOrUpdateProperty("cAvgInstance", machineProcessSum.NumOfProcesses == 0 ? 0 : machineProcessSum.WorkingSet / machineProcessSum.NumOfProcesses);
            parentRecord.AddOrUpdateProperty("IOReadOperationsPerSec", machineProcessSum.IopsRead);
            parentRecord.AddOrUpdateProperty("IOWriteOperationsPerSec", machineProcessSum.IopsWrite);

            // AppLoadTime is TotalAppLoadTime over AppLoadTimeSampleCount with no tag, so 900 over
            // 3 samples gives 300; with no samples the value is 0 and the tag is the ERR tag if
            // any error was counted, else the NA tag.
            var AppLoadTimeData = new PerfData()
            {
                LastValue = new HistoryValue(machineProcessSum.AppLoadTimeSampleCount > 0 ? machineProcessSum.TotalAppLoadTime / machineProcessSum.AppLoadTimeSampleCount : 0),
                Tag = machineProcessSum.AppLoadTimeSampleCount > 0 ? null : machineProcessSum.AppLoadTimeErrorCount > 0 ? PerfCounterUpdateRequest.ERR.Tag : PerfCounterUpdateRequest.NA.Tag
            };
            parentRecord.AddOrUpdateProperty("AppLoadTime", AppLoadTimeData);

            return parentRecord;
        }

        private ZalriVioRecordData CreateEmptyProcessGroupRecord(string pathId)
        {
            // Builds a ProcessGroups record with no properties set.
            return new ZalriVioRecordData("ProcessGroups", pathId);
        }


        #endregion

        #region Private

        #region DataStores

        /// <summary>
        /// Scans for the lowest usable value starting from float.MaxValue, skipping null counters
        /// and counters tagged ERR or N/A; the strict comparison keeps the first record with the
        /// lowest value as the tag source. E.g. values 40, 25 tagged ERR, and 30 give 30 with the
        /// third record's tag.
        /// </summary>
        private MinCounterResult FindMinCounter(IEnumerable<paHypervisorResourceRecord> records, string counter, string tagCounter)
        {
            var ret = new MinCounterResult();
            string vSanClusterWorstCounterTag = null; //The tag of the record holding the minimal counter value.
            var currentMinNumber = float.MaxValue;
            foreach (var fullDatastore in records)
            {
                var counterData = fullDatastore.GetCounter(counter);
                if (counterData is null)
                {
                    continue;
                }
                // The IsNullOrEmpty test comes first, so IsErrorOrNotApplicable is never reached
                // with a null tag.
                if (string.IsNullOrEmpty(counterData.Tag) || !IsErrorOrNotApplicable(counterData)) //When vSAN counters fail to obtain their value, the tag is not null it's either N/A or ERR.
                {
                    if (currentMinNumber > counterData.fCurrentValue)
                    {
                        currentMinNumber = (float)(PerfData)counterData;
                        vSanClusterWorstCounterTag = fullDatastore.GetCounterObject(tagCounter) as string; //We save the tag from the record currently holding the minimal counter value
                    }
                }
            }
            // When no usable value was found, Value is left unset and only Tag is assigned.
            if (currentMinNumber != float.MaxValue) //at least one counter has a real value (we didn't only encounter counters with ERR/N/A tags)
            {
                ret.Value = currentMinNumber;
            }
            ret.Tag = vSanClusterWorstCounterTag;
            // With exactly one record the returned Tag is empty, whether or not a value was found.
            if (records.Count() == 1)
            {
                ret.Tag = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// The tag a vSAN counter carries when it failed to obtain its value.
        /// </summary>
        private const string ErrorTag = "ERR";

        /// <summary>
        /// Matches ERR or N/A ignoring case; Tag must be non-null, which both callers check first.
        /// </summary>
        private bool IsErrorOrNotApplicable(PerfCounter counter)
        {
            return counter.Tag.Equals(ErrorTag, StringComparison.OrdinalIgnoreCase) || counter.Tag.Equals("N/A", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Mirrors FindMinCounter: starts from float.MinValue, the most negative float, skips null
        /// counters and those tagged ERR or N/A, and takes the tag from the first record holding
        /// the highest value.
        /// </summary>
        private MaxCounterResult FindMaxCounter(IEnumerable<paHypervisorResourceRecord> records, string counter, string tagCounter)
        {
            var ret = new MaxCounterResult();
            string vSanClusterBestCounterTag = null; //The tag of the record holding the maximal counter value.
            var currentMaxNumber = float.MinValue;
            foreach (var fullDatastore in records)
            {
                var counterData = fullDatastore.GetCounter(counter);
                if (counterData is null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(counterData.Tag))
                {
                    if (IsErrorOrNotApplicable(counterData))
                    {
                        continue;//This counter have an erroneous value, disregard it.
                    }
                }
                if (currentMaxNumber < counterData.fCurrentValue)
                {
                    currentMaxNumber = (float)(PerfData)counterData;
                    vSanClusterBestCounterTag = fullDatastore.GetCounterObject(tagCounter) as string; //We save the tag from the record currently holding the maximal counter value
                }
            }
            // As in FindMinCounter, Value stays unset when every counter was skipped, and a single
            // record gets an empty Tag.
            if (currentMaxNumber != float.MinValue)  //at least one counter has a real value (we didn't only encounter counters with ERR/N/A tags)
            {
                ret.Value = currentMaxNumber;
            }
            ret.Tag = vSanClusterBestCounterTag;
            if (records.Count() == 1)
            {
                ret.Tag = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// The lower-case "DatastoreType" value of a vSAN datastore.
        /// </summary>
        private const string VsanDatastoreType = "vsan";

        private bool IsVsanDatastore(paDatastoreRecord datastore)
        {
            // A missing entry or one that is not a RecordProperty fails the pattern test and gives
            // false; the value is lower-cased before comparing, so VSAN and vSan both match.
            if (datastore.Properties["DatastoreType"] is RecordProperty property)
            {
                if (!string.IsNullOrEmpty(property.GetStringValue()))
                {
                    return property.GetStringValue().ToLower().Equals(VsanDatastoreType);
                }
            }
            return false;
        }


        #endregion

        #region Storage

        private void AccumulateVirtualMachine(ConnectionStats folderHierarchy, CalnoRix.ZalriVio.Client.Records.Hypervisors.paVirtualMachineRecord machine)
        {
            // Memory and virtual disk operation and throughput counters are summed; CPU usage, CPU
            // ready and virtual disk latencies are passed to Append on their collectors instead.
            folderHierarchy.MemUsage += machine.GetCounterValue("MemUsage");
            folderHierarchy.MemActiveMemory += machine.GetCounterValue("ActiveMemory");
            folderHierarchy.VDiskReadOps += machine.GetCounterValue("vDiskReadOpsPerSec");
            folderHierarchy.VDiskWriteOps += machine.GetCounterValue("vDiskWriteOpsPerSec");
            folderHierarchy.VDiskReadTR += machine.GetCounterValue("vDiskReadPerSec");
            folderHierarchy.VDiskWriteTR += machine.GetCounterValue("vDiskWritePerSec");
            folderHierarchy.AvgGuestCPU.Append(machine.GetCounterObject("CPUUsage") as PerfData, 0);
            folderHierarchy.CpuReady.Append(machine.GetCounterObject("CPUReady") as PerfData, 0);
            folderHierarchy.VDiskReadLatency.Append(machine.GetCounterObject("vDiskReadLatency") as PerfData, 0);
            folderHierarchy.VDiskWriteLatency.Append(machine.GetCounterObject("vDiskWriteLatency") as PerfData, 0);
        }

        private void ComputeNetScalerPercentages(EmptyFolderStat container)
        {
            // Nothing is computed when no NetScalers are connected, so the three percentages keep
            // their earlier values.
            if (container.ConnectedNetScalers > 0)
            {
                container.ApplianceswithUnsavedConfig = container.UnsavedConfigCount * 100 / container.ConnectedNetScalers;
                // LB and gateway shares use float math and then truncate to int, so 2 of 3 LBs up
                // gives 66; a zero total gives 0.
                container.PercentageofLBsUp = container.TotalLB != 0 ? (int)(container.LBUP * 100f / container.TotalLB) : 0; //We only calculate it here, we cant just take the value from the site counter, because that counter is not up to date when running this
                container.PercentageofGWsUp = container.TotalGW != 0 ? (int)(container.GWUP * 100f / container.TotalGW) : 0; //We only calculate it here, we cant just take the value from the site counter, because that counter is not up to date when running this
            }
        }
        #endregion

        #endregion
    }
}
