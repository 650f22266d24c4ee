/*
 * Exposes a client id and obtains an authorization header asynchronously.
 */
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace AzureCloud.API.Interfaces
{
    public interface IAuthService
    {
        string ClientId { get; }
       
        Task<AuthenticationHeaderValue> GetAccessToken(CancellationToken cancellationToken);
    }
}
