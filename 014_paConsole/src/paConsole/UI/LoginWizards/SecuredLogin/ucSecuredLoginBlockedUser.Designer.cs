using paConsole.UI.Wizards;

namespace paConsole.UI.LoginWizards.SecuredLogin
{
    partial class ucSecuredLoginBlockedUser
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSecuredLoginBlockedUser));
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.lblUpper = new SpacedLabel();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.spacedLabel1 = new SpacedLabel();
            this.spacedLabel2 = new SpacedLabel();
            this.contactUs = new DevComponents.DotNetBar.LabelX();
            this.KBreferral = new DevComponents.DotNetBar.LabelX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.lblGoBacToSelectOrg = new DevComponents.DotNetBar.LabelX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelImageLeftArrow = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX9
            // 
            this.labelX9.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.labelX9.Location = new System.Drawing.Point(26, 68);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(682, 31);
            this.labelX9.TabIndex = 103;
            this.labelX9.Text = "ZalriVio Upgrade - Blocked user";
            this.labelX9.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(686, 4);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 95;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblUpper
            // 
            this.lblUpper.BackColor = System.Drawing.Color.Transparent;
            this.lblUpper.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblUpper.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.lblUpper.Location = new System.Drawing.Point(22, 200);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblUpper, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblUpper, "InformationLabel");
            this.lblUpper.Name = "lblUpper";
            this.lblUpper.Size = new System.Drawing.Size(682, 90);
            this.lblUpper.Spacing = 0F;
            this.lblUpper.TabIndex = 92;
            this.lblUpper.Text = resources.GetString("lblUpper.Text");
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(26, 13);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 104;
            this.pictureBox1.TabStop = false;
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.BackColor = System.Drawing.Color.Transparent;
            this.spacedLabel1.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Bold);
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.spacedLabel1.Location = new System.Drawing.Point(22, 137);
            this.loginStyleManager1.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(686, 46);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 105;
            this.spacedLabel1.Text = "You do not have the required role or permissions to upgrade to the Real-Time DX v" +
    "ersion 8.7\r\nand higher.";
            // 
            // spacedLabel2
            // 
            this.spacedLabel2.BackColor = System.Drawing.Color.Transparent;
            this.spacedLabel2.Font = new System.Drawing.Font("Corbel", 12F);
            this.spacedLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.spacedLabel2.Location = new System.Drawing.Point(22, 303);
            this.loginStyleManager1.SetLoginKeyComponent(this.spacedLabel2, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.spacedLabel2, "InformationLabel");
            this.spacedLabel2.Name = "spacedLabel2";
            this.spacedLabel2.Size = new System.Drawing.Size(686, 68);
            this.spacedLabel2.Spacing = 0F;
            this.spacedLabel2.TabIndex = 106;
            this.spacedLabel2.Text = "Refer to Log into ZalriVio-Version 8.7 and Above and contact your organization o" +
    "wner before \r\nupgrading.\r\nIf you have any questions or need to know who your org" +
    "anization owner is, contact us.";
            // 
            // contactUs
            // 
            this.contactUs.AutoSize = true;
            this.contactUs.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.contactUs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contactUs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.contactUs.FocusCuesEnabled = true;
            this.contactUs.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contactUs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.contactUs.Location = new System.Drawing.Point(520, 345);
            this.loginStyleManager1.SetLoginKeyComponent(this.contactUs, null);
            this.loginStyleManager1.SetLoginKeyControl(this.contactUs, null);
            this.contactUs.Name = "contactUs";
            this.contactUs.Size = new System.Drawing.Size(75, 22);
            this.contactUs.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.contactUs.TabIndex = 122;
            this.contactUs.Text = "contact us.";
            this.contactUs.Click += new System.EventHandler(this.contactUs_Click);
            // 
            // KBreferral
            // 
            this.KBreferral.AutoSize = true;
            this.KBreferral.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.KBreferral.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.KBreferral.Cursor = System.Windows.Forms.Cursors.Hand;
            this.KBreferral.FocusCuesEnabled = true;
            this.KBreferral.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KBreferral.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.KBreferral.Location = new System.Drawing.Point(82, 302);
            this.loginStyleManager1.SetLoginKeyComponent(this.KBreferral, null);
            this.loginStyleManager1.SetLoginKeyControl(this.KBreferral, null);
            this.KBreferral.Name = "KBreferral";
            this.KBreferral.Size = new System.Drawing.Size(281, 22);
            this.KBreferral.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.KBreferral.TabIndex = 121;
            this.KBreferral.Text = "Log into ZalriVio-Version 8.7 and Above";
            this.KBreferral.Click += new System.EventHandler(this.KBreferral_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.AntiAlias = true;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.FocusCuesEnabled = false;
            this.btnCancel.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
            this.btnCancel.Image = global::paConsole.UI.Properties.Resources.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(603, 24);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnCancel, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnCancel, null);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.PressedImage = global::paConsole.UI.Properties.Resources.Cancel_pressed;
            this.btnCancel.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnCancel.Size = new System.Drawing.Size(111, 33);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 87;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblGoBacToSelectOrg
            // 
            // 
            // 
            // 
            this.lblGoBacToSelectOrg.BackColor = System.Drawing.Color.Transparent;
            this.lblGoBacToSelectOrg.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGoBacToSelectOrg.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGoBacToSelectOrg.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGoBacToSelectOrg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(194)))), ((int)(((byte)(204)))));
            this.lblGoBacToSelectOrg.Location = new System.Drawing.Point(60, 24);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblGoBacToSelectOrg, null);
            this.loginStyleManager1.SetLoginKeyControl(this.lblGoBacToSelectOrg, null);
            this.lblGoBacToSelectOrg.Name = "lblGoBacToSelectOrg";
            this.lblGoBacToSelectOrg.Size = new System.Drawing.Size(275, 32);
            this.lblGoBacToSelectOrg.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.lblGoBacToSelectOrg.TabIndex = 85;
            this.lblGoBacToSelectOrg.Text = "Back to Select Organization Screen";
            this.lblGoBacToSelectOrg.Click += new System.EventHandler(this.lblGoBacToSelectOrg_Click);
            // 
            // waitControl
            // 
            // 
            // 
            // 
            this.waitControl.BackColor = System.Drawing.Color.Transparent;
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(411, 22);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, null);
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, null);
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(38, 35);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.waitControl.TabIndex = 84;
            this.waitControl.Visible = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Controls.Add(this.panelImageLeftArrow);
            this.panel3.Controls.Add(this.btnCancel);
            this.panel3.Controls.Add(this.lblGoBacToSelectOrg);
            this.panel3.Controls.Add(this.waitControl);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 393);
            this.loginStyleManager1.SetLoginKeyComponent(this.panel3, null);
            this.loginStyleManager1.SetLoginKeyControl(this.panel3, null);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(727, 65);
            this.panel3.TabIndex = 123;
            // 
            // panelImageLeftArrow
            // 
            this.panelImageLeftArrow.BackColor = System.Drawing.Color.Transparent;
            this.panelImageLeftArrow.BackgroundImage = global::paConsole.UI.Properties.Resources.Arrow_Left_BlueGreen;
            this.panelImageLeftArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelImageLeftArrow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelImageLeftArrow.Location = new System.Drawing.Point(22, 31);
            this.loginStyleManager1.SetLoginKeyComponent(this.panelImageLeftArrow, null);
            this.loginStyleManager1.SetLoginKeyControl(this.panelImageLeftArrow, null);
            this.panelImageLeftArrow.Name = "panelImageLeftArrow";
            this.panelImageLeftArrow.Size = new System.Drawing.Size(23, 18);
            this.panelImageLeftArrow.TabIndex = 88;
            this.panelImageLeftArrow.Click += new System.EventHandler(this.lblGoBacToSelectOrg_Click);
            // 
            // ucSecuredLoginBlockedUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::paConsole.UI.Properties.Resources.WelcomeScreensBKG_new;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.contactUs);
            this.Controls.Add(this.KBreferral);
            this.Controls.Add(this.spacedLabel2);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblUpper);
            this.Controls.Add(this.pictureBox1);
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucSecuredLoginBlockedUser";
            this.Size = new System.Drawing.Size(727, 458);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private SpacedLabel lblUpper;
        private LoginStyleManager loginStyleManager1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblGoBacToSelectOrg;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panelImageLeftArrow;
        private System.Windows.Forms.PictureBox pictureBox1;
        private SpacedLabel spacedLabel1;
        private SpacedLabel spacedLabel2;
        private DevComponents.DotNetBar.LabelX contactUs;
        private DevComponents.DotNetBar.LabelX KBreferral;
    }
}
