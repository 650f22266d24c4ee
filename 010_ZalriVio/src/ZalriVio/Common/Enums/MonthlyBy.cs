/*
 * Monthly schedule modes; Days is 0 and Weeks 1.
 */
namespace ZalriVio.Common.Enums
{
    public enum MonthlyBy
    {
        Days,
        Weeks
    }
}
