/*
 * Scores start at -2, so ERR is -1, NA 0, Low 1, Mid 2, High 3.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public enum eScoringValue
    {
        NONE = -2,
        ERR,
        NA,
        Low,
        Mid,
        High
    }
}
