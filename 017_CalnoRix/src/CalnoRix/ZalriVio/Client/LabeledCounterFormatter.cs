/*
 * Three formatters for labeled counters. The first adds the Label in parentheses after the base
 * text. The other two replace the text with the Label alone. All three fall back to the base
 * formatter when the Tag is empty or the counter is disabled or faulted.
 */
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class LabeledCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            var lCounter = counter as LabeledPerfCounter;

            string label = string.IsNullOrEmpty(lCounter.Label) ? "" : $" ({lCounter.Label})";

            return base.ToDisplayString(counter) + label;
        }
    }

    /// <summary>
    /// Shows only the Label, with no value and no tag. It shows an empty string when the Label is
    /// empty.
    /// </summary>
    public class CleanLabeledCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            var lCounter = counter as LabeledPerfCounter;

            if (!string.IsNullOrEmpty(lCounter.Label))
                return $"{lCounter.Label}";
            return "";

        }

    }

    /// <summary>
    /// Behaves like CleanLabeledCounterFormatter, but reads the Label from a
    /// ReversedLabeledPerfCounter.
    /// </summary>
    public class ReveresedCleanLabeledCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            var lCounter = counter as ReversedLabeledPerfCounter;

            if (!string.IsNullOrEmpty(lCounter.Label))
                return $"{lCounter.Label}";
            return "";
        }
    }
}
