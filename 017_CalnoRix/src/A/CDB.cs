using System.Threading.Tasks;

namespace A
{
    /// <summary>
    /// An interface for handling basic credentials authentication.
    /// </summary>
    internal interface CDB
    {
        /// <summary>
        /// Handles the basic credentials authentication.
        /// </summary>
        /// <param name="authHeader">The authentication header.</param>
        /// <param name="callerName">The caller name.</param>
        /// <returns>A task with the client principal.</returns>
        Task<System.Security.Claims.ClaimsPrincipal> H(string authHeader, string callerName);

        /// <summary>
        /// Builds the basic credentials authentication header.
        /// </summary>
        /// <param name="authHeader">The authentication header.</param>
        /// <param name="callerName">The caller name.</param>
        /// <returns>The basic credentials authentication header.</returns>
        string S(string authHeader, string callerName);
    }
}
