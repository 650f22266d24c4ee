/*
 * Paints a TimeSpan into a cell by filling the bounds with the background color and drawing the
 * value as text over it. The text is an optional day count, then hours, minutes and seconds of two
 * digits each, then an optional short millisecond part.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Drawing;

    public static class TimeSpanRenderer
    {
        public static void PaintTimeSpan(Graphics graphics, Rectangle bounds, Font font, TimeSpan value, Color backgroundColor, Color foregroundColor)
        {

            using (SolidBrush backBrush = new SolidBrush(backgroundColor))
            {
                graphics.FillRectangle(backBrush, bounds);
            }

            using (SolidBrush foreBrush = new SolidBrush(foregroundColor))
            {
                string valueStr = getTimeSpanValue(value);
                using (StringFormat format = new StringFormat())
                {
                    // Text is left-aligned, centered vertically, kept to one line and cut with an
                    // ellipsis when wider than the bounds.
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.EllipsisCharacter;

                    SizeF sizeF = graphics.MeasureString(valueStr, font);


                    graphics.DrawString(valueStr, font, foreBrush, bounds, format);
                }
            }
        }

        private static string getTimeSpanValue(TimeSpan value)
        {
            StringBuilder valueBuilder = new StringBuilder();
            // Days appear only when nonzero: 1 day 2 h 5 min 9 s gives 1.02:05:09, while 2 h 5 min
            // 9 s gives 02:05:09.
            if (value.Days != 0) {
                valueBuilder.Append(value.Days.ToString() + ".");
            }
            string hours = addLeadingZeroToNumbe(value.Hours);
            string minutes = addLeadingZeroToNumbe(value.Minutes);
            string seconds = addLeadingZeroToNumbe(value.Seconds);
            valueBuilder.Append(String.Format("{0}:{1}:{2}", hours, minutes, seconds));

            if (value.Milliseconds != 0) {
                // Ten to the power of log10(ms) minus 1 is the milliseconds divided by ten,
                // rounded to an int, so 500 ms appends .50; when it rounds to 0, as for 3 ms,
                // nothing is appended.
                int miliSecValue = Convert.ToInt32(Math.Pow(10, Math.Log10(value.Milliseconds) - 1));
                if (miliSecValue > 0)
                {
                    valueBuilder.Append("." + miliSecValue.ToString());
                }            
            }
            return valueBuilder.ToString();
        }

        /// <summary>
        /// Pads one-digit values with a zero: 7 gives 07, 0 gives 00 and 45 stays 45.
        /// </summary>
        private static string addLeadingZeroToNumbe(int number)
        {
            string numString = "00";
            if (number != 0)
            {
                if (number / 10 == 0)
                {
                    numString = "0" + number.ToString();
                }
                else {
                    numString = number.ToString();
                }
            }
            return numString;
        }
    }
}
