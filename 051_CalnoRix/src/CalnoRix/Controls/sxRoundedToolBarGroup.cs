/*
 * A rounded panel docked to the left that makes one toolbar group. The constructor applies the
 * panel styling first, then adds a caption label and a fill-docked content panel to its own
 * Controls, so a group always holds these two children.
 */
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace CalnoRix.Controls
{
    public class sxRoundedToolBarGroup: PanelEx
    {
        public sxRoundedToolBarGroup()
        {
            // Styling matches the toolbar background but with a 2-pixel margin, so the group sits
            // inside the toolbar's border.
            initializeProperties();

            Controls.Add(createGroupLbl());
            Controls.Add(createContainer());
        }

        private void initializeProperties()
        {
            CanvasColor = SystemColors.Control;
            Dock = DockStyle.Left;
            Padding = new Padding(2);

            Style.Alignment = StringAlignment.Center;
            Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            Style.Border = eBorderType.SingleLine;
            Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            Style.CornerType = eCornerType.Rounded;
            Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            Style.GradientAngle = 90;
        }

        /// <summary>
        /// Builds the caption strip: only its bottom corners are rounded, to match the bottom edge
        /// of the group.
        /// </summary>
        private LabelX createGroupLbl()
        {
            LabelX groupLbl = new LabelX();
            groupLbl.BackgroundStyle.BackColor = SystemColors.ButtonFace;
            groupLbl.BackgroundStyle.BackColor2SchemePart = eColorSchemePart.BarBackground2;
            groupLbl.BackgroundStyle.BackColorGradientAngle = 90;
            groupLbl.BackgroundStyle.CornerTypeBottomLeft = eCornerType.Rounded;
            groupLbl.BackgroundStyle.CornerTypeBottomRight = eCornerType.Rounded;
            // Bottom docking stretches the label to the group's width, so 19 is the height that
            // matters here.
            groupLbl.Dock = DockStyle.Bottom;
            groupLbl.Size = new Size(196, 19);
            groupLbl.TabIndex = 0;
            // Placeholder caption, left for callers to replace.
            groupLbl.Text = "Menu Group Name";
            groupLbl.TextAlignment = StringAlignment.Center;

            return groupLbl;
        }

        /// <summary>
        /// The content area, where group items are placed, fills whatever space the caption leaves.
        /// </summary>
        private Panel createContainer()
        {
            Panel container = new Panel() { Dock = DockStyle.Fill };
            container.BringToFront();

            return container;
        }
    }
}
