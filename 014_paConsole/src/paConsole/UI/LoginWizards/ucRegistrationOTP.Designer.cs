namespace paConsole.UI.LoginWizards
{
    partial class ucRegistrationOTP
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
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.panelUserName = new DevComponents.DotNetBar.PanelEx();
            this.txtPasscode = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.loginStyleManager1 = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.lblSelectOrg = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.resendLinkLabel = new System.Windows.Forms.LinkLabel();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.resizableImage1 = new paConsole.UI.ActionsUIComponents.Images.ResizableImage();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.panelUserName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(556, 409);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.ProgressColor = System.Drawing.Color.White;
            this.waitControl.Size = new System.Drawing.Size(28, 38);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.waitControl.TabIndex = 61;
            this.waitControl.Visible = false;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnExit.TabIndex = 64;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnContinue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnContinue.DisabledImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
            this.btnContinue.Location = new System.Drawing.Point(590, 409);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnContinue, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnContinue, null);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnContinue.Size = new System.Drawing.Size(115, 38);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnContinue.TabIndex = 3;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(458, 31);
            this.labelX9.TabIndex = 69;
            this.labelX9.Text = "Email Verification Required";
            // 
            // panelUserName
            // 
            this.panelUserName.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelUserName.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelUserName.Controls.Add(this.txtPasscode);
            this.panelUserName.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelUserName.Location = new System.Drawing.Point(108, 205);
            this.loginStyleManager1.SetLoginKeyComponent(this.panelUserName, null);
            this.loginStyleManager1.SetLoginKeyControl(this.panelUserName, null);
            this.panelUserName.Name = "panelUserName";
            this.panelUserName.Size = new System.Drawing.Size(346, 43);
            this.panelUserName.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelUserName.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelUserName.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelUserName.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelUserName.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(193)))), ((int)(((byte)(202)))));
            this.panelUserName.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this.panelUserName.Style.BorderWidth = 2;
            this.panelUserName.Style.CornerDiameter = 4;
            this.panelUserName.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panelUserName.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelUserName.Style.GradientAngle = 90;
            this.panelUserName.TabIndex = 84;
            this.panelUserName.Text = "panelEx1";
            // 
            // txtPasscode
            // 
            this.txtPasscode.BackColor = System.Drawing.Color.White;
            this.txtPasscode.Border.BackColor = System.Drawing.Color.White;
            this.txtPasscode.Border.BackColor2 = System.Drawing.Color.White;
            this.txtPasscode.Border.BorderColor = System.Drawing.Color.White;
            this.txtPasscode.Border.BorderColor2 = System.Drawing.Color.White;
            this.txtPasscode.Border.Class = "TextBoxBorder";
            this.txtPasscode.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPasscode.DisabledBackColor = System.Drawing.Color.White;
            this.txtPasscode.Font = new System.Drawing.Font("Trebuchet MS", 12F);
            this.txtPasscode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(39)))), ((int)(((byte)(53)))));
            this.txtPasscode.Location = new System.Drawing.Point(10, 8);
            this.loginStyleManager1.SetLoginKeyComponent(this.txtPasscode, null);
            this.loginStyleManager1.SetLoginKeyControl(this.txtPasscode, null);
            this.txtPasscode.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtPasscode.Name = "txtPasscode";
            this.txtPasscode.Size = new System.Drawing.Size(322, 26);
            this.txtPasscode.TabIndex = 0;
            this.txtPasscode.WatermarkColor = System.Drawing.Color.White;
            this.txtPasscode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPasscode_KeyUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 89;
            this.pictureBox1.TabStop = false;
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Corbel", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(39)))), ((int)(((byte)(53)))));
            this.labelX3.Location = new System.Drawing.Point(24, 214);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX3, "UserInputLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX3, "UserInputLabel");
            this.labelX3.Margin = new System.Windows.Forms.Padding(2);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(81, 20);
            this.labelX3.TabIndex = 91;
            this.labelX3.Text = "Passcode";
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(663, 46);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 4;
            // 
            // lblSelectOrg
            // 
            this.lblSelectOrg.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblSelectOrg.AutoSize = true;
            this.lblSelectOrg.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSelectOrg.Font = new System.Drawing.Font("Corbel", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectOrg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblSelectOrg.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblSelectOrg.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblSelectOrg.Location = new System.Drawing.Point(27, 419);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblSelectOrg, null);
            this.loginStyleManager1.SetLoginKeyControl(this.lblSelectOrg, null);
            this.lblSelectOrg.Name = "lblSelectOrg";
            this.lblSelectOrg.Size = new System.Drawing.Size(226, 15);
            this.lblSelectOrg.TabIndex = 94;
            this.lblSelectOrg.TabStop = true;
            this.lblSelectOrg.Text = "Go back to select the ZalriVio organization";
            this.lblSelectOrg.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblSelectOrg.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSelectOrg_LinkClicked);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.back_in_login;
            this.pictureBox2.Location = new System.Drawing.Point(21, 423);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox2, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox2, null);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(12, 12);
            this.pictureBox2.TabIndex = 95;
            this.pictureBox2.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.loginStyleManager1.SetLoginKeyComponent(this.errorProvider1, null);
            // 
            // resendLinkLabel
            // 
            this.resendLinkLabel.AutoSize = true;
            this.resendLinkLabel.Font = new System.Drawing.Font("Corbel", 9.75F, System.Drawing.FontStyle.Bold);
            this.resendLinkLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.resendLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.resendLinkLabel.Location = new System.Drawing.Point(105, 262);
            this.loginStyleManager1.SetLoginKeyComponent(this.resendLinkLabel, null);
            this.loginStyleManager1.SetLoginKeyControl(this.resendLinkLabel, null);
            this.resendLinkLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.resendLinkLabel.Name = "resendLinkLabel";
            this.resendLinkLabel.Size = new System.Drawing.Size(105, 15);
            this.resendLinkLabel.TabIndex = 99;
            this.resendLinkLabel.TabStop = true;
            this.resendLinkLabel.Text = "Resend passcode";
            this.resendLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.resendLinkLabel_LinkClicked);
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.spacedLabel1.Location = new System.Drawing.Point(46, 368);
            this.loginStyleManager1.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(663, 25);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 103;
            this.spacedLabel1.Text = "We've already got this email address registered so we'll link you to the existing account";
            this.spacedLabel1.Visible = false;
            // 
            // resizableImage1
            // 
            this.resizableImage1.Image = null;
            this.resizableImage1.Location = new System.Drawing.Point(66, 38);
            this.loginStyleManager1.SetLoginKeyComponent(this.resizableImage1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.resizableImage1, null);
            this.resizableImage1.Name = "resizableImage1";
            this.resizableImage1.Size = new System.Drawing.Size(75, 23);
            this.resizableImage1.TabIndex = 104;
            this.resizableImage1.Text = "resizableImage1";
            // 
            // pictureBox3
            // 
            this.pictureBox3.ErrorImage = null;
            this.pictureBox3.Image = global::paConsole.UI.Properties.Resources.Warning_16;
            this.pictureBox3.InitialImage = null;
            this.pictureBox3.Location = new System.Drawing.Point(24, 368);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox3, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox3, null);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 18);
            this.pictureBox3.TabIndex = 105;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            // 
            // ucRegistrationOTP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.resizableImage1);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.resendLinkLabel);
            this.Controls.Add(this.lblSelectOrg);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelUserName);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.labelX1);
            this.DoubleBuffered = true;
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucRegistrationOTP";
            this.Size = new System.Drawing.Size(720, 450);
            this.panelUserName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private paConsole.UI.Wizards.SpacedLabel labelX1;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.ButtonX btnContinue;
        private DevComponents.DotNetBar.LabelX labelX9;
        private LoginStyleManager loginStyleManager1;
        private DevComponents.DotNetBar.PanelEx panelUserName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPasscode;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.LabelX labelX3;
        private System.Windows.Forms.LinkLabel lblSelectOrg;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.LinkLabel resendLinkLabel;
        private System.Windows.Forms.PictureBox pictureBox3;
        private paConsole.UI.ActionsUIComponents.Images.ResizableImage resizableImage1;
        private paConsole.UI.Wizards.SpacedLabel spacedLabel1;
    }
}
