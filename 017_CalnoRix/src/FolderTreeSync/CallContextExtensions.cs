using Grpc.Core;
using System;
using System.Linq;
using System.Security.Claims;

namespace FolderTreeSync
{
    /// <summary>
    /// Contains helper methods to read data from server call context.
    /// </summary>
    internal static class CallContextExtensions
    {
        /// <summary>
        /// Key under which SetClaimsPrincipal stores the principal and GetComputerFqdn reads it
        /// back.
        /// </summary>
        private const string CLAIMS = "claims";

        /// <summary>
        /// Returns the connection ID recorded in metadata of the call, and throws an exception if no connection ID is found.
        /// </summary>
        public static string GetConnectionId(this ServerCallContext context)
        {
            // Metadata key lookups in gRPC are case-insensitive. A missing header and an empty
            // value are both treated as absent.
            var connectionId = context.RequestHeaders.GetValue("connection-id");
            if (string.IsNullOrEmpty(connectionId))
                throw new InvalidOperationException("Connection id is missing in gRPC request");
            return connectionId;
        }

        /// <summary>
        /// Must run before GetComputerFqdn on the same call. Dictionary.Add throws if a principal
        /// is already stored for this call.
        /// </summary>
        public static void SetClaimsPrincipal(this ServerCallContext context, ClaimsPrincipal principal)
        {
            context.UserState.Add(CLAIMS, principal);
        }

        /// <summary>
        /// Throws when no principal was stored for the call, or when the principal has no FQDN
        /// claim. If the claim appears more than once, only the first is used.
        /// </summary>
        public static string GetComputerFqdn(this ServerCallContext context)
        {
            if (!context.UserState.TryGetValue(CLAIMS, out var rawValue))
                throw new InvalidOperationException("Claims are missing in gRPC request");
            // The cast throws if anything other than a ClaimsPrincipal was stored under this key.
            var principal = (ClaimsPrincipal)rawValue;

            var claim = principal.FindFirst(AgentIdentityKeys.FqdnKey);
            if (claim == null)
                throw new InvalidOperationException("Computer FQDN claim is missing");
            return claim.Value;
        }
    }
}
