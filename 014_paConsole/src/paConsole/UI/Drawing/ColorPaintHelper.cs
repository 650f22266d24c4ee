/*
 * Static color and layout helpers for custom painting: blending and interpolating RGB colors,
 * splitting and centering rectangles, placing a caption inside a box and filling a two-band glossy
 * gradient. FillGlossyRectangle builds its shades with InterpolateColor, and every channel
 * computed from floats goes through ClampToByte. Colors built here always have alpha 255, whatever
 * the inputs' alpha.
 */
using System;
using System.Linq;
using System.Drawing;


namespace paConsole.UI.Drawing
{
    internal class ColorPaintHelper
    {
        /// <summary>
        /// Weights the target twice as much as the source, with integer division truncating: source
        /// R 0 and target R 255 give (0 + 510) / 3 = 170.
        /// </summary>
        public static Color BlendTowards( Color source, Color target)
        {
            int red  = (source.R + 2 * target.R) / 3;
            int green  = (source.G + 2 * target.G) / 3;
            int blue  = (source.B + 2 * target.B) / 3;
            return Color.FromArgb(red, green, blue);
        }
        /// <summary>
        /// Returns two equal parts separated by the gap, side by side or stacked. For width 100 and
        /// gap 10 each part is 45 wide, and the second starts at X + 55.
        /// </summary>
        public static RectangleF[] SplitRectangle( RectangleF bounds,  float gap,  bool horizontal)
        {
            RectangleF[] parts = new RectangleF[2];
            if (horizontal)
            {
                float partWidth  = (bounds.Width - gap) / 2;
                parts[0] = new RectangleF(bounds.X, bounds.Y, partWidth, bounds.Height);
                parts[1] = new RectangleF(bounds.X + partWidth + gap, bounds.Y, partWidth, bounds.Height);
            }
            else
            {
                float partHeight  = (bounds.Height - gap) / 2;
                parts[0] = new RectangleF(bounds.X, bounds.Y, bounds.Width, partHeight);
                parts[1] = new RectangleF(bounds.X, bounds.Y + partHeight + gap, bounds.Width, partHeight);
            }
            return parts;
        }
        /// <summary>
        /// Chooses where to draw text inside bounds and may shorten it: when wider than bounds,
        /// text is cut to the characters that fit on one unwrapped line, which changes the caller's
        /// string. If more than minVerticalSpace is left below it, the text goes bottom-centred and
        /// remainingBounds is the area above. Otherwise it sits at the left, vertically centred. If
        /// the space beside it is also under minHorizontalSpace, it returns the top-left corner
        /// with empty remainingBounds and textBelow false. Example: bounds 100x50, text 40x12, min
        /// 20 gives 38 &gt; 20, offset (33, 35), remaining height 32.
        /// </summary>
        public static PointF GetTextLocation( Graphics graphics,  Rectangle bounds, ref string text,  Font font, out RectangleF remainingBounds, out bool textBelow,  int minVerticalSpace,  int minHorizontalSpace)
        {
            remainingBounds = RectangleF.Empty;
            textBelow = true;
            float offsetX, offsetY;
            SizeF textSize = graphics.MeasureString(text, font);
            if(textSize.Width > bounds.Width)
            {
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;
                int charactersFitted, linesFilled;
                textSize = graphics.MeasureString(text, font, bounds.Size, format, out charactersFitted, out linesFilled);
                text = text.Substring(0, charactersFitted);
            }
            textBelow = bounds.Height - textSize.Height > minVerticalSpace;
            if (textBelow)
            {
                offsetX = (bounds.Width - textSize.Width + 6) / 2;
                offsetY = bounds.Height - textSize.Height - 3;
                remainingBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, offsetY - 3);
            }
            else
            {
                if (bounds.Width - textSize.Width < minHorizontalSpace)
                {
                    return new PointF(bounds.X, bounds.Y);
                }
                offsetX = 3;
                offsetY = (bounds.Height - textSize.Height + 3) / 2;
                remainingBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width - 3, bounds.Height);
            }
            return new PointF(bounds.X + offsetX, bounds.Y + offsetY);
        }
        /// <summary>
        /// Paints a gloss: the top third runs from the color lightened 55.2 percent (0.23 x 2.4)
        /// toward white, down to that shade minus the 23 percent lightening step. The lower two
        /// thirds run from the base color to the 23 percent lighter one. The lower band's top is
        /// truncated to whole pixels, so for height 10 it starts 3 below the top.
        /// </summary>
        public static void FillGlossyRectangle( Graphics graphics,  RectangleF bounds,  Color color)
        {
            // LinearGradientBrush throws on a rectangle with zero width or height, so such bounds
            // paint nothing.
            if (bounds.Width == 0 || bounds.Height == 0)
            {
                return;
            }
            Color baseColor = color;
            float lightenFactor  = 0.23f;
            Color lightColor  = ColorPaintHelper.InterpolateColor(color, Color.White, lightenFactor);
            int[] difference  = { lightColor.R - baseColor.R, lightColor.G - baseColor.G, lightColor.B - baseColor.B };
            Color topColor  = ColorPaintHelper.InterpolateColor(color, Color.White, lightenFactor * 2.4f);
            Color topEndColor  = Color.FromArgb(ColorPaintHelper.ClampToByte(topColor.R - difference[0]), ColorPaintHelper.ClampToByte(topColor.G - difference[1]), ColorPaintHelper.ClampToByte(topColor.B - difference[2]));
            RectangleF topRect  = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 3);
            RectangleF bottomRect  = new RectangleF(bounds.Left, bounds.Top + (int)(bounds.Height / 3), bounds.Width, 2 * bounds.Height / 3);
            using (System.Drawing.Drawing2D.LinearGradientBrush topBrush = new System.Drawing.Drawing2D.LinearGradientBrush(topRect, topColor, topEndColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(topBrush, topRect);
            }
            using (System.Drawing.Drawing2D.LinearGradientBrush bottomBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bottomRect, baseColor, lightColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(bottomBrush, bottomRect);
            }
        }
        /// <summary>
        /// Moves each channel linearly from one color toward the other: amount 0 gives from, amount
        /// 1 gives to, and results outside 0-255 are clamped. For R 100 toward 255 at 0.23: 100 +
        /// 155 x 0.23 = 135.65, stored as 136.
        /// </summary>
        public static Color InterpolateColor( Color from,  Color to,  float amount)
        {
            int fromRed  = from.R;
            int fromGreen  = from.G;
            int fromBlue  = from.B;
            int toRed  = to.R;
            int toGreen  = to.G;
            int toBlue  = to.B;
            byte red  = ColorPaintHelper.ClampToByte(fromRed + (toRed - fromRed) * amount);
            byte green  = ColorPaintHelper.ClampToByte(fromGreen + (toGreen - fromGreen) * amount);
            byte blue  = ColorPaintHelper.ClampToByte(fromBlue + (toBlue - fromBlue) * amount);
            return Color.FromArgb(red, green, blue);
        }
        /// <summary>
        /// Values between the limits go through Convert.ToByte, which rounds to the nearest integer
        /// (halves to even) rather than truncating, so 135.65 becomes 136 and 2.5 becomes 2.
        /// </summary>
        public static byte ClampToByte( float value)
        {
            if (value < 0)
            {
                return 0;
            }
            if (value > 255)
            {
                return 255;
            }
            return Convert.ToByte(value);
        }
        /// <summary>
        /// Centres a size inside bounds; an oversize side gets offset 0 and is cut to the bounds.
        /// Bounds 100x50 with size 40x80 give offset (30, 0) and size 40x50.
        /// </summary>
        public static Rectangle CenterRectangle( Rectangle bounds,  Size size)
        {
            int offsetX  = (bounds.Width - size.Width) / 2;
            int offsetY  = (bounds.Height - size.Height) / 2;
            offsetX = Math.Max(0, offsetX);
            offsetY = Math.Max(0, offsetY);
            return new Rectangle(bounds.X + offsetX, bounds.Y + offsetY, Math.Min(bounds.Width, size.Width), Math.Min(bounds.Height, size.Height));
        }
    }
}
