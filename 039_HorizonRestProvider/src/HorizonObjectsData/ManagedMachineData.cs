/*
 * Holds the managed-machine part of a machine record, together with the VirtualDisk and
 * NetworkLabel entries it lists. Newtonsoft.Json fills all three from the snake_case keys named in
 * the JsonProperty attributes. An instance is reached through Machine.ManagedMachineData, and each
 * list holds one object per array element, in JSON order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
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
        /// Times are kept as raw long numbers; nothing here converts them to dates, and an absent
        /// key leaves 0.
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
        /// A JSON number outside the int range makes deserialization fail; the same holds for
        /// VirtualDisk.CapacityMb.
        /// </summary>
        [JsonProperty("memory_mb")]
        public int MemoryMb { get; set; }

        [JsonProperty("virtual_disks")]
        public List<VirtualDisk> VirtualDisks { get; set; }

        [JsonProperty("missing_in_vcenter")]
        public bool MissingInVcenter { get; set; }

        [JsonProperty("in_hold_customization")]
        public bool InHoldCustomization { get; set; }

        /// <summary>
        /// Each label pairs a network label name with a NIC name, as the two strings held in
        /// NetworkLabel.
        /// </summary>
        [JsonProperty("network_labels")]
        public List<NetworkLabel> NetworkLabels { get; set; }

        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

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
