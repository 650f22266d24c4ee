/*
 * Describes a filter as a tree: a node either joins child conditions with and, or and not, or
 * tests field with op against value, and parts left null are omitted from the JSON.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class Condition
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Condition[] and { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Condition[] or { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Condition not { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string field { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string op { get; set; }

        /// <summary>
        /// Held as object, so Newtonsoft writes whatever value type is stored.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object value { get; set; }
    }
}
