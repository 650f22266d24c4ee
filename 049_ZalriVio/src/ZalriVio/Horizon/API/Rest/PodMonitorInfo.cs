/*
 * Models a pod's monitoring data for Newtonsoft.Json. PodMonitorInfo carries the pod's identity
 * and site plus a list of PodEndPointDataV2, each holding one endpoint's enabled flag, timing
 * values, status and URL.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

#nullable enable

namespace ZalriVio.Horizon.API.Rest
{
    public class PodMonitorInfo
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("endpoints")]
        public List<PodEndPointDataV2> Endpoints { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("site_id")]
        public string SiteId { get; set; }

    }

    public class PodEndPointDataV2
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Both long values here stay at 0 when their keys are missing, so 0 cannot be told apart
        /// from a real zero.
        /// </summary>
        [JsonProperty("last_updated_timestamp")]
        public long LastUpdatedTimestamp { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("roundtrip_time")]
        public long RoundtripTime { get; set; }

        /// <summary>
        /// Typed as EndpointStatus rather than string, so the JSON value has to convert to that
        /// type.
        /// </summary>
        [JsonProperty("status")]
        public EndpointStatus Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
