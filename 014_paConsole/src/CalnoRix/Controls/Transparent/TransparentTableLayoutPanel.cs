using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls.Transparent
{
    /// <summary>
    /// A table layout panel that shows its parent's background through its own, so the cells of a
    /// styled panel or dialog keep the look behind them.
    /// </summary>
    public class TransparentTableLayoutPanel : TableLayoutPanel
    {
        public TransparentTableLayoutPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        public TransparentTableLayoutPanel(IContainer container) : this()
        {
            container?.Add(this);
        }
    }
}
