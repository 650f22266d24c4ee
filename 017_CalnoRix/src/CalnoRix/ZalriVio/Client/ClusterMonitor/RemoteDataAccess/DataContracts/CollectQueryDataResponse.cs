using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// One page of a cached query's records, as JSON objects.
    /// </summary>
    public class CollectQueryDataResponse : BaseResponse
    {
        [JsonProperty(PropertyName = "data")]
        public JObject[] Data { get; set; }
    }
}
