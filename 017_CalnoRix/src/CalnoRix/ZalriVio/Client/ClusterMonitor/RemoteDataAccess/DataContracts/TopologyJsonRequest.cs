/*
 * Topology query sent as JSON: an authenticated request wraps a body that names one object by
 * scheme, GUID, type and technology, plus query options.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class TopologyJsonRequest : UserAuthJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public TopologyJsonRequestBody body { get; set; }
    }
    public class TopologyJsonRequestBody
    {
        /// <summary>
        /// Ignore drops null members from the output, so a body with only some fields set sends
        /// just the keys that have values.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string scheme { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string objectGuid { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string objectType { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string objectTechnology { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryJsonOptions options { get; set; }
    }
}
