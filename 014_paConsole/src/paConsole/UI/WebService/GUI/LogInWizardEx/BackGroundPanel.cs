using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// The sign-in wizard's background: a panel that draws its Image in its upper right corner.
    /// </summary>
    public class BackGroundPanel : Panel
    {
        private Image m_oImage;

        public Image Image
        {
            get { return m_oImage; }
            set { m_oImage = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_oImage != null)
                e.Graphics.DrawImage(m_oImage, ClientSize.Width - m_oImage.Width, 0, m_oImage.Width, m_oImage.Height);
        }
    }
}
