/*
 * Describes a virtual machine snapshot as a RestObject for Json.NET, binding each property to a
 * snake_case key through JsonProperty. No value is checked or converted beyond the declared C#
 * types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    public class BaseSnapshotInfo : RestObject
    {


        /// <summary>
        /// Kept as a raw long. Nothing here turns it into a date, so any unit handling falls to
        /// callers.
        /// </summary>
        [JsonProperty("created_timestamp")]
        public long CreatedTimestamp { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("disk_size_mb")]
        public long DiskSizeMb { get; set; }

        [JsonProperty("hardware_version")]
        public int HardwareVersion { get; set; }

        /// <summary>
        /// Unlike BaseVMInfo, whose reasons are plain strings, each entry here is an
        /// IncompatibleReason object. When the key is absent, Json.NET leaves this null rather than
        /// empty.
        /// </summary>
        [JsonProperty("incompatible_reasons")]
        public List<IncompatibleReason> IncompatibleReasons { get; set; }

        [JsonProperty("max_number_of_monitors")]
        public int MaxNumberOfMonitors { get; set; }

        /// <summary>
        /// Held as the text sent, not parsed into width and height.
        /// </summary>
        [JsonProperty("max_resolution_of_any_one_monitor")]
        public string MaxResolutionOfAnyOneMonitor { get; set; }

        [JsonProperty("memory_mb")]
        public int MemoryMb { get; set; }

        [JsonProperty("memory_reservation_mb")]
        public long MemoryReservationMb { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("num_cores_per_socket")]
        public int NumCoresPerSocket { get; set; }

        [JsonProperty("num_cpus")]
        public int NumCpus { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("renderer3d")]
        public Renderer3D Renderer3D { get; set; }

        /// <summary>
        /// A double, unlike the integer MB fields, so fractional values survive.
        /// </summary>
        [JsonProperty("total_video_memory_mb")]
        public double TotalVideoMemoryMb { get; set; }

        [JsonProperty("vcenter_id")]
        public string VCenterId { get; set; }

        [JsonProperty("vgpu_type")]
        public string VgpuType { get; set; }
    }
}
