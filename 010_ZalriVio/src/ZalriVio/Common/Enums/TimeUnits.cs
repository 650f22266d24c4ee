/*
 * Time units valued by order, from Seconds 0 up to Days 3.
 */
namespace ZalriVio.Common.Enums
{
    public enum TimeUnits
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }
}
