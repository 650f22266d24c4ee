/*
 * Declares a cache keyed by user name and token that stores ClaimsPrincipal values and retrieves
 * them in Try style.
 */
using System.Security.Claims;

namespace A
{
	internal partial interface IPrincipalCache
	{
		bool TryGetPrincipal(string userName, string token, out ClaimsPrincipal principal);

        void AddPrincipal(string userName, string token, ClaimsPrincipal principal);
    }
}
