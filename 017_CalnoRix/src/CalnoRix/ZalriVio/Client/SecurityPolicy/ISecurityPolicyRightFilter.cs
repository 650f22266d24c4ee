/*
 * Predicate contract that takes a string id and returns a bool.
 */
namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface ISecurityPolicyRightFilter
    {
        bool Filter(string id);
    }
}
