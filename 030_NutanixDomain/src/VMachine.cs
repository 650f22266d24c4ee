/*
 * Holds the flattened per-VM record that response entities fill through their Update method, as
 * VMachineV1 does. Nullable numbers and flags stay null unless a source sets them. In VMachineV1,
 * memory capacity and CPU topology are set only when the machine is recognised as a controller VM.
 */
using System;

namespace NutanixDomain
{
    public class VMachine : BaseEntity, IRecordidentifier
    {
        NutanixEnums.EntityType type;
        public NutanixEnums.EntityType Type
        {
            get { return type; }
        }
        public string VMName { get; set; }
        public string[] IPAdderss { get; set; }
        public double? HostCPUUsage { get; set; }
        public double? CPUCores { get; set; }
        public double? CPULogicalProcessors { get; set; }
        /// <summary>
        /// Set in megabytes by VMachineV1, which divides the byte count by 1048576.
        /// </summary>
        public double? MemoryCapacity { get; set; }
        public string CPUModel { get; set; }
        /// <summary>
        /// Copied unchanged from the hypervisor.cpu_ready_time_ppm stat, with no unit conversion.
        /// </summary>
        public double? CPUReady { get; set; }
        public double? CPUSockets { get; set; }
        public double? CPUSpeed { get; set; }
        public string HostName { get; set; }
        public string HypervisiorPlatform { get; set; }
        public double? PhysicalMemoryUsed { get; set; }
        public double? TotalReadRate { get; set; }
        public double? TotalWriteRate { get; set; }
        public double? VDiskAVGLatency { get; set; }
        public double? VdiskReadIOPS { get; set; }
        public double? VDiskReadLatency { get; set; }
        public double? VDiskReadKBps { get; set; }
        public double? VDiskWriteIOPS { get; set; }
        public double? VdiskWriteLatency { get; set; }
        public double? VdiskWriteKBps { get; set; }
        public bool? VMSnapshotExists { get; set; }
        public bool? VMToolsState { get; set; }
        public PowerState VMpowerState { get; set; }
        public string Uuid { get; set; }
        public bool? FlashModeEnabled { get; set; }
        public string HostUuid { get; set; }
        public VmsNics[] VmNics { get; set; }
        /// <summary>
        /// Set by VMachineV1 to true when the source's nonNdfsDetails text is non-empty.
        /// </summary>
        public bool IsNutanixCVM{ get; set; }   
    }
}
