/*
 * Wraps arbitrary data with a signature and public key. Include writes all three keys even when
 * null, unlike the sibling requests, which drop null fields.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class SignedRequest : UserAuthJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public object data { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string signature { get; set; } = null;

        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string publicKey { get; set; } = null;
    }
}
