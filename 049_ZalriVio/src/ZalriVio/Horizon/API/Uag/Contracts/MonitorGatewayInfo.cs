/*
 * JSON model for one gateway's monitoring snapshot. It holds the name and status, connection
 * counts per protocol, counts of unrecognized requests, and a last-updated timestamp. It also
 * nests details, certificate health and service error entries, and it derives from RestObject.
 */
using ZalriVio.Horizon.API.Rest;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    public class MonitorGatewayInfo: RestObject
    {
        public MonitorGatewayInfo()
        {
            // Nothing to do
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("active_connection_count")]
        public int ActiveConnectionCount { get; set; }

        [JsonProperty("pcoip_connection_count")]
        public int PcoipConnectionCount { get; set; }

        [JsonProperty("blast_connection_count")]
        public int BlastConnectionCount { get; set; }

        [JsonProperty("details")]
        public MonitorGatewayDetailsInfo Details { get; set; }

        [JsonProperty("last_updated_timestamp")]
        public long LastUpdatedTimestamp { get; set; }

        [JsonProperty("unrecognized_pcoip_requests_count")]
        public int UnrecognizedPcoipRequestsCount { get; set; }

        [JsonProperty("unrecognized_tunnel_requests_count")]
        public int UnrecognizedTunnelRequestsCount { get; set; }

        /// <summary>
        /// Unlike the other counters, which read as 0 when the field is absent, this nullable count
        /// stays null, so callers can tell a missing value from zero.
        /// </summary>
        [JsonProperty("unrecognized_blast_requests_count")]
        public int? UnrecognizedBlastRequestsCount { get; set; }

        [JsonProperty("gateway_certificate_health")]
        public MonitorGatewayCertificateHealthInfo GatewayCertificateHealth { get; set; }

        /// <summary>
        /// Null when the JSON has no service_error_infos field, so callers should check before
        /// iterating.
        /// </summary>
        [JsonProperty("service_error_infos")]
        public MonitorGatewayServiceErrorInfo[] ServiceErrorInfos { get; set; }
    }
}
