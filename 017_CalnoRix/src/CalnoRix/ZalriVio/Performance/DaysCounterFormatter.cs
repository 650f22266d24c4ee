/*
 * Turns a day count into a short text label for a performance counter display, writing "ERR" if
 * formatting throws.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Performance
{
    public class DaysCounterFormatter : CounterFormatter
    {
        public DaysCounterFormatter() { }


        /// <summary>
        /// Formats the counter's fCurrentValue; the value argument does not affect the text.
        /// </summary>
        public override String FormatValue(PerfCounter counter, double value)
        {
            return FormatCounterValue(counter.fCurrentValue);
        }

        private string FormatCounterValue(float value)
        {
            try
            {
                // For example, -3 gives "<1 Day", 0 gives "N/A", 1.5 gives "1 Day", and both 0.5
                // and 2 fall through to "{0} Days" as "0.5 Days" and "2 Days".
                if (value < 0)
                    return "<1 Day";
                if (value == 0)
                    return "N/A";
                if (value >= 1 && value < 2)
                    return "1 Day";
                return string.Format("{0} Days", value);
            }
            catch (Exception Ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during display value of PerfCounter.\r\n" + sxDebug.GetRecursiveException(Ex));
                return "ERR";
            }
        }

        /// <summary>
        /// Converts the double to float and applies the same rules as FormatValue.
        /// </summary>
        public override string FormatBeforeValue(CounterPaintStyle paintStyle, double value)
        {
            return FormatCounterValue(Convert.ToSingle(value));
        }
    }
}
