namespace paConsole.UI.LoginWizards
{
	partial class ucConfigurationImportFailed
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
			this.txtError = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.btnExit = new DevComponents.DotNetBar.ButtonX();
			this.btnWorkOffline = new DevComponents.DotNetBar.ButtonX();
			this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
			this.labelX9 = new DevComponents.DotNetBar.LabelX();
			this.btnRetry = new DevComponents.DotNetBar.ButtonX();
			this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
			this.loginStyleManager1 = new LoginStyleManager(this.components);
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
			this.txtError.Location = new System.Drawing.Point(28, 196);
			this.loginStyleManager1.SetLoginKeyComponent(this.txtError, null);
			this.loginStyleManager1.SetLoginKeyControl(this.txtError, null);
			this.txtError.Multiline = true;
			this.txtError.Name = "txtError";
			this.txtError.ReadOnly = true;
			this.txtError.Size = new System.Drawing.Size(663, 149);
			this.txtError.TabIndex = 8;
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
			this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
			this.btnExit.TabIndex = 63;
			this.btnExit.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnWorkOffline
			// 
			this.btnWorkOffline.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnWorkOffline.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnWorkOffline.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnWorkOffline.DisabledImage = global::paConsole.UI.Properties.Resources.Work_Offline_pressed;
			this.btnWorkOffline.FocusCuesEnabled = false;
			this.btnWorkOffline.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Color;
			this.btnWorkOffline.Image = global::paConsole.UI.Properties.Resources.Work_offline_not_pressed;
			this.btnWorkOffline.Location = new System.Drawing.Point(548, 406);
			this.loginStyleManager1.SetLoginKeyComponent(this.btnWorkOffline, null);
			this.loginStyleManager1.SetLoginKeyControl(this.btnWorkOffline, null);
			this.btnWorkOffline.Name = "btnWorkOffline";
			this.btnWorkOffline.PressedImage = global::paConsole.UI.Properties.Resources.Work_Offline_pressed;
			this.btnWorkOffline.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnWorkOffline.Size = new System.Drawing.Size(157, 38);
			this.btnWorkOffline.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
			this.btnWorkOffline.TabIndex = 70;
			this.btnWorkOffline.Click += new System.EventHandler(this.btnWorkOffline_Click);
			// 
			// waitControl
			// 
			this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.waitControl.FocusCuesEnabled = false;
			this.waitControl.Location = new System.Drawing.Point(404, 404);
			this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
			this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
			this.waitControl.Name = "waitControl";
			this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
			this.waitControl.Size = new System.Drawing.Size(28, 38);
			this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.waitControl.TabIndex = 71;
			this.waitControl.Visible = false;
			// 
			// labelX9
			// 
			this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX9.Font = new System.Drawing.Font("Corbel", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
			this.labelX9.Location = new System.Drawing.Point(24, 65);
			this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
			this.loginStyleManager1.SetLoginKeyControl(this.labelX9, "HeaderLabel");
			this.labelX9.Margin = new System.Windows.Forms.Padding(2);
			this.labelX9.Name = "labelX9";
			this.labelX9.Size = new System.Drawing.Size(398, 39);
			this.labelX9.TabIndex = 72;
			this.labelX9.Text = "Configuration Import Failed";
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
			this.btnRetry.Location = new System.Drawing.Point(434, 406);
			this.loginStyleManager1.SetLoginKeyComponent(this.btnRetry, null);
			this.loginStyleManager1.SetLoginKeyControl(this.btnRetry, null);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.PressedImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
			this.btnRetry.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnRetry.Size = new System.Drawing.Size(116, 38);
			this.btnRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
			this.btnRetry.TabIndex = 73;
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
			this.labelX1.Size = new System.Drawing.Size(667, 73);
			this.labelX1.Spacing = 0F;
			this.labelX1.TabIndex = 9;
			this.labelX1.Text = "ZalriVio was unable to import your existing configuration. You can retry or continue \r\nworking with your offline configuration file. \r\nError details:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
			this.pictureBox1.Location = new System.Drawing.Point(24, 13);
			this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
			this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(125, 25);
			this.pictureBox1.TabIndex = 90;
			this.pictureBox1.TabStop = false;
			// 
			// ucConfigurationImportFailed
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.btnRetry);
			this.Controls.Add(this.labelX9);
			this.Controls.Add(this.waitControl);
			this.Controls.Add(this.btnWorkOffline);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.labelX1);
			this.Controls.Add(this.txtError);
			this.loginStyleManager1.SetLoginKeyComponent(this, null);
			this.loginStyleManager1.SetLoginKeyControl(this, null);
			this.Name = "ucConfigurationImportFailed";
			this.Size = new System.Drawing.Size(720, 450);
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevComponents.DotNetBar.Controls.TextBoxX txtError;
		private paConsole.UI.Wizards.SpacedLabel labelX1;
		private DevComponents.DotNetBar.ButtonX btnExit;
		private DevComponents.DotNetBar.ButtonX btnWorkOffline;
		private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
		private DevComponents.DotNetBar.LabelX labelX9;
		private DevComponents.DotNetBar.ButtonX btnRetry;
		private LoginStyleManager loginStyleManager1;
		private System.Windows.Forms.PictureBox pictureBox1;
	}
}
