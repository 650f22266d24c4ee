/*
 * Displays a counter as "opened/total". The total is parsed from Tag and multiplied by the current
 * value, which is treated as a fraction.
 */
using System;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class RatioCunterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            int iTotalInstances;
            // If the Tag is not an integer, the normal value display is used instead.
            if (!int.TryParse(counter.Tag, out iTotalInstances))
                return base.ToDisplayString(counter);

            // For example, a value of 0.25 with Tag "8" gives 2, which displays as "2/8".
            int iOpenned = (int)Math.Round((counter.fCurrentValue * iTotalInstances), 0);
            return string.Format("{0}/{1}", iOpenned, iTotalInstances);
        }

    }
}
