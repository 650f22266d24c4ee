using Newtonsoft.Json;

namespace AzureCloud.API.Exceptions
{
    /// <summary>
    /// Error body that the sign-in service returns with a refused token request.
    /// </summary>
    public class AzureAuthenticationError
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }
}
