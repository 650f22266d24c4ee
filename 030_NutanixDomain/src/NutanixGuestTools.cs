/*
 * Holds the guest tools enabled flag read from the JSON payload.
 */
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class NutanixGuestTools
    {
        [JsonProperty(PropertyName = "enabled")]
        public bool? Enabled { get; set; }
    }
}
