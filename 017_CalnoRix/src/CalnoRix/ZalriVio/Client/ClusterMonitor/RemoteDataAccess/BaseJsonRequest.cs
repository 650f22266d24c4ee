/*
 * Abstract base for JSON request bodies, whose optional headers object is left out of the JSON
 * when null.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public abstract class BaseJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BaseJsonRequestHeaders headers { get; set; }
    }
}
