using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{

    /// <summary>
    /// Automated farm settings
    /// </summary>
    public class AutomatedFarmSettings
    {

        /// <summary>
        /// Gold master VM, template or Snapshot to use as the base image
        /// </summary>
        [JsonProperty("image_source")]
        public string ImageSource { get; set; }

        /// <summary>
        /// Name of the vCenter to use for provisioning this farm
        /// </summary>
        [JsonProperty("vcenter_id")]
        public System.Guid VcenterId { get; set; }

        /// <summary>
        /// Indicates whether or not provisioning is enabled for this farm
        /// </summary>
        [JsonProperty("enable_provisioning")]
        public bool EnableProvisioning { get; set; }


        /// <summary>
        /// Indicates whether automated farm provisioning stops on error
        /// </summary>
        [JsonProperty("stop_provisioning_on_error")]
        public bool StopProvisioningOnError { get; set; }


        /// <summary>
        /// Pattern naming settings for this farm
        /// </summary>
        [JsonProperty("pattern_naming_settings")]
        public PatternNamingSettings PatternNamingSettings { get; set; }

        /// <summary>
        /// Minimum ready virtual machines procured in a farm
        /// </summary>
        [JsonProperty("min_ready_vms")]
        public int MinReadyVms { get; set; }

        /// <summary>
        /// Provisioning settings for this farm
        /// </summary>
        [JsonProperty("provisioning_settings")]
        public ProvisioningSettings ProvisioningSettings { get; set; }

        /// <summary>
        /// Storage settings for this farm
        /// </summary>
        [JsonProperty("storage_settings")]
        public StorageSettings StorageSettings { get; set; }

        /// <summary>
        /// Status indicating if information regarding force provisioning is provided
        /// </summary>
        [JsonProperty("provisioning_status_data")]
        public ProvisioningStatusData ProvisioningStatusData { get; set; }

        /// <summary>
        /// Networking properties for an automated farm
        /// </summary>
        [JsonProperty("nics")]
        public List<Nic> Nics { get; set; }

        /// <summary>
        /// Scope of transparent memory page sharing
        /// </summary>
        [JsonProperty("transparent_page_sharing_scope")]
        public string TransparentPageSharingScope { get; set; }
    }
}
