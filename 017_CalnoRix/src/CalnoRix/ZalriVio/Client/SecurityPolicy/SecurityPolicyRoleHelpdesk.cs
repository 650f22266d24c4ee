/*
 * Defines the helpdesk security role, whose record check accepts any record that is not null.
 */
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class SecurityPolicyRoleHelpdesk : SecurityPolicyRole
    {
        public SecurityPolicyRoleHelpdesk() : base()
        {
        }

        public SecurityPolicyRoleHelpdesk(SecurityPolicyRoleConfig config) : base(config)
        {
        }

        /// <summary>
        /// Membership ignores sids entirely: null records return false, and every other record
        /// returns true.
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
