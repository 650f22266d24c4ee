/*
 * Response that carries a refresh token and an access token as strings.
 */
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.ResponseObjects
{
    public class TokenResponse : Response
    {
        public string refresh_token { get; set; }
        public string access_token { get; set; }
    }
}
