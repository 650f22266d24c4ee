/*
 * A variant of the label header whose description can render markup, with a clicked link opening
 * its target through SecureProcessRunner.InvokeStaticStartProcess. Layout and the text, color and
 * divider properties match the plain header. Markup is switched on only by SetHtmlDescriptionText.
 * Plain text can still be set through Description.
 */
using DevComponents.DotNetBar;
using libSecureProcessRunner;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.Dialogs.GalriRa
{
    public class ucLinkLabelHeader : UserControl
    {
        private IContainer components;
        private PanelEx panelEx1;
        private StyleManagerAmbient styleManagerAmbient1;
        private LabelX lblDescription;
        private LabelX lblHeader;
        private LabelX lblDivider;

        public ucLinkLabelHeader()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent because lblDescription is created
            // there and is null before it.
            lblDescription.MarkupLinkClick += LblDescriptionOnMarkupLinkClick;
        }

        private void LblDescriptionOnMarkupLinkClick(object sender, MarkupLinkClickEventArgs text)
        {
            // Links with a null or empty HRef are ignored, so no process start is attempted for
            // them.
            if (!string.IsNullOrEmpty(text.HRef))
            {
                SecureProcessRunner.InvokeStaticStartProcess(text.HRef);
            }
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                lblHeader.BackColor = lblDescription.BackColor = value;
            }
        }

        [Category("Appearance")]
        public Color DividerColor
        {
            get => lblDivider.BackColor;
            set => lblDivider.BackColor = value;
        }

        public string Header
        {
            get => lblHeader.Text;
            set => lblHeader.Text = value;
        }

        public string Description
        {
            get => lblDescription.Text;
            set => lblDescription.Text = value;
        }

        public void SetHeaderText(string headerText)
        {
            lblHeader.Text = headerText;
        }
        
        public void SetHtmlDescriptionText(string descriptionText)
        {
            // Markup is enabled before the text is assigned so the text is parsed as markup.
            // Nothing turns it off again, so later Description assignments are parsed as markup
            // too.
            lblDescription.EnableMarkup = true;
            lblDescription.Text = descriptionText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Being added first, the description docks last and fills the 56 px between the 40 px
        /// header and the 3 px divider.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            panelEx1 = new PanelEx();
            lblDescription = new LabelX();
            lblDivider = new LabelX();
            lblHeader = new LabelX();
            styleManagerAmbient1 = new StyleManagerAmbient(components);
            panelEx1.SuspendLayout();
            SuspendLayout();
            // 
            // panelEx1
            // 
            panelEx1.CanvasColor = SystemColors.Control;
            panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            panelEx1.Controls.Add(lblDescription);
            panelEx1.Controls.Add(lblDivider);
            panelEx1.Controls.Add(lblHeader);
            panelEx1.DisabledBackColor = Color.Empty;
            panelEx1.Dock = DockStyle.Fill;
            panelEx1.Location = new Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new Size(618, 99);
            panelEx1.Style.Alignment = StringAlignment.Center;
            panelEx1.Style.BackColor1.Color = Color.White;
            panelEx1.Style.BackColor2.Color = Color.White;
            panelEx1.Style.Border = eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 0;
            // 
            // lblDescription
            // 
            lblDescription.BackColor = Color.FromArgb(51, 71, 91);
            lblDescription.BackgroundStyle.CornerType = eCornerType.Square;
            lblDescription.Dock = DockStyle.Fill;
            lblDescription.Font = new Font("Corbel", 10.25f);
            lblDescription.ForeColor = Color.FromArgb(205, 233, 238);
            lblDescription.Location = new Point(0, 40);
            lblDescription.Name = "lblDescription";
            lblDescription.PaddingBottom = 3;
            lblDescription.PaddingLeft = 11;
            lblDescription.PaddingRight = 15;
            lblDescription.Size = new Size(618, 56);
            lblDescription.TabIndex = 1;
            lblDescription.Text = "Description";
            lblDescription.TextLineAlignment = StringAlignment.Near;
            lblDescription.WordWrap = true;
            // 
            // lblDivider
            // 
            lblDivider.BackColor = Color.FromArgb(15, 179, 193);
            lblDivider.BackgroundStyle.CornerType = eCornerType.Square;
            lblDivider.Dock = DockStyle.Bottom;
            lblDivider.ForeColor = Color.White;
            lblDivider.Location = new Point(0, 96);
            lblDivider.Name = "lblDivider";
            lblDivider.PaddingBottom = 6;
            lblDivider.PaddingLeft = 6;
            lblDivider.PaddingRight = 6;
            lblDivider.PaddingTop = 6;
            lblDivider.Size = new Size(618, 3);
            lblDivider.TabIndex = 2;
            lblDivider.Text = "Description";
            lblDivider.TextLineAlignment = StringAlignment.Near;
            lblDivider.WordWrap = true;
            // 
            // lblHeader
            // 
            lblHeader.BackColor = Color.FromArgb(51, 71, 91);
            lblHeader.BackgroundStyle.CornerType = eCornerType.Square;
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Font = new Font("Corbel", 17f);
            lblHeader.ForeColor = Color.White;
            lblHeader.Location = new Point(0, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.PaddingBottom = 6;
            lblHeader.PaddingLeft = 11;
            lblHeader.PaddingRight = 15;
            lblHeader.PaddingTop = 9;
            lblHeader.Size = new Size(618, 40);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header Text";
            lblHeader.TextLineAlignment = StringAlignment.Near;
            // 
            // ucLinkLabelHeader
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelEx1);
            styleManagerAmbient1.SetEnableAmbientSettings(this, eAmbientSettings.None);
            Name = "ucLinkLabelHeader";
            Size = new Size(618, 99);
            panelEx1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
