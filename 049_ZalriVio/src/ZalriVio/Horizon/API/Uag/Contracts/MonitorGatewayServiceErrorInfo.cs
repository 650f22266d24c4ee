/*
 * JSON model that pairs a gateway service name with the error code it reported.
 */
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Uag.Contracts
{
    public class MonitorGatewayServiceErrorInfo
    {
        public MonitorGatewayServiceErrorInfo()
        {
            // Nothing to do
        }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty("service_name")]
        public string ServiceName { get; set; }
    }
}
