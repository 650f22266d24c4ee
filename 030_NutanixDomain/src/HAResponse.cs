using Newtonsoft.Json;

namespace NutanixDomain
{
    /// <summary>
    /// The cluster's high-availability state; a single object, not a list.
    /// </summary>
    public class HAResponse : BaseNutanixResponse
    {
        [JsonProperty("ha_state")]
        public string HaState { get; set; }

        [JsonProperty("failover_enabled")]
        public bool? FailoverEnabled { get; set; }
    }
}
