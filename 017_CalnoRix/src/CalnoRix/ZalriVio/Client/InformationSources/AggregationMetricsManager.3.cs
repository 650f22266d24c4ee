/*
 * Writes cluster-level aggregate metrics onto a ZalriVioRecordData performance record, either from
 * a ConnectionStats snapshot or as placeholder values. AddAggregatedMetrics copies each statistic
 * into a named property and turns the host and VM stress distributions into percentages. It then
 * adds vSAN properties only when IsSupportedHypervisor allows it for the entity record.
 * AddVsanProperties uses min/max sentinel values to choose between a real value with its tag and a
 * null request, and ClearVsanProperties nulls the same eleven vSAN keys. AddNotAvailableProperties
 * puts PerfData.NA or null on every key the aggregation writes, plus GPU and HA keys it never
 * writes, so the property-name strings across these methods must match exactly.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using System;
using System.Linq;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Copies one ConnectionStats snapshot into oPerfData under fixed property names, each as a
        /// float PerfCounterUpdateRequest with an empty tag. Values pass through Convert.ToSingle
        /// or a float cast, so any wider numeric source is narrowed to float precision. The names
        /// must stay identical to those in AddNotAvailableProperties, which resets the same keys to
        /// PerfData.NA.
        /// </summary>
        private void AddAggregatedMetrics(paTreeContainerEntityRecord entityRecord, ConnectionStats stats, ZalriVioRecordData oPerfData)
        {
            // The host stress distribution is divided by HostCount and then scaled by 100. If
            // Devide divides each bucket, a Low bucket of 3 with 4 hosts gives 3 / 4 × 100 = 75
            // for LowStressedHosts.
            StressDistribution hostStress = stats.HostStress.Devide(stats.HostCount).Multiply(100d);
            oPerfData.AddOrUpdateProperty("LowStressedHosts", new PerfCounterUpdateRequest(Convert.ToSingle(hostStress.Low), string.Empty));
            oPerfData.AddOrUpdateProperty("MidStressedHosts", new PerfCounterUpdateRequest(Convert.ToSingle(hostStress.Medium), string.Empty));
            oPerfData.AddOrUpdateProperty("HighStressedHosts", new PerfCounterUpdateRequest(Convert.ToSingle(hostStress.High), string.Empty));
            oPerfData.AddOrUpdateProperty("CriticalStressedHosts", new PerfCounterUpdateRequest(Convert.ToSingle(hostStress.Critical), string.Empty));

            // Same scaling for VMs, but against VmCount rather than HostCount, so VM percentages
            // are relative to the VM total. For example, a Critical bucket of 5 among 20 VMs reads
            // as 25.
            StressDistribution vmStress = stats.VmStress.Devide(stats.VmCount).Multiply(100d);
            oPerfData.AddOrUpdateProperty("LowStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(vmStress.Low), string.Empty));
            oPerfData.AddOrUpdateProperty("MidStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(vmStress.Medium), string.Empty));
            oPerfData.AddOrUpdateProperty("HighStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(vmStress.High), string.Empty));
            oPerfData.AddOrUpdateProperty("CriticalStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(vmStress.Critical), string.Empty));

            // Counts are narrowed with an explicit float cast, while the averages go through
            // Convert.ToSingle.
            oPerfData.AddOrUpdateProperty("HostCount", new PerfCounterUpdateRequest((float)stats.HostCount, string.Empty));
            oPerfData.AddOrUpdateProperty("VMCount", new PerfCounterUpdateRequest((float)stats.VmCount, string.Empty));
            oPerfData.AddOrUpdateProperty("AvgHostCPU", new PerfCounterUpdateRequest(Convert.ToSingle(stats.AvgHostCpu), string.Empty));
            oPerfData.AddOrUpdateProperty("AvgHostMem", new PerfCounterUpdateRequest(Convert.ToSingle(stats.AvgHostMemory), string.Empty));
            oPerfData.AddOrUpdateProperty("VMHostCount", new PerfCounterUpdateRequest((float)stats.VmHostCount, string.Empty));
            oPerfData.AddOrUpdateProperty("RunningVMCount", new PerfCounterUpdateRequest((float)stats.RunningVmCount, string.Empty));

            oPerfData.AddOrUpdateProperty("HostNICdroppedpackets", new PerfCounterUpdateRequest(stats.HostNicDroppedPackets, string.Empty));
            oPerfData.AddOrUpdateProperty("HostAverageDiskIOPS", new PerfCounterUpdateRequest((float)stats.GetHostAverageDiskIops(), string.Empty));
            oPerfData.AddOrUpdateProperty("ReadWriteAverageDiskLatency", new PerfCounterUpdateRequest((float)stats.GetReadWriteAverageDiskLatency(), string.Empty));
            oPerfData.AddOrUpdateProperty("HostNICaverageusage", new PerfCounterUpdateRequest((float)stats.GetHostNicAverageUsage(), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreCount", new PerfCounterUpdateRequest((float)stats.DatastoreCount, string.Empty));
            oPerfData.AddOrUpdateProperty("TotalDatastoresCapacity", new PerfCounterUpdateRequest(Convert.ToSingle(stats.TotalDatastoresCapacity), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreFreeSpace", new PerfCounterUpdateRequest(Convert.ToSingle(stats.DatastoreFreeSpace), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreReadIOPS", new PerfCounterUpdateRequest(Convert.ToSingle(stats.DatastoreReadIops), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreWriteIOPS", new PerfCounterUpdateRequest(Convert.ToSingle(stats.DatastoreWriteIops), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreReadLatency", new PerfCounterUpdateRequest((float)stats.GetDatastoreReadLatency(), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreWriteLatency", new PerfCounterUpdateRequest((float)stats.GetDatastoreWriteLatency(), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreReadRate", new PerfCounterUpdateRequest((float)stats.GetDatastoreReadRate(), string.Empty));
            oPerfData.AddOrUpdateProperty("DatastoreWriteRate", new PerfCounterUpdateRequest((float)stats.GetDatastoreWriteRate(), string.Empty));

            oPerfData.AddOrUpdateProperty("VMPhysicalMemoryUsed", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmPhysicalMemoryUsed), string.Empty));
            oPerfData.AddOrUpdateProperty("VMActiveMemory", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmActiveMemory), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadIOPS", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmVirtualDiskReadIops), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWriteIOPS", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmVirtualDiskWriteIops), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadsKBps", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmVirtualDiskReadsKBps), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWritesKBps", new PerfCounterUpdateRequest(Convert.ToSingle(stats.VmVirtualDiskWritesKBps), string.Empty));
            oPerfData.AddOrUpdateProperty("VMHostCPUUsage", new PerfCounterUpdateRequest((float)stats.GetVmHostCpuUsage(), string.Empty));
            oPerfData.AddOrUpdateProperty("VMCPUReady", new PerfCounterUpdateRequest((float)stats.GetVmCpuReady(), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadLatency", new PerfCounterUpdateRequest((float)stats.GetVmVirtualDiskReadLatency(), string.Empty));
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWritLatency", new PerfCounterUpdateRequest((float)stats.GetVmVirtualDiskWriteLatency(), string.Empty));

            // vSAN keys are written only when this check passes. When it fails they are not
            // touched here, so whatever oPerfData already held for them stays, such as the nulls
            // set by ClearVsanProperties.
            if (IsSupportedHypervisor(entityRecord))
            {
                AddVsanProperties(stats, oPerfData);
            }
        }

        /// <summary>
        /// Returns false only for a paHypervisorConnection whose HypervisorConfiguration is set and
        /// whose eHypervisorType is not ExtensionTypes.VMware. Any other record yields true,
        /// including one that is not a connection and a connection with no configuration.
        /// </summary>
        private bool IsSupportedHypervisor(paTreeContainerEntityRecord entityRecord)
        {
            // The as-cast gives null for records of another type, which sends them to the default
            // true below.
            paHypervisorConnection connection = entityRecord as paHypervisorConnection;
            if (connection != null && connection.HypervisorConfiguration != null)
            {
                return connection.HypervisorConfiguration.eHypervisorType == ExtensionTypes.VMware;
            }
            return true;
        }

        /// <summary>
        /// Each statistic carries a running Min or Max and a Tag. A Min of float.MaxValue or a Max
        /// of float.MinValue is treated as no value, and the property then receives a null request
        /// instead of a number.
        /// </summary>
        private static void AddVsanProperties(ConnectionStats stats, ZalriVioRecordData oPerfData)
        {
            // A VsanFreeCapacity Min of 12.5 yields a request of 12.5 with its Tag, while a Min
            // still equal to float.MaxValue yields null.
            PerfCounterUpdateRequest request = stats.VsanFreeCapacity.Min != float.MaxValue ? new PerfCounterUpdateRequest(stats.VsanFreeCapacity.Min, stats.VsanFreeCapacity.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANFreeCapacity", request);
            // Disk configuration is passed exactly as held in stats, with no sentinel check.
            oPerfData.AddOrUpdateProperty("vSANDiskConfiguration", stats.VsanDiskConfiguration);

            request = stats.VsanHealth.Min != float.MaxValue ? new PerfCounterUpdateRequest(stats.VsanHealth.Min, stats.VsanHealth.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANHealth", request);
            // Compression and CapacityDeduplication are always set to null here, the same as in
            // ClearVsanProperties.
            oPerfData.AddOrUpdateProperty("Compression", null);
            oPerfData.AddOrUpdateProperty("CapacityDeduplication", null);

            // Congestions and both packet loss rates report the largest value, so their sentinel
            // is float.MinValue, the most negative float, not zero; a real Max of 0 still produces
            // a request.
            request = stats.VsanCongestions.Max != float.MinValue ? new PerfCounterUpdateRequest(stats.VsanCongestions.Max, stats.VsanCongestions.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANCongestions", request);

            request = stats.VsanInboundPacketLossRate.Max != float.MinValue ? new PerfCounterUpdateRequest(stats.VsanInboundPacketLossRate.Max, stats.VsanInboundPacketLossRate.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANInboundPacketLossRate", request);

            request = stats.VsanOutboundPacketLossRate.Max != float.MinValue ? new PerfCounterUpdateRequest(stats.VsanOutboundPacketLossRate.Max, stats.VsanOutboundPacketLossRate.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANOutboundPacketLossRate", request);

            // The hit rates and the write-buffer free percentage report the smallest value, so
            // they use the float.MaxValue sentinel.
            request = stats.VsanCacheHitRate.Min != float.MaxValue ? new PerfCounterUpdateRequest(stats.VsanCacheHitRate.Min, stats.VsanCacheHitRate.Tag) : null;
            oPerfData.AddOrUpdateProperty("vSANCacheHitRate", request);

            request = stats.ReadCacheHitRate.Min != float.MaxValue ? new PerfCounterUpdateRequest(stats.ReadCacheHitRate.Min, stats.ReadCacheHitRate.Tag) : null;
            oPerfData.AddOrUpdateProperty("ReadCacheHitRate", request);

            request = stats.WriteBufferMinFreePercentage.Min != float.MaxValue ? new PerfCounterUpdateRequest(stats.WriteBufferMinFreePercentage.Min, stats.WriteBufferMinFreePercentage.Tag) : null;
            oPerfData.AddOrUpdateProperty("WriteBufferMinFreePercentage", request);
        }

        /// <summary>
        /// Nulls the same eleven keys that AddVsanProperties writes. A key added to one method
        /// needs adding to the other so that cleared and filled records carry the same key set.
        /// </summary>
        private static void ClearVsanProperties(ZalriVioRecordData oPerfData)
        {
            oPerfData.AddOrUpdateProperty("vSANFreeCapacity", null);
            oPerfData.AddOrUpdateProperty("vSANDiskConfiguration", null);
            oPerfData.AddOrUpdateProperty("vSANHealth", null);
            oPerfData.AddOrUpdateProperty("Compression", null);
            oPerfData.AddOrUpdateProperty("CapacityDeduplication", null);
            oPerfData.AddOrUpdateProperty("vSANCongestions", null);
            oPerfData.AddOrUpdateProperty("vSANInboundPacketLossRate", null);
            oPerfData.AddOrUpdateProperty("vSANOutboundPacketLossRate", null);
            oPerfData.AddOrUpdateProperty("vSANCacheHitRate", null);
            oPerfData.AddOrUpdateProperty("ReadCacheHitRate", null);
            oPerfData.AddOrUpdateProperty("WriteBufferMinFreePercentage", null);
        }

        #region EntityPerformanceData

        /// <summary>
        /// Initialize all the Data elements of the Perfdata object with N/A base values
        /// </summary>
        /// <param name="oPerfData"></param>
        private void AddNotAvailableProperties(ZalriVioRecordData oPerfData)
        {
            #region HyperV Cluster Aggregation Calculations

            // Each key written by AddAggregatedMetrics is reset here to PerfData.NA, so a key
            // renamed there must be renamed here too, including the VMVirtualDiskWritLatency
            // spelling.
            oPerfData.AddOrUpdateProperty("LowStressedHosts", PerfData.NA);
            oPerfData.AddOrUpdateProperty("MidStressedHosts", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HighStressedHosts", PerfData.NA);
            oPerfData.AddOrUpdateProperty("CriticalStressedHosts", PerfData.NA);
            oPerfData.AddOrUpdateProperty("LowStressedVMs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("MidStressedVMs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HighStressedVMs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("CriticalStressedVMs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HostCount", PerfData.NA);

            // AddAggregatedMetrics never writes these GPU keys, so within this file they only ever
            // receive PerfData.NA.
            oPerfData.AddOrUpdateProperty("GPUs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("vGPUs", PerfData.NA);
            oPerfData.AddOrUpdateProperty("LowStressedGpusCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("MidStressedGpusCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HighStressedGpusCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("CriticalStressedGpusCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("LowStressedGpus", PerfData.NA);
            oPerfData.AddOrUpdateProperty("MidStressedGpus", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HighStressedGpus", PerfData.NA);
            oPerfData.AddOrUpdateProperty("CriticalStressedGpus", PerfData.NA);
            
            oPerfData.AddOrUpdateProperty("VMCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("AvgHostCPU", PerfData.NA);
            oPerfData.AddOrUpdateProperty("AvgHostMem", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMHostCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("RunningVMCount", PerfData.NA);

            oPerfData.AddOrUpdateProperty("HostNICdroppedpackets", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HostAverageDiskIOPS", PerfData.NA);
            oPerfData.AddOrUpdateProperty("ReadWriteAverageDiskLatency", PerfData.NA);
            oPerfData.AddOrUpdateProperty("HostNICaverageusage", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreCount", PerfData.NA);
            oPerfData.AddOrUpdateProperty("TotalDatastoresCapacity", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreFreeSpace", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreReadIOPS", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreWriteIOPS", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreReadLatency", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreWriteLatency", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreReadRate", PerfData.NA);
            oPerfData.AddOrUpdateProperty("DatastoreWriteRate", PerfData.NA);

            oPerfData.AddOrUpdateProperty("VMPhysicalMemoryUsed", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMActiveMemory", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadIOPS", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWriteIOPS", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadsKBps", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWritesKBps", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMHostCPUUsage", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMCPUReady", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskReadLatency", PerfData.NA);
            oPerfData.AddOrUpdateProperty("VMVirtualDiskWritLatency", PerfData.NA);

            // HAStatus gets the NA marker, whereas the cluster version, IP address and admission
            // control keys get null. AddAggregatedMetrics writes none of these four keys.
            oPerfData.AddOrUpdateProperty("HAStatus", PerfData.NA);
            oPerfData.AddOrUpdateProperty("ClusterVersion", null);
            oPerfData.AddOrUpdateProperty("ClusterIPAddress", null);
            oPerfData.AddOrUpdateProperty("HAAdmissionControl", null);
            // vSAN keys are nulled rather than set to NA, which matches what AddVsanProperties
            // writes when a statistic has no value.
            ClearVsanProperties(oPerfData);

            #endregion
        }

        #endregion
    }

}
