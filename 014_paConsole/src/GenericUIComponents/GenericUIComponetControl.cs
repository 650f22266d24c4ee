/*
 * Small helpers for the generic UI controls. ValueTextItem pairs a typed value with display text,
 * which ToString returns so list controls show the text, plus an Enabled flag that starts true.
 * DrawingUtilities draws a rounded rectangle with optional fill and outline, and converts colors
 * between RGB and HSV. In HSV, hue is in degrees and saturation and value run from 0 to 1.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace GenericUIComponents
{
    class ValueTextItem<T>
    {
        // Fields
        private T m_value;
        private string m_text;
        private bool m_enabled;

        // Methods
        public ValueTextItem(T value, string text)
        {
            this.Value = value;
            this.Text = text;
            this.Enabled = true;
        }

        public override string ToString()
        {
            return this.Text;
        }

        // Properties
        public bool Enabled
        {
            get
            {
                return this.m_enabled;
            }
            set
            {
                this.m_enabled = value;
            }
        }

        public string Text
        {
            get
            {
                return this.m_text;
            }
            set
            {
                this.m_text = value;
            }
        }

        public T Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                this.m_value = value;
            }
        }
    }

    class DrawingUtilities
    {
        public static void DrawRoundedRectangle(Graphics graphics, RectangleF bounds, int radius, Pen pen, Brush brush)
        {
            // Each side is pulled in by the pen width rounded up, so the outline stays inside the
            // given bounds; a 1.5 pen on a 100-wide rectangle leaves 96.
            int num = (pen == null) ? 0 : ((int)Math.Ceiling((double)pen.Width));
            bounds = RectangleF.Inflate(bounds, (float)(-num), (float)(-num));
            if (pen != null)
            {
                // This changes the caller's pen, and the round caps remain after the method
                // returns.
                pen.StartCap = (pen.EndCap = System.Drawing.Drawing2D.LineCap.Round);
            }
            // The previous smoothing mode is saved so it can be restored after the anti-aliased
            // drawing.
            System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.SmoothingMode;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Radius is used as the side of each corner arc's bounding square, so the visible
                // curve radius is half of it. Arcs run clockwise from top-left, and
                // CloseAllFigures joins them with straight edges.
                path.AddArc(bounds.X, bounds.Y, radius, radius, 180f, 90f);
                path.AddArc((bounds.X + bounds.Width) - radius, bounds.Y, radius, radius, 270f, 90f);
                path.AddArc((bounds.X + bounds.Width) - radius, (bounds.Y + bounds.Height) - radius, radius, radius, 0f, 90f);
                path.AddArc(bounds.X, (bounds.Y + bounds.Height) - radius, radius, radius, 90f, 90f);
                path.CloseAllFigures();
                // The fill is drawn before the outline so the outline is not painted over.
                if (brush != null)
                {
                    graphics.FillPath(brush, path);
                }
                if (pen != null)
                {
                    graphics.DrawPath(pen, path);
                }
            }
            graphics.SmoothingMode = previousMode;
        }

        /// <summary>
        /// Value is the largest channel over 255, and saturation is 1 minus min/max, with 0 for
        /// black; hue comes from Color.GetHue. For RGB(200,100,50), value is about 0.784 and
        /// saturation is 1-50/200 = 0.75.
        /// </summary>
        public static void ColorToHsv(Color color, out double hue, out double saturation, out double value)
        {
            int num = Math.Max(color.R, Math.Max(color.G, color.B));
            int num2 = Math.Min(color.R, Math.Min(color.G, color.B));
            hue = color.GetHue();
            saturation = (num == 0) ? 0.0 : (1.0 - ((1.0 * ((double)num2)) / ((double)num)));
            value = ((double)num) / 255.0;
        }

        public static Color HsvToColor(double hue, double saturation, double value)
        {
            // Picks the 60-degree sector, 0 to 5, where hue 360 wraps to 0, then takes f, the
            // fractional position inside that sector.
            int num = Convert.ToInt32(Math.Floor((double)(hue / 60.0))) % 6;
            double num2 = (hue / 60.0) - Math.Floor((double)(hue / 60.0));
            // num3 is V, num4 is V(1-S), num5 is V(1-fS) and num6 is V(1-(1-f)S), each scaled to
            // 0-255. Each sector arranges them as R, G, B. For hue 90, S 1, V 1: sector 1 and f
            // 0.5 give (128,255,0).
            value *= 255.0;
            int num3 = Convert.ToInt32(value);
            int num4 = Convert.ToInt32((double)(value * (1.0 - saturation)));
            int num5 = Convert.ToInt32((double)(value * (1.0 - (num2 * saturation))));
            int num6 = Convert.ToInt32((double)(value * (1.0 - ((1.0 - num2) * saturation))));
            if (num == 0)
            {
                return Color.FromArgb(0xff, num3, num6, num4);
            }
            if (num == 1)
            {
                return Color.FromArgb(0xff, num5, num3, num4);
            }
            if (num == 2)
            {
                return Color.FromArgb(0xff, num4, num3, num6);
            }
            if (num == 3)
            {
                return Color.FromArgb(0xff, num4, num5, num3);
            }
            if (num == 4)
            {
                return Color.FromArgb(0xff, num6, num4, num3);
            }
            // Sector 5 lands here, as does any index outside 0 to 4.
            return Color.FromArgb(0xff, num3, num4, num5);
        }
    }
}
