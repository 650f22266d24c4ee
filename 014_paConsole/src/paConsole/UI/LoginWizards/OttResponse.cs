/*
 * Response carrying an OTT value under the ott key, plus failure fields.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class OttResponse : ErrorBase
    {
        [JsonProperty("ott")]
        public string OTT { get; set; }
    }
}
