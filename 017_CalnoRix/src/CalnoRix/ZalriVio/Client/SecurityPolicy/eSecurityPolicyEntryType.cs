/*
 * Tags a security policy entry as a permission or a right, with explicit values 0 and 1.
 */
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    [Obsolete("Use SecurityPoliciesComponent instead")]
    public enum eSecurityPolicyEntryType { Permission = 0, Right = 1}
}
