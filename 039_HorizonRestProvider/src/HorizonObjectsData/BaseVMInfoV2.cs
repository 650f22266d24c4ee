/*
 * Holds one base virtual machine record from the REST service, mapping each property through
 * Newtonsoft.Json to its snake_case key. Its ids tie it to a vCenter and a datacenter, and its
 * network type and operating system are typed values rather than strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class BaseVMInfoV2
    {
        [JsonProperty(PropertyName = "datacenter_id")]
        public string DatacenterId { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Plain strings here, whereas BaseSnapshotInfoV2 uses IncompatibleReason objects for the
        /// same key.
        /// </summary>
        [JsonProperty(PropertyName = "incompatible_reasons")]
        public List<string> IncompatibleReasons { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "network_type")]
        public NetworkType NetworkType { get; set; }

        [JsonProperty(PropertyName = "num_nics")]
        public int NumNics { get; set; }

        [JsonProperty(PropertyName = "operating_system")]
        public OperatingSystemType OperatingSystem { get; set; }

        [JsonProperty(PropertyName = "operating_system_display_name")]
        public string OperatingSystemDisplayName { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "vcenter_id")]
        public string VCenterId { get; set; }
    }
}
