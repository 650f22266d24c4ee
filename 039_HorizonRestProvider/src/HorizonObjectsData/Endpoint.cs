/*
 * Holds one endpoint record read from JSON, with snake_case keys mapped through JsonProperty; a
 * missing enabled key leaves Enabled false.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class Endpoint
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("server_address")]
        public string ServerAddress { get; set; }
    }
}
