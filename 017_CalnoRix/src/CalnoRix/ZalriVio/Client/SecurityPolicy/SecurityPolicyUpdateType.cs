/*
 * Kind of security policy change, with implicit values Add=0, Remove=1, Change=2.
 */
namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public enum SecurityPolicyUpdateType
    {
        Add , Remove , Change
    }
}
