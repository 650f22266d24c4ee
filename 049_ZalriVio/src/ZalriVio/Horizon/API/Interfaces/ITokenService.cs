/*
 * Requests tokens through a given IConnection, refreshes them using the refresh token string, and
 * accepts new credentials asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.ResponseObjects;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface ITokenService
    {
        Task<TokenResponse> GetToken(IConnection client);

        Task<TokenResponse> RefreshToken(IConnection client, string refresh_token);

        Task<bool> UpdateCredentials(ConnectionCredentials credentials);
    }
}
