/*
 * Works over the IConnection passed to Init: Authenticate takes a cancellation token and an
 * autoRefresh flag that defaults to true, GetToken returns a token string, and RefreshToken renews
 * it.
 */
using ZalriVio.Horizon.API.ResponseObjects;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface ITokenProvider
    {
        string Type { get; }

        void Init(IConnection client);

        Task<TokenResponse> Authenticate(CancellationToken cancellationToken, bool autoRefresh = true);

        string GetToken();

        Task<TokenResponse> RefreshToken();
    }
}
