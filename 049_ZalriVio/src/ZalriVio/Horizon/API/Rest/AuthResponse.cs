using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Result of authentication request
    /// </summary>
    public class AuthResponse
    {

        /// <summary>
        /// Access token for authentication
        /// </summary>
        [JsonProperty("access_token")]
        public string Token { get; set; }

        /// <summary>
        /// Refresh token for re-authentication
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
