/*
 * Four-state result of a policy check, in which NotSet is the zero default.
 */
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    [Obsolete("Use SecurityPoliciesComponent instead")]
    public enum eSecurityPolicyState { NotSet = 0, Allow = 1, Deny = 2, Indeterminate = 3 }
}
