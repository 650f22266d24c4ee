/*
 * Two JSON data models for file types: both carry a type and a description, and the second also
 * has a name, each bound to its JSON key.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class ApplicationFileType
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class ApplicationOtherFileType
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
