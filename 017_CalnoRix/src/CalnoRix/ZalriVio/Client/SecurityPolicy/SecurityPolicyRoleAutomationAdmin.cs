/*
 * Defines the automation-admin security role, whose record check grants membership for any record
 * that is not null.
 */
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class SecurityPolicyRoleAutomationAdmin : SecurityPolicyRole
    {
        public SecurityPolicyRoleAutomationAdmin() : base()
        {
        }

        public SecurityPolicyRoleAutomationAdmin(SecurityPolicyRoleConfig config) : base(config)
        {
        }

        /// <summary>
        /// The sids argument is never read: a null record gives false, and every other record gives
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
