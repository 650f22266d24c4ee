/*
 * Stores a ClaimsPrincipal and looks it up by token and domain; the lookup follows the Try
 * pattern.
 */
using System.Security.Claims;

namespace FolderTreeSync
{
    internal interface IPrincipalStore
    {
        bool TryGetPrincipal(string token, string domain, out ClaimsPrincipal principal);

        void StorePrincipal(string token, string domain, ClaimsPrincipal principal);
    }
}
