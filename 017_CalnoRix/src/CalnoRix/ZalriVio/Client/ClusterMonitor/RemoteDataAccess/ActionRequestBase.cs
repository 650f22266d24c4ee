/*
 * Holds fields shared by the action requests on top of UserAuthJsonRequest. inst and operationId
 * vanish from the JSON when null, but requestTime is a long and is always written, as 0 when
 * unset.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ActionRequestBase : UserAuthJsonRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string inst { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string operationId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long requestTime { get; set; }
    }
}
