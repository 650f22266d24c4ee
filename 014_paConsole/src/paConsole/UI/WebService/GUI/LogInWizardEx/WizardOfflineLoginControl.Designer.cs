namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    partial class WizardOfflineLoginControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlBkg = new DevComponents.DotNetBar.PanelEx();
            this.backGroundPanel1 = new BackGroundPanel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.panel1 = new System.Windows.Forms.sxTransparentPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.lblGetOfflineFile = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.txtOfflinePath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnLogin = new DevComponents.DotNetBar.ButtonX();
            this.offlineContent = new ucOfflineUserData();
            this.cbAlwaysAuthFile = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblBackToLogin = new DevComponents.DotNetBar.LabelX();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
            this.pnlBkg.SuspendLayout();
            this.backGroundPanel1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBkg
            // 
            this.pnlBkg.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBkg.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlBkg.Controls.Add(this.backGroundPanel1);
            this.pnlBkg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBkg.Location = new System.Drawing.Point(0, 0);
            this.pnlBkg.Name = "pnlBkg";
            this.pnlBkg.Size = new System.Drawing.Size(1011, 685);
            this.pnlBkg.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBkg.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBkg.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBkg.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBkg.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBkg.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBkg.Style.GradientAngle = 90;
            this.pnlBkg.TabIndex = 0;
            // 
            // backGroundPanel1
            // 
            this.backGroundPanel1.Controls.Add(this.transparentTableLayoutPanel1);
            this.backGroundPanel1.Controls.Add(this.lblBackToLogin);
            this.backGroundPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backGroundPanel1.Image = paConsole.UI.Properties.Resources.Right_Upper_Corner;
            this.backGroundPanel1.Location = new System.Drawing.Point(0, 0);
            this.backGroundPanel1.Name = "backGroundPanel1";
            this.backGroundPanel1.Size = new System.Drawing.Size(1011, 685);
            this.backGroundPanel1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transparentTableLayoutPanel1.ColumnCount = 3;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1005F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Controls.Add(this.panel1, 1, 1);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(3, 188);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 3;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 497F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1005, 497);
            this.transparentTableLayoutPanel1.TabIndex = 47;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.btnContinue);
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Controls.Add(this.txtOfflinePath);
            this.panel1.Controls.Add(this.btnLogin);
            this.panel1.Controls.Add(this.offlineContent);
            this.panel1.Controls.Add(this.cbAlwaysAuthFile);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(999, 491);
            this.panel1.TabIndex = 46;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.labelX9);
            this.flowLayoutPanel1.Controls.Add(this.lblGetOfflineFile);
            this.flowLayoutPanel1.Controls.Add(this.labelX2);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(999, 50);
            this.flowLayoutPanel1.TabIndex = 45;
            // 
            // labelX9
            // 
            this.labelX9.AutoSize = true;
            this.labelX9.BackgroundStyle.Class = "";
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX9.Location = new System.Drawing.Point(25, 0);
            this.labelX9.Margin = new System.Windows.Forms.Padding(0);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(525, 20);
            this.labelX9.TabIndex = 26;
            this.labelX9.Text = "Browse to select the Offline Authentication File received from CalnoRix or ";
            // 
            // lblGetOfflineFile
            // 
            this.lblGetOfflineFile.AutoSize = true;
            this.lblGetOfflineFile.BackgroundStyle.Class = "";
            this.lblGetOfflineFile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGetOfflineFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGetOfflineFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGetOfflineFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.lblGetOfflineFile.Location = new System.Drawing.Point(550, 0);
            this.lblGetOfflineFile.Margin = new System.Windows.Forms.Padding(0);
            this.lblGetOfflineFile.Name = "lblGetOfflineFile";
            this.lblGetOfflineFile.Size = new System.Drawing.Size(70, 20);
            this.lblGetOfflineFile.TabIndex = 27;
            this.lblGetOfflineFile.Text = "click here";
            this.lblGetOfflineFile.Click += new System.EventHandler(this.lblCreateNewOfflineRequest_Click);
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.Class = "";
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.labelX2.Location = new System.Drawing.Point(620, 0);
            this.labelX2.Margin = new System.Windows.Forms.Padding(0);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(308, 20);
            this.labelX2.TabIndex = 28;
            this.labelX2.Text = " to submit an offline authentication request.";
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnContinue.Enabled = false;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnContinue.Image = paConsole.UI.Properties.Resources.Continue_In_Button;
            this.btnContinue.Location = new System.Drawing.Point(812, 371);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = paConsole.UI.Properties.Resources.Continue_Button_Pressed;
            this.btnContinue.Size = new System.Drawing.Size(169, 71);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnContinue.TabIndex = 4;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowse.Location = new System.Drawing.Point(895, 54);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(46, 24);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtOfflinePath
            // 
            this.txtOfflinePath.Border.Class = "TextBoxBorder";
            this.txtOfflinePath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOfflinePath.Location = new System.Drawing.Point(25, 56);
            this.txtOfflinePath.Name = "txtOfflinePath";
            this.txtOfflinePath.Size = new System.Drawing.Size(865, 20);
            this.txtOfflinePath.TabIndex = 0;
            this.txtOfflinePath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtOfflinePath_KeyUp);
            // 
            // btnLogin
            // 
            this.btnLogin.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnLogin.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnLogin.FocusCuesEnabled = false;
            this.btnLogin.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnLogin.Image = paConsole.UI.Properties.Resources.Logon_Button_Normal;
            this.btnLogin.Location = new System.Drawing.Point(945, 51);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(2);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.PressedImage = paConsole.UI.Properties.Resources.Logon_Button_Pressed;
            this.btnLogin.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnLogin.Size = new System.Drawing.Size(36, 31);
            this.btnLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // offlineContent
            // 
            this.offlineContent.BackColor = System.Drawing.Color.LightGray;
            this.offlineContent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.offlineContent.Location = new System.Drawing.Point(25, 111);
            this.offlineContent.Name = "offlineContent";
            this.offlineContent.Size = new System.Drawing.Size(962, 205);
            this.offlineContent.TabIndex = 43;
            // 
            // cbAlwaysAuthFile
            // 
            this.cbAlwaysAuthFile.AutoSize = true;
            this.cbAlwaysAuthFile.BackgroundStyle.Class = "";
            this.cbAlwaysAuthFile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbAlwaysAuthFile.FocusCuesEnabled = false;
            this.cbAlwaysAuthFile.Font = new System.Drawing.Font("Arial Narrow", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAlwaysAuthFile.Location = new System.Drawing.Point(25, 82);
            this.cbAlwaysAuthFile.Name = "cbAlwaysAuthFile";
            this.cbAlwaysAuthFile.Size = new System.Drawing.Size(266, 21);
            this.cbAlwaysAuthFile.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbAlwaysAuthFile.TabIndex = 3;
            this.cbAlwaysAuthFile.Text = "Always use this Offline Authentication File";
            this.cbAlwaysAuthFile.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            // 
            // lblBackToLogin
            // 
            this.lblBackToLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBackToLogin.AutoSize = true;
            this.lblBackToLogin.BackgroundStyle.Class = "";
            this.lblBackToLogin.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBackToLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBackToLogin.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblBackToLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(0)))), ((int)(((byte)(131)))));
            this.lblBackToLogin.Location = new System.Drawing.Point(843, 22);
            this.lblBackToLogin.Margin = new System.Windows.Forms.Padding(2);
            this.lblBackToLogin.Name = "lblBackToLogin";
            this.lblBackToLogin.Size = new System.Drawing.Size(120, 17);
            this.lblBackToLogin.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.lblBackToLogin.TabIndex = 6;
            this.lblBackToLogin.Text = "Back To Login Page";
            this.lblBackToLogin.Click += new System.EventHandler(this.lblBackToLogin_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Offline Authentication Files|*.xml";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // highlighter1
            // 
            this.highlighter1.ContainerControl = this;
            this.highlighter1.LicenseKey = "YOUR-LICENSE-KEY";
            // 
            // WizardOfflineLoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlBkg);
            this.Name = "WizardOfflineLoginControl";
            this.Size = new System.Drawing.Size(1011, 685);
            this.pnlBkg.ResumeLayout(false);
            this.backGroundPanel1.ResumeLayout(false);
            this.backGroundPanel1.PerformLayout();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.PanelEx pnlBkg;
        private BackGroundPanel backGroundPanel1;
        private DevComponents.DotNetBar.ButtonX btnLogin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtOfflinePath;
        private DevComponents.DotNetBar.ButtonX btnBrowse;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbAlwaysAuthFile;
        private ucOfflineUserData offlineContent;
        private DevComponents.DotNetBar.ButtonX btnContinue;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private DevComponents.DotNetBar.LabelX lblBackToLogin;
        private DevComponents.DotNetBar.LabelX labelX9;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
        private System.Windows.Forms.sxTransparentPanel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DevComponents.DotNetBar.LabelX lblGetOfflineFile;
        private DevComponents.DotNetBar.LabelX labelX2;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
    }
}
