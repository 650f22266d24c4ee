/*
 * Sends a free-form message object to an array of ActionIdentifier targets, alongside the shared
 * action request fields.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class SendMessageRequest : ActionRequestBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ActionIdentifier[] actions { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object messageIn { get; set; }
    }
}
