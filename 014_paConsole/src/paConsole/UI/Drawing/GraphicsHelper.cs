/*
 * GDI+ helpers: drawing a filled or outlined rounded rectangle and converting colors between RGB
 * and HSV. The two HSV methods are meant to invert each other, with hue in degrees and saturation
 * and value from 0 to 1.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace paConsole.UI.Drawing
{
    internal class GraphicsHelper
    {
        /// <summary>
        /// Shrinks the bounds by the pen width rounded up on every side, so a 1.5 pen trims 2 per
        /// side and 4 in total. It sets round caps on the caller's pen, which stays changed
        /// afterwards. Arcs go clockwise from the top-left corner, and the graphics smoothing mode
        /// is restored after drawing.
        /// </summary>
        public static void DrawRoundedRectangle( Graphics graphics,  RectangleF bounds,  int diameter, Pen pen,  Brush brush)
        {
            int penWidth  = pen == null ? 0 : (int)Math.Ceiling(pen.Width);
            bounds = RectangleF.Inflate(bounds, -penWidth, -penWidth);
            if (pen != null)
            {
                pen.StartCap = pen.EndCap = LineCap.Round;
            }
            SmoothingMode oldSmoothingMode  = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(bounds.X, bounds.Y, diameter, diameter, 180, 90);
                path.AddArc(bounds.X + bounds.Width - diameter, bounds.Y, diameter, diameter, 270, 90);
                path.AddArc(bounds.X + bounds.Width - diameter, bounds.Y + bounds.Height - diameter, diameter, diameter, 0, 90);
                path.AddArc(bounds.X, bounds.Y + bounds.Height - diameter, diameter, diameter, 90, 90);
                path.CloseAllFigures();
                if (brush != null)
                {
                    graphics.FillPath(brush, path);
                }
                if (pen != null)
                {
                    graphics.DrawPath(pen, path);
                }
            }
            graphics.SmoothingMode = oldSmoothingMode;
        }
        /// <summary>
        /// Hue comes from Color.GetHue in degrees; saturation is 1 - min/max (0 for black), and
        /// value is the largest channel over 255.
        /// </summary>
        public static void ColorToHsv( Color color, out double hue, out double saturation, out double value)
        {
            int max  = Math.Max(color.R, Math.Max(color.G, color.B));
            int min  = Math.Min(color.R, Math.Min(color.G, color.B));
            hue = color.GetHue();
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max/255d;
        }
        /// <summary>
        /// Picks one of six 60-degree hue sectors and builds channels from v, p, q and t, with
        /// Convert.ToInt32 rounding. Hue 120, saturation 1 and value 1 give sector 2 and fraction
        /// 0, so v is 255 and p and t are 0: pure green. Hue 360 wraps to sector 0.
        /// </summary>
        public static Color HsvToColor( double hue,  double saturation,  double value)
        {
            int sector  = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double fraction  = (hue/60) - Math.Floor(hue / 60);
            value *= 255;
            int v  = Convert.ToInt32(value);
            int p  = Convert.ToInt32(value*(1-saturation));
            int q  = Convert.ToInt32(value*(1-fraction*saturation));
            int t  = Convert.ToInt32(value*(1-(1-fraction)*saturation));
            if (sector == 0)
            {
                return Color.FromArgb(255, v, t, p);
            }
            if (sector == 1)
            {
                return Color.FromArgb(255, q, v, p);
            }
            if (sector == 2)
            {
                return Color.FromArgb(255, p, v, t);
            }
            if (sector == 3)
            {
                return Color.FromArgb(255, p, q, v);
            }
            if (sector == 4)
            {
                return Color.FromArgb(255, t, p, v);
            }
            return Color.FromArgb(255, v, p, q);
        }
    }
}
