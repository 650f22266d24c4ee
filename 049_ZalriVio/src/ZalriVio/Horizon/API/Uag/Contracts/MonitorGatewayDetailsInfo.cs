/*
 * JSON model for a gateway's details, holding its type, address, version, and whether it is
 * internal.
 */
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    public class MonitorGatewayDetailsInfo
    {
        public MonitorGatewayDetailsInfo()
        {
            // Nothing to do
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("internal")]
        public bool Internal { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
