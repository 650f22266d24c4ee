/*
 * Payload of GetPublicKeyResponse, holding a public key string together with the monitorId and
 * keysId values sent with it, all mapped from camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetPublicKeyInfo
    {
        public GetPublicKeyInfo()
        {
        }

        [JsonProperty(PropertyName = "publicKey")]
        public string PublicKey { get; set; }
        
        [JsonProperty(PropertyName = "monitorId")]
        public string MonitorId { get; set; }
        
        [JsonProperty(PropertyName = "keysId")]
        public string KeysId { get; set; }
    }
}
