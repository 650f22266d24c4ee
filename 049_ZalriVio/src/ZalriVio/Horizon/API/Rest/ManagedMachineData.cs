/*
 * Holds a managed virtual machine's data in the JSON shape Newtonsoft.Json reads and writes, with
 * each property bound to a snake_case key by its JsonProperty attribute. ManagedMachineData nests
 * lists of VirtualDisk and NetworkLabel, which sit beside it and are bound the same way. No type
 * here has logic, so values come only from deserialization or from the property setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

#nullable enable

namespace ZalriVio.Horizon.API.Rest
{
    public class ManagedMachineData
    {
        [JsonProperty("virtual_center_id")]
        public string VirtualCenterId { get; set; }

        [JsonProperty("base_vm_id")]
        public string BaseVmId { get; set; }

        [JsonProperty("clone_error_message")]
        public string CloneErrorMessage { get; set; }

        /// <summary>
        /// If the clone_error_time key is absent, this stays at 0, so an absent value looks the
        /// same as a zero that was actually sent.
        /// </summary>
        [JsonProperty("clone_error_time")]
        public long CloneErrorTime { get; set; }

        [JsonProperty("host_name")]
        public string HostName { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("virtual_machine_power_state")]
        public string VirtualMachinePowerState { get; set; }

        [JsonProperty("storage_accelerator_state")]
        public string StorageAcceleratorState { get; set; }

        /// <summary>
        /// Held as int. Like CapacityMb below, it defaults to 0 when its key is missing.
        /// </summary>
        [JsonProperty("memory_mb")]
        public int MemoryMb { get; set; }

        /// <summary>
        /// A null list means the key was absent or null. An empty JSON array gives an empty list
        /// instead, so callers must handle both.
        /// </summary>
        [JsonProperty("virtual_disks")]
        public List<VirtualDisk> VirtualDisks { get; set; }

        [JsonProperty("missing_in_vcenter")]
        public bool MissingInVcenter { get; set; }

        [JsonProperty("in_hold_customization")]
        public bool InHoldCustomization { get; set; }

        [JsonProperty("network_labels")]
        public List<NetworkLabel> NetworkLabels { get; set; }

        /// <summary>
        /// UserIds and UserNames are separate lists. Nothing here keeps them the same length or
        /// pairs their entries by position.
        /// </summary>
        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

        [JsonProperty("user_names")]
        public List<string> UserNames { get; set; }

        [JsonProperty("create_time")]
        public long CreateTime { get; set; }

        [JsonProperty("in_maintenance_mode")]
        public bool InMaintenanceMode { get; set; }

        [JsonProperty("datastore_ids")]
        public List<string> DatastoreIds { get; set; }

        [JsonProperty("vm_moid")]
        public string VmMoid { get; set; }
    }

    public class VirtualDisk
    {
        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("datastore_path")]
        public string DatastorePath { get; set; }

        [JsonProperty("capacity_mb")]
        public int CapacityMb { get; set; }
    }

    public class NetworkLabel
    {
        [JsonProperty("network_label_name")]
        public string NetworkLabelName { get; set; }

        [JsonProperty("nic_name")]
        public string NicName { get; set; }
    }
}
