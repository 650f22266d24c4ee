/*
 * Turns a performance counter's current value into the text shown for it. ToDisplayString formats
 * the counter's DisplayValue through FormatValue, then may append the counter's Tag. FormatValue
 * and FormatBeforeValue apply the paint style's divide factor and pick a number format, from the
 * paint style or else from the global renderer settings. GetFormatedValue then treats a few format
 * names as special layouts and any other as a .NET numeric format string. Subclasses override
 * ToDisplayString or FormatValue to change this path.
 */
using System;
using System.Linq;
using System.Text;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class CounterFormatter
    {
        /// <summary>
        /// Generate A displayed Vlaue to be presented on a mainitem.
        /// </summary>
        /// <param name="counter">Performance Counter to be displayed</param>
        /// <returns>Count Display Name</returns>
        public virtual string ToDisplayString(PerfCounter counter)
        {
            // A disabled or faulted counter shows only its Tag, with no value.
            if (counter.IsDisabled() || counter.IsFaulted()) return counter.Tag;

            StringBuilder sb = new StringBuilder();
            sb.Append(FormatValue(counter, counter.DisplayValue));

            // The tag is appended only when all three hold: AppendTagToDisplay is set,
            // TagDisplayFormat is non-empty and Tag is non-empty. TagDisplayFormat receives the
            // tag as {0}.
            if (counter.paintStyle.AppendTagToDisplay)
            {
                if (!string.IsNullOrEmpty(counter.paintStyle.TagDisplayFormat))
                {
                    if (!string.IsNullOrEmpty(counter.Tag))
                        sb.AppendFormat(counter.paintStyle.TagDisplayFormat, counter.Tag);
                }
            }

            return sb.ToString();
        }

        public virtual string FormatValue(PerfCounter counter, double value)
        {
            string numberFormat = GetNumberFormat(counter.paintStyle);

            // Division happens before any formatting, so the special layouts such as "Bytes" also
            // see the divided value.
            if (counter.paintStyle.HasDevideFactor)
            {
                value = value / counter.paintStyle.DevideFactor;
            }

            return GetFormatedValue(numberFormat, value);
        }

        /// <summary>
        /// Same steps as FormatValue, but it takes a paint style directly instead of reading it
        /// from a counter.
        /// </summary>
        public virtual string FormatBeforeValue(CounterPaintStyle paintStyle, double value)
        {
            string numberFormat = GetNumberFormat(paintStyle);

            if (paintStyle.HasDevideFactor)
            {
                value = value / paintStyle.DevideFactor;
            }

            return GetFormatedValue(numberFormat, value);
        }

        private string GetFormatedValue(string sNumberFormat, double dValue)
        {
            // These case labels are matched against the chosen format string, so a paint style
            // opts into a special layout by using one of these exact names.
            switch (sNumberFormat)
            {
                case "Bytes":
                    return MemorySize.ToMemoryFormat((float)dValue);

                case "{0} (MB)":
                    return GetFormatedMbMemory((float)dValue);

                case "Net KB/s":
                    // The value is multiplied by 1024 and then by 8 before it is passed on, so 2
                    // becomes 16384.
                    return MemorySize.ToNetMemoryFormat((float)(dValue * 1024 * 8), "s");

                case "Cents":
                    return GetFormatedCentsValue((float)dValue);

                case "IOPS":
                    return GetFormatedSimpleValue((float)dValue);

                default:
                    // Any other format is used as a .NET numeric format with invariant culture;
                    // with "0.00", 3.14159 gives "3.14".
                    return dValue.ToString(sNumberFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private string GetFormatedSimpleValue(float fValue)
        {
            // At or above MemorySize.KILO the decimals are dropped, and below it up to two
            // decimals are kept.
            string format = (fValue >= MemorySize.KILO) ? "#0" : "#0.##";

            return fValue.ToString(format);
        }

        private string GetFormatedMbMemory(float sValue)
        {
            // Zero is shown as plain "0", without the "(MB)" suffix.
            return (sValue == 0) ? sValue.ToString() : String.Format("{0} (MB)", sValue);
        }

        private string GetFormatedCentsValue(float sValue)
        {
            // The input is in cents and is converted to dollars first. For example, 12345 becomes
            // 123.45, which is rounded to two places and formatted as "$ 123.450", and the trim
            // step turns that into "$ 123.45".
            sValue = sValue / 100.0f;
            string res;
            // Only positive amounts below 0.001 take the "< $0.001" branch. Zero and negative
            // amounts are formatted normally.
            if (!(sValue < 0.001 && sValue > 0))
            {
                sValue = (float)System.Math.Round(sValue, 5);
                float rounded = (float)Math.Round(sValue, sValue > 1.0 ? 2 : 3);
                res = String.Format("$ {0:N3}", rounded);
            }
            else
            {
                res = "< $0.001";
            }

            // This strips the padding that N3 adds. For example, "$ 0.000" first loses its zeros
            // to "$ 0." and then loses the dot to "$ 0".
            res = res.TrimEnd('0').TrimEnd('.');
            return res;
        }

        private string GetNumberFormat(CounterPaintStyle paintStyle)
        {
            if (!string.IsNullOrEmpty(paintStyle.NumberFormat))
                return paintStyle.NumberFormat;

            return CounterRenderer.GeneralSettings.sNumberFormat;
        }
    }
}
