/*
 * Maps one gateway record from the REST service onto typed properties through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class GatewayInfoV1
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        /// <summary>
        /// The JSON key is the C# keyword internal, so the attribute binds it to a differently
        /// named property.
        /// </summary>
        [JsonProperty(PropertyName = "internal")]
        public bool IsInternal { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }
}
