/*
 * Login failure details carried by CancelLoginRequest; LoginMethod is nullable, so it may be left
 * out.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class LoginError
    {
        [JsonProperty("login_method")]
        public LoginMethodEnum? LoginMethod { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("inner_exception_message")]
        public string InnerExceptionMessage { get; set; }
    }
}
