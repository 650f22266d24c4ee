/*
 * Maps a JSON message with login_id and dex_referred_from fields onto two string properties
 * through Json.NET attributes.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class WebLoginWebSocketResponse
    {
        [JsonProperty("login_id")]
        public string LoginId { get; set; }

        [JsonProperty("dex_referred_from")]
        public string Refferrel { get; set; }
    }
}
