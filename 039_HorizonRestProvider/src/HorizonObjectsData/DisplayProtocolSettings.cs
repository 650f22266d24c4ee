/*
 * Maps display protocol options to and from JSON with Newtonsoft. Each property is tied to a
 * snake_case key by its JsonProperty attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class DisplayProtocolSettings
    {
        /// <summary>
        /// Stays null when the key is missing, so check for null before enumerating the list.
        /// </summary>
        [JsonProperty("display_protocols")] public List<string> DisplayProtocols { get; set; }

        [JsonProperty("default_display_protocol")]
        public string DefaultDisplayProtocol { get; set; }

        [JsonProperty("allow_users_to_choose_protocol")]
        public bool AllowUsersToChooseProtocol { get; set; }

        /// <summary>
        /// Int and bool members become 0 or false when their key is absent, so an absent value
        /// looks the same as an explicit zero or false.
        /// </summary>
        [JsonProperty("max_number_of_monitors")]
        public int MaxNumberOfMonitors { get; set; }

        [JsonProperty("vram_size_mb")] public int VramSizeMb { get; set; }

        [JsonProperty("html_access_enabled")] public bool HtmlAccessEnabled { get; set; }

        [JsonProperty("session_collaboration_enabled")]
        public bool SessionCollaborationEnabled { get; set; }

        [JsonProperty("renderer3d")] public string Renderer3d { get; set; }

        [JsonProperty("grid_vgpus_enabled")] public bool GridVgpusEnabled { get; set; }
    }
}
