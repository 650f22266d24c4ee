/*
 * Carries one base snapshot record from the REST service, binding each property through
 * Newtonsoft.Json to the snake_case key named in its attribute. VDIComputersManager gets a list of
 * these from GetBaseSnapshots. It picks the one whose Id matches a pool's pending instant clone
 * image snapshot and copies that snapshot's VgpuType onto the computer it builds.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class BaseSnapshotInfoV2
    {
        [JsonProperty(PropertyName = "created_timestamp")]
        public long CreatedTimestamp { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "disk_size_mb")]
        public long DiskSizeMb { get; set; }

        [JsonProperty(PropertyName = "hardware_version")]
        public int HardwareVersion { get; set; }

        /// <summary>
        /// Compared by exact string equality against the pool's InstantClonePendingImageSnapshotId
        /// when a snapshot is chosen.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Holds structured IncompatibleReason objects, unlike the plain string list under the same
        /// key in BaseVMInfoV2.
        /// </summary>
        [JsonProperty(PropertyName = "incompatible_reasons")]
        public List<IncompatibleReason> IncompatibleReasons { get; set; }

        [JsonProperty(PropertyName = "max_number_of_monitors")]
        public int MaxNumberOfMonitors { get; set; }

        [JsonProperty(PropertyName = "max_resolution_of_any_one_monitor")]
        public string MaxResolutionOfAnyOneMonitor { get; set; }

        [JsonProperty(PropertyName = "memory_mb")]
        public int MemoryMb { get; set; }

        [JsonProperty(PropertyName = "memory_reservation_mb")]
        public long MemoryReservationMb { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "num_cores_per_socket")]
        public int NumCoresPerSocket { get; set; }

        [JsonProperty(PropertyName = "num_cpus")]
        public int NumCpus { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "renderer3d")]
        public Renderer3D Renderer3D { get; set; }

        [JsonProperty(PropertyName = "total_video_memory_mb")]
        public double TotalVideoMemoryMb { get; set; }

        [JsonProperty(PropertyName = "vcenter_id")]
        public string VCenterId { get; set; }

        /// <summary>
        /// Copied into Computer.vGPUType once this snapshot is selected; if no snapshot is
        /// selected, the computer's vGPUType is left unset.
        /// </summary>
        [JsonProperty(PropertyName = "vgpu_type")]
        public string VgpuType { get; set; }
    }
}
