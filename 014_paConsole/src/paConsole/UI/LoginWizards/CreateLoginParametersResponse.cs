/*
 * Response returning a JWT and an OTT value alongside ErrorBase's failure fields.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class CreateLoginParametersResponse : ErrorBase
    {
        [JsonProperty("jwt_token")]
        public string JwtToken { get; set; }
        
        [JsonProperty("ott")]
        public string OTT { get; set; }
    }
}
