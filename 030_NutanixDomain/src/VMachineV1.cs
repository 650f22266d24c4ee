/*
 * Maps one VM entry of the v1 JSON response onto a VMachine. Update copies identity and host
 * fields and reads numeric counters from the string-valued Stats dictionary through getStats. It
 * then flags controller VMs, and for those it also fills in memory and CPU sizing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class VMachineV1 : VMachineBase
    {

        [JsonProperty(PropertyName = "uuid")]
        public string Uuid { get; set; }

        [JsonProperty(PropertyName = "powerState")]
        public string PowerState { get; set; }

        [JsonProperty(PropertyName = "ipAddresses")]
        new public string[] IpAddresses { get; set; }

        [JsonProperty(PropertyName = "hostName")]
        public string HostName { get; set; }

        [JsonProperty(PropertyName = "hostUuid")]
        public string HostUuid { get; set; }

        [JsonProperty(PropertyName = "clusterUuid")]
        public string ClusterUuid { get; set; }

        [JsonProperty(PropertyName = "stats")]
        new public Dictionary<string, string> Stats { get; set; }

        [JsonProperty(PropertyName = "nutanixGuestTools")]
        public NutanixGuestTools NutanixGuestTools { get; set; }

        [JsonProperty(PropertyName = "acropolisVm")]
        public bool? AcropolisVm { get; set; }

        [JsonProperty(PropertyName = "vmName")]
        public string VmName { get; set; }

        /// <summary>
        /// Any non-empty value here is treated as marking a controller VM.
        /// </summary>
        [JsonProperty(PropertyName = "nonNdfsDetails")]
        public string CVMIndication { get; set; }

        [JsonProperty(PropertyName = "memoryCapacityInBytes")]
        public double? MemoryCapacity { get; set; }
        [JsonProperty(PropertyName = "numVCpus")]
        public double? NumVcpus { get; set; }

        const string prefixStats = "hypervisor_cpu_usage_ppm";
        const string cpuReadyTimeKey = "hypervisor.cpu_ready_time_ppm";
        const string memoryUsageKey = "guest.memory_usage_ppm";
        const string controllerReadBandwidthKeyKBps = "controller_read_io_bandwidth_kBps";
        const string controllerWriteBandwidthKeyKBps = "controller_write_io_bandwidth_kBps";
        const string controllerAvgIOLatencyUsecs = "controller_avg_io_latency_usecs";
        /// <summary>
        /// 1024 * 1024, used to turn a byte count into megabytes.
        /// </summary>
        const int NumberOfBytesInAMB = 1048576;


        /// <summary>
        /// Expects Stats to hold every key named above and nutanixGuestTools to be present, since
        /// both are dereferenced without checks.
        /// </summary>
        public override void Update(VMachine dest)
        {
            dest.IPAdderss = this.IpAddresses;
            dest.HostName = this.HostName;
            dest.HostUuid = this.HostUuid;
            // Only an explicit true gives "AHV"; false or a missing value both give an empty
            // string.
            dest.HypervisiorPlatform = this.AcropolisVm == true ? "AHV" : string.Empty;
            dest.HostCPUUsage = this.getStats(prefixStats);
            dest.CPUReady = this.getStats(cpuReadyTimeKey);
            dest.PhysicalMemoryUsed = this.getStats(memoryUsageKey);
            dest.TotalReadRate = this.getStats(controllerReadBandwidthKeyKBps);
            dest.TotalWriteRate = this.getStats(controllerWriteBandwidthKeyKBps);
            dest.VDiskAVGLatency = this.getStats(controllerAvgIOLatencyUsecs);
            dest.VMToolsState = this.NutanixGuestTools.Enabled;
            dest.Uuid = this.Uuid;
            dest.VMpowerState = this.GetVMPowerState(this.PowerState);
            dest.VMName = this.VmName;

            // The flag has to be set before the check below, because AdjustCVMResources runs only
            // for controller VMs.
            dest.IsNutanixCVM = !string.IsNullOrEmpty(this.CVMIndication);

            if (dest.IsNutanixCVM)
                this.AdjustCVMResources(dest);

        }

        private void AdjustCVMResources(VMachine dest)
        {
            // For example, 8589934592 bytes gives 8192 MB; a null capacity stays null.
            dest.MemoryCapacity = this.MemoryCapacity / NumberOfBytesInAMB;
            // Cores and logical processors both take the vCPU count, and the socket count is fixed
            // at 1.
            dest.CPULogicalProcessors = dest.CPUCores = this.NumVcpus;
            dest.CPUSockets = 1;
        }

        public override double getStats(string keyName)
        {
            // A missing key throws KeyNotFoundException, and a non-numeric value throws
            // FormatException; parsing uses the current culture.
            return double.Parse(this.Stats[keyName]);
        }
    }
}
