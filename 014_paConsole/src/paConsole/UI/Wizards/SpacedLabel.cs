using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace paConsole.UI.Wizards
{
    /// <summary>
    /// A label whose lines are drawn Spacing pixels further apart than the font's own line height;
    /// with no spacing it draws as a plain label.
    /// </summary>
    public class SpacedLabel : LabelX
    {
        private float m_fSpacing;

        public float Spacing
        {
            get { return m_fSpacing; }
            set { m_fSpacing = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_fSpacing == 0F)
            {
                base.OnPaint(e);
                return;
            }

            using (StringFormat format = new StringFormat())
            using (Brush brush = new SolidBrush(ForeColor))
            {
                format.Alignment = TextAlignment;
                float y = Padding.Top;
                RectangleF line;
                foreach (string text in Text.Replace("\r\n", "\n").Split('\n'))
                {
                    line = new RectangleF(Padding.Left, y, ClientSize.Width - Padding.Horizontal, Font.GetHeight(e.Graphics));
                    e.Graphics.DrawString(text, Font, brush, line, format);
                    y += line.Height + m_fSpacing;
                }
            }
        }
    }
}
