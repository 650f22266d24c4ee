/*
 * Declares four JSON-mapped shapes used for provisioning. ProvisioningSettings holds a flat set of
 * ids and compute sizes. StorageSettings holds a list of datastores, and each Datastore holds an
 * id and overcommit text. Nic holds a card's id and name. StorageSettings reaches Datastore
 * through its list, while Nic and ProvisioningSettings refer to no other type here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class ProvisioningSettings
    {
        [JsonProperty("min_ready_vms_on_vcomposer_maintenance")]
        public int MinReadyVmsOnVcomposerMaintenance { get; set; }

        [JsonProperty("add_virtual_tpm")] public bool AddVirtualTpm { get; set; }

        /// <summary>
        /// Ids are kept as strings and passed through unparsed. A missing key leaves the id null.
        /// </summary>
        [JsonProperty("parent_vm_id")] public string ParentVmId { get; set; }

        [JsonProperty("base_snapshot_id")] public string BaseSnapshotId { get; set; }

        [JsonProperty("vm_template_id")] public string VmTemplateId { get; set; }

        [JsonProperty("datacenter_id")] public string DatacenterId { get; set; }

        [JsonProperty("vm_folder_id")] public string VmFolderId { get; set; }

        [JsonProperty("host_or_cluster_id")] public string HostOrClusterId { get; set; }

        [JsonProperty("resource_pool_id")] public string ResourcePoolId { get; set; }

        /// <summary>
        /// Cores per socket and total cpu count are separate fields. Nothing here checks that the
        /// cpu count fits a whole number of sockets.
        /// </summary>
        [JsonProperty("compute_profile_num_cores_per_socket")]
        public int ComputeProfileNumCoresPerSocket { get; set; }

        [JsonProperty("compute_profile_num_cpus")]
        public int ComputeProfileNumCpus { get; set; }

        [JsonProperty("compute_profile_ram_mb")]
        public int ComputeProfileRamMb { get; set; }
    }

    public class StorageSettings
    {
        /// <summary>
        /// Null rather than an empty list when the key is missing.
        /// </summary>
        [JsonProperty("datastores")] public List<Datastore> Datastores { get; set; }
    }

    public class Datastore
    {
        [JsonProperty("datastore_id")] public string DatastoreId { get; set; }

        [JsonProperty("storage_overcommit")] public string StorageOvercommit { get; set; }
    }

    public class Nic
    {
        [JsonProperty("network_interface_card_id")]
        public string NetworkInterfaceCardId { get; set; }

        [JsonProperty("network_interface_card_name")]
        public string NetworkInterfaceCardName { get; set; }
    }
}
