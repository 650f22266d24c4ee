/*
 * Static colour and layout helpers for owner-drawn controls. ColGrad blends two colours channel by
 * channel, and Assure255 clamps each blended channel into a byte. DrawColorBackground builds a
 * two-band vertical gradient from these. The rectangle helpers split an area in two, centre an
 * icon, or place a label, and DrawText also hands back the space left for other drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalnoRix.RegMasterUI.CLZ
{
    class RenderingHelper
    {
        public RenderingHelper()
        {
        }
        /// <summary>
        /// Weighted average with B counting twice. For example, A.R=0 and B.R=255 give
        /// (0+510)/3=170. Alpha is not carried over, so the result is fully opaque.
        /// </summary>
        public static Color MixColor(Color A, Color B)
        {
            int X = (A.R + 2 * B.R) / 3;
            int Y = (A.G + 2 * B.G) / 3;
            int Z = (A.B + 2 * B.B) / 3;
            return Color.FromArgb(X, Y, Z);
        }

        /// <summary>
        /// Splits the rectangle into two equal segments separated by the given space.
        /// </summary>
        /// <param name="source">Original Rectangle</param>
        /// <param name="space">Space between two rectangle</param>
        /// <param name="verticalAlign">The vertical alignment</param>
        /// <returns>The bounds of first and second rectangle segment</returns>
        public static RectangleF[] DistributeRect(RectangleF source, float space, bool verticalAlign)
        {
            RectangleF[] segment = new RectangleF[2];
            // True puts the halves side by side, so the width is split. For example, width 100
            // with space 10 gives two 45-wide parts, the second starting at X+55.
            if (verticalAlign)
            {
                float width = (source.Width - space) / 2;
                segment[0] = new RectangleF(source.X, source.Y, width, source.Height);
                segment[1] = new RectangleF(source.X + width + space, source.Y, width, source.Height);
            }
            else
            {
                float height = (source.Height - space) / 2;
                segment[0] = new RectangleF(source.X, source.Y, source.Width, height);
                segment[1] = new RectangleF(source.X, source.Y + height + space, source.Width, height);
            }
            return segment;
        }

        /// <summary>
        /// Returns the absolute point for the text. If the text is wider than rect, it is cut in
        /// place to the characters that fit on one line. When the height left under the text
        /// exceeds neededHeight, the text sits centred near the bottom and relativeBounds is the
        /// band above it. Otherwise the text sits at the left, vertically centred. For example,
        /// rect 100x60, text 40x15 and neededHeight 30 give 45&gt;30, so x=(100-40+6)/2=33, y=42
        /// and relativeBounds height 39.
        /// </summary>
        public static PointF DrawText(Graphics graphics, Rectangle rect, ref string text, Font labelFont, out RectangleF relativeBounds, out bool bottomPos, int neededHeight, int neededWidth)
        {
            relativeBounds = RectangleF.Empty;
            bottomPos = true;
            float x, y;
            SizeF textSize = graphics.MeasureString(text, labelFont);
            if (textSize.Width > rect.Width)
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoFontFallback;
                int linesFilled;
                int charsFitted;
                textSize = graphics.MeasureString(text, labelFont, rect.Size, sf, out charsFitted, out linesFilled);
                text = text.Substring(0, charsFitted);
            }
            bottomPos = rect.Height - textSize.Height > neededHeight;
            if (bottomPos)
            {
                x = (rect.Width - textSize.Width + 6) / 2;
                y = rect.Height - textSize.Height - 3;
                relativeBounds = new RectangleF(rect.X, rect.Y, rect.Width, y - 3);
            }
            else
            {
                // Too little width is left beside the text, so the method returns rect's corner
                // with relativeBounds still Empty and bottomPos false.
                if ((rect.Width - textSize.Width) < neededWidth)
                    return new PointF(rect.X, rect.Y);
                x = 3f;
                y = (rect.Height - textSize.Height + 3) / 2;
                relativeBounds = new RectangleF(rect.X, rect.Y, rect.Width - 3, rect.Height);
            }
            return new PointF(rect.X + x, rect.Y + y);
        }
        public static void DrawColorBackground(Graphics g, RectangleF rect, Color flushColor)
        {
            // A zero-sized rectangle would make a degenerate gradient brush, so it returns before
            // any brush is made.
            if (rect.Width == 0 || rect.Height == 0) return;

            Color startColor = flushColor;
            float blendValue = 0.23f;
            Color gradientStart = RenderingHelper.ColGrad(flushColor, Color.White, blendValue);
            // gradientEnd is gradientMiddle pushed back by the same step that separates flushColor
            // from gradientStart. For example, R=100 gives start 136 (23% toward white), step 36,
            // middle 186 (55.2% toward white) and end 150.
            int[] diffVecor = new int[3] { gradientStart.R - startColor.R, gradientStart.G - startColor.G, gradientStart.B - startColor.B };
            Color gradientMiddle = RenderingHelper.ColGrad(flushColor, Color.White, blendValue * 2.4f);
            Color gradientEnd = Color.FromArgb((int)RenderingHelper.Assure255(gradientMiddle.R - diffVecor[0]), (int)RenderingHelper.Assure255(gradientMiddle.G - diffVecor[1]), (int)RenderingHelper.Assure255(gradientMiddle.B - diffVecor[2]));

            RectangleF r1 = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);
            // The top is offset by the integer part of a third while r1 keeps the fractional
            // height, so the bands meet or overlap by under a pixel rather than leaving a gap.
            RectangleF r2 = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3), rect.Width, 2 * rect.Height / 3);

            //draw upper 1/3 of rect (light to dark flush
            using (LinearGradientBrush br = new LinearGradientBrush(r1, gradientMiddle, gradientEnd, LinearGradientMode.Vertical))
            {
                g.FillRectangle(br, r1);
            }
            //draw lower 2/3 (flush to light flush)
            using (LinearGradientBrush br = new LinearGradientBrush(r2, startColor, gradientStart, LinearGradientMode.Vertical))
            {
                g.FillRectangle(br, r2);
            }
        }
        /// <summary>
        /// Linear interpolation per channel. A value of 0 gives start and 1 gives end. Results past
        /// either end are clamped by Assure255, and alpha is dropped.
        /// </summary>
        public static Color ColGrad(Color start, Color end, float value)
        {
            //now do the interpolation
            int rBase = start.R;
            int gBase = start.G;
            int bBase = start.B;
            int rGrad = end.R;
            int gGrad = end.G;
            int bGrad = end.B;
            byte rResult = Assure255(rBase + ((rGrad - rBase) * value));
            byte gResult = Assure255(gBase + ((gGrad - gBase) * value));
            byte bResult = Assure255(bBase + ((bGrad - bBase) * value));
            return Color.FromArgb(rResult, gResult, bResult);
        }
        /// <summary>
        /// Clamps to 0..255, then Convert.ToByte rounds to the nearest integer instead of
        /// truncating.
        /// </summary>
        public static byte Assure255(float val)
        {
            if (val < 0) return 0;
            if (val > 255) return 255;
            return Convert.ToByte(val);
        }
        public static Rectangle CenterIcon(Rectangle bounds, Size iconSize)
        {
            // For example, bounds 10x10 at (5,5) with a 16x16 icon give x=-3, which is clamped to
            // 0. The result is (5,5,10,10), so the icon is shrunk to fit inside bounds.
            int x = (bounds.Width - iconSize.Width) / 2;
            int y = (bounds.Height - iconSize.Height) / 2;
            // Force anything off the left or top of bounds to be 0 (before adding Top/Left).
            x = Math.Max(0, x);
            y = Math.Max(0, y);
            return new Rectangle(bounds.X + x, bounds.Y + y, Math.Min(bounds.Width, iconSize.Width), Math.Min(bounds.Height, iconSize.Height));
        }
    }
}
