/*
 * Comparison kinds a trigger filter can use: equality, four orderings and a regular-expression
 * match.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    public enum FilterComparisonOperator
    {
        Equal,
        GreaterThanOrEqual,
        LessThanOrEqual,
        GreaterThan,
        LessThan,
        Regexp
    }
}
