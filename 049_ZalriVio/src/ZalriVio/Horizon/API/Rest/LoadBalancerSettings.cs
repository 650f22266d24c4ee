using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Load balancer settings
    /// </summary>
    public class LoadBalancerSettings
    {
        /// <summary>
        /// Indicates whether the count of the sessions is determined
        /// </summary>
        [JsonProperty("include_session_count")]
        public bool IncludeSessionCount { get; set; }

        /// <summary>
        /// CPU usage threshold in percentage
        /// </summary>
        [JsonProperty("cpu_threshold")]
        public int CpuThreshold { get; set; }

        /// <summary>
        /// Physical RAM usage as a percentage
        /// </summary>
        [JsonProperty("memory_threshold")]
        public int MemoryThreshold { get; set; }

        /// <summary>
        /// Disk IO queue length
        /// </summary>
        [JsonProperty("disk_queue_length_threshold")]
        public int DiskQueueLengthThreshold { get; set; }

        /// <summary>
        /// Disk Read latency in milliseconds
        /// </summary>
        [JsonProperty("disk_read_latency_threshold")]
        public int DiskReadLatencyThreshold { get; set; }

        /// <summary>
        /// Disk Write latency in milliseconds
        /// </summary>
        [JsonProperty("disk_write_latency_threshold")]
        public int DiskWriteLatencyThreshold { get; set; }

        /// <summary>
        /// Maximum number of sessions that are connecting
        /// </summary>
        [JsonProperty("connecting_session_threshold")]
        public int ConnectingSessionThreshold { get; set; }

        /// <summary>
        /// Maximum load index
        /// </summary>
        [JsonProperty("load_index_threshold")]
        public int LoadIndexThreshold { get; set; }

    }
}
