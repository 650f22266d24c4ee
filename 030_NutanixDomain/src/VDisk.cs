/*
 * Reads a JSON list of virtual disks into VDisk objects. Once Json.NET has filled each VDisk, it
 * copies six controller metrics out of the string-valued Stats dictionary into typed double
 * properties. VDiskResponse hands its array to callers through the shared getEntities contract.
 * Stats must be present and hold all six keys as numeric text, because each lookup indexes and
 * parses the value with no fallback.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class VDiskResponse : BaseNutanixResponse
    {
        [JsonProperty("entities")]
        public VDisk[] Entities { get; set; }
        public override BaseEntity[] getEntities()
        {
            var entities = Entities;
            // Array covariance lets a VDisk[] pass as BaseEntity[] without copying, and a null
            // Entities comes back as null.
            return (BaseEntity[])entities;
        }
    }

    public class VDisk : BaseEntity, IRecordidentifier
    {
        private const string ReadIopsStatName = "controller_num_read_iops";
        private const string WriteIopsStatName = "controller_num_write_iops";
        private const string ReadLatencyStatName = "controller_avg_read_io_latency_usecs";
        private const string WriteLatencyStatName = "controller_avg_write_io_latency_usecs";
        private const string ReadRateStatName = "controller_read_io_bandwidth_kBps";
        private const string WriteRateStatName = "controller_write_io_bandwidth_kBps";

        /// <summary>
        /// Fixed when the object is built, so every VDisk reports the VDisk entity type whatever
        /// the JSON holds.
        /// </summary>
        public NutanixEnums.EntityType Type { get; } = NutanixEnums.EntityType.VDisk;

        [JsonProperty("nutanix_nfsfile_path")]
        public string NutanixNFSFilePath { get; set; }
        [JsonProperty("attached_vmname")]
        public string VMName { get; set; }
        [JsonProperty("attached_vm_uuid")]
        public string VmUuid { get; set; }
        [JsonProperty("cluster_uuid")]
        public string ClusterUuid { get; set; }
        [JsonProperty("disk_address")]
        public string DiskAddress { get; set; }
        [JsonProperty("disk_capacity_in_bytes")]
        public long DiskCapacityInBytes { get; set; }
        [JsonProperty("flash_mode_enabled")]
        public bool? FlashModeEnabled { get; set; }
        [JsonProperty("storage_container_id")]
        public string StorageContainerId { get; set; }
        [JsonProperty("storage_container_uuid")]
        public string StorageContainerUuid { get; set; }
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        [JsonProperty("virtual_disk_id")]
        public string VirtualDiskId { get; set; }
        [JsonProperty("stats")]
        public Dictionary<string, string> Stats { get; set; }

        /// <summary>
        /// This and the six metric properties below have no JsonProperty mapping, so the shown code
        /// sets only the metrics, from Stats.
        /// </summary>
        public string DatastoreName { get; set; }

        public double ReadIOPS { get; set; }

        public double WriteIOPS { get; set; }

        public double ReadLatency { get; set; }

        public double WriteLatency { get; set; }

        public double ReadRate { get; set; }

        public double WriteRate { get; set; }
        [OnDeserialized]//This method is invoked automatically after the object is deserialized from JSON
        internal void OnDeserializedMethod(StreamingContext context)
        {
            ReadIOPS = getStats(ReadIopsStatName);//"controller_num_read_iops"
            WriteIOPS = getStats(WriteIopsStatName);//"controller_num_write_iops"
            ReadLatency = getStats(ReadLatencyStatName);//"controller_avg_read_io_latency_usecs"
            WriteLatency = getStats(WriteLatencyStatName);//"controller_avg_write_io_latency_usecs"
            ReadRate = getStats(ReadRateStatName);//"controller_read_io_bandwidth_kBps"
            WriteRate = getStats(WriteRateStatName);//"controller_write_io_bandwidth_kBps"
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException, a null Stats throws NullReferenceException,
        /// and non-numeric text throws FormatException; parsing uses the current culture. For
        /// example, "120" under controller_num_read_iops gives ReadIOPS 120.0.
        /// </summary>
        public override double getStats(string keyName)
        {
            return double.Parse(Stats[keyName]);
        }
    }
}
