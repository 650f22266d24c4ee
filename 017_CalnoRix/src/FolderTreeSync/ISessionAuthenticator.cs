/*
 * Computes a signature for a domain and value, and asynchronously authenticates a token into a
 * ClaimsPrincipal.
 */
using System.Security.Claims;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal interface ISessionAuthenticator
    {
        string ComputeSignature(string domain, string value);

        Task<ClaimsPrincipal> AuthenticateAsync(string token, string domain);
    }
}
