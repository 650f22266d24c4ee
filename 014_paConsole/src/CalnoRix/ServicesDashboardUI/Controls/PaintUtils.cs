/*
 * Static GDI+ helpers for drawing dashboard controls: colour blending clamped to byte range,
 * rectangle splitting and centring, text placement, and a two-band gradient fill.
 * FillRectangle2ColorBlend builds its colours through InterpolateColors, which relies on ToByte to
 * keep each channel within 0 to 255. GetTextPositions measures and trims a label, then reports
 * where to draw it and what area is left for the diagram. The class holds no state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalnoRix.ServicesDashboardUI.Controls
{
    internal class PaintUtils
    {

        public static Color GetAvgColor(Color one, Color two)
        {
            // Weights the second colour twice as heavily as the first; for example, R values 0 and
            // 255 give 255*2/3 = 170. Alpha is not carried over, so the result is opaque.
            int r = (one.R + (2 * two.R)) / 3;
            int g = (one.G + (2 * two.G)) / 3;
            int b = (one.B + (2 * two.B)) / 3;

            return Color.FromArgb(r, g, b);
        }
        /// <summary>
        /// Splits a rectangle into two equal sized rectangles with a Seperator gap in between.
        /// </summary>
        public static RectangleF[] SplitRectangle(RectangleF rect, float seperator, bool vertical)
        {
            RectangleF[] retval = new RectangleF[2];
            if (vertical)
            {
                // "vertical" splits the width into side-by-side halves. For example, a width of
                // 100 with a separator of 10 gives halves of 45, and the second half starts at
                // X+55.
                float newWidth = (rect.Width - seperator) / 2;
                retval[0] = new RectangleF(rect.X, rect.Y, newWidth, rect.Height);
                retval[1] = new RectangleF(rect.X + newWidth + seperator, rect.Y, newWidth, rect.Height);
            }
            else
            {
                float newHeight = (rect.Height - seperator) / 2;
                retval[0] = new RectangleF(rect.X, rect.Y, rect.Width, newHeight);
                retval[1] = new RectangleF(rect.X, rect.Y + newHeight + seperator, rect.Width, newHeight);
            }
            return retval;
        }

        /// <summary>
        /// Gets the Location where the ToString() should be drawn.
        /// It will trim the string if it is too long.
        /// </summary>
        public static PointF GetTextPositions(Graphics g, Rectangle rect, ref string sToString, Font Font, out RectangleF diagramRect, out bool vertical,
            int MinVerticalBarSize, int MinVerticalBarWidth)
        {
            diagramRect = RectangleF.Empty;
            vertical = true;
            float textX;
            float textY;
            SizeF textsize = g.MeasureString(sToString, Font);

            // Trim string if it does not fit
            if (textsize.Width > rect.Width)
            {
                // When the text is too wide, the string is cut to the characters that fit on one
                // unwrapped line within rect, and textsize is re-measured for the trimmed text.
                StringFormat trimmingFormat = new StringFormat();
                trimmingFormat.Alignment = StringAlignment.Center;
                trimmingFormat.FormatFlags = trimmingFormat.FormatFlags | StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;
                int charsFitted;
                int linesFitted;
                textsize = g.MeasureString(sToString, Font, rect.Size, trimmingFormat, out charsFitted, out linesFitted);
                sToString = sToString.Substring(0, charsFitted);
            }

            // Now try to fit it VERTICALLY (if possible)
            vertical = (rect.Height - textsize.Height > MinVerticalBarSize);
            if (vertical)
            {
                // Centres the text horizontally, with a small right shift, and places it 3 units
                // above the bottom; the diagram fills the area above it, less a 3-unit gap.
                textX = (rect.Width - textsize.Width + 6) / 2;
                textY = rect.Height - textsize.Height - 3;
                diagramRect = new RectangleF(rect.X, rect.Y, rect.Width, textY - 3);
            }
            else
            {
                // In this case diagramRect stays Empty and vertical is false, which lets the
                // caller tell that nothing should be drawn.
                if (rect.Width - textsize.Width < MinVerticalBarWidth)
                {
                    // Neither horizontal nor vertical helps
                    // Return dummy and don't draw
                    return new PointF(rect.X, rect.Y);
                }
                // Try Horizontal layout
                textX = 3;
                textY = (rect.Height - textsize.Height + 3) / 2;
                diagramRect = new RectangleF(rect.X, rect.Y, rect.Width - 3, rect.Height);
            }

            return new PointF(rect.X + textX, rect.Y + textY);
        }

        public static void FillRectangle2ColorBlend(Graphics g, RectangleF rect, Color baseColor)
        {
            // Returns early on zero size, since LinearGradientBrush throws for an empty rectangle.
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }
            Color darkColor = baseColor;
            float percentOfLight = 0.23f;
            // lightColor is 23% of the way to white and lighter is 55.2% of the way. lighterDark
            // subtracts the same base-to-light difference from lighter, clamped per channel, so
            // the top band fades by the same step as the bottom band.
            Color lightColor = PaintUtils.InterpolateColors(baseColor, Color.White, percentOfLight);

            // Calculate Darken light color
            int[] diff = new int[] 
			{
				lightColor.R-darkColor.R, lightColor.G-darkColor.G, lightColor.B-darkColor.B
			};

            Color lighter = InterpolateColors(baseColor, Color.White, percentOfLight * 2.4f);
            Color lighterDark = Color.FromArgb(PaintUtils.ToByte(lighter.R - diff[0]),
                PaintUtils.ToByte(lighter.G - diff[1]), PaintUtils.ToByte(lighter.B - diff[2]));

            // Split in two rectangles one very white and one darkly colored
            // Rect 1: Upper 33% ala white
            RectangleF rect1 = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);
            // The top third is filled lighter→lighterDark and the rest baseColor→lightColor.
            // rect2's top offset is truncated to whole units.
            RectangleF rect2 = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3f), rect.Width, 2 * rect.Height / 3);

            using (LinearGradientBrush grbrush = new LinearGradientBrush(rect1, lighter, lighterDark, LinearGradientMode.Vertical))
            {
                g.FillRectangle(grbrush, rect1);
            }
            using (LinearGradientBrush grbrush2 = new LinearGradientBrush(rect2, darkColor, lightColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(grbrush2, rect2);
            }
            return;
        }

        public static Color InterpolateColors(Color color1, Color color2, float percentage)
        {
            //interpolate r,g,b values sepparately
            int r1 = color1.R;
            int g1 = color1.G;
            int b1 = color1.B;

            int r2 = color2.R;
            int g2 = color2.G;
            int b2 = color2.B;

            // A percentage of 0 gives color1 and 1 gives color2. For example, R 100 toward 255 at
            // 0.23 gives 135.65, which rounds to 136. The result is opaque.
            byte nr = ToByte(r1 + (r2 - r1) * percentage);
            byte ng = ToByte(g1 + (g2 - g1) * percentage);
            byte nb = ToByte(b1 + (b2 - b1) * percentage);

            return Color.FromArgb(nr, ng, nb);
        }

        /// <summary>
        /// Helper to garantee within [0, 255] for colors
        /// </summary>
        public static byte ToByte(float p)
        {
            if (p < 0)
                return 0;
            if (p > 255)
                return 255;
            // Convert.ToByte rounds to the nearest integer, with halves going to even, rather than
            // truncating.
            return Convert.ToByte(p);
        }

        /// <summary>
        /// Returns a centered Rectangle inside a existing one.
        /// </summary>
        /// <param name="bounds">The container Rectangle</param>
        /// <param name="size">The size of the Rectangle to be centered</param>
        public static Rectangle CenterInRect(Rectangle bounds, Size size)
        {
            int diff_x = (bounds.Width - size.Width) / 2;
            int diff_y = (bounds.Height - size.Height) / 2;
            // Offsets are clamped to zero and the size to bounds, so an oversized dimension is
            // pinned to the bounds edge. For example, bounds of 100x50 and a size of 40x80 give an
            // offset of (30,0) and a size of 40x50.
            diff_x = Math.Max(0, diff_x);
            diff_y = Math.Max(0, diff_y);

            return new Rectangle(bounds.X + diff_x, bounds.Y + diff_y,
                Math.Min(bounds.Width, size.Width),
                Math.Min(bounds.Height, size.Height));
        }
    }
}
