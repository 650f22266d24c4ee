/*
 * Displays "value/total", taking the total from an integer Tag. The current value is printed as it
 * is, so 3 with Tag "8" gives "3/8".
 */
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class StrightRatioCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            int iTotalInstances;
            // If the Tag does not parse as an integer, the normal value display is used instead.
            if (!int.TryParse(counter.Tag, out iTotalInstances))
                return base.ToDisplayString(counter);

            float fOpenned = counter.fCurrentValue;
            return string.Format("{0}/{1}", fOpenned, iTotalInstances);
        }
    }
}
