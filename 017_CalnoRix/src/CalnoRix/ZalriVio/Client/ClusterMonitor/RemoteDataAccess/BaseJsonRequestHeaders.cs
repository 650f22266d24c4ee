/*
 * Holds an optional request id that is left out of serialized JSON when null.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class BaseJsonRequestHeaders
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string requestId { get; set; }
    }
}
