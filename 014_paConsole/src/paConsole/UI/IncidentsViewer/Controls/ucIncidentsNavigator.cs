/*
 * Lays out a top-docked strip on an etched-top panel, with a left label of fixed 305-pixel width
 * and a second label filling the rest.
 */
namespace paConsole.UI.IncidentsViewer.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;

    public class ucIncidentsNavigator : UserControl
    {
        LabelX lblLeft;
        LabelX lblMore;
        PanelEx panelEx;

        private System.ComponentModel.IContainer components;

        public ucIncidentsNavigator()
        {
            InitializeComponent();
        }

        public void SetText(string left, string more)
        {
            var f = !string.IsNullOrEmpty(more);
            }

        /// <summary>
        /// Disposes the designer components only on explicit disposal, then lets the base control
        /// dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        { if (disposing && components != null) { components.Dispose(); } base.Dispose(disposing); } private void InitializeComponent()
        {
            panelEx = new PanelEx();
            this.lblMore = new LabelX();
            this.lblLeft = new LabelX();
            panelEx.SuspendLayout();
            this.SuspendLayout();
            //
            // panelEx1
            //
            panelEx.CanvasColor = SystemColors.Control;
            panelEx.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            panelEx.Controls.Add(this.lblMore);
            panelEx.Controls.Add(this.lblLeft);
            panelEx.Dock = DockStyle.Top;
            panelEx.Location = new Point(0, 0);
            panelEx.Name = "panelEx1";
            panelEx.Size = new Size(428, 24);
            panelEx.Style.Alignment = StringAlignment.Center;
            panelEx.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            panelEx.Style.Border = eBorderType.Etched;
            panelEx.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panelEx.Style.BorderSide = eBorderSide.Top;
            panelEx.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            panelEx.Style.GradientAngle = 90;
            panelEx.TabIndex = 13;
            //
            // lblMore
            //
            this.lblMore.BackColor = Color.Transparent;
            this.lblMore.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblMore.Dock = DockStyle.Fill;
            this.lblMore.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMore.Location = new Point(305, 0);
            this.lblMore.Name = "lblMore";
            this.lblMore.PaddingLeft = 10;
            this.lblMore.SingleLineColor = SystemColors.Control;
            this.lblMore.Size = new Size(123, 24);
            this.lblMore.TabIndex = 10;
            //
            // lblLeft
            //
            this.lblLeft.BackColor = Color.Transparent;
            this.lblLeft.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblLeft.Dock = DockStyle.Left;
            this.lblLeft.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLeft.Location = new Point(0, 0);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.PaddingLeft = 10;
            this.lblLeft.SingleLineColor = SystemColors.Control;
            this.lblLeft.Size = new Size(305, 24);
            this.lblLeft.TabIndex = 9;
            //
            // ucIncidentsNavigator
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(panelEx);
            this.Name = "ucIncidentsNavigator";
            this.Size = new Size(428, 26);
            panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
