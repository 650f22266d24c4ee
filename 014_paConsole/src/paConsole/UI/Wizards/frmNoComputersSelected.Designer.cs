namespace paConsole.UI.Wizards
{
    partial class frmNoComputersSelected
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnSend;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.Controls.TextBoxX txtReason;
        private System.Windows.Forms.CheckBox cbMyReason;
        private System.Windows.Forms.CheckBox cbReason4;
        private System.Windows.Forms.CheckBox cbReason3;
        private System.Windows.Forms.CheckBox cbReason2;
        private System.Windows.Forms.CheckBox cbReason1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMail;
        private System.Windows.Forms.CheckBox cbMail;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.LabelX labelX1;
        private paConsole.UI.LoginWizards.LoginStyleManager loginStyleManager1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNoComputersSelected));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.txtMail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.cbMail = new System.Windows.Forms.CheckBox();
            this.txtReason = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cbMyReason = new System.Windows.Forms.CheckBox();
            this.cbReason4 = new System.Windows.Forms.CheckBox();
            this.cbReason3 = new System.Windows.Forms.CheckBox();
            this.cbReason2 = new System.Windows.Forms.CheckBox();
            this.cbReason1 = new System.Windows.Forms.CheckBox();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnSend = new DevComponents.DotNetBar.ButtonX();
            this.loginStyleManager1 = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.Controls.Add(this.txtMail);
            this.panelEx1.Controls.Add(this.waitControl);
            this.panelEx1.Controls.Add(this.cbMail);
            this.panelEx1.Controls.Add(this.txtReason);
            this.panelEx1.Controls.Add(this.cbMyReason);
            this.panelEx1.Controls.Add(this.cbReason4);
            this.panelEx1.Controls.Add(this.cbReason3);
            this.panelEx1.Controls.Add(this.cbReason2);
            this.panelEx1.Controls.Add(this.cbReason1);
            this.panelEx1.Controls.Add(this.labelX9);
            this.panelEx1.Controls.Add(this.btnSend);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.loginStyleManager1.SetLoginKeyComponent(this.panelEx1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.panelEx1, null);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(725, 457);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.Maroon;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.Maroon;
            this.panelEx1.Style.BackgroundImage = global::paConsole.UI.Properties.Resources.WelcomeScreensBKG_new;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.labelX1.Location = new System.Drawing.Point(126, 38);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "HeaderLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "HeaderLabel");
            this.labelX1.Margin = new System.Windows.Forms.Padding(2);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(295, 26);
            this.labelX1.TabIndex = 87;
            this.labelX1.Text = "Help Us to Improve ZalriVio";
            // 
            // txtMail
            // 
            this.txtMail.BackColor = System.Drawing.Color.White;
            this.txtMail.Border.Class = "TextBoxBorder";
            this.txtMail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMail.DisabledBackColor = System.Drawing.Color.White;
            this.txtMail.Enabled = false;
            this.txtMail.ForeColor = System.Drawing.Color.Black;
            this.txtMail.Location = new System.Drawing.Point(90, 406);
            this.loginStyleManager1.SetLoginKeyComponent(this.txtMail, null);
            this.loginStyleManager1.SetLoginKeyControl(this.txtMail, null);
            this.txtMail.Name = "txtMail";
            this.txtMail.Size = new System.Drawing.Size(320, 20);
            this.txtMail.TabIndex = 85;
            this.txtMail.TextChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(532, 387);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.Size = new System.Drawing.Size(28, 51);
            this.waitControl.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.waitControl.TabIndex = 86;
            this.waitControl.Visible = false;
            // 
            // cbMail
            // 
            this.cbMail.AutoSize = true;
            this.cbMail.BackColor = System.Drawing.Color.Transparent;
            this.cbMail.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbMail.Location = new System.Drawing.Point(70, 367);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbMail, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbMail, "CheckBox");
            this.cbMail.Name = "cbMail";
            this.cbMail.Size = new System.Drawing.Size(280, 36);
            this.cbMail.TabIndex = 84;
            this.cbMail.Text = "Please help me get started with ZalriVio !\r\nContact e-mail:";
            this.cbMail.UseVisualStyleBackColor = false;
            this.cbMail.CheckedChanged += new System.EventHandler(this.cbMail_CheckedChanged);
            // 
            // txtReason
            // 
            this.txtReason.BackColor = System.Drawing.Color.White;
            this.txtReason.Border.Class = "TextBoxBorder";
            this.txtReason.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtReason.DisabledBackColor = System.Drawing.Color.White;
            this.txtReason.Enabled = false;
            this.txtReason.ForeColor = System.Drawing.Color.Black;
            this.txtReason.Location = new System.Drawing.Point(90, 288);
            this.loginStyleManager1.SetLoginKeyComponent(this.txtReason, null);
            this.loginStyleManager1.SetLoginKeyControl(this.txtReason, null);
            this.txtReason.Multiline = true;
            this.txtReason.Name = "txtReason";
            this.txtReason.Size = new System.Drawing.Size(477, 77);
            this.txtReason.TabIndex = 83;
            this.txtReason.TextChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            // 
            // cbMyReason
            // 
            this.cbMyReason.AutoSize = true;
            this.cbMyReason.BackColor = System.Drawing.Color.Transparent;
            this.cbMyReason.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbMyReason.Location = new System.Drawing.Point(70, 262);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbMyReason, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbMyReason, "CheckBox");
            this.cbMyReason.Name = "cbMyReason";
            this.cbMyReason.Size = new System.Drawing.Size(119, 20);
            this.cbMyReason.TabIndex = 82;
            this.cbMyReason.Text = "My own reason:";
            this.cbMyReason.UseVisualStyleBackColor = false;
            this.cbMyReason.CheckedChanged += new System.EventHandler(this.cbMyReason_CheckedChanged);
            this.cbMyReason.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.cbMyReason.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            // 
            // cbReason4
            // 
            this.cbReason4.AutoSize = true;
            this.cbReason4.BackColor = System.Drawing.Color.Transparent;
            this.cbReason4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbReason4.Location = new System.Drawing.Point(70, 237);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbReason4, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbReason4, "CheckBox");
            this.cbReason4.Name = "cbReason4";
            this.cbReason4.Size = new System.Drawing.Size(287, 20);
            this.cbReason4.TabIndex = 81;
            this.cbReason4.Text = "I will deploy ZalriVio agents at a later time.";
            this.cbReason4.UseVisualStyleBackColor = false;
            this.cbReason4.CheckedChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            this.cbReason4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.cbReason4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            // 
            // cbReason3
            // 
            this.cbReason3.AutoSize = true;
            this.cbReason3.BackColor = System.Drawing.Color.Transparent;
            this.cbReason3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbReason3.Location = new System.Drawing.Point(70, 212);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbReason3, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbReason3, "CheckBox");
            this.cbReason3.Name = "cbReason3";
            this.cbReason3.Size = new System.Drawing.Size(384, 20);
            this.cbReason3.TabIndex = 80;
            this.cbReason3.Text = "I have encountered errors while deploying ZalriVio agents.";
            this.cbReason3.UseVisualStyleBackColor = false;
            this.cbReason3.CheckedChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            this.cbReason3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.cbReason3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            // 
            // cbReason2
            // 
            this.cbReason2.AutoSize = true;
            this.cbReason2.BackColor = System.Drawing.Color.Transparent;
            this.cbReason2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbReason2.Location = new System.Drawing.Point(70, 187);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbReason2, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbReason2, "CheckBox");
            this.cbReason2.Name = "cbReason2";
            this.cbReason2.Size = new System.Drawing.Size(294, 20);
            this.cbReason2.TabIndex = 79;
            this.cbReason2.Text = "I have no administrative rights on this network.";
            this.cbReason2.UseVisualStyleBackColor = false;
            this.cbReason2.CheckedChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            this.cbReason2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.cbReason2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            // 
            // cbReason1
            // 
            this.cbReason1.AutoSize = true;
            this.cbReason1.BackColor = System.Drawing.Color.Transparent;
            this.cbReason1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbReason1.Location = new System.Drawing.Point(70, 162);
            this.loginStyleManager1.SetLoginKeyComponent(this.cbReason1, "CheckBox");
            this.loginStyleManager1.SetLoginKeyControl(this.cbReason1, "CheckBox");
            this.cbReason1.Name = "cbReason1";
            this.cbReason1.Size = new System.Drawing.Size(233, 20);
            this.cbReason1.TabIndex = 78;
            this.cbReason1.Text = "I just don’t think ZalriVio is for me.";
            this.cbReason1.UseVisualStyleBackColor = false;
            this.cbReason1.CheckedChanged += new System.EventHandler(this.cbReason_CheckedChanged);
            this.cbReason1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.cbReason1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Tahoma", 12F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.labelX9.Location = new System.Drawing.Point(35, 86);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "InformationLabel");
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "InformationLabel");
            this.labelX9.Margin = new System.Windows.Forms.Padding(2);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(516, 74);
            this.labelX9.TabIndex = 77;
            this.labelX9.Text = "We have noticed that you are leaving ZalriVio without adding any machines to manage. Please help us improve ZalriVio by telling us why.";
            this.labelX9.WordWrap = true;
            // 
            // btnSend
            // 
            this.btnSend.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSend.ColorTable = (DevComponents.DotNetBar.eButtonColor)8;
            this.btnSend.Enabled = false;
            this.btnSend.FocusCuesEnabled = false;
            this.btnSend.HotTrackingStyle = (DevComponents.DotNetBar.eHotTrackingStyle)2;
            this.btnSend.Image = global::paConsole.UI.Properties.Resources.SendButton;
            this.btnSend.Location = new System.Drawing.Point(566, 387);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnSend, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnSend, null);
            this.btnSend.Name = "btnSend";
            this.btnSend.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnSend.Size = new System.Drawing.Size(142, 51);
            this.btnSend.Style = (DevComponents.DotNetBar.eDotNetBarStyle)6;
            this.btnSend.TabIndex = 62;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // frmNoComputersSelected
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(725, 457);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNoComputersSelected";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalriVio Management Console";
            this.TransparencyKey = System.Drawing.Color.Maroon;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNoComputersSelected_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMail_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmNoComputersSelected_KeyPress);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
