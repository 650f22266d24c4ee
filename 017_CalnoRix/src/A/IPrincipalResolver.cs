/*
 * Resolves a user name and domain to a token, or asynchronously to a claims principal.
 */
using System.Security.Claims;
using System.Threading.Tasks;

namespace A
{
    internal interface IPrincipalResolver
    {
        string GetToken(string userName, string domain);

        Task<ClaimsPrincipal> GetPrincipalAsync(string userName, string domain);
    }
}
