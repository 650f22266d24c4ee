/*
 * Request body whose only member is the full user headers, left out when null.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class UserAuthJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JsonResquestHeaders headers { get; set; }
    }
}
