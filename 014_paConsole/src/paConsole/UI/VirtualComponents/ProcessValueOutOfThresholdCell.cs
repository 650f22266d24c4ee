/*
 * Draws a DataGridView cell as a horizontal gauge: an integer value is read as a percentage,
 * clamped, and shown as a filled bar with a centered percent label. The formatted value is always
 * a blank 1x1 image, so the inherited image painting has nothing of the value to draw. Paint then
 * draws the gauge from CalculateGageRectangle, using ColorSet pairs built once in the static
 * constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace paConsole.UI.VirtualComponents
{
    internal class ProcessValueOutOfThresholdCell : DataGridViewImageCell
    {
        private static Image emptyImage;
        private struct ColorSet
        {
            public Color StartColor;
            public Color EndColor;
        }

        private static ColorSet SuccessColorSet;
        private static ColorSet SilverColorSet;
        private static ColorSet OverloadColorSet;
        private static ColorSet UnderloadColorSet;

        /// <summary>
        /// Runs once, before first use. SuccessColorSet fills the whole gauge background,
        /// SilverColorSet fills the bar for values 0 to 100, and the other two replace it when the
        /// value falls outside that range.
        /// </summary>
        static ProcessValueOutOfThresholdCell()
        {
            emptyImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            SuccessColorSet.StartColor = Color.LightSteelBlue;
            SuccessColorSet.EndColor = Color.Lavender;

            SilverColorSet.StartColor = Color.GreenYellow;
            SilverColorSet.EndColor = Color.SeaGreen;

            UnderloadColorSet.EndColor = Color.Maroon;
            UnderloadColorSet.StartColor = Color.IndianRed;

            OverloadColorSet.StartColor = Color.DarkKhaki;
            OverloadColorSet.EndColor = Color.LemonChiffon;
        }

        public ProcessValueOutOfThresholdCell() : base() 
        {
            // Paint casts the value straight to int, so a boxed value of any other numeric type
            // would throw there.
            ValueType = typeof(System.Int32); 
        }
        
        protected override object GetFormattedValue(object value, 
            int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            return ProcessValueOutOfThresholdCell.emptyImage;
        }

        protected override void Paint(Graphics g, Rectangle clipBounds,
            Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value,
            object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            int intValue;

            if (value != null)
            {
                intValue = (int)(value);
            }
            else
            {
                // A null value is drawn as 1, giving a 1% bar in the in-range colors.
                intValue = 1;
            }

            // Example: 37 becomes 0.37, 250 becomes 2.5, and -5 becomes -0.05; the last two are
            // handled by the clamping below.
            float percent = ((float)(intValue))/100;

            SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
            SolidBrush cellForeground = new SolidBrush(cellStyle.ForeColor);

            // Paint the base content
            base.Paint(g, clipBounds, cellBounds, rowIndex,
                cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.SelectionBackground);

            ColorSet workingColorSet = SilverColorSet;

            // Out-of-range values draw a full bar labeled 100%, and only the color shows whether
            // the value was above 100 or below 0. Exactly 100 gives 1.0, which is not above 1, so
            // it keeps the in-range colors.
            if (percent > 1)
            {
                percent = 1;
                workingColorSet = OverloadColorSet;
            }
            else if (percent < 0)
            {
                percent = 1;
                workingColorSet = UnderloadColorSet;
            }

            Rectangle bounds = CalculateGageRectangle(cellBounds);

            if (bounds == Rectangle.Empty)
                return;

            if ((bounds.Width <= 0) || (bounds.Height <= 0))
                return;

            using (Pen outer = new Pen(Color.RoyalBlue, 1))
            {
                g.DrawRectangle(outer, bounds);
            }

            // Steps in one pixel from the top-left so the gradient starts inside the outline just
            // drawn.
            bounds = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 1, bounds.Height - 1);

            if ((bounds.Width <= 0) || (bounds.Height <= 0))
                return;

            using (Brush background = new LinearGradientBrush(bounds, SuccessColorSet.StartColor, SuccessColorSet.EndColor, LinearGradientMode.BackwardDiagonal))
            {
                g.FillRectangle(background, bounds);
            }

            Rectangle rcText = bounds;

            // The width is truncated: an inner width of 95 at 0.37 gives a 35-pixel bar, and a
            // value of 0 gives width 0, which skips the fill.
            bounds.Width = (int)(bounds.Width * percent);
            if ((bounds.Width > 0) && (bounds.Height > 0))
            {
                using (Brush forground = new LinearGradientBrush(bounds, workingColorSet.StartColor, workingColorSet.EndColor, LinearGradientMode.BackwardDiagonal))
                {
                    g.FillRectangle(forground, bounds);
                }
            }

            // The #0% format multiplies by 100, so 0.37 prints as 37%.
            String label = percent.ToString("#0%");

            SizeF stringSize = g.MeasureString(label, cellStyle.Font);

            float textX = (rcText.Width - stringSize.Width) / 2;
            float textY = (rcText.Height - stringSize.Height) / 2;

            // If the label does not fit inside the inner rectangle in either direction, the cell
            // is left without text.
            if (textX < 0)
                return;

            if (textY < 0)
                return;

            using (Brush textBrush = new SolidBrush(Color.White))
            {
                g.DrawString(label, cellStyle.Font, textBrush,
                    rcText.X + textX, rcText.Y + textY);
            }

        }

        /// <summary>
        /// Insets the gauge 2 pixels left and right and 3 top and bottom, caps its height at 21 and
        /// centers it. For a 100x40 cell: height 34 is capped to 21 with offset (40-21)/2 = 9, and
        /// width is 96. Returns Rectangle.Empty when either width or height would be 2 or less.
        /// </summary>
        private Rectangle CalculateGageRectangle(Rectangle cellBounds)
        {
            int yOffset = 3;
            int height = cellBounds.Height - 6;
            int width = cellBounds.Width - 4;

            if (width <= 2)
                return Rectangle.Empty;

            int x = cellBounds.X + 2;

            if (height <= 2)
                return Rectangle.Empty;

            if (height > 21)
            {
                yOffset = ((int)cellBounds.Height - 21) / 2;
                height = 21;
            }

            return new Rectangle(x, cellBounds.Y + yOffset, width, height);
        }


    }
}
