using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// The answer to a change-organization challenge: the login id and referral, with the OTT and
    /// error code, under the names the change-organization page URL gives them.
    /// </summary>
    public class WebLoginChangeOrganizationWebSocketResponse : WebLoginWebSocketResponse
    {
        [JsonProperty("ott")]
        public string Ott { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }
}
