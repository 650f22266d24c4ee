/*
 * Public key reply made of the BaseResponse status fields plus the key payload under "data".
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetPublicKeyResponse : BaseResponse
    {
        public GetPublicKeyResponse()
        {
        }
        
        [JsonProperty(PropertyName = "data")]
        public GetPublicKeyInfo PublicKeyInfo { get; set; }

        /// <summary>
        /// Lowercase name and no attribute, so it binds by its property name.
        /// </summary>
        public string requestId { get; set; }
    }
}
