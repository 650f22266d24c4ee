/*
 * Draws an integer cell value as a percentage progress bar inside a DataGridView.
 * GetFormattedValue hands the image cell a blank 1x1 bitmap so no real image appears, and Paint
 * draws the base background, then a bordered gradient track, the filled portion and centred
 * percentage text. Values above 100 draw a full bar in warning colours, negative values a full bar
 * in error colours, and null is drawn as 1.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;


namespace paConsole.UI.Wizards
{
    internal class DataGridViewProgressCell : DataGridViewImageCell
    {
        private static Image emptyImage;
        /// <summary>
        /// Start and end colours of a diagonal gradient.
        /// </summary>
        struct ColorScheme
        {
            public Color first;
            public Color second;
        }

        private static ColorScheme bkg;
        private static ColorScheme colorOK;
        private static ColorScheme colorWarning;
        private static ColorScheme colorError;

        static DataGridViewProgressCell()
        {
            emptyImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb); ;
            bkg.first = Color.LightSteelBlue;
            bkg.second = Color.Lavender;
            colorOK.first = Color.GreenYellow;
            colorOK.second = Color.SeaGreen;
            colorError.second = Color.Maroon;
            colorError.first = Color.IndianRed;
            colorWarning.first = Color.DarkKhaki;
            colorWarning.second = Color.LemonChiffon;
        }


        /// <summary>
        /// Paint casts the value straight to int, so the column must hold ints.
        /// </summary>
        public DataGridViewProgressCell() : base()
        {
            this.ValueType = typeof(int);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return emptyImage;
        }

        protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {

            int v;
            if (value != null)
                v = (int)value;
            else
                v = 1;
            // Example: 45 gives 0.45; 150 gives 1.5, clamped to a full warning bar; -5 gives a
            // full error bar. After clamping, both of those print "100%".
            float pr = v / 100f;
#pragma warning disable 168, 219
            SolidBrush backBrush = new SolidBrush(cellStyle.BackColor);
            SolidBrush foreBrush = new SolidBrush(cellStyle.ForeColor);
#pragma warning restore 168

            // Draw the cell background, if specified.

            base.Paint(g, clipBounds, cellBounds,
                       rowIndex, cellState, value, formattedValue, errorText,
                       cellStyle, advancedBorderStyle,  paintParts & ~DataGridViewPaintParts.SelectionBackground);

            // Values from 0 to 100 keep the OK scheme.
            ColorScheme selected = colorOK;
            if (pr > 1)
            {
                pr = 1;
                selected = colorWarning;
            }
            else if (pr < 0)
            {
                pr = 1;
                selected = colorError;
            }

            // Cells too small for a track are left with only the base background.
            Rectangle canvasArea = GetCanvasArea(cellBounds);
            if (canvasArea == Rectangle.Empty)
                return;
            if (canvasArea.Width <= 0 || canvasArea.Height <= 0)
                return;
            using (Pen myRedPen = new Pen(Color.RoyalBlue, 1F))
            {
                g.DrawRectangle(myRedPen, canvasArea);
            }
            // Moves the fill inside the one-pixel border so the border stays visible.
            canvasArea = new Rectangle(canvasArea.X + 1, canvasArea.Y + 1, canvasArea.Width - 1, canvasArea.Height - 1);
            if (canvasArea.Width <= 0 || canvasArea.Height <= 0)
                return;
            using (Brush brush1 = new LinearGradientBrush(canvasArea,
            bkg.first, bkg.second, LinearGradientMode.BackwardDiagonal))
            {
                g.FillRectangle(brush1, canvasArea);
            }

            Rectangle r = canvasArea;

            // Example: inner width 100 and pr 0.45 fill 45 pixels; a width that truncates to zero
            // draws no fill.
            canvasArea.Width = (int)(canvasArea.Width * pr);
            if (canvasArea.Width > 0 && canvasArea.Height > 0)
            { 
                using (Brush brush1 = new LinearGradientBrush(canvasArea,
                selected.first, selected.second, LinearGradientMode.BackwardDiagonal))
                {
                    g.FillRectangle(brush1, canvasArea);
                }
            }
            // "#0%" turns the fraction into a percentage, 0.45 into "45%"; the text is centred on
            // the track and skipped when it does not fit.
            string text = pr.ToString("#0%");
            SizeF sz = g.MeasureString(text, cellStyle.Font);
            float cx = (r.Width - sz.Width) / 2f;
            float cy = (r.Height - sz.Height) / 2f;
            if (cx < 0 || cy < 0)
                return;
            using (Brush brush2 = new SolidBrush(Color.White))
            {
                g.DrawString(text, cellStyle.Font, brush2,
                      r.X + cx, r.Y + cy);
            }
        }


        /// <summary>
        /// Keeps 2-pixel side margins and a 3-pixel top margin, capping height at 21 and centring
        /// it. Example: a 120x40 cell gives width 116 and height 34, capped to 21 with top
        /// (40-21)/2 = 9; a 120x8 cell leaves height 2 and returns Empty.
        /// </summary>
        private Rectangle GetCanvasArea(Rectangle rect)
        {
            // 21 pixels
            int top = 3;
            int height = rect.Height - 6;
            int width = rect.Width - 4;
            if (width <= 2)
                return Rectangle.Empty;
            int left = rect.X + 2;
            if (height <= 2)
                return Rectangle.Empty;
            if (height > 21)
            {
                top = (rect.Height - 21) / 2;
                height = 21;
            }
            return new Rectangle(left, rect.Y + top, width, height);
        }
    }
}
