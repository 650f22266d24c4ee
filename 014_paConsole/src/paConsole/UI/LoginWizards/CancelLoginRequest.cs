/*
 * Cancel-login request body: a token plus a LoginError, on top of the BaseRequest fields.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class CancelLoginRequest : BaseRequest
    {
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("login_error")]
        public LoginError LoginError { get; set; }
    }
}
