/*
 * A panel styled as a rounded, single-line-bordered toolbar background that fills its parent, with
 * a 5-pixel inner margin and colors drawn from the active color scheme.
 */
using DevComponents.DotNetBar;

using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    public class sxRoundedToolBar: PanelEx
    {
        public sxRoundedToolBar()
        {
            CanvasColor = SystemColors.Control;
            Dock = DockStyle.Fill;
            Padding = new Padding(5);
            TabIndex = 2;

            Style.Alignment = StringAlignment.Center;
            // The two scheme parts form a gradient that the 90-degree angle below runs vertically.
            Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            Style.Border = eBorderType.SingleLine;
            Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            Style.CornerType = eCornerType.Rounded;
            Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            Style.GradientAngle = 90;
        }
    }
}
