/*
 * Displays only the counter's Tag, never its value. The tag is raw for a disabled or faulted
 * counter and has its first letter capitalized otherwise.
 */
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class TagOnlyFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (counter.IsDisabled() || counter.IsFaulted())
                return counter.Tag;

            if (string.IsNullOrEmpty(counter.Tag))
                return string.Empty;

            return counter.Tag.CapitalizeFirstLetter();
        }
    }
}
