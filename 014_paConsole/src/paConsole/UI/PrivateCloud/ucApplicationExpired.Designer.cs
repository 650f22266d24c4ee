namespace paConsole.UI.PrivateCloud
{
    partial class ucApplicationExpired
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucApplicationExpired));
            this.WaitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnExitUpper = new DevComponents.DotNetBar.ButtonX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.information1Lable = new paConsole.UI.Wizards.SpacedLabel();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.loginStyleManager1 = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // WaitControl
            // 
            this.WaitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.WaitControl.FocusCuesEnabled = false;
            this.WaitControl.Location = new System.Drawing.Point(561, 409);
            this.loginStyleManager1.SetLoginKeyComponent(this.WaitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.WaitControl, "ProgressControl");
            this.WaitControl.Name = "waitControl";
            this.WaitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.WaitControl.Size = new System.Drawing.Size(28, 37);
            this.WaitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.WaitControl.TabIndex = 125;
            this.WaitControl.Visible = false;
            // 
            // btnExitUpper
            // 
            this.btnExitUpper.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExitUpper.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExitUpper.FocusCuesEnabled = false;
            this.btnExitUpper.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExitUpper.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExitUpper.Location = new System.Drawing.Point(687, 0);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExitUpper, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExitUpper, null);
            this.btnExitUpper.Name = "btnExitUpper";
            this.btnExitUpper.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExitUpper.Size = new System.Drawing.Size(33, 33);
            this.btnExitUpper.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnExitUpper.TabIndex = 124;
            this.btnExitUpper.Click += new System.EventHandler(this.btnExitUpper_Click);
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Exit_not_pressed1;
            this.btnExit.Location = new System.Drawing.Point(593, 409);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.PressedImage = global::paConsole.UI.Properties.Resources.Exit___pressed;
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(116, 38);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.btnExit.TabIndex = 0;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // information1Lable
            // 
            this.information1Lable.Font = new System.Drawing.Font("Corbel", 12F);
            this.information1Lable.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.information1Lable.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.information1Lable, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.information1Lable, "InformationLabel");
            this.information1Lable.Name = "lblInfo1";
            this.information1Lable.Size = new System.Drawing.Size(652, 144);
            this.information1Lable.Spacing = 0F;
            this.information1Lable.TabIndex = 121;
            this.information1Lable.Text = resources.GetString("lblInfo1.Text");
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.labelX9.Location = new System.Drawing.Point(24, 61);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(483, 29);
            this.labelX9.TabIndex = 119;
            this.labelX9.Text = "Console Version out of Date";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox2.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox2, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox2, null);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(125, 25);
            this.pictureBox2.TabIndex = 126;
            this.pictureBox2.TabStop = false;
            // 
            // ucApplicationExpired
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.WaitControl);
            this.Controls.Add(this.btnExitUpper);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.information1Lable);
            this.Controls.Add(this.labelX9);
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucApplicationExpired";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.Controls.CircularProgress WaitControl;
        private DevComponents.DotNetBar.ButtonX btnExitUpper;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private paConsole.UI.Wizards.SpacedLabel information1Lable;
        private DevComponents.DotNetBar.LabelX labelX9;
        private paConsole.UI.LoginWizards.LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.PictureBox pictureBox2;
    }
}
