using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.LoginWizards;
using paConsole.UI.Wizards;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.PrivateCloud
{
	partial class ucLicenseMissing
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
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLicenseMissing));
			this.labelNewVersion = new DevComponents.DotNetBar.LabelX();
			this.lblInfo1 = new SpacedLabel();
			this.btnRetry = new DevComponents.DotNetBar.ButtonX();
			this.btnExit = new DevComponents.DotNetBar.ButtonX();
			this.btnExitUpper = new DevComponents.DotNetBar.ButtonX();
			this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
			this.loginStyleManager = new LoginStyleManager(this.components);
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// labelNewVersion
			// 
			this.labelNewVersion.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelNewVersion.Font = new System.Drawing.Font("Corbel", 21F);
			this.labelNewVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.labelNewVersion.Location = new System.Drawing.Point(24, 61);
			this.loginStyleManager.SetLoginKeyComponent(this.labelNewVersion, "HeaderLabel");
			this.loginStyleManager.SetLoginKeyControl(this.labelNewVersion, "HeaderLabel");
			this.labelNewVersion.Margin = new System.Windows.Forms.Padding(2);
			this.labelNewVersion.Name = "labelX9";
			this.labelNewVersion.Size = new System.Drawing.Size(358, 29);
			this.labelNewVersion.TabIndex = 92;
			this.labelNewVersion.Text = "License Not Found";
			// 
			// lblInfo1
			// 
			this.lblInfo1.Font = new System.Drawing.Font("Corbel", 12F);
			this.lblInfo1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.lblInfo1.Location = new System.Drawing.Point(24, 115);
			this.loginStyleManager.SetLoginKeyComponent(this.lblInfo1, "InformationLabel");
			this.loginStyleManager.SetLoginKeyControl(this.lblInfo1, "InformationLabel");
			this.lblInfo1.Name = "lblInfo1";
			this.lblInfo1.Size = new System.Drawing.Size(626, 76);
			this.lblInfo1.Spacing = 0F;
			this.lblInfo1.TabIndex = 96;
			this.lblInfo1.Text = resources.GetString("lblInfo1.Text");
			// 
			// btnRetry
			// 
			this.btnRetry.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnRetry.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRetry.FocusCuesEnabled = false;
			this.btnRetry.Font = new System.Drawing.Font("Corbel", 12F);
			this.btnRetry.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
			this.btnRetry.Image = global::paConsole.UI.Properties.Resources.Retry_not_pressed;
			this.btnRetry.Location = new System.Drawing.Point(484, 409);
			this.loginStyleManager.SetLoginKeyComponent(this.btnRetry, null);
			this.loginStyleManager.SetLoginKeyControl(this.btnRetry, null);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.PressedImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
			this.btnRetry.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnRetry.Size = new System.Drawing.Size(116, 38);
			this.btnRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnRetry.TabIndex = 0;
			this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
			// 
			// btnExit
			// 
			this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExit.FocusCuesEnabled = false;
			this.btnExit.Font = new System.Drawing.Font("Corbel", 12F);
			this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
			this.btnExit.Image = global::paConsole.UI.Properties.Resources.Exit_not_pressed1;
			this.btnExit.Location = new System.Drawing.Point(593, 409);
			this.loginStyleManager.SetLoginKeyComponent(this.btnExit, null);
			this.loginStyleManager.SetLoginKeyControl(this.btnExit, null);
			this.btnExit.Name = "btnExit";
			this.btnExit.PressedImage = global::paConsole.UI.Properties.Resources.Exit___pressed;
			this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnExit.Size = new System.Drawing.Size(116, 38);
			this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnExit.TabIndex = 1;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnExitUpper
			// 
			this.btnExitUpper.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnExitUpper.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnExitUpper.FocusCuesEnabled = false;
			this.btnExitUpper.Font = new System.Drawing.Font("Corbel", 12F);
			this.btnExitUpper.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
			this.btnExitUpper.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
			this.btnExitUpper.Location = new System.Drawing.Point(680, 3);
			this.loginStyleManager.SetLoginKeyComponent(this.btnExitUpper, null);
			this.loginStyleManager.SetLoginKeyControl(this.btnExitUpper, null);
			this.btnExitUpper.Name = "btnExitUpper";
			this.btnExitUpper.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnExitUpper.Size = new System.Drawing.Size(33, 33);
			this.btnExitUpper.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnExitUpper.TabIndex = 99;
			this.btnExitUpper.Click += new System.EventHandler(this.btnMinimize_Click);
			// 
			// waitControl
			// 
			this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.waitControl.FocusCuesEnabled = false;
			this.waitControl.Location = new System.Drawing.Point(452, 409);
			this.loginStyleManager.SetLoginKeyComponent(this.waitControl, "ProgressControl");
			this.loginStyleManager.SetLoginKeyControl(this.waitControl, "ProgressControl");
			this.waitControl.Name = "waitControl";
			this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
			this.waitControl.Size = new System.Drawing.Size(28, 37);
			this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.waitControl.TabIndex = 119;
			this.waitControl.Visible = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
			this.pictureBox2.Location = new System.Drawing.Point(24, 13);
			this.loginStyleManager.SetLoginKeyComponent(this.pictureBox2, null);
			this.loginStyleManager.SetLoginKeyControl(this.pictureBox2, null);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(125, 25);
			this.pictureBox2.TabIndex = 120;
			this.pictureBox2.TabStop = false;
			// 
			// ucLicenseMissing
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.waitControl);
			this.Controls.Add(this.btnExitUpper);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnRetry);
			this.Controls.Add(this.lblInfo1);
			this.Controls.Add(this.labelNewVersion);
			this.loginStyleManager.SetLoginKeyComponent(this, null);
			this.loginStyleManager.SetLoginKeyControl(this, null);
			this.Name = "ucLicenseMissing";
			this.Size = new System.Drawing.Size(720, 450);
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevComponents.DotNetBar.LabelX labelNewVersion;
		private SpacedLabel lblInfo1;
		private ButtonX btnRetry;
		private ButtonX btnExit;
		private ButtonX btnExitUpper;
		private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
		private LoginStyleManager loginStyleManager;
		private PictureBox pictureBox2;
	}
}
