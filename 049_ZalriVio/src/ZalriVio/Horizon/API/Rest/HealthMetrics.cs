using System;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Object
    /// </summary>
    public class HealthMetrics
    {

        /// <summary>
        /// Name of Service being tracked
        /// </summary>
        [JsonProperty("component")]
        public String Component { get; set; }

        /// <summary>
        /// Number of issues on this connection
        /// </summary>
        [JsonProperty("error_count")]
        public int ErrorCount { get; set; }

        /// <summary>
        /// Number of healthy systems
        /// </summary>
        [JsonProperty("healthy_count")]
        public int HealthyCount { get; set; }

        /// <summary>
        /// Total Number of components
        /// </summary>
        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        /// <summary>
        /// Number of unknown or non-reporting services
        /// </summary>
        [JsonProperty("unknown_count")]
        public int UnknownCount { get; set; }

        /// <summary>
        /// Number of systems with non-critical warnings
        /// </summary>
        [JsonProperty("warning_count")]
        public int WarningCount { get; set; }

    }
}
