/*
 * Displays "Tag (value)" with the tag capitalized, for example "Disk (3)".
 */
using System;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class ValueTagFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (counter.fCurrentValue == 0)
            {
                // A zero value is hidden only when the tag is empty or "N/A". Otherwise zero is
                // still shown.
                if (string.IsNullOrEmpty(counter.Tag) || counter.Tag.Equals("N/A"))
                    return string.Empty;
            }

            return String.Format("{0} ({1})", counter.Tag.CapitalizeFirstLetter(), counter.fCurrentValue);
        }
    }
}
