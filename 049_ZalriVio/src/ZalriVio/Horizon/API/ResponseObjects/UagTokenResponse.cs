/*
 * Extends the token response with expiry times; refreshToken reads and writes the same value as
 * the inherited refresh_token.
 */
namespace ZalriVio.Horizon.API.ResponseObjects
{
    public class UagTokenResponse : TokenResponse
    {
        public string refreshToken
        {
            get { return refresh_token; }
            set { refresh_token = value; }
        }
        public double accessTokenExpiryTime { get; set; }
        public double refreshTokenExpiryTime { get; set; }
    }
}
