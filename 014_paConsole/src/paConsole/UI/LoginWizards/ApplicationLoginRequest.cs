/*
 * JSON body carrying a JWT and the application version for a login call; both are marked required
 * for DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class ApplicationLoginRequest
    {
        [Required(ErrorMessage = "Request must contain Jwt")]
        [JsonProperty("jwt_token")]
        public string JwtToken { get; set; }

        [Required(ErrorMessage = "Request must contain a app version")]
        [JsonProperty("app_version")]
        public string AppVersion { get; set; }
    }
}
