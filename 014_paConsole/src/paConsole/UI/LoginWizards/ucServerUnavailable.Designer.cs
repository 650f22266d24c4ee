namespace paConsole.UI.LoginWizards
{
    partial class ucServerUnavailable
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucServerUnavailable));
            this.txtError = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnSubmitOffline = new DevComponents.DotNetBar.ButtonX();
            this.btnRetry = new DevComponents.DotNetBar.ButtonX();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.lblProxySetting = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtError
            // 
            this.txtError.BackColor = System.Drawing.Color.White;
            this.txtError.Border.Class = "TextBoxBorder";
            this.txtError.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtError.DisabledBackColor = System.Drawing.Color.White;
            this.txtError.ForeColor = System.Drawing.Color.Black;
            this.txtError.Location = new System.Drawing.Point(27, 227);
            this.loginStyleManager1.SetLoginKeyComponent(this.txtError, null);
            this.loginStyleManager1.SetLoginKeyControl(this.txtError, null);
            this.txtError.Multiline = true;
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            this.txtError.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.txtError.Size = new System.Drawing.Size(674, 102);
            this.txtError.TabIndex = 8;
            // 
            // btnSubmitOffline
            // 
            this.btnSubmitOffline.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSubmitOffline.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnSubmitOffline.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSubmitOffline.DisabledImage = global::paConsole.UI.Properties.Resources.Submit_offline_pressed;
            this.btnSubmitOffline.FocusCuesEnabled = false;
            this.btnSubmitOffline.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnSubmitOffline.Image = global::paConsole.UI.Properties.Resources.Submit_offline_button_not_pressed;
            this.btnSubmitOffline.Location = new System.Drawing.Point(423, 406);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnSubmitOffline, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnSubmitOffline, null);
            this.btnSubmitOffline.Name = "btnSubmitOffline";
            this.btnSubmitOffline.PressedImage = global::paConsole.UI.Properties.Resources.Submit_offline_button_not_pressed;
            this.btnSubmitOffline.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnSubmitOffline.Size = new System.Drawing.Size(176, 39);
            this.btnSubmitOffline.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSubmitOffline.TabIndex = 40;
            this.btnSubmitOffline.Visible = false;
            this.btnSubmitOffline.Click += new System.EventHandler(this.btnSubmitOffline_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRetry.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRetry.DisabledImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
            this.btnRetry.FocusCuesEnabled = false;
            this.btnRetry.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnRetry.Image = global::paConsole.UI.Properties.Resources.Retry_not_pressed;
            this.btnRetry.Location = new System.Drawing.Point(592, 408);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnRetry, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnRetry, null);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.PressedImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
            this.btnRetry.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnRetry.Size = new System.Drawing.Size(118, 36);
            this.btnRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRetry.TabIndex = 42;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(678, 109);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 9;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 63;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(458, 31);
            this.labelX9.TabIndex = 64;
            this.labelX9.Text = "Ooops!.......Error!";
            // 
            // lblProxySetting
            // 
            this.lblProxySetting.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblProxySetting.AutoSize = true;
            this.lblProxySetting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblProxySetting.Font = new System.Drawing.Font("Corbel", 11.25F);
            this.lblProxySetting.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblProxySetting.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblProxySetting.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblProxySetting.Location = new System.Drawing.Point(15, 347);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblProxySetting, null);
            this.loginStyleManager1.SetLoginKeyControl(this.lblProxySetting, null);
            this.lblProxySetting.Name = "lblProxySetting";
            this.lblProxySetting.Size = new System.Drawing.Size(161, 18);
            this.lblProxySetting.TabIndex = 95;
            this.lblProxySetting.TabStop = true;
            this.lblProxySetting.Text = "Configure Proxy Settings";
            this.lblProxySetting.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblProxySetting_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 96;
            this.pictureBox1.TabStop = false;
            // 
            // ucServerUnavailable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtError);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblProxySetting);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.btnSubmitOffline);
            this.Controls.Add(this.labelX1);
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucServerUnavailable";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.Controls.TextBoxX txtError;
        private paConsole.UI.Wizards.SpacedLabel labelX1;
        private DevComponents.DotNetBar.ButtonX btnSubmitOffline;
        private DevComponents.DotNetBar.ButtonX btnRetry;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.LabelX labelX9;
        private LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.LinkLabel lblProxySetting;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
