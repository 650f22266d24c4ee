/*
 * Data model for a desktop's access group, id, name, source, status, type and app remoting flag,
 * each bound by Newtonsoft.Json to its snake_case key.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class MonitorDesktopInfo
    {
        [JsonProperty("access_group_id")]
        public string AccessGroupId { get; set; }

        /// <summary>
        /// Stays false when the key is missing.
        /// </summary>
        [JsonProperty("enable_app_remoting")]
        public bool EnableAppRemoting { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// Status and type are plain strings, so any JSON string value deserializes into them.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
