/*
 * Defines the org-admin security role, whose record check accepts any record that is not null.
 */
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class SecurityPolicyRoleOrgAdmin : SecurityPolicyRole
    {
        public SecurityPolicyRoleOrgAdmin() : base()
        {
        }

        public SecurityPolicyRoleOrgAdmin(SecurityPolicyRoleConfig config) : base(config)
        {
        }

        /// <summary>
        /// Membership does not consult sids: a null record returns false, and all others return
        /// true.
        /// </summary>
        public override bool IsInRole(ISecurableRecord record, IEnumerable<System.Security.Principal.SecurityIdentifier> sids = null)
        {
            if (null == record)
            {
                return false;
            }

            return true;
        }
    }
}
