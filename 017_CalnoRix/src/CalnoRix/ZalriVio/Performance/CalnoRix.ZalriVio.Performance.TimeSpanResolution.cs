/*
 * Time units; declared order is alphabetical, not by size.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public enum TimeSpanResolution
    {
        Days,
        Hours,
        Milliseconds,
        Minutes,
        Seconds
    }
}
