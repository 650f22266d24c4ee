/*
 * Extends the shared action fields with a target table, records, user input, a nested query and
 * node ids. Null references are omitted from the JSON.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class RunActionRequest : ActionRequestBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string notificationCallback { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string table { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] records { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object userInput { get; set; }

        /// <summary>
        /// Non-nullable bool, so Ignore never applies; it is always sent, as false unless set.
        /// allowRecursion below behaves the same way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool forceExecution { get; set; }

        /// <summary>
        /// Nested body is serialized under its own attributes and left out entirely when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryJsonRequestBody query { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] NodeIds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool allowRecursion { get; set; }
    }
}
