/*
 * Internal And/Or operator for filter nodes, kept apart from the public LogicalOperator contract
 * enum.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    internal enum FilterLogicalOperator
    {
        And,
        Or
    }
}
