using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// The security tokens (SIDs and group names) a user holds, which permission checks match
    /// against the security policy's members.
    /// </summary>
    public static partial class UserTokens
    {
        /// <summary>
        /// The user's SID and group SIDs from the Windows token of the given UPN.
        /// </summary>
        public static IEnumerable<SecurityIdentifier> GetTokenGroupsGlobalAndUniversalForSpecificUser(string upn)
        {
            using (var identity = new WindowsIdentity(upn))
            {
                return GetTokenSids(identity);
            }
        }

        /// <summary>
        /// The token's group SIDs and the user's own SID.
        /// </summary>
        internal static List<SecurityIdentifier> GetTokenSids(WindowsIdentity identity)
        {
            var sids = identity.Groups?.OfType<SecurityIdentifier>().ToList() ?? new List<SecurityIdentifier>();
            if (identity.User != null)
            {
                sids.Add(identity.User);
            }
            return sids;
        }

        /// <summary>
        /// The directory groups of the user the identifiers name, as the membership provider knows them.
        /// </summary>
        public static List<string> GetTokensByDexUserIdentifiers(DexUserIdentifiers dexUserIdentifiers)
        {
            return ServiceDirector.GetService<IUserMembershipProvider>().GetUserRolesByEmail(dexUserIdentifiers).ToList();
        }
    }
}
