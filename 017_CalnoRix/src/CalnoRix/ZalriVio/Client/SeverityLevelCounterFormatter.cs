/*
 * Displays the current value cast to a severity level as that level's text. This happens without
 * any disabled, faulted or tag checks.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class SeverityLevelCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            return SeverityLevelCounter.GetRecordSeverityLevelStr((eRecordSeverityLevel)(counter.fCurrentValue));
        }
    }
}
