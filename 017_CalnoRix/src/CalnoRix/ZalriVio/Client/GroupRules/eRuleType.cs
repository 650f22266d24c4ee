/*
 * Four group rule kinds numbered 0 to 3. OU is the default.
 */
using System.ServiceModel;
using CalnoRix.Enterprise.Exceptions;

namespace CalnoRix.ZalriVio.Client.GroupRules
{
    public enum eRuleType
    {
        OU,
        ADGroup,
        LDAPFilter,
        IPRange
    }
}
