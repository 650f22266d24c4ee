namespace paConsole.UI.LoginWizards
{
    partial class ucBadKeyStore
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucBadKeyStore));
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnResetKeyChain = new DevComponents.DotNetBar.ButtonX();
            this.btnManageKeyChain = new DevComponents.DotNetBar.ButtonX();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.loginStyleManager1 = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // btnExit
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 75;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // labelX9
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(24, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(458, 31);
            this.labelX9.TabIndex = 76;
            this.labelX9.Text = "Bad Credentials";
            // btnResetKeyChain
            this.btnResetKeyChain.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnResetKeyChain.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnResetKeyChain.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnResetKeyChain.FocusCuesEnabled = false;
            this.btnResetKeyChain.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnResetKeyChain.Image = global::paConsole.UI.Properties.Resources.Reset_Credentials_Srore_not_pressed;
            this.btnResetKeyChain.Location = new System.Drawing.Point(304, 404);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnResetKeyChain, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnResetKeyChain, null);
            this.btnResetKeyChain.Name = "btnResetKeyChain";
            this.btnResetKeyChain.PressedImage = global::paConsole.UI.Properties.Resources.Reset_credentials_store_pressed;
            this.btnResetKeyChain.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnResetKeyChain.Size = new System.Drawing.Size(199, 43);
            this.btnResetKeyChain.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnResetKeyChain.TabIndex = 78;
            this.btnResetKeyChain.Click += new System.EventHandler(this.btnReset_Click);
            // btnManageKeyChain
            this.btnManageKeyChain.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnManageKeyChain.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnManageKeyChain.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnManageKeyChain.FocusCuesEnabled = false;
            this.btnManageKeyChain.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Underline;
            this.btnManageKeyChain.Image = global::paConsole.UI.Properties.Resources.Manage_Credentials_Store___not_pressed;
            this.btnManageKeyChain.Location = new System.Drawing.Point(498, 406);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnManageKeyChain, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnManageKeyChain, null);
            this.btnManageKeyChain.Name = "btnManageKeyChain";
            this.btnManageKeyChain.PressedImage = global::paConsole.UI.Properties.Resources.Manage_credentials_store_pressed;
            this.btnManageKeyChain.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnManageKeyChain.Size = new System.Drawing.Size(199, 40);
            this.btnManageKeyChain.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnManageKeyChain.TabIndex = 79;
            this.btnManageKeyChain.Click += new System.EventHandler(this.btnManage_Click);
            // spacedLabel1
            this.spacedLabel1.Font = new System.Drawing.Font("Corbel", 12F);
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.spacedLabel1.Location = new System.Drawing.Point(24, 115);
            this.loginStyleManager1.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(678, 104);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 77;
            this.spacedLabel1.Text = resources.GetString("spacedLabel1.Text");
            // pictureBox1
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 90;
            this.pictureBox1.TabStop = false;
            // ucBadKeyStore
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnManageKeyChain);
            this.Controls.Add(this.btnResetKeyChain);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnExit);
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucBadKeyStore";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.LabelX labelX9;
        private Wizards.SpacedLabel spacedLabel1;
        private DevComponents.DotNetBar.ButtonX btnResetKeyChain;
        private DevComponents.DotNetBar.ButtonX btnManageKeyChain;
        private LoginStyleManager loginStyleManager1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
