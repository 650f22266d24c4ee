/*
 * Sort directions: None 0, Ascending 1, Descending 2.
 */
namespace ZalriVio.Common.Enums
{
    public enum SortedType
    {
        None,
        Ascending,
        Descending
    }
}
