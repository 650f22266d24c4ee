/*
 * Provides the grid column that builds install-button cells and republishes their presses as an
 * InstallCellButtonClick event carrying the store item. It also holds a stateless helper for
 * drawing rounded shapes and converting between RGB and HSV. Setting SBAInstallCell as the
 * template lets each row's cell reach this column through OwningColumn and call
 * OnInstallCellButtonClick. The cell uses ColorToHSV and FromHSV together to brighten a colour.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Interoperability;
using CalnoRix.NativeMethods;
using CalnoRix.ZalriVio.UI;
using System.Drawing;
using ZalriVio.Workspaces.Common.UI.Layout.VisualElements;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using System.Drawing.Drawing2D;
using ZalriVio.Workspaces.Common.UI.SupportZalriVioRssFeeds;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class SBAInstallColumn : DataGridViewButtonColumn
    {
        /// <summary>
        /// Backing delegate for the explicit event accessors; OnInstallCellButtonClick invokes it
        /// directly.
        /// </summary>
        private EventHandler<SBAInstallCellButtonClickEventArgs> installCellButtonClick;

        public SBAInstallColumn()
        {
            CellTemplate = new SBAInstallCell();
            FlatStyle = FlatStyle.Flat;
            NewItemLableFont = new System.Drawing.Font("Kristen ITC", 8.25F, FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        }

        public event EventHandler<SBAInstallCellButtonClickEventArgs> InstallCellButtonClick
        {
            add { installCellButtonClick += value; }
            remove { installCellButtonClick -= value; }
        }

        /// <summary>
        /// Called by the cells; with no subscribers nothing happens, otherwise each call sends new
        /// event args holding the item, with this column as sender.
        /// </summary>
        internal void OnInstallCellButtonClick(SBAStoreItem item)
        {
            if (installCellButtonClick != null)
            {
                installCellButtonClick(this, new SBAInstallCellButtonClickEventArgs { Item = item });
            }
        }

        public Font NewItemLableFont { get; set; }
    }

    internal class DrawingHelper
    {
        /// <summary>
        /// Shrinks r by the pen width rounded up so the outline stays inside it, then fills with b
        /// and strokes with p, each only when non-null. d is the size of each corner's arc square,
        /// so the corner radius is d/2. The previous smoothing mode is restored afterwards.
        /// </summary>
        public static void DrawRoundedRectangle(Graphics graphics, RectangleF r, int d, Pen p, Brush b)
        {
            int dx = p == null ? 0 : (int)Math.Ceiling(p.Width);
            r = RectangleF.Inflate(r, -dx, -dx);
            if (p != null)
            {
                p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            }

            SmoothingMode smooth = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            using (GraphicsPath gp = new GraphicsPath())
            {
                // The arcs run clockwise from the top-left corner, and CloseAllFigures joins them
                // with straight edges.
                gp.AddArc(r.X, r.Y, d, d, 180, 90);
                gp.AddArc(r.X + r.Width - d, r.Y, d, d, 270, 90);
                gp.AddArc(r.X + r.Width - d, r.Y + r.Height - d, d, d, 0, 90);
                gp.AddArc(r.X, r.Y + r.Height - d, d, d, 90, 90);
                gp.CloseAllFigures();
                if (b != null)
                    graphics.FillPath(b, gp);
                if (p != null) 
                    graphics.DrawPath(p, gp);
            }
            graphics.SmoothingMode = smooth;
        }

        /// <summary>
        /// Hue comes from Color.GetHue in degrees; saturation is 1 minus min/max (0 for black), and
        /// value is the largest channel over 255. For example, (255,128,0) gives saturation 1 and
        /// value 1.
        /// </summary>
        public static void ColorToHSV(Color color, out double hue, out double saturation, out double value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            hue = color.GetHue();
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }

        /// <summary>
        /// hi picks the 60-degree hue sector and f the fraction into it. For hue 30, saturation 1
        /// and value 0.5: hi 0, f 0.5, v 128, p 0, t 64, giving (128,64,0). Value must stay within
        /// 0 to 1, which ChangeColorBrightness ensures by clamping.
        /// </summary>
        public static Color FromHSV(double hue, double saturation, double value)
        {
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);

            value = value * 255; 
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            if (hi == 0)
                return Color.FromArgb(255, v, t, p);
            else if (hi == 1)
                return Color.FromArgb(255, q, v, p);
            else if (hi == 2)
                return Color.FromArgb(255, p, v, t);
            else if (hi == 3)
                return Color.FromArgb(255, p, q, v);
            else if (hi == 4)
                return Color.FromArgb(255, t, p, v);
            else
                return Color.FromArgb(255, v, p, q);
        }
    }
}
