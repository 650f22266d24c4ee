/*
 * Shows a license-expired screen with Retry and Exit buttons and a spinner, and passes each button
 * press to the host through the OnRetryClick and OnExitClick events. The host calls StartWaiting
 * before a retry runs and StopWaiting afterward; between those calls the spinner shows and the two
 * bottom buttons are disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using paConsole.UI.LoginWizards;
using paConsole.UI.Wizards;
using paConsole.UI.WebService.GUI.LogInWizardEx;
using CalnoRix.ZalriVio;

namespace paConsole.UI.PrivateCloud
{
	public class ucLicenseExpired : UserControl, IWaitForService
	{
		private IContainer components;

		private ButtonX btnExit;

		private ButtonX btnRetry;

		private SpacedLabel lblInfo1;

		private LabelX labelX9;

		private ButtonX btnExitUpper;

		private CircularProgress waitControl;

		private LoginStyleManager loginStyleManager;

		private PictureBox pictureBox2;

		public event EventHandler OnRetryClick;

		public event EventHandler OnExitClick;

		public ucLicenseExpired()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which loads the label's resource text that this
			// call formats.
			lblInfo1.Text = string.Format(lblInfo1.Text, new object[1] { ConsoleEdition.GetSupportLicensingLinkEmail() });
		}

		private void btnRetry_Click(object sender, EventArgs e)
		{
			if (this.OnRetryClick != null)
			{
				this.OnRetryClick(this, EventArgs.Empty);
			}
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			if (OnExitClick != null)
			{
				OnExitClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the same OnExitClick as btnExit, so the host cannot tell the two exit buttons
		/// apart.
		/// </summary>
		private void btnExitUpper_Click(object sender, EventArgs e)
		{
			if (OnExitClick != null)
			{
				OnExitClick(this, EventArgs.Empty);
			}
		}

		public void StartWaiting()
		{
			// The UI changes run only when QueueSafeInvoke returns false.
			if (!CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this))
			{
				waitControl.Visible = true;
				waitControl.IsRunning = true;
				// btnExitUpper is left enabled, so the user can still exit while waiting.
				btnExit.Enabled = (btnRetry.Enabled = false);
			}
		}

		public void StopWaiting()
		{
			if (!CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this))
			{
				waitControl.Visible = false;
				waitControl.IsRunning = false;
				btnExit.Enabled = (btnRetry.Enabled = true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLicenseExpired));
			this.btnExit = new DevComponents.DotNetBar.ButtonX();
			this.btnRetry = new DevComponents.DotNetBar.ButtonX();
			this.lblInfo1 = new paConsole.UI.Wizards.SpacedLabel();
			this.labelX9 = new DevComponents.DotNetBar.LabelX();
			this.btnExitUpper = new DevComponents.DotNetBar.ButtonX();
			this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
			this.loginStyleManager = new paConsole.UI.LoginWizards.LoginStyleManager(this.components);
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// btnExit
			// 
			this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExit.FocusCuesEnabled = false;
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
			// btnRetry
			// 
			this.btnRetry.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnRetry.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRetry.FocusCuesEnabled = false;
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
			// lblInfo1
			// 
			this.lblInfo1.Font = new System.Drawing.Font("Corbel", 12F);
			this.lblInfo1.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			this.lblInfo1.Location = new System.Drawing.Point(24, 115);
			this.loginStyleManager.SetLoginKeyComponent(this.lblInfo1, "InformationLabel");
			this.loginStyleManager.SetLoginKeyControl(this.lblInfo1, "InformationLabel");
			this.lblInfo1.Name = "lblInfo1";
			this.lblInfo1.Size = new System.Drawing.Size(680, 144);
			this.lblInfo1.Spacing = 0F;
			this.lblInfo1.TabIndex = 108;
			this.lblInfo1.Text = resources.GetString("lblInfo1.Text");
			// 
			// labelX9
			// 
			this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX9.Font = new System.Drawing.Font("Corbel", 21F);
			this.labelX9.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			this.labelX9.Location = new System.Drawing.Point(24, 61);
			this.loginStyleManager.SetLoginKeyComponent(this.labelX9, "HeaderLabel");
			this.loginStyleManager.SetLoginKeyControl(this.labelX9, "HeaderLabel");
			this.labelX9.Margin = new System.Windows.Forms.Padding(2);
			this.labelX9.Name = "labelX9";
			this.labelX9.Size = new System.Drawing.Size(358, 29);
			this.labelX9.TabIndex = 106;
			this.labelX9.Text = "License Expired";
			// 
			// btnExitUpper
			// 
			this.btnExitUpper.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnExitUpper.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnExitUpper.FocusCuesEnabled = false;
			this.btnExitUpper.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
			this.btnExitUpper.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
			this.btnExitUpper.Location = new System.Drawing.Point(687, 0);
			this.loginStyleManager.SetLoginKeyComponent(this.btnExitUpper, null);
			this.loginStyleManager.SetLoginKeyControl(this.btnExitUpper, null);
			this.btnExitUpper.Name = "btnExitUpper";
			this.btnExitUpper.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnExitUpper.Size = new System.Drawing.Size(33, 33);
			this.btnExitUpper.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnExitUpper.TabIndex = 111;
			this.btnExitUpper.Click += new System.EventHandler(this.btnExitUpper_Click);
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
			this.waitControl.TabIndex = 118;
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
			this.pictureBox2.TabIndex = 119;
			this.pictureBox2.TabStop = false;
			// 
			// ucLicenseExpired
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.waitControl);
			this.Controls.Add(this.btnExitUpper);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnRetry);
			this.Controls.Add(this.lblInfo1);
			this.Controls.Add(this.labelX9);
			this.loginStyleManager.SetLoginKeyComponent(this, null);
			this.loginStyleManager.SetLoginKeyControl(this, null);
			this.Name = "ucLicenseExpired";
			this.Size = new System.Drawing.Size(720, 450);
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
