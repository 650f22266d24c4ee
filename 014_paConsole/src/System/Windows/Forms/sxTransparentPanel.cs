using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A panel whose background is transparent, so the parent's background shows through it.
    /// </summary>
    public class sxTransparentPanel : Panel
    {
        public sxTransparentPanel()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.Transparent;
        }
    }
}
