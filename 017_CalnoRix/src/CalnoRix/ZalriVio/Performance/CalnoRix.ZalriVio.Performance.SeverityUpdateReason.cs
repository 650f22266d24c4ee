/*
 * Reasons why a severity is recomputed: value change, timer, or settings change.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public enum SeverityUpdateReason
    {
        None,
        ValueChanged,
        TimerElapsed,
        SettingsChanged
    }
}
