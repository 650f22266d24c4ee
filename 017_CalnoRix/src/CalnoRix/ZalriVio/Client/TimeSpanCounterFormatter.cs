/*
 * Shows the value with a unit suffix chosen by the counter's time-span resolution.
 */
using System;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    public  class TimeSpanCounterFormatter : CounterFormatter
    {
        /// <summary>
        /// Only FormatValue is overridden. The divide factor and number format from the paint style
        /// are not applied here, but the base ToDisplayString still adds the tag.
        /// </summary>
        public override string FormatValue(PerfCounter counter, double value)
        {
            try
            {
                TimeSpanPerfCounter tsCounter = counter as TimeSpanPerfCounter;

                switch (tsCounter.TimeSpanResolution)
                {
                    case TimeSpanResolution.Days:
                        // The value is shown with up to two decimals, so 1.234 at Days resolution
                        // gives "1.23 (d)".
                        return value.ToString("#0.##") + " (d)";
                    case TimeSpanResolution.Hours:
                        return value.ToString("#0.##") + " (hr)";
                    case TimeSpanResolution.Minutes:
                        return value.ToString("#0.##") + " (m)";
                    case TimeSpanResolution.Seconds:
                        return value.ToString("#0.##") + " (s)";
                    default:
                        // Any other resolution falls through to milliseconds, shown with up to
                        // three decimals.
                        return value.ToString("#0.###") + " (ms)";
                }
            }
            catch (Exception oEx)
            {
                // Any exception here, such as a counter of another type, is logged, and the
                // display then shows "0 (ms)".
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during display value of TimeSpanPerfCounter.\r\n" + sxDebug.GetRecursiveException(oEx));
                return (0).ToString() + " (ms)";
            }
        }
    }
}
