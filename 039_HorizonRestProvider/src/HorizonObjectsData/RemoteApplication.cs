/*
 * Maps one remote application entry from JSON. Its id and status are plain strings, and the
 * process id is an int that reads 0 if the key is absent.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class RemoteApplication
    {
        [JsonProperty("description")] public string Description { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("process_id")] public int ProcessId { get; set; }

        [JsonProperty("remote_application_id")]
        public string RemoteApplicationId { get; set; }

        [JsonProperty("status")] public string Status { get; set; }
    }
}
