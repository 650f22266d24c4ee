/*
 * Decides whether a given name is allowed; implementations supply the rule.
 */
namespace A
{
    internal interface IAccessChecker
    {
        bool IsAllowed(string name);
    }
}
