using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Picks the roles that list one of the user's identities (group or user SIDs, or an e-mail)
    /// among their members. Record is the record the roles are asked for.
    /// </summary>
    public class RoleFilter
    {
        public ISecurableRecord Record { get; set; }

        public IReadOnlyCollection<string> RoleNames { get; set; }

        /// <summary>
        /// No identities match no role. Identities are compared ignoring case.
        /// </summary>
        public bool MatchesRole(RoleModel role)
        {
            if (role == null || RoleNames == null)
            {
                return false;
            }

            return role.RoleMembers.Any(member => RoleNames.Contains(member.Sid, StringComparer.OrdinalIgnoreCase));
        }
    }
}
