/*
 * Judges bearer tokens by the expiry claim inside their JWT payload, without checking signatures.
 * A refresh token counts as expired when it is null, failed, unreadable or past its exp time.
 * TryGetExpiration reports how long an access token has left. Both rest on JwtDecoder, which turns
 * base64url into standard base64, decodes the payload as JSON and reads exp as Unix seconds.
 */
using System;
using System.Text;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.ResponseObjects;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API
{
    public class TokenValidator : ITokenValidator
    {
        public bool IsRefreshTokenExpired(TokenResponse oldToken)
        {
            // failed tokens are considered expired
            if (oldToken == null || oldToken.Failed)
                return true;

            // existing token must be refreshed if it has expired but the refresh token is still valid
            if (JwtDecoder.TryGetTokenValidityTime(oldToken.refresh_token, out var refreshTokenTime))
                return DateTime.UtcNow > refreshTokenTime;
            // if we cannot determine the refresh token validity time we should assume it has expired
            return true;
        }

        /// <summary>
        /// The remaining time may be negative: an access token whose exp passed 60 seconds ago
        /// yields about -60 s and still returns true.
        /// </summary>
        public bool TryGetExpiration(TokenResponse token, out TimeSpan timeSpan)
        {
            if(token == null || token.Failed || !JwtDecoder.TryGetTokenValidityTime(token.access_token, out var result))
            {
                timeSpan = TimeSpan.Zero;
                return false;
            }
            timeSpan = result - DateTime.UtcNow;
            return true;
        }

        // https://jwt.io/ notes on jwt token structure: https://jwt.io/introduction
        public class JwtDecoder
        {
            /// <summary>
            /// Any exception from decoding, JSON parsing or a null payload is caught and reported
            /// as false; a payload without exp deserialises exp as 0, i.e. 1970, and so reads as
            /// already expired.
            /// </summary>
            public static bool TryGetTokenValidityTime(string token, out DateTime time)
            {
                time = DateTime.MinValue;
                try
                {
                    if (string.IsNullOrEmpty(token))
                        return false;
                    // A JWT has header, payload and signature separated by dots; only the middle
                    // part is read.
                    var arr = token.Split('.');
                    if (arr.Length != 3)
                        return false;
                    var tokenPayloadJson = JwtDecoder.Base64DecodeStringFix(arr[1]);
                    var token2 = JsonConvert.DeserializeObject<JwtPayload>(tokenPayloadJson);
                    time = DateTimeOffset.FromUnixTimeSeconds(token2.exp).DateTime;
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            private static string Base64DecodeStringFix(string base64encoded)
            {
                // Base64url uses '-' and '_' and drops padding; swapping the characters back and
                // restoring '=' makes it standard base64. A 6-character segment has remainder 2
                // and gets "==".
                string base64 = base64encoded.Replace('-', '+').Replace('_', '/');
                var m4 = base64.Length % 4;
                switch (m4)
                {
                    case 2:
                        base64 = base64 + "==";
                        break;
                    case 3:
                        base64 = base64 + "=";
                        break;
                    // Remainder 0 needs no padding; remainder 1 is never valid base64, so
                    // FromBase64String throws and the caller returns false.
                    default:
                        break;
                }
                var base64EncodedBytes = Convert.FromBase64String(base64);
                var res = Encoding.UTF8.GetString(base64EncodedBytes);
                return res;
            }
            class JwtPayload
            {
                /// <summary>
                /// Only exp is read; a value outside int range fails deserialisation, which the
                /// caller turns into false.
                /// </summary>
                public int exp { get; set; }
            }
        }
    }
}
