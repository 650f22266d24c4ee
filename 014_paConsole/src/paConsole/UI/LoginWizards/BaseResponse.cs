/*
 * Response base adding a login status, read from the response_type key.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class BaseResponse : ErrorBase
    {
        [JsonProperty("response_type")]
        public LoginStatus Status { get; set; }
    }
}
