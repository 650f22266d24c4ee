/*
 * Six comparison operators; None is first, so it is the default value.
 */
namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    public enum eComparationOperator { None, Equal, GreaterThanOrEqual, LessThanOrEqual, GreaterThan, LessThan };
}
