namespace paConsole.UI.LoginWizards
{
    partial class ucUpdateSoftware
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucUpdateSoftware));
            this.lblUpper = new paConsole.UI.Wizards.SpacedLabel();
            this.btnYes = new DevComponents.DotNetBar.ButtonX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.lblDown = new paConsole.UI.Wizards.SpacedLabel();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.lblCurrentVersion = new DevComponents.DotNetBar.LabelX();
            this.lblNewVersion = new DevComponents.DotNetBar.LabelX();
            this.lblReleaseNotes = new DevComponents.DotNetBar.LabelX();
            this.btnNo = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.styleManager = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUpper
            // 
            this.lblUpper.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblUpper.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblUpper.Location = new System.Drawing.Point(24, 115);
            this.styleManager.SetLoginKeyComponent(this.lblUpper, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.lblUpper, "InformationLabel");
            this.lblUpper.Name = "lblUpper";
            this.lblUpper.Size = new System.Drawing.Size(519, 26);
            this.lblUpper.Spacing = 0F;
            this.lblUpper.TabIndex = 4;
            this.lblUpper.Text = "A newer version of ZalriVio is available for download";
            // 
            // btnYes
            // 
            this.btnYes.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnYes.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnYes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnYes.DisabledImage = global::paConsole.UI.Properties.Resources.Yes___pressed;
            this.btnYes.FocusCuesEnabled = false;
            this.btnYes.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnYes.Image = global::paConsole.UI.Properties.Resources.yes___not_pressed;
            this.btnYes.Location = new System.Drawing.Point(594, 405);
            this.styleManager.SetLoginKeyComponent(this.btnYes, null);
            this.styleManager.SetLoginKeyControl(this.btnYes, null);
            this.btnYes.Name = "btnYes";
            this.btnYes.PressedImage = global::paConsole.UI.Properties.Resources.Yes___pressed;
            this.btnYes.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnYes.Size = new System.Drawing.Size(112, 46);
            this.btnYes.Style = DevComponents.DotNetBar.eDotNetBarStyle.Flat;
            this.btnYes.TabIndex = 27;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(453, 408);
            this.styleManager.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.styleManager.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 36);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.waitControl.TabIndex = 61;
            this.waitControl.Visible = false;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.styleManager.SetLoginKeyComponent(this.btnExit, null);
            this.styleManager.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Flat;
            this.btnExit.TabIndex = 64;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblDown
            // 
            this.lblDown.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblDown.Location = new System.Drawing.Point(24, 230);
            this.styleManager.SetLoginKeyComponent(this.lblDown, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.lblDown, "InformationLabel");
            this.lblDown.Name = "lblDown";
            this.lblDown.Size = new System.Drawing.Size(519, 124);
            this.lblDown.Spacing = 0F;
            this.lblDown.TabIndex = 65;
            this.lblDown.Text = resources.GetString("lblDown.Text");
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Corbel", 12F);
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX3.Location = new System.Drawing.Point(28, 144);
            this.styleManager.SetLoginKeyComponent(this.labelX3, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.labelX3, "InformationLabel");
            this.labelX3.Margin = new System.Windows.Forms.Padding(2);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(118, 20);
            this.labelX3.TabIndex = 66;
            this.labelX3.Text = "Current Version:";
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(28, 168);
            this.styleManager.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Margin = new System.Windows.Forms.Padding(2);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(98, 20);
            this.labelX1.TabIndex = 66;
            this.labelX1.Text = "New Version:";
            // 
            // lblCurrentVersion
            // 
            this.lblCurrentVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCurrentVersion.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblCurrentVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblCurrentVersion.Location = new System.Drawing.Point(170, 144);
            this.styleManager.SetLoginKeyComponent(this.lblCurrentVersion, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.lblCurrentVersion, "InformationLabel");
            this.lblCurrentVersion.Margin = new System.Windows.Forms.Padding(2);
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            this.lblCurrentVersion.Size = new System.Drawing.Size(118, 20);
            this.lblCurrentVersion.TabIndex = 66;
            this.lblCurrentVersion.Text = "Current Version";
            // 
            // lblNewVersion
            // 
            this.lblNewVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNewVersion.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblNewVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblNewVersion.Location = new System.Drawing.Point(170, 168);
            this.styleManager.SetLoginKeyComponent(this.lblNewVersion, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.lblNewVersion, "InformationLabel");
            this.lblNewVersion.Margin = new System.Windows.Forms.Padding(2);
            this.lblNewVersion.Name = "lblNewVersion";
            this.lblNewVersion.Size = new System.Drawing.Size(118, 20);
            this.lblNewVersion.TabIndex = 66;
            this.lblNewVersion.Text = "New Version";
            // 
            // lblReleaseNotes
            // 
            this.lblReleaseNotes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblReleaseNotes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblReleaseNotes.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReleaseNotes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblReleaseNotes.Location = new System.Drawing.Point(28, 198);
            this.styleManager.SetLoginKeyComponent(this.lblReleaseNotes, "AdditionalLinksLablel");
            this.styleManager.SetLoginKeyControl(this.lblReleaseNotes, "AdditionalLinksLablel");
            this.lblReleaseNotes.Name = "lblReleaseNotes";
            this.lblReleaseNotes.Size = new System.Drawing.Size(242, 18);
            this.lblReleaseNotes.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.lblReleaseNotes.TabIndex = 67;
            this.lblReleaseNotes.Text = "Click here to view the release notes";
            this.lblReleaseNotes.Click += new System.EventHandler(this.lblReleaseNotes_Click);
            // 
            // btnNo
            // 
            this.btnNo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNo.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNo.DisabledImage = global::paConsole.UI.Properties.Resources.No___Pressed;
            this.btnNo.FocusCuesEnabled = false;
            this.btnNo.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnNo.Image = global::paConsole.UI.Properties.Resources.No___not_Pressed;
            this.btnNo.Location = new System.Drawing.Point(483, 405);
            this.styleManager.SetLoginKeyComponent(this.btnNo, null);
            this.styleManager.SetLoginKeyControl(this.btnNo, null);
            this.btnNo.Name = "btnNo";
            this.btnNo.PressedImage = global::paConsole.UI.Properties.Resources.No___Pressed;
            this.btnNo.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnNo.Size = new System.Drawing.Size(112, 46);
            this.btnNo.Style = DevComponents.DotNetBar.eDotNetBarStyle.Flat;
            this.btnNo.TabIndex = 68;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 68);
            this.styleManager.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.styleManager.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(458, 31);
            this.labelX9.TabIndex = 73;
            this.labelX9.Text = "ZalriVio Software Update";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.styleManager.SetLoginKeyComponent(this.pictureBox1, null);
            this.styleManager.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 91;
            this.pictureBox1.TabStop = false;
            // 
            // ucUpdateSoftware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.lblReleaseNotes);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.lblNewVersion);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.lblDown);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblUpper);
            this.DoubleBuffered = true;
            this.styleManager.SetLoginKeyComponent(this, null);
            this.styleManager.SetLoginKeyControl(this, null);
            this.Name = "ucUpdateSoftware";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private paConsole.UI.Wizards.SpacedLabel lblUpper;
        private DevComponents.DotNetBar.ButtonX btnYes;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private paConsole.UI.Wizards.SpacedLabel lblDown;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX lblCurrentVersion;
        private DevComponents.DotNetBar.LabelX lblNewVersion;
        private DevComponents.DotNetBar.LabelX lblReleaseNotes;
        private DevComponents.DotNetBar.ButtonX btnNo;
        private DevComponents.DotNetBar.LabelX labelX9;
        private LoginStyleManager styleManager;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
