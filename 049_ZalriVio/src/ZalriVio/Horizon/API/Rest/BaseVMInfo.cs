/*
 * Describes a virtual machine as a RestObject for Json.NET, mapping each property to its
 * snake_case JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    public class BaseVMInfo : RestObject
    {

        [JsonProperty("datacenter_id")]
        public string DatacenterId { get; set; }

        /// <summary>
        /// These are plain strings here, whereas BaseSnapshotInfo keeps IncompatibleReason objects.
        /// The list is null when the key is missing.
        /// </summary>
        [JsonProperty("incompatible_reasons")]
        public List<string> IncompatibleReasons { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("network_type")]
        public NetworkType NetworkType { get; set; }

        [JsonProperty("num_nics")]
        public int NumNics { get; set; }

        /// <summary>
        /// An enum value, with the free-text display name below kept separately as received.
        /// </summary>
        [JsonProperty("operating_system")]
        public OperatingSystemType OperatingSystem { get; set; }
        [JsonProperty("operating_system_display_name")]
        public string OperatingSystemDisplayName { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("vcenter_id")]
        public string VCenterId { get; set; }
    }
}
