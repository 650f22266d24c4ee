namespace paConsole.UI.LoginWizards
{
    partial class AvailabilityResultControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.lblHeader);
            this.panelEx1.Controls.Add(this.lblText);
            this.panelEx1.Controls.Add(this.pictureBox1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(180, 50);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(228)))),((int)(((byte)(247)))),((int)(((byte)(219)))));
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(177)))),((int)(((byte)(232)))),((int)(((byte)(151)))));
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.Color = System.Drawing.Color.Black;
            this.panelEx1.Style.CornerDiameter = 5;
            this.panelEx1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 110;
            this.panelEx1.TabIndex = 0;
            // 
            // lblHeader
            // 
            // 
            // 
            // 
            this.lblHeader.BackgroundStyle.Class = "";
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(4, 4);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(104, 18);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "labelX1";
            // 
            // lblText
            // 
            // 
            // 
            // 
            this.lblText.BackgroundStyle.Class = "";
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Location = new System.Drawing.Point(47, 23);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(125, 25);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "labelX2";
            this.lblText.WordWrap = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(28, 18);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // AvailabilityResultControl
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx1);
            this.Name = "AvailabilityResultControl";
            this.Size = new System.Drawing.Size(180, 50);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lblText;
        private System.Windows.Forms.PictureBox pictureBox1;
        private static System.Drawing.Color Good1 = System.Drawing.Color.FromArgb(228, 247, 219);
        private static System.Drawing.Color Good2 = System.Drawing.Color.FromArgb(177, 232, 151);
        private static System.Drawing.Image GoodImage = paConsole.UI.Properties.Resources.CertEnrollUI_211;
        private static System.Drawing.Color Bad1 = System.Drawing.Color.FromArgb(248, 218, 219);
        private static System.Drawing.Color Bad2 = System.Drawing.Color.FromArgb(239, 153, 155);
        private static System.Drawing.Image BadImage = paConsole.UI.Properties.Resources.CertEnrollUI_212;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private static string NameHeader = "Account name";
        private static string MailHeader = "E-mail address";
    }
}
