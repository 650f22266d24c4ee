/*
 * Request body naming the user, host, organization, token and email for which login parameters are
 * created. LoginMethod is a non-nullable enum, so if it is left unset it holds the enum's zero
 * value.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class CreateLoginParamsRequest
    {
        [JsonProperty("user_name")]
        public string UserName { get; set; }
        [JsonProperty("host_name")]
        public string HostName { get; set; }
        [JsonProperty("org_id")]
        public string OrgId { get; set; }
        [JsonProperty("jwt_token")]
        public string JwtToken { get; set; }
        [JsonProperty("user_email")]
        public string Email { get; set; }
        [JsonProperty("login_method")]
        public LoginMethodEnum LoginMethod { get; set; }
    }
}
