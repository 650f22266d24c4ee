using System;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// A farm as returned by the REST interface. Nested settings objects stay null when their key
    /// is absent from the response, so callers must null-check SessionSettings,
    /// LoadBalancerSettings, DisplayProtocolSettings and AutomatedFarmSettings before reading from
    /// them. CreatedAt and UpdatedAt are Unix milliseconds, so
    /// DateTimeOffset.FromUnixTimeMilliseconds must be used, not FromUnixTimeSeconds. For example,
    /// 1000 becomes one second after the epoch.
    /// </summary>
    public class FarmInfo
    {
        /// <summary>
        /// The ID of the farm.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The farm's name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The farm's display name
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// The farm's type.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Access group to which this farm belongs.
        /// </summary>
        [JsonProperty("access_group_id")]
        public string AccessGroupId { get; set; }

        /// <summary>
        /// The farm's enabled status.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Read-only flag that indicates whether the farm is in the process of being deleted.
        /// </summary>
        [JsonProperty("delete_in_progress")]
        public bool DeleteInProgress { get; set; }

        /// <summary>
        /// Deserializes as int. A missing key becomes 0, not null, so an absent threshold cannot be
        /// told apart from a threshold of zero.
        /// </summary>
        [JsonProperty("server_error_threshold")]
        public int ServerErrorThreshold { get; set; }

        /// <summary>
        /// Session settings for the farm.
        /// </summary>
        [JsonProperty("session_settings")]
        public SessionSettings SessionSettings { get; set; }

        /// <summary>
        /// False when the key is absent, the same as an explicit false.
        /// </summary>
        [JsonProperty("use_custom_script_for_load_balancing")]
        public bool UseCustomScriptForLoadBalancing { get; set; }

        [JsonProperty("load_balancer_settings")]
        public LoadBalancerSettings LoadBalancerSettings { get; set; }

        [JsonProperty("display_protocol_settings")]
        public DisplayProtocolSettings DisplayProtocolSettings { get; set; }

        [JsonProperty("automated_farm_settings")]
        public AutomatedFarmSettings AutomatedFarmSettings { get; set; }

        /// <summary>
        /// Time the object was created in UNIX time (milliseconds).
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        /// <summary>
        /// Time the object was last modified in UNIX time (milliseconds).
        /// </summary>
        [JsonProperty("updated_at")]
        public long UpdatedAt { get; set; }

        /// <summary>
        /// Desktop pool id
        /// </summary>
        [JsonProperty("desktop_pool_id")]
        public string DesktopPoolId { get; set; }
    }

    /// <summary>
    /// Object datastructure for load balancer settings
    /// </summary>
    public class LoadBalancerSettings
    {
        /// <summary>
        /// Load-balancing limits for the farm's servers. Every threshold is a non-nullable int, so
        /// a limit that is not set reads as 0. Code that compares server load against these values
        /// has to allow for 0 meaning unset.
        /// </summary>
        [JsonProperty("include_session_count")]
        public bool IncludeSessionCount { get; set; }

        [JsonProperty("cpu_threshold")]
        public int CpuThreshold { get; set; }

        [JsonProperty("memory_threshold")]
        public int MemoryThreshold { get; set; }

        [JsonProperty("disk_queue_length_threshold")]
        public int DiskQueueLengthThreshold { get; set; }

        [JsonProperty("disk_read_latency_threshold")]
        public int DiskReadLatencyThreshold { get; set; }

        [JsonProperty("disk_write_latency_threshold")]
        public int DiskWriteLatencyThreshold { get; set; }

        [JsonProperty("connecting_session_threshold")]
        public int ConnectingSessionThreshold { get; set; }

        [JsonProperty("load_index_threshold")]
        public int LoadIndexThreshold { get; set; }        
    }
}
