/*
 * Models pod monitoring data read from JSON. It holds a pod's identity fields plus a list of
 * PodEndPointDataV2 entries, one per element of the endpoints array, and each entry has its own
 * enabled flag, status and url.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class PodMonitorInfoV2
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

        [JsonProperty("last_updated_timestamp")]
        public long LastUpdatedTimestamp { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The timestamp and round-trip time are stored as raw long values with no unit conversion;
        /// Status is deserialized into EndpointStatus.
        /// </summary>
        [JsonProperty("roundtrip_time")]
        public long RoundtripTime { get; set; }

        [JsonProperty("status")]
        public EndpointStatus Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
