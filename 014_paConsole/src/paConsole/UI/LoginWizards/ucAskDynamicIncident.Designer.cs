namespace paConsole.UI.LoginWizards
{
    partial class ucAskDynamicIncident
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAskDynamicIncident));
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.cbWantThisFeature = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblReadMore = new DevComponents.DotNetBar.LabelX();
            this.loginStyleManager1 = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.labelX9.Location = new System.Drawing.Point(96, 41);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(340, 26);
            this.labelX9.TabIndex = 33;
            this.labelX9.Text = "Contoso Dynamic Incident Triggers";
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(686, 0);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 50;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(544, 385);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 51);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.waitControl.TabIndex = 71;
            this.waitControl.Visible = false;
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.spacedLabel1.Location = new System.Drawing.Point(35, 86);
            this.loginStyleManager1.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(654, 137);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 69;
            this.spacedLabel1.Text = resources.GetString("spacedLabel1.Text");
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
            this.btnContinue.Location = new System.Drawing.Point(579, 396);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnContinue, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnContinue, null);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnContinue.Size = new System.Drawing.Size(116, 36);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnContinue.TabIndex = 77;
            this.btnContinue.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // cbWantThisFeature
            // 
            this.cbWantThisFeature.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbWantThisFeature.Checked = true;
            this.cbWantThisFeature.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWantThisFeature.CheckValue = "Y";
            this.cbWantThisFeature.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.cbWantThisFeature.Location = new System.Drawing.Point(39, 239);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbWantThisFeature, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbWantThisFeature, "CheckBox");
            this.cbWantThisFeature.Name = "cbWantThisFeature";
            this.cbWantThisFeature.Size = new System.Drawing.Size(497, 23);
            this.cbWantThisFeature.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.cbWantThisFeature.TabIndex = 78;
            this.cbWantThisFeature.Text = "Yes, I want to use the default triggers and keep them updated";
            // 
            // lblReadMore
            // 
            this.lblReadMore.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblReadMore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblReadMore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReadMore.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(142)))), ((int)(((byte)(228)))));
            this.lblReadMore.Location = new System.Drawing.Point(314, 195);
            this.loginStyleManager1.SetLoginKeyComponent(this.lblReadMore, "AdditionalLinksLablel");
            this.loginStyleManager1.SetLoginKeyControl(this.lblReadMore, "AdditionalLinksLablel");
            this.lblReadMore.Name = "lblReadMore";
            this.lblReadMore.Size = new System.Drawing.Size(77, 17);
            this.lblReadMore.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
            this.lblReadMore.TabIndex = 79;
            this.lblReadMore.Text = "Read more";
            this.lblReadMore.Click += new System.EventHandler(this.lblReadMore_Click);
            // 
            // ucAskDynamicIncident
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.lblReadMore);
            this.Controls.Add(this.cbWantThisFeature);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.labelX9);
            this.DoubleBuffered = true;
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Name = "ucAskDynamicIncident";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private paConsole.UI.Wizards.SpacedLabel spacedLabel1;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.ButtonX btnContinue;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbWantThisFeature;
        private DevComponents.DotNetBar.LabelX lblReadMore;
        private LoginStyleManager loginStyleManager1;
    }
}
