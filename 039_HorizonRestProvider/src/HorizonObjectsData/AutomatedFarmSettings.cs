/*
 * Maps the automated farm settings JSON object onto typed properties for Newtonsoft.Json. Each
 * snake_case key is bound by its JsonProperty attribute, nested objects are filled into their own
 * classes, and nics is read into a list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class AutomatedFarmSettings
    {
        [JsonProperty("image_source")]
        public string ImageSource { get; set; }

        /// <summary>
        /// Read from a JSON string, a value that is not in GUID format makes deserialization fail
        /// rather than leaving the property unset.
        /// </summary>
        [JsonProperty("vcenter_id")]
        public System.Guid VcenterId { get; set; }

        [JsonProperty("enable_provisioning")]
        public bool EnableProvisioning { get; set; }

        [JsonProperty("stop_provisioning_on_error")]
        public bool StopProvisioningOnError { get; set; }

        [JsonProperty("pattern_naming_settings")]
        public PatternNamingSettings PatternNamingSettings { get; set; }

        [JsonProperty("min_ready_vms")]
        public int MinReadyVms { get; set; }

        [JsonProperty("provisioning_settings")]
        public ProvisioningSettings ProvisioningSettings { get; set; }

        [JsonProperty("storage_settings")]
        public StorageSettings StorageSettings { get; set; }

        [JsonProperty("provisioning_status_data")]
        public ProvisioningStatusData ProvisioningStatusData { get; set; }

        [JsonProperty("nics")]
        public List<Nic> Nics { get; set; }

        [JsonProperty("transparent_page_sharing_scope")]
        public string TransparentPageSharingScope { get; set; }
    }
}
