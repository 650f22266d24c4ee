/*
 * Draws an integer percentage as a gradient bar with a centred percent label inside a grid cell.
 * The cell stores an int, but GetFormattedValue gives the grid a blank 1x1 image. Paint then lets
 * the base class draw everything except the content foreground and draws the bar itself on top.
 * GetBarBounds chooses the bar rectangle. Static colour pairs, shared by all cells, pick the fill
 * for values in range, above 100 and below zero.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace A
{
    class ProgressBarCell : DataGridViewImageCell
    {
        private struct GradientColors
        {
            public Color Start;
            public Color End;
        }

        private static GradientColors BackgroundColors;
        private static Image EmptyImage;
        private static GradientColors NormalColors;
        private static GradientColors OverflowColors;
        private static GradientColors NegativeColors;

        /// <summary>
        /// The colour pairs and the blank image are created once and shared by every instance of
        /// the cell.
        /// </summary>
        static ProgressBarCell()
        {
            EmptyImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            BackgroundColors.Start = Color.LightSteelBlue;
            BackgroundColors.End = Color.Lavender;
            NormalColors.Start = Color.GreenYellow;
            NormalColors.End = Color.SeaGreen;
            NegativeColors.End = Color.Maroon;
            NegativeColors.Start = Color.IndianRed;
            OverflowColors.Start = Color.DarkKhaki;
            OverflowColors.End = Color.LemonChiffon;
        }

        public ProgressBarCell()
        {
            this.ValueType = typeof(int);
        }

        /// <summary>
        /// Every value formats to the same blank 1x1 bitmap, so the image cell never shows a real
        /// picture; the visible bar comes entirely from Paint.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return EmptyImage;
        }

        protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            int percent;

            // The value is cast directly, so a non-null value must be a boxed int; a null value is
            // drawn as 1 percent.
            if (value != null)
            {
                percent = (int)value;
            }
            else
            {
                percent = 1;
            }

            // Example: 45 becomes 0.45, and 130 becomes 1.3 before the clamp below.
            float fraction = ((float)percent / 100f);
            // ContentForeground is masked out so the base class paints background, border and
            // selection but not the blank formatted image.
            base.Paint(g, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~(DataGridViewPaintParts.ContentForeground));
            GradientColors colors = NormalColors;
            // Above 100 percent the bar is drawn full in the overflow colours; below zero it is
            // also drawn full, in the negative colours.
            if (fraction > 1f)
            {
                fraction = 1f;
                colors = OverflowColors;
            }
            else if (fraction < 0f)
            {
                fraction = 1f;
                colors = NegativeColors;
            }

            Rectangle bar = this.GetBarBounds(cellBounds);

            // GetBarBounds returns Rectangle.Empty when the cell is too small, so only the base
            // painting remains.
            if (bar == Rectangle.Empty)
            {
                return;
            }

            if (bar.Width <= 0 || bar.Height <= 0)
            {
                return;
            }

            Rectangle rectangle;
            using (Pen pen = new Pen(Color.RoyalBlue, 1f))
            {
                g.DrawRectangle(pen, bar);
            }

            // Moves inside the one-pixel outline so the gradient fills do not paint over it; a bar
            // 50 wide becomes 49.
            bar = new Rectangle(bar.X + 1, bar.Y + 1, bar.Width - 1, bar.Height - 1);

            if (bar.Width <= 0 || bar.Height <= 0)
            {
                return;
            }

            using (Brush brush = new LinearGradientBrush(bar, BackgroundColors.Start, BackgroundColors.End, LinearGradientMode.BackwardDiagonal))
            {
                g.FillRectangle(brush, bar);
            }

            // The full inner rectangle is kept for centring the label, while bar shrinks to the
            // filled part: 0.75 of an inner width of 95 truncates to 71.
            rectangle = bar;
            bar.Width = (int)((float)bar.Width * fraction);

            if (bar.Width > 0 && bar.Height > 0)
            {
                using (Brush brush2 = new LinearGradientBrush(bar, colors.Start, colors.End, LinearGradientMode.BackwardDiagonal))
                {
                    g.FillRectangle(brush2, bar);
                }
            }
            // The percent format scales by 100, so 0.75 prints as 75%; after the clamps the label
            // never shows more than 100%.
            string text = fraction.ToString("#0%");
            SizeF sizeF = g.MeasureString(text, cellStyle.Font);
            float offsetX = ((float)rectangle.Width - sizeF.Width) / 2f;
            float offsetY = ((float)rectangle.Height - sizeF.Height) / 2f;

            // The label is left out, not clipped, when it is wider or taller than the inner
            // rectangle.
            if (offsetX < 0f || offsetY < 0f)
            {
                return;
            }

            using (Brush brush3 = new SolidBrush(Color.White))
            {
                g.DrawString(text, cellStyle.Font, brush3, (float)rectangle.X + offsetX, (float)rectangle.Y + offsetY);
            }
        }

        /// <summary>
        /// Insets the cell by 2 pixels on each side and 3 at top and bottom, caps the height at 21
        /// and centres it vertically. Example: a 100x40 cell at the origin gives height 34, which
        /// is over 21, so top becomes (40-21)/2 = 9 and the result is (2, 9, 96, 21).
        /// </summary>
        private Rectangle GetBarBounds(Rectangle bounds)
        {
            int top = 3;
            int height = bounds.Height - 6;
            int width = bounds.Width - 4;

            // A width or height of 2 or less leaves no room for the outline plus a fill.
            if (width <= 2)
            {
                return Rectangle.Empty;
            }

            int x = bounds.X + 2;

            if (height <= 2)
            {
                return Rectangle.Empty;
            }

            if (height > 21)
            {
                top = (bounds.Height - 21) / 2;
                height = 21;
            }

            return new Rectangle(x, bounds.Y + top, width, height);
        }
    }
}
