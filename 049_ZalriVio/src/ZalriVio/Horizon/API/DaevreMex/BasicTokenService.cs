/*
 * Encodes a username and password as HTTP Basic credentials and hands that string out as the
 * access token. Refreshing returns the same value, and UpdateCredentials replaces the stored
 * string, so later GetToken calls return the new credentials.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.ResponseObjects;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <summary>
    /// Token service implementation.
    /// </summary>
    public class BasicTokenService : ITokenService
    {
        /// <summary>
        /// Stays null when the constructor gets null credentials, so GetToken then returns a
        /// response whose access_token is null.
        /// </summary>
        string _base64String;

        public BasicTokenService(ConnectionCredentials credentials)
        {
            if (credentials != null)
            {
                // For example, "user" and "pass" become "user:pass", which encodes to
                // "dXNlcjpwYXNz".
                _base64String = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials.Username + ":" + credentials.Password));
            }
        }

        /// <summary>
        /// Get the token.
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public Task<TokenResponse> GetToken(IConnection client)
        {
            return Task.FromResult(new TokenResponse { access_token = _base64String });
        }

        /// <summary>
        /// Refresh the token.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="refresh_token"></param>
        /// <returns></returns>
        public Task<TokenResponse> RefreshToken(IConnection client, string refresh_token)
        {
            // Basic credentials have nothing to refresh, so refresh_token is ignored.
            return GetToken(client);
        }

        public Task<bool> UpdateCredentials(ConnectionCredentials credentials)
        {
            var tmp = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials.Username + ":" + credentials.Password));
            // The reference is swapped in one atomic step, so a concurrent GetToken sees either
            // the old or the new string.
            Interlocked.Exchange(ref _base64String, tmp);
            return Task.FromResult(true);
        }
    }
}
