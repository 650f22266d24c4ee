/*
 * Comparison kinds for a threshold, in which Higher is 0 and the rest follow in order.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum ThresholdConditionEnum
    {
        Higher=0,
        Lower,
        Equals,
        NotEquals,
        Contains
    }
}
