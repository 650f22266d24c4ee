/*
 * A reverse-severity counter that shows its current value through MemorySize.ToMemoryFormat
 * instead of the default text.
 */
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Performance
{
    public class MemoryReverseSeverityPerfCounter : ReverseSeverityPerfCounter
    {
        public MemoryReverseSeverityPerfCounter()
            : base()
        {
        }

        public override string ToString() => MemorySize.ToMemoryFormat(fCurrentValue);
    }
}
