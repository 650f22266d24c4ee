/*
 * Static helpers for owner-drawn painting: color mixing, rectangle halving and centering, caption
 * placement with truncation, and a gradient backdrop. PointF returns where to draw the caption. It
 * sets needBlur when more than minTextHeight rows remain, and sets textRect to the area above the
 * text. BlurBackground fills a rectangle with two gradient bands, whose colors SpecWork derives by
 * blending toward white. Constrain clamps and rounds every blended channel, and nothing is stored
 * between calls.
 */
using paConsole.UI.ClientMetrics.TrialLicenseDialogs.TrialLicense;
using Syncfusion.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI
{
    internal class TrialRDXLicenseMetroHelper
    {
        public TrialRDXLicenseMetroHelper()
        {
        }

        /// <summary>
        /// Each channel is two-thirds foreColor and one-third backColor, truncated. For example, a
        /// back of (90,90,90) and a fore of (0,0,0) give (30,30,30).
        /// </summary>
        public static Color CalcPostpressedBackColor(Color backColor, Color foreColor)
        {
            int red = (backColor.R + 2 * foreColor.R) / 3;
            int green = (backColor.G + 2 * foreColor.G) / 3;
            int blue = (backColor.B + 2 * foreColor.B) / 3;

            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Returns exactly two halves separated by padding, and the vertical split works on the
        /// width. For example, width 101 with padding 1 gives two halves 50 wide, the second at
        /// X+51.
        /// </summary>
        public static RectangleF[] Split(RectangleF rect, float padding, bool isVert)
        {
            var rects = new RectangleF[2];

            if (isVert)
            {
                float width = (rect.Width - padding) / 2;

                rects[0] = new RectangleF(rect.X, rect.Y, width, rect.Height);
                rects[1] = new RectangleF(rect.X + width + padding, rect.Y, width, rect.Height);
            }
            else
            {
                float height = (rect.Height - padding) / 2;

                rects[0] = new RectangleF(rect.X, rect.Y, rect.Width, height);
                rects[1] = new RectangleF(rect.X, rect.Y + height + padding, rect.Width, height);
            }

            return rects;
        }

        /// <summary>
        /// caption is passed by ref: when it is too wide it comes back truncated, and the returned
        /// point and textRect are computed for that shortened string.
        /// </summary>
        public static PointF PointF(Graphics g, Rectangle rect, ref string caption, Font f,
            out RectangleF textRect, out bool needBlur, int minTextHeight, int minTextIndent)
        {
            textRect = RectangleF.Empty;
            needBlur = true;

            float x;
            float y;

            SizeF size = g.MeasureString(caption, f);

            if (size.Width > rect.Width)
            {
                var stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;

                size = g.MeasureString(caption, f, rect.Size, stringFormat, out int charactersFit,
                    out int linesFilled);
                caption = caption.Substring(0, charactersFit);
            }

            // The comparison is strict. With a rect height of 50, a text height of 20 and
            // minTextHeight 30, the slack equals the limit and needBlur is false.
            needBlur = rect.Height - size.Height > minTextHeight;

            if (needBlur)
            {
                // Move the text up, if there is more space than MinTextHeight
                x = (rect.Width - size.Width + 6) / 2; // corrected by spacing
                // Leaves a 3-pixel gap under the text, and another 3 pixels between textRect and
                // the top of the text.
                y = rect.Height - size.Height - 3; // to leaving space

                // Find the text area
                textRect = new RectangleF(rect.X, rect.Y, rect.Width, y - 3);
            }
            else
            {
                // Returning early leaves textRect Empty and needBlur false.
                if ((rect.Width - size.Width) < minTextIndent)
                {
                    return new PointF(rect.X, rect.Y);
                }

                x = 3;
                // The text has a left inset of 3, and textRect is narrowed by the same 3 on the
                // right.
                y = (rect.Height - size.Height + 3) / 2;

                // Find the text area
                textRect = new RectangleF(rect.X, rect.Y, rect.Width - 3, rect.Height);
            }

            return new PointF(rect.X + x, rect.Y + y);
        }

        /// <summary>
        /// For a background of (200,200,200): topColor is 213, the step is 13, midColor is 230 and
        /// botColor is 217. The top third fades from 230 to 217 and the rest from 200 to 213.
        /// </summary>
        public static void BlurBackground(Graphics g, RectangleF rect, Color blackgroundColor)
        {
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }

            Color blkColor = blackgroundColor;
            float f = 0.23f;

            Color topColor = SpecWork(blackgroundColor, Color.White, f);
            
            // This is the per-channel step from the background to topColor, which is later
            // subtracted from midColor to get botColor.
            int[] fix = new int[3] //fix range between blkcolor and blurred color
            {
                topColor.R - blkColor.R,
                topColor.G - blkColor.G,
                topColor.B - blkColor.B
            };

            Color midColor = SpecWork(blackgroundColor, Color.White, f * 2.4f); // Calc Mid
            Color botColor = Color.FromArgb(Constrain(midColor.R - fix[0]),
                Constrain(midColor.G - fix[1]),
                Constrain(midColor.B - fix[2]));

            var rectTop = new RectangleF(rect.Left, rect.Top,
                rect.Width, rect.Height / 3f);
            // The int cast snaps the top of the lower band to a whole pixel.
            var rectBtm = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3f),
                rect.Width, 2f * rect.Height / 3f);

            using (var blurBrush =
                new System.Drawing.Drawing2D.LinearGradientBrush(rectTop, midColor, botColor,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                g.FillRectangle(blurBrush, rectTop);
            }

            using (var blkIntPtrensity =
                new System.Drawing.Drawing2D.LinearGradientBrush(rectBtm, blkColor, topColor,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                g.FillRectangle(blkIntPtrensity, rectBtm);
            }
        }

        /// <summary>
        /// Interpolates linearly from clr1 toward clr2 by f. Color.FromArgb with three values makes
        /// the result opaque.
        /// </summary>
        public static Color SpecWork(Color clr1, Color clr2, float f)
        {
            int cr1, cg1, cb1, cr2, cg2, cb2;
            cr1 = clr1.R;
            cg1 = clr1.G;
            cb1 = clr1.B;
            cr2 = clr2.R;
            cg2 = clr2.G;
            cb2 = clr2.B;

            byte cr = Constrain(cr1 + (cr2 - cr1) * f);
            byte cg = Constrain(cg1 + (cg2 - cg1) * f);
            byte cb = Constrain(cb1 + (cb2 - cb1) * f);
            return Color.FromArgb(cr, cg, cb);
        }


        /// <summary>
        /// Out-of-range values clamp to 0 or 255, and in-range values round to the nearest integer,
        /// with ties going to even.
        /// </summary>
        public static byte Constrain(float i)
        {
            if (i < 0)
            {
                return 0;
            }

            if (i > 255)
            {
                return 255;
            }

            return System.Convert.ToByte(i);
        }

        /// <summary>
        /// Negative slack is clamped to a zero offset and the size to r's, so the result stays
        /// within r's width and height from its corner.
        /// </summary>
        public static Rectangle CenterRect(Rectangle r, Size s)
        {
            int dw = (r.Width - s.Width) / 2;
            int dh = (r.Height - s.Height) / 2;

            dw = Math.Max(0, dw);
            dh = Math.Max(0, dh);

            return new Rectangle(r.X + dw, r.Y + dh,
                Math.Min(r.Width, s.Width), Math.Min(r.Height, s.Height));
        }
    }
}
