/*
 * Declares getting a token string from user name and password, and asynchronously authenticating a
 * user name and token into a ClaimsPrincipal.
 */
using System.Security.Claims;

namespace A
{
	internal interface IUserTokenService
	{
		string GetToken(string userName, string password);

		System.Threading.Tasks.Task<ClaimsPrincipal> AuthenticateAsync(string userName, string token);
	}
}
