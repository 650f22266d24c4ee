/*
 * Static drawing helpers for custom painting: blending and clamping colours, splitting or centring
 * rectangles, fitting a caption into a box, and painting a two-part vertical gradient.
 * GradientPanel builds its colours through InterpolateBetween, which clamps each channel through
 * ToByte. The other methods stand alone, and none of them keeps state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace A
{
    class ISV
    {
        /// <summary>
        /// Weights c2 twice as heavily as c1 in each channel, using integer division. For example,
        /// red 0 and 255 gives (0+510)/3 = 170. Alpha is dropped, so the result is opaque.
        /// </summary>
        public static Color MixColors(Color c1, Color c2)
        {
            int outRed = (int)((c1.R + 2 * c2.R) / 3);
            int outGreen = (int)((c1.G + 2 * c2.G) / 3);
            int outBlue = (int)((c1.B + 2 * c2.B) / 3);
            return Color.FromArgb(outRed, outGreen, outBlue);
        }

        /// <summary>
        /// Splits Area into two equal panes separated by a gap of splitter_distance. The panes sit
        /// side by side when the flag is true and are stacked otherwise. For example, width 100
        /// with a gap of 10 gives two panes 45 wide, the second starting at X+55.
        /// </summary>
        public static RectangleF[] GetSplitter(RectangleF Area, float splitter_distance, bool flg_verticalSplitter)
        {
            RectangleF[] pnl = new RectangleF[2];
            if (flg_verticalSplitter)
            {
                float width = (Area.Width - splitter_distance) / 2;

                pnl[0] = new RectangleF(Area.X, Area.Y, width, Area.Height);
                pnl[1] = new RectangleF(Area.X + width + splitter_distance, Area.Y, width, Area.Height);
            }
            else
            {
                float height = (Area.Height - splitter_distance) / 2;

                pnl[0] = new RectangleF(Area.X, Area.Y, Area.Width, height);
                pnl[1] = new RectangleF(Area.X, Area.Y + height + splitter_distance, Area.Width, height);
            }

            return pnl;
        }

        /// <summary>
        /// Truncates text in place to what fits on one line of rect, then chooses a layout. If the
        /// leftover height exceeds iSpaceLeft, the text goes at the bottom and rectangle covers the
        /// room above it; otherwise the text goes at the left, centred vertically. For example,
        /// rect 100x50, text 40x12 and iSpaceLeft 20 give 38 &gt; 20, so x = (60+6)/2 = 33, y = 35,
        /// and rectangle is 32 high.
        /// </summary>
        public static PointF Aling_NewText(Graphics graph, Rectangle rect, ref string text, Font font, out RectangleF rectangle, out bool flg_vertical, int iSpaceLeft, int iMinWidth)
        {
            rectangle = RectangleF.Empty;
            flg_vertical = true;
            float p_x;
            float p_y;


            SizeF sizeText = graph.MeasureString(text, font);
            if (sizeText.Width > rect.Width)
            {
                StringFormat fmt = new StringFormat();
                fmt.Alignment = StringAlignment.Center;
                fmt.FormatFlags = fmt.FormatFlags | StringFormatFlags.NoWrap | StringFormatFlags.NoFontFallback;
                int index;
                int lines;
                // Measuring with NoWrap inside rect.Size reports in index how many characters fit,
                // and that count becomes the new length of text.
                sizeText = graph.MeasureString(text, font, rect.Size, fmt, out index, out lines);
                text = text.Substring(0, index);
            }


            flg_vertical = ((rect.Height - sizeText.Height) > iSpaceLeft);

            if (flg_vertical)
            {
                p_x = ((rect.Width - sizeText.Width) + 6) / 2;
                p_y = rect.Height - sizeText.Height - 3;
                rectangle = new RectangleF(rect.X, rect.Y, rect.Width, p_y - 3);
            }
            else
            {
                // When too little width remains beside the text, this returns rect's corner, with
                // rectangle still Empty and flg_vertical false.
                if ((rect.Width - sizeText.Width) < iMinWidth)
                    return new PointF(rect.X, rect.Y);
                p_x = 3;
                p_y = ((rect.Height - sizeText.Height) + 3) / 2;
                rectangle = new RectangleF(rect.X, rect.Y, rect.Width - 3, rect.Height);
            }

            return new PointF(rect.X + p_x, rect.Y + p_y);
        }

        /// <summary>
        /// Fills the top third with a gradient between two lightened colours, and the lower two
        /// thirds from backColor to a tone 23 percent lighter. startColor is the 55 percent lighter
        /// tone shifted back by that same per-channel step, clamped to 0..255.
        /// </summary>
        public static void GradientPanel(Graphics graph, RectangleF rect, Color backColor)
        {
            if (rect.Width == 0 || rect.Height == 0) return;
            Color colorTop = backColor;
            float PH = .23f;
            Color colorBorder = InterpolateBetween(backColor, Color.White, PH);
            int[] D = { colorBorder.R - colorTop.R, colorBorder.G - colorTop.G, colorBorder.B - colorTop.B };
            Color colorBottom = InterpolateBetween(backColor, Color.White, PH * 2.4f);
            Color startColor = Color.FromArgb(ToByte(colorBottom.R - D[0]), ToByte(colorBottom.G - D[1]), ToByte(colorBottom.B - D[2]));

            RectangleF rectTop = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);
            // The top offset is truncated to whole pixels, so the bottom band can start up to a
            // pixel above the end of the top band.
            RectangleF rectBottom = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3), rect.Width, 2 * rect.Height / 3);
            using (var brush = new LinearGradientBrush(rectTop, colorBottom, startColor, LinearGradientMode.Vertical))
            {
                graph.FillRectangle(brush, rectTop);
            }
            using (var brush = new LinearGradientBrush(rectBottom, colorTop, colorBorder, LinearGradientMode.Vertical))
            {
                graph.FillRectangle(brush, rectBottom);
            }
        }

        /// <summary>
        /// Linear blend per channel: amt 0 gives min and amt 1 gives max. Values outside that range
        /// extrapolate and are then clamped by ToByte. Alpha is not carried over.
        /// </summary>
        public static Color InterpolateBetween(Color min, Color max, float amt)
        {

            int minR = min.R;
            int minG = min.G;
            int minB = min.B;

            int maxR = max.R;
            int maxG = max.G;
            int maxB = max.B;

            byte r = ToByte((minR + (maxR - minR) * amt));
            byte g = ToByte((minG + (maxG - minG) * amt));
            byte b = ToByte((minB + (maxB - minB) * amt));

            return Color.FromArgb(r, g, b);
        }


        /// <summary>
        /// Clamps to 0..255 before converting, so Convert.ToByte, which rounds to nearest, cannot
        /// overflow.
        /// </summary>
        public static byte ToByte(float f)
        {
            f = Math.Min(f, 255.0f);
            f = Math.Max(f, 0.0f);
            return Convert.ToByte(f);
        }

        /// <summary>
        /// Centres a box of size dest inside rect, shrunk to fit. For example, rect 100x40 at the
        /// origin with dest 16x16 gives (42, 12, 16, 16). A dest larger than rect starts at rect's
        /// corner.
        /// </summary>
        public static Rectangle AlignRectangle(Rectangle rect, Size dest)
        {
            int dx = (rect.Width - dest.Width) / 2;
            int dy = (rect.Height - dest.Height) / 2;

            dx = Math.Max(0, dx);
            dy = Math.Max(0, dy);

            return new Rectangle(rect.X + dx, rect.Y + dy, Math.Min(rect.Width, dest.Width), Math.Min(rect.Height, dest.Height));
        }
    }
}
