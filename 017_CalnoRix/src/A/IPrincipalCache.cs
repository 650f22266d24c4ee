/*
 * Caches claims principals by user name and domain, with try-get and set operations.
 */
using System.Security.Claims;

namespace A
{
    internal partial interface IPrincipalCache
    {
        bool TryGet(string userName, string domain, out ClaimsPrincipal principal);

        void Set(string userName, string domain, ClaimsPrincipal principal);
    }
}
