/*
 * Custom-paints a SuperTabStrip by hooking its Paint event. Each paint fills the clip area with
 * BackColor, then fills each tab darkened on hover or lightened when selected, and draws its text
 * centred. Solid brushes are cached in a static dictionary keyed by ARGB value and shared by all
 * painters.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;

namespace paConsole.UI.ActionsUIComponents.SBA
{
    /// <summary>
    /// Supports painting on supertabstrip control
    /// </summary>
    public class TabStripPainter
    {
        /// <summary>
        /// Read on every paint, so a change takes effect at the next repaint.
        /// </summary>
        public Color BackColor = PaintUtils.HeaderGrayColor;
        public Color ForColor = Color.White;

        private SuperTabStrip m_stabStrip = null;
        public TabStripPainter(SuperTabStrip strip)
        {
            m_stabStrip = strip;
            m_stabStrip.Paint += somePanel_Paint;
        }

        static TabStripPainter()
        {
            m_CachedBrush = new Dictionary<int, Brush>();
        }
        private static Dictionary<int, Brush> m_CachedBrush;
        /// <summary>
        /// Keys by ToArgb, so a named colour and an equal ARGB value share one brush. Cached
        /// brushes are returned to callers and kept for the life of the process.
        /// </summary>
        public static Brush GetCachedBrush(Color c)
        {
            int v = c.ToArgb();
            Brush res;
            if (m_CachedBrush.TryGetValue(v, out res))
                return res;
            m_CachedBrush[v] = new SolidBrush(c);

            return m_CachedBrush[v];
        }

        private void somePanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(GetCachedBrush(BackColor), e.ClipRectangle);
            foreach (SuperTabItem item in m_stabStrip.Tabs)
            {
                Color bgColor = this.BackColor;

                // Hover is checked first, so a tab that is both selected and hovered is darkened
                // by 12% toward black.
                if (item.IsMouseOver)
                    bgColor = PaintUtils.InterpolateColors(bgColor, Color.Black, 0.12f);
                else if (item.IsSelected)
                    bgColor = PaintUtils.InterpolateColors(bgColor, Color.White, 0.12f);

                e.Graphics.FillRectangle(GetCachedBrush(bgColor), item.DisplayRectangle);
                Rectangle rc = item.DisplayRectangle;
                // Insets the text area by 3 pixels on each side.
                rc.Inflate(-3, 0);

                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(item.Text, this.m_stabStrip.Font, GetCachedBrush(ForColor),
                        rc, sf);
                }
            }
        }
    }
}
