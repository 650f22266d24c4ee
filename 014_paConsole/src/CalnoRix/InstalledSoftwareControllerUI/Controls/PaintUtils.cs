/*
 * Static drawing helpers for custom-painted controls: color mixing, rectangle splitting and
 * centering, placing a text label next to a bar, and a two-band gradient fill. InterpolateColors
 * mixes RGB channels by a fraction, and ToByte clamps the mixed values into the 0–255 range.
 * FillRectangle2ColorBlend builds its gradient colors from those two methods. The methods keep no
 * state, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    class PaintUtils
    {
        /// <summary>
        /// Weighted mean that leans two thirds toward the second color; for example, R values 30
        /// and 90 give (30 + 180) / 3 = 70. Integer division truncates the result, and alpha is
        /// ignored, so the returned color is always opaque.
        /// </summary>
        public static Color GetAvgColor(Color one, Color two)
        {
            int r = (one.R + (2 * two.R)) / 3;
            int g = (one.G + (2 * two.G)) / 3;
            int b = (one.B + (2 * two.B)) / 3;

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Splits given rectangle into two by horizontal or vertical line. 
        /// Separator width is respected.
        /// </summary>
        /// <param name="rect">Rectangle that should be split.</param>
        /// <param name="seperator">Separator width</param>
        /// <param name="vertical">split direction</param>
        public static RectangleF[] SplitRectangle(RectangleF rect, float seperator, bool vertical)
        {
            RectangleF[] ret = new RectangleF[2];
            // When vertical is true the line is vertical and the halves sit side by side;
            // otherwise they are stacked. Each half gets (size − separator) / 2, with the gap
            // between them, so a width of 100 and a separator of 10 give halves at X 0 and X 55,
            // each 45 wide.
            if (vertical)
            {
                float width = (rect.Width - seperator) / 2;
                ret[0] = new RectangleF(rect.X, rect.Y, width, rect.Height);
                ret[1] = new RectangleF(rect.X + width + seperator, rect.Y, width, rect.Height);
            }
            else
            {
                float height = (rect.Height - seperator) / 2;
                ret[0] = new RectangleF(rect.X, rect.Y, rect.Width, height);
                ret[1] = new RectangleF(rect.X, rect.Y + height + seperator, rect.Width, height);
            }

            return ret;
        }

        /// <summary>
        /// Fits the label text into rect and chooses between two layouts, text below the bar or
        /// text at the left. It returns the text's draw origin and reports the area left for the
        /// diagram through diagramRect.
        /// </summary>
        public static PointF GetTextPositions(Graphics g, Rectangle rect, ref string sToString, Font Font, out RectangleF diagramRect, 
                                              out bool vertical, int MinVerticalBarSize, int MinVerticalBarWidth)
        {
            diagramRect = RectangleF.Empty;
            vertical = true;
            float x, y;

            SizeF sizeNeeded = g.MeasureString(sToString, Font);

            // A second measurement with NoWrap inside rect.Size reports how many characters fit,
            // and sToString is cut to that prefix, so the caller gets the shortened text back
            // through the ref parameter.
            if (sizeNeeded.Width > rect.Width)
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;

                int charsFitted, linesFillted;

                sizeNeeded = g.MeasureString(sToString, Font, rect.Size, sf, out charsFitted, out linesFillted);
                sToString = sToString.Substring(0, charsFitted);
            }

            // The vertical layout is chosen only when the height left after the text exceeds
            // MinVerticalBarSize; for example, a rect height of 60 and a text height of 14 leave
            // 46.
            vertical = rect.Height - sizeNeeded.Height > MinVerticalBarSize;

            if (vertical)
            {
                // The text is centred horizontally (with 6 added before halving) and placed 3
                // pixels above the bottom; the diagram takes the height above it, less another 3.
                x = ((rect.Width - sizeNeeded.Width)+6)/2;
                y = rect.Height - sizeNeeded.Height - 3;
                diagramRect = new RectangleF(rect.X, rect.Y, rect.Width, y - 3);
            }
            else
            {
                // If the width left beside the text is below MinVerticalBarWidth, the rect origin
                // is returned and diagramRect stays Empty.
                if (rect.Width - sizeNeeded.Width < MinVerticalBarWidth)
                {
                    return new PointF(rect.X, rect.Y);
                }
                x = 3;
                y = (rect.Height - sizeNeeded.Height+3)/2;
                diagramRect = new RectangleF(rect.X, rect.Y, rect.Width-3, rect.Height);
            }
            return new PointF(rect.X + x, rect.Y + y);

        }

        public static void FillRectangle2ColorBlend(Graphics g, RectangleF rect, Color baseColor)
        {
            
            // LinearGradientBrush throws for a zero-sized rectangle, so such rectangles return
            // before any brush is built.
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }

            Color colBase = baseColor;
            // tmpColor is the base color lightened 23% toward white, and diff holds that
            // lightening per channel; colEnd is then placed the same distance below colStart.
            float p = 0.23f;
            Color tmpColor = InterpolateColors(baseColor, Color.White, p);
            int[] diff = { tmpColor.R - colBase.R, tmpColor.G - colBase.G, tmpColor.B - colBase.B };

            // The top third fades from a color lightened 0.23 × 2.4 = 55.2% down by diff, and the
            // lower two thirds fade from the base color up to tmpColor. The top of the lower band
            // is truncated to a whole pixel.
            Color colStart = InterpolateColors(baseColor, Color.White, p * 2.4f);
            Color colEnd = Color.FromArgb(ToByte(colStart.R - diff[0]), ToByte(colStart.G - diff[1]), ToByte(colStart.B - diff[2]));

            RectangleF rectSmaller = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);
            RectangleF rectBigger = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3), rect.Width, 2*rect.Height/3);
            using (LinearGradientBrush brush = new LinearGradientBrush(rectSmaller, colStart, colEnd, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rectSmaller);
            }

            using (LinearGradientBrush brush = new LinearGradientBrush(rectBigger, colBase, tmpColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rectBigger);
            }
            
        }

        public static Color InterpolateColors(Color color1, Color color2, float percentage)
        {
            int startIntensityR = color1.R;
            int startIntensityG = color1.G;
            int startIntensityB = color1.B;

            int endIntensityR = color2.R;
            int endIntensityG = color2.G;
            int endIntensityB = color2.B;

            // Each channel moves linearly from color1 (percentage 0) to color2 (percentage 1); for
            // example, R 100 toward 255 at 0.23 gives 135.65, which becomes 136. Alpha is not
            // kept.
            byte nRed = ToByte(startIntensityR + (endIntensityR - startIntensityR) * percentage);
            byte nGreen = ToByte(startIntensityG + (endIntensityG - startIntensityG) * percentage);
            byte nBlue = ToByte(startIntensityB + (endIntensityB - startIntensityB) * percentage);

            return Color.FromArgb(nRed, nGreen, nBlue);
        }

        public static byte ToByte(float p)
        {
            // The value is clamped first because Convert.ToByte throws outside 0–255; values in
            // range are rounded to nearest, with ties going to even, rather than truncated.
            if (p < 0)
            {
                return 0;
            }
            if (p > 255)
            {
                return 255;
            }
            return Convert.ToByte(p);
        }

        public static Rectangle CenterInRect(Rectangle bounds, Size size)
        {
            // When size is larger than bounds on an axis, the offset is clamped to 0 and the
            // extent to the bounds; for example, a bounds width of 50 with a size width of 80
            // gives an X offset of 0 and a width of 50.
            int midDiffX = ((bounds.Width - size.Width) / 2);
            int midDiffY = ((bounds.Height - size.Height) / 2);
            // Make sure to never set negative x and y
            midDiffX = Math.Max(0, midDiffX);
            midDiffY = Math.Max(0, midDiffY);
            return new Rectangle(
                    bounds.X + midDiffX,
                    bounds.Y + midDiffY,
                    Math.Min(bounds.Width, size.Width),
                    Math.Min(bounds.Height, size.Height));
        }
    }
}
