namespace paConsole.UI.LoginWizards
{
    partial class ucPublishConfig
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
            this.lblHeaderText = new DevComponents.DotNetBar.LabelX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.lblUpper = new paConsole.UI.Wizards.SpacedLabel();
            this.styleManager = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeaderText
            // 
            this.lblHeaderText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeaderText.Font = new System.Drawing.Font("Corbel", 21F);
            this.lblHeaderText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.lblHeaderText.Location = new System.Drawing.Point(24, 64);
            this.styleManager.SetLoginKeyComponent(this.lblHeaderText, "HeaderLabel");
            this.styleManager.SetLoginKeyControl(this.lblHeaderText, "HeaderLabel");
            this.lblHeaderText.Margin = new System.Windows.Forms.Padding(2);
            this.lblHeaderText.Name = "lblHeaderText";
            this.lblHeaderText.Size = new System.Drawing.Size(458, 38);
            this.lblHeaderText.TabIndex = 33;
            this.lblHeaderText.Text = "Importing Configuration";
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(686, 0);
            this.styleManager.SetLoginKeyComponent(this.btnExit, null);
            this.styleManager.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Flat;
            this.btnExit.TabIndex = 50;
            this.btnExit.Visible = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(39, 214);
            this.styleManager.SetLoginKeyComponent(this.progressBarX1, null);
            this.styleManager.SetLoginKeyControl(this.progressBarX1, null);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.Size = new System.Drawing.Size(643, 23);
            this.progressBarX1.TabIndex = 51;
            this.progressBarX1.Text = "progressBarX1";
            // 
            // lblUpper
            // 
            this.lblUpper.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblUpper.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblUpper.Location = new System.Drawing.Point(24, 115);
            this.styleManager.SetLoginKeyComponent(this.lblUpper, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.lblUpper, "InformationLabel");
            this.lblUpper.Name = "lblUpper";
            this.lblUpper.Size = new System.Drawing.Size(668, 80);
            this.lblUpper.Spacing = 0F;
            this.lblUpper.TabIndex = 52;
            this.lblUpper.Text = "Please wait while your configuration is imported. This process might take several" +
    " minutes \r\nto complete. Please do not close ZalriVio in the middle of the proc" +
    "ess.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.styleManager.SetLoginKeyComponent(this.pictureBox1, null);
            this.styleManager.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 92;
            this.pictureBox1.TabStop = false;
            // 
            // ucPublishConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblUpper);
            this.Controls.Add(this.progressBarX1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblHeaderText);
            this.DoubleBuffered = true;
            this.styleManager.SetLoginKeyComponent(this, null);
            this.styleManager.SetLoginKeyControl(this, null);
            this.Name = "ucPublishConfig";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblHeaderText;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private paConsole.UI.Wizards.SpacedLabel lblUpper;
        private LoginStyleManager styleManager;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
