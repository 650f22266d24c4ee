/*
 * Request whose JwtToken property is sent under the payload key.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class CreateOttRequest
    {
        [JsonProperty("payload")]
        public string JwtToken { get; set; }
    }
}
