/*
 * Defines the monitor security role, whose record check accepts any record that is not null.
 */
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class SecurityPolicyRoleMonitor : SecurityPolicyRole
    {
        public SecurityPolicyRoleMonitor() : base()
        {
        }

        public SecurityPolicyRoleMonitor(SecurityPolicyRoleConfig config) : base(config)
        {
        }

        /// <summary>
        /// The sids argument plays no part: a null record yields false, and any other record yields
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
