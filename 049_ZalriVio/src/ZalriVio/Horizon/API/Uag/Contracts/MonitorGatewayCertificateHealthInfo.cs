/*
 * JSON model for a gateway certificate's health: whether it is valid, the days left before it
 * expires, and the reasons it is invalid.
 */
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    public class MonitorGatewayCertificateHealthInfo
    {
        public MonitorGatewayCertificateHealthInfo()
        {
            // Nothing to do
        }

        [JsonProperty("valid")]
        public bool Valid { get; set; }

        [JsonProperty("days_before_expiry")]
        public int DaysBeforeExpiry { get; set; }

        [JsonProperty("invalid_reasons")]
        public string[] InvalidReasons { get; set; }
    }
}
