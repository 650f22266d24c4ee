/*
 * Formats a counter's value as scoring text: the stored float is truncated to an int, cast to
 * eScoringValue and passed to ScoringCounter.GetScoringStr, so a value matching no named level
 * displays as "None".
 */
#region Namespaces

using ZalriVio.Common.Enums;
using ZalriVio.UiTextManager.Enum;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Store;

#endregion

namespace CalnoRix.ZalriVio.Client
{
    #region ScoringCounterFormatter

    public class ScoringCounterFormatter : CounterFormatter
    {
        public ScoringCounterFormatter()
        { }

        public override string ToDisplayString(PerfCounter counter)
        {
            return ScoringCounter.GetScoringStr((eScoringValue)((int)counter.fCurrentValue));
        }
    }

    #endregion ScoringCounterFormatter
}
