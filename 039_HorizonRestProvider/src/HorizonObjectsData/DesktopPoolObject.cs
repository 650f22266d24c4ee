using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// Maps one desktop pool object from the JSON reply; Newtonsoft.Json matches each property by
    /// its JsonProperty name, so renaming a C# property is harmless but changing an attribute
    /// string breaks the mapping. Value-type fields such as bool, int and long fall back to false
    /// or zero when the key is absent, so a missing key cannot be told apart from an explicit false
    /// or zero.
    /// </summary>
    public class DesktopPool : RestObject
    {
        /// <summary>
        /// Desktop Pool identifier.
        /// </summary>
        [JsonProperty("id")]
        public override string Id { get; set; }

        /// <summary>
        /// The name of the resource. This name is used by Horizon Clients to identify the resource.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A human-readable name, which can be customized by pool administrators. The value may be an empty string.
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// The id of the access group to which this pool belongs.
        /// </summary>
        [JsonProperty("access_group_id")]
        public string AccessGroupId { get; set; }

        /// <summary>
        /// The global entitlement ID of a desktop pool when the catalog selector is Linked Clone or Instant Clone.
        /// </summary>
        [JsonProperty("global_desktop_entitlement_id")]
        public string GlobalDesktopEntitlementId { get; set; }

        /// <summary>
        /// If true, the resource is enabled.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// The identifier of the farm that this desktop pool resource is associated with.
        /// </summary>
        [JsonProperty("farm_id")]
        public string FarmId { get; set; }

        /// <summary>
        /// If deletion of this resource is in progress, this property is set to true.
        /// </summary>
        [JsonProperty("delete_in_progress")]
        public bool DeleteInProgress { get; set; }

        /// <summary>
        /// If true, the access control policies for this pool are applied when users attempt to connect.
        /// </summary>
        [JsonProperty("enable_client_restrictions")]
        public bool EnableClientRestrictions { get; set; }

        /// <summary>
        /// The session type for the desktop pool.
        /// </summary>
        [JsonProperty("session_type")]
        public string SessionType { get; set; }

        /// <summary>
        /// If true, the resource is managed by Horizon Cloud.
        /// </summary>
        [JsonProperty("cloud_managed")]
        public bool CloudManaged { get; set; }

        /// <summary>
        /// If true, the catalog of this resource is managed by Horizon Cloud.
        /// </summary>
        [JsonProperty("cloud_assigned")]
        public bool CloudAssigned { get; set; }

        /// <summary>
        /// If true, the machine name of a desktop is shown.
        /// </summary>
        [JsonProperty("display_assigned_machine_name")]
        public bool DisplayAssignedMachineName { get; set; }

        /// <summary>
        /// Possible values for the size selector of ENTITLEMENT type desktop pool.
        /// 
        /// AUTOMATED for catalog selector of linked clone, instant clone or user-installed-app. 
        /// MANUAL for catalog selector of virtual machines, physical machines, RDS hosts, RDS farms or user-installed-app.
        /// </summary>
        [JsonProperty("type")]
        public DesktopPoolType Type { get; set; }

        /// <summary>
        /// Last time a DesktopPool was updated
        /// </summary>
        [JsonProperty("updated_at")]
        public long UpdatedAt { get; set; }

        /// <summary>
        /// Possible values for the catalog selector of a desktop pool.
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// Possible values for the image source field of a desktop pool. Specifies the method Horizon uses for a linked-clone desktop pool.
        /// </summary>
        [JsonProperty("image_source")]
        public string ImageSource { get; set; }

        /// <summary>
        /// identify which vCenter is used by this resource
        /// </summary>
        [JsonProperty("vcenter_id")]
        public string VcenterId { get; set; }

        /// <summary>
        /// Possible values for the user assignment of a desktop pool.
        /// </summary>
        [JsonProperty("user_assignment")]
        public string UserAssignment { get; set; }

        /// <summary>
        /// If set to true, multiple users can be assigned to a desktop.
        /// </summary>
        [JsonProperty("allow_multiple_user_assignments")]
        public bool AllowMultipleUserAssignments { get; set; }

        /// <summary>
        /// If true, provisioning of machines is enabled.
        /// </summary>
        [JsonProperty("enable_provisioning")]
        public bool EnableProvisioning { get; set; }

        /// <summary>
        /// If true, provisioning stops when an error occurs.
        /// </summary>
        [JsonProperty("stop_provisioning_on_error")]
        public bool StopProvisioningOnError { get; set; }

        /// <summary>
        /// Scope of transparent sharing of guest physical pages across virtual machines.
        /// 
        /// NONE: No sharing.
        /// POOL: Share across virtual machines within the pool.
        /// VCENTER: Share across virtual machines managed by the same vCenter server.
        /// GLOBAL: Share across all virtual machines for a given user.
        /// </summary>
        [JsonProperty("transparent_page_sharing_scope")]
        public string TransparentPageSharingScope { get; set; }

        /// <summary>
        /// Settings related to timeout management of user sessions.
        /// </summary>
        [JsonProperty("session_settings")]
        public SessionSettings SessionSettings { get; set; }

        /// <summary>
        /// Information about the protocol for clients that are serving user connections.
        /// </summary>
        [JsonProperty("display_protocol_settings")]
        public DisplayProtocolSettings DisplayProtocolSettings { get; set; }

        /// <summary>
        /// Settings related to pattern naming of desktop pool resource.
        /// </summary>
        [JsonProperty("pattern_naming_settings")]
        public PatternNamingSettings PatternNamingSettings { get; set; }

        /// <summary>
        /// Settings related to provisioning of desktop resource.
        /// </summary>
        [JsonProperty("provisioning_settings")]
        public ProvisioningSettings ProvisioningSettings { get; set; }

        /// <summary>
        /// Settings related to desktop pool storage.
        /// </summary>
        [JsonProperty("storage_settings")]
        public StorageSettings StorageSettings { get; set; }

        /// <summary>
        /// Settings related to View Storage Accelerator.
        /// </summary>
        [JsonProperty("view_storage_accelerator_settings")]
        public ViewStorageAcceleratorSettings ViewStorageAcceleratorSettings { get; set; }

        /// <summary>
        /// A list of NIC specifications that describe the virtual network interface cards (vNICs) that the VM-based desktops will use.
        /// </summary>
        [JsonProperty("nics")]
        public List<Nic> Nics { get; set; }

        /// <summary>
        /// Settings related to customization of computer objects in a desktop pool.
        /// </summary>
        [JsonProperty("customization_settings")]
        public CustomizationSettings CustomizationSettings { get; set; }

        /// <summary>
        /// Provisioning error information of desktop pool resource.
        /// </summary>
        [JsonProperty("provisioning_status_data")]
        public ProvisioningStatusData ProvisioningStatusData { get; set; }

        /// <summary>
        /// Flag that indicates whether or not to display the machine associated with a desktop pool.
        /// </summary>
        [JsonProperty("display_machine_alias")]
        public bool DisplayMachineAlias { get; set; }

        /// <summary>
        /// Number of user groups on the pool; if the reply omits the key this reads as zero.
        /// </summary>
        [JsonProperty("user_group_count")]
        public int UserGroupCount { get; set; }
        /// <summary>
        /// Kept as a plain string, so any naming method the service returns is accepted without a
        /// deserialization failure.
        /// </summary>
        [JsonProperty("naming_method")]
        public string NamingMethod { get; set; }
    }

    /// <summary>
    /// Provisioning and Instant Clone image state for a pool. Every field is optional in practice:
    /// strings stay null and numbers stay zero when the service leaves them out, so a zero progress
    /// or error time may only mean the key was absent.
    /// </summary>
    public class ProvisioningStatusData
    {
        /// <summary>
        /// Instant Clone Image state of Desktop Pool
        /// </summary>
        [JsonProperty("instant_clone_current_image_state")]
        public string InstantCloneCurrentImageState { get; set; }

        /// <summary>
        /// Whether the Instant Clone Operation of Desktop Pool
        /// </summary>
        [JsonProperty("instant_clone_operation")]
        public string InstantCloneOperation { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_pending_im_stream_id")]
        public string InstantClonePendingImStreamId { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_pending_im_tag_id")]
        public string InstantClonePendingImTagId { get; set; }

        /// <summary>
        /// The Instant Clone image error information
        /// </summary>
        [JsonProperty("instant_clone_pending_image_error")]
        public string InstantClonePendingImageError { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_pending_image_parent_vm_id")]
        public string InstantClonePendingImageParentVmId { get; set; }

        /// <summary>
        /// The Instant Clone image push progress 0-100 percentage
        /// </summary>
        [JsonProperty("instant_clone_pending_image_progress")]
        public int InstantClonePendingImageProgress { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_pending_image_snapshot_id")]
        public string InstantClonePendingImageSnapshotId { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_pending_image_state")]
        public string InstantClonePendingImageState { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("instant_clone_push_image_settings")]
        public InstantClonePushImageSettings InstantClonePushImageSettings { get; set; }

        /// <summary>
        /// The Provisioning error for Desktop Pool
        /// </summary>
        [JsonProperty("last_provisioning_error")]
        public string LastProvisioningError { get; set; }

        /// <summary>
        /// The time of the last provisioning error
        /// </summary>
        [JsonProperty("last_provisioning_error_time")]
        public long LastProvisioningErrorTime { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("pending_compute_profile_num_cores_per_socket")]
        public int PendingComputeProfileNumCoresPerSocket { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("pending_compute_profile_num_cpus")]
        public int PendingComputeProfileNumCpus { get; set; }

        /// <summary>
        /// An Internal property to track Instant Clone image information
        /// </summary>
        [JsonProperty("pending_compute_profile_ram_mb")]
        public int PendingComputeProfileRamMb { get; set; }
    }

    /// <summary>
    /// Options used when an Instant Clone image push is scheduled; this object arrives nested
    /// inside the provisioning status data.
    /// </summary>
    public class InstantClonePushImageSettings
    {
        /// <summary>
        /// Default value is False, if display Protocol is VMware Blast.
        /// </summary>
        [JsonProperty("add_virtual_tpm")]
        public bool AddVirtualTpm { get; set; }

        /// <summary>
        /// Kept as a raw string, so new policy values from the service deserialize without an enum
        /// change.
        /// </summary>
        [JsonProperty("logoff_policy")]
        public string LogoffPolicy { get; set; }

        /// <summary>
        /// Read as a long because the timestamp can exceed the int range; it is zero when absent.
        /// </summary>
        [JsonProperty("start_time")]
        public long StartTime { get; set; }

        /// <summary>
        /// False when the key is absent, which is the same value as an explicit false.
        /// </summary>
        [JsonProperty("stop_on_first_error")]
        public bool StopOnFirstError { get; set; }
    }

    /// <summary>
    /// Customization settings for the computer objects of a pool. The nested cloneprep object is
    /// null when the reply has no such key, so callers must check it before they read it.
    /// </summary>
    public class CustomizationSettings
    {
        /// <summary>
        /// Enum that encapsulates supported customization types.
        /// For now only value allowed is SYSPREP.
        /// </summary>
        [JsonProperty("customization_type")]
        public string CustomizationType { get; set; }

        /// <summary>
        /// Active directory domain account used to customize clones of this desktop pool.
        /// </summary>
        [JsonProperty("instant_clone_domain_account_id")]
        public string InstantCloneDomainAccountId { get; set; }

        /// <summary>
        /// The Organizational Unit (OU) is specified in RDN format, limited to 64 characters.
        /// Example: OU=Brokers
        /// </summary>
        [JsonProperty("ad_container_rdn")]
        public string AdContainerRdn { get; set; }

        /// <summary>
        /// The Value is ignored.
        /// Default value is False. If set to True, the desktop pools uses pre-existing or prestaged AD machine accounts in the customization.
        /// </summary>
        [JsonProperty("reuse_pre_existing_accounts")]
        public bool ReusePreExistingAccounts { get; set; }

        /// <summary>
        /// Null when the service does not send cloneprep settings.
        /// </summary>
        [JsonProperty("cloneprep_customization_settings")]
        public CloneprepCustomizationSettings CloneprepCustomizationSettings { get; set; }
    }

    /// <summary>
    /// Wraps the cloneprep-specific customization data nested under the customization settings.
    /// </summary>
    public class CloneprepCustomizationSettings
    {
        /// <summary>
        /// An Internal property to track computer objects.
        /// </summary>
        [JsonProperty("priming_computer_account")]
        public string PrimingComputerAccount { get; set; }
    }
}
