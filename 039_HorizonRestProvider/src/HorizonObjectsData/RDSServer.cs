/*
 * Describes one RDS server as the REST API reports it, for Newtonsoft.Json to fill from a JSON
 * object and to write back out. The class derives from RestObject and overrides its Id, so code
 * that works with RestObject values reaches this server's id through the base type. Most
 * properties wrap a private field, and from OperationState onward they are auto-properties that
 * serialize the same way. No value is validated or linked to another: every property simply holds
 * what its JsonProperty key carried.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// Newtonsoft uses the implicit parameterless constructor and then sets each property whose key
    /// it finds. Keys it does not find leave their field at the default: null, false or 0.
    /// </summary>
    public class RDSServer : RestObject
    {
        /// <summary>
        /// Agent versions and build numbers stay as strings and are never parsed here. Ordering
        /// them needs parsing first, because plain string order differs from numeric order: "10"
        /// sorts before "9".
        /// </summary>
        private string accessGroupId, agentBuildNumber, agentUpgradeErrorMessage, agentUpgradeResult, agentUpgradeState, agentVersion, baseVmId, baseVmSnapshotId, description, dnsName;
        /// <summary>
        /// This reads false both for an explicit false and for a missing enabled key.
        /// </summary>
        private bool enabled;
        private string farmId, id, imageManagementStreamId, imageManagementTagId;
        /// <summary>
        /// LoadIndex is a plain int taken as sent, and this class puts no range on it.
        /// </summary>
        private int loadIndex;
        private string loadPreference, logoffPolicy;
        /// <summary>
        /// The count and its configured counterpart come from separate keys and are never compared
        /// or reconciled here. Either one reads 0 when its key is absent.
        /// </summary>
        private int maxSessionsCount, maxSessionsCountConfigured;
        private string maxSessionsType, maxSessionsTypeConfigured;
        private bool messageSecurityEnhancedModeSupported;
        private string messageSecurityMode, name;
        private string operatingSystem, operation;
        /// <summary>
        /// This stays null when the JSON has no network_labels_by_nic object, so callers must
        /// null-check it before looking up a NIC.
        /// </summary>
        private Dictionary<string, string> networkLabelsByNic;

        [JsonProperty("access_group_id")]
        public string AccessGroupId
        {
            get
            {
                return this.accessGroupId;
            }
            set
            {
                this.accessGroupId = value;
            }
        }

        [JsonProperty("agent_build_number")]
        public string AgentBuildNumber
        {
            get
            {
                return this.agentBuildNumber;
            }
            set
            {
                this.agentBuildNumber = value;
            }
        }

        [JsonProperty("agent_upgrade_error_message")]
        public string AgentUpgradeErrorMessage
        {
            get
            {
                return this.agentUpgradeErrorMessage;
            }
            set
            {
                this.agentUpgradeErrorMessage = value;
            }
        }

        [JsonProperty("agent_upgrade_result")]
        public string AgentUpgradeResult
        {
            get
            {
                return this.agentUpgradeResult;
            }
            set
            {
                this.agentUpgradeResult = value;
            }
        }

        [JsonProperty("agent_upgrade_state")]
        public string AgentUpgradeState
        {
            get
            {
                return this.agentUpgradeState;
            }
            set
            {
                this.agentUpgradeState = value;
            }
        }

        [JsonProperty("agent_version")]
        public string AgentVersion
        {
            get
            {
                return this.agentVersion;
            }
            set
            {
                this.agentVersion = value;
            }
        }

        [JsonProperty("base_vm_id")]
        public string BaseVmId
        {
            get
            {
                return this.baseVmId;
            }
            set
            {
                this.baseVmId = value;
            }
        }

        [JsonProperty("base_vm_snapshot_id")]
        public string BaseVmSnapshotId
        {
            get
            {
                return this.baseVmSnapshotId;
            }
            set
            {
                this.baseVmSnapshotId = value;
            }
        }

        [JsonProperty("description")]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        [JsonProperty("dns_name")]
        public string DnsName
        {
            get
            {
                return this.dnsName;
            }
            set
            {
                this.dnsName = value;
            }
        }

        [JsonProperty("enabled")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        [JsonProperty("farm_id")]
        public string FarmId
        {
            get
            {
                return this.farmId;
            }
            set
            {
                this.farmId = value;
            }
        }

        /// <summary>
        /// Because of the override, the value read from the id key is the one that RestObject-typed
        /// code sees when it reads Id.
        /// </summary>
        [JsonProperty("id")]
        public override string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// The current image ids live here, while the Pending variants further down come from their
        /// own keys. Nothing in this class moves a pending value into the current one.
        /// </summary>
        [JsonProperty("image_management_stream_id")]
        public string ImageManagementStreamId
        {
            get
            {
                return this.imageManagementStreamId;
            }
            set
            {
                this.imageManagementStreamId = value;
            }
        }

        [JsonProperty("image_management_tag_id")]
        public string ImageManagementTagId
        {
            get
            {
                return this.imageManagementTagId;
            }
            set
            {
                this.imageManagementTagId = value;
            }
        }

        [JsonProperty("load_index")]
        public int LoadIndex
        {
            get
            {
                return this.loadIndex;
            }
            set
            {
                this.loadIndex = value;
            }
        }

        [JsonProperty("load_preference")]
        public string LoadPreference
        {
            get
            {
                return this.loadPreference;
            }
            set
            {
                this.loadPreference = value;
            }
        }

        [JsonProperty("logoff_policy")]
        public string LogoffPolicy
        {
            get
            {
                return this.logoffPolicy;
            }
            set
            {
                this.logoffPolicy = value;
            }
        }

        [JsonProperty("max_sessions_count")]
        public int MaxSessionsCount
        {
            get
            {
                return this.maxSessionsCount;
            }
            set
            {
                this.maxSessionsCount = value;
            }
        }

        [JsonProperty("max_sessions_count_configured")]
        public int MaxSessionsCountConfigured
        {
            get
            {
                return this.maxSessionsCountConfigured;
            }
            set
            {
                this.maxSessionsCountConfigured = value;
            }
        }

        [JsonProperty("max_sessions_type")]
        public string MaxSessionsType
        {
            get
            {
                return this.maxSessionsType;
            }
            set
            {
                this.maxSessionsType = value;
            }
        }

        [JsonProperty("max_sessions_type_configured")]
        public string MaxSessionsTypeConfigured
        {
            get
            {
                return this.maxSessionsTypeConfigured;
            }
            set
            {
                this.maxSessionsTypeConfigured = value;
            }
        }

        /// <summary>
        /// This reads false when the key is absent, which looks the same as a server that reports
        /// no support.
        /// </summary>
        [JsonProperty("message_security_enhanced_mode_supported")]
        public bool MessageSecurityEnhancedModeSupported
        {
            get
            {
                return this.messageSecurityEnhancedModeSupported;
            }
            set
            {
                this.messageSecurityEnhancedModeSupported = value;
            }
        }

        [JsonProperty("message_security_mode")]
        public string MessageSecurityMode
        {
            get
            {
                return this.messageSecurityMode;
            }
            set
            {
                this.messageSecurityMode = value;
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole dictionary reference, and the getter hands out that same
        /// instance. Changes a caller makes to the returned dictionary therefore show up in this
        /// object.
        /// </summary>
        [JsonProperty("network_labels_by_nic")]
        public Dictionary<string, string> NetworkLabelsByNic
        {
            get
            {
                return this.networkLabelsByNic;
            }
            set
            {
                this.networkLabelsByNic = value;
            }
        }

        [JsonProperty("operating_system")]
        public string OperatingSystem
        {
            get
            {
                return this.operatingSystem;
            }
            set
            {
                this.operatingSystem = value;
            }
        }

        [JsonProperty("operation")]
        public string Operation
        {
            get
            {
                return this.operation;
            }
            set
            {
                this.operation = value;
            }
        }

        /// <summary>
        /// From here on the properties are auto-implemented. Their hidden backing fields behave
        /// like the explicit ones above, with the same defaults for missing keys.
        /// </summary>
        [JsonProperty("operation_state")]
        public string OperationState { get; set; }

        [JsonProperty("pending_base_vm_id")]
        public string PendingBaseVmId { get; set; }

        [JsonProperty("pending_base_vm_snapshot_id")]
        public string PendingBaseVmSnapshotId { get; set; }

        [JsonProperty("pending_image_management_stream_id")]
        public string PendingImageManagementStreamId { get; set; }

        [JsonProperty("pending_image_management_tag_id")]
        public string PendingImageManagementTagId { get; set; }

        [JsonProperty("remote_experience_agent_build_number")]
        public string RemoteExperienceAgentBuildNumber { get; set; }

        [JsonProperty("remote_experience_agent_version")]
        public string RemoteExperienceAgentVersion { get; set; }

        /// <summary>
        /// SessionCount is set only from session_count and is not checked against MaxSessionsCount
        /// or MaxSessionsCountConfigured.
        /// </summary>
        [JsonProperty("session_count")]
        public int SessionCount { get; set; }

        /// <summary>
        /// State and OperationState are free strings, and no fixed set of values is enforced here.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }
    }
}
