/*
 * Request body that extends UserAuthJsonRequest with optional filters and input. Every property
 * uses Ignore, so only the fields a caller sets appear in the serialized JSON.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ListInstructionsRequest : UserAuthJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string action { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string id { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string table { get; set; }

        /// <summary>
        /// Nullable so that an unset value is omitted; a plain bool would always be sent as false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? isSba { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string category { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string target { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] fields { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft serializes whatever runtime shape the caller assigns.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object userInput { get; set; }
    }
}
