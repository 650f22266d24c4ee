namespace paConsole.UI.LoginWizards
{
    partial class ucSetDomain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSetDomain));
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.lblText = new paConsole.UI.Wizards.SpacedLabel();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnContinue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnContinue.DisabledImage = global::paConsole.UI.Properties.Resources.Exit___pressed;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Exit_not_pressed1;
            this.btnContinue.Location = new System.Drawing.Point(590, 405);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnContinue, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnContinue, null);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Exit___pressed;
            this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnContinue.Size = new System.Drawing.Size(116, 38);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnContinue.TabIndex = 27;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(516, 404);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 37);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.waitControl.TabIndex = 61;
            this.waitControl.Visible = false;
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
            this.btnExit.TabIndex = 64;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 64);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(316, 38);
            this.labelX9.TabIndex = 65;
            this.labelX9.Text = "Welcome to ZalriVio";
            // 
            // lblText
            // 
            this.lblText.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblText.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblText, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblText, "InformationLabel");
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(664, 133);
            this.lblText.Spacing = 0F;
            this.lblText.TabIndex = 4;
            this.lblText.Text = resources.GetString("lblText.Text");
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 91;
            this.pictureBox1.TabStop = false;
            // 
            // ucSetDomain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.lblText);
            this.DoubleBuffered = true;
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucSetDomain";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private paConsole.UI.Wizards.SpacedLabel lblText;
        private DevComponents.DotNetBar.ButtonX btnContinue;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.LabelX labelX9;
        private LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
