/*
 * Threshold progress: not crossed, pending confirmation, or in stress.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public enum ThresholdStatus
    {
        None,
        Pending,
        InStress
    }
}
