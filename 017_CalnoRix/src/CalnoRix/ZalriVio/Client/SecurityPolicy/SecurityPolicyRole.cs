using System.Collections.Generic;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// A role of the security policy, built from its configuration; each kind of role decides
    /// which records are in it.
    /// </summary>
    public abstract class SecurityPolicyRole
    {
        protected SecurityPolicyRole()
        {
        }

        protected SecurityPolicyRole(SecurityPolicyRoleConfig config)
        {
            Config = config;
        }

        /// <summary>The role's configuration (its id, name and members); null for a built-in role.</summary>
        protected SecurityPolicyRoleConfig Config { get; }

        public abstract bool IsInRole(ISecurableRecord record, IEnumerable<SecurityIdentifier> sids = null);
    }
}
