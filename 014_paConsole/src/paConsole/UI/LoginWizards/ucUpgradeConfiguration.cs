/*
 * Shows a login-wizard step with two radio-style options, cloud service or standalone, plus a
 * don't-show-again box. Continue writes the choice into the LoginStateObject passed to Init, then
 * raises UpgradeConfigurationContinueClicked with the same choice. StartWaiting and StopWaiting
 * lock and unlock the inputs around a caller's pending work.
 */
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.General;
using System;
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
	public class ucUpgradeConfiguration : UserControl, paConsole.UI.WebService.GUI.LogInWizardEx.IWaitForService
	{
		/// <summary>
		/// Set by Init(LoginStateObject); Continue dereferences it, so that Init must run first.
		/// </summary>
		private LoginStateObject _loginStateObj;

		private System.ComponentModel.IContainer components;
		private paConsole.UI.Wizards.SpacedLabel labelX1;
		private DevComponents.DotNetBar.ButtonX btnContinue;
		private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
		private DevComponents.DotNetBar.ButtonX btnExit;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbUseCloudService;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbUseLocalXML;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbDontShowAgain;
		private DevComponents.DotNetBar.LabelX labelX9;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.LabelX lblGoBacToSelectOrg;
		private LoginStyleManager loginStyleManager1;

		public event EventHandler ExitClicked;

		public event EventHandler<UpgradeConfigurationContinueEventArgs> UpgradeConfigurationContinueClicked;

		public event EventHandler GoBacToSelectOrgClicked;

		public ucUpgradeConfiguration()
		{
			InitializeComponent();
		}

		public void Init(LoginStateObject loginStateObj)
		{
			_loginStateObj = loginStateObj;
			// The designer checks the cloud option before attaching its handler, so this call
			// syncs cbDontShowAgain to the initial choice.
			CheckBoxControlCheckedChanged();
		}

		/// <summary>
		/// E.g. "...organization ({0})" with "Sales" gives "...organization (Sales)"; a second call
		/// finds no placeholder and changes nothing.
		/// </summary>
		public void Init(string orgName)
		{
			cbUseCloudService.Text = string.Format(cbUseCloudService.Text, orgName);
		}

		private void RaiseExitClicked()
		{
			if (ExitClicked != null)
			{
				ExitClicked(this, EventArgs.Empty);
			}
		}

		private void RaiseUpgradeConfigurationContinueClickedEvent()
		{
			if (UpgradeConfigurationContinueClicked != null)
			{
				UpgradeConfigurationContinueClicked(this, new UpgradeConfigurationContinueEventArgs { UseCloudService = cbUseCloudService.Checked });
			}
		}

		private void btnContinue_Click(object sender, EventArgs e)
		{
			// Set only for the standalone choice with the box ticked; it is never reset to false
			// here.
			if (cbUseLocalXML.Checked && cbDontShowAgain.Checked)
			{
				_loginStateObj.UpgradeConfigurationDontShow = true;
			}
			// Written before raising the event, so subscribers that read the shared state see the
			// same choice as the event args.
			_loginStateObj.UseCloudService = cbUseCloudService.Checked;
			RaiseUpgradeConfigurationContinueClickedEvent();
		}

		public void StartWaiting()
		{
			// When this returns true, the method returns without touching any control.
			if (sxGeneralHelper.QueueSafeInvoke(this))
			{
				return;
			}
			waitControl.Visible = true;
			waitControl.IsRunning = true;
			btnContinue.Enabled = false;
			// Exit and cbDontShowAgain stay enabled.
			cbUseCloudService.Enabled = cbUseLocalXML.Enabled = labelX2.Enabled = lblGoBacToSelectOrg.Enabled = false;
		}

		public void StopWaiting()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this))
			{
				return;
			}
			waitControl.IsRunning = false;
			waitControl.Visible = false;
			btnContinue.Enabled = true;
			cbUseCloudService.Enabled = cbUseLocalXML.Enabled = labelX2.Enabled = lblGoBacToSelectOrg.Enabled = true;
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			RaiseExitClicked();
		}

		private void cbCheckBoxes_CheckedChanged(object sender, EventArgs e)
		{
			CheckBoxControlCheckedChanged();
		}

		private void CheckBoxControlCheckedChanged()
		{
			// Disabling keeps the tick; the standalone check in btnContinue_Click stops a stale
			// tick from taking effect.
			cbDontShowAgain.Enabled = !cbUseCloudService.Checked;
		}

		private void cbCheckBoxes_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				if (!(sender is Control))
				{
					return;
				}
				// Enter on either option runs the Continue path; null arguments are fine since
				// btnContinue_Click ignores them.
				btnContinue_Click(null, null);
			}
		}

		private void lblGoBacToSelectOrg_Click(object sender, EventArgs e)
		{
			RaiseGoBacToSelectOrgClicked();
		}

		private void RaiseGoBacToSelectOrgClicked()
		{
			if (GoBacToSelectOrgClicked != null)
			{
				GoBacToSelectOrgClicked(this, EventArgs.Empty);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucUpgradeConfiguration));
			this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
			this.btnContinue = new DevComponents.DotNetBar.ButtonX();
			this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
			this.btnExit = new DevComponents.DotNetBar.ButtonX();
			this.cbUseCloudService = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbUseLocalXML = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbDontShowAgain = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.labelX9 = new DevComponents.DotNetBar.LabelX();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.lblGoBacToSelectOrg = new DevComponents.DotNetBar.LabelX();
			this.loginStyleManager1 = new LoginStyleManager(this.components);
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// labelX1
			// 
			this.labelX1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.labelX1.Location = new System.Drawing.Point(35, 86);
			this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, "InformationLabel");
			this.loginStyleManager1.SetLoginKeyControl(this.labelX1, "InformationLabel");
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(675, 245);
			this.labelX1.Spacing = 0F;
			this.labelX1.TabIndex = 4;
			this.labelX1.Text = resources.GetString("labelX1.Text");
			// 
			// btnContinue
			// 
			this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
			this.btnContinue.FocusCuesEnabled = false;
			this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
			this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
			this.btnContinue.Location = new System.Drawing.Point(484, 377);
			this.loginStyleManager1.SetLoginKeyComponent(this.btnContinue, null);
			this.loginStyleManager1.SetLoginKeyControl(this.btnContinue, null);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
			this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
			this.btnContinue.Size = new System.Drawing.Size(210, 55);
			this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnContinue.TabIndex = 27;
			this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
			// 
			// waitControl
			// 
			this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.waitControl.FocusCuesEnabled = false;
			this.waitControl.Location = new System.Drawing.Point(450, 377);
			this.loginStyleManager1.SetLoginKeyComponent(this.waitControl, "ProgressControl");
			this.loginStyleManager1.SetLoginKeyControl(this.waitControl, "ProgressControl");
			this.waitControl.Name = "waitControl";
			this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
			this.waitControl.Size = new System.Drawing.Size(28, 51);
			this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.waitControl.TabIndex = 61;
			this.waitControl.Visible = false;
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
			this.btnExit.TabIndex = 64;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// cbUseCloudService
			// 
			this.cbUseCloudService.AutoSize = true;
			this.cbUseCloudService.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbUseCloudService.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbUseCloudService.Checked = true;
			this.cbUseCloudService.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbUseCloudService.CheckValue = "Y";
			this.cbUseCloudService.FocusCuesEnabled = false;
			this.cbUseCloudService.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbUseCloudService.Location = new System.Drawing.Point(39, 314);
			this.loginStyleManager1.SetLoginKeyComponent(this.cbUseCloudService, "CheckBox");
			this.loginStyleManager1.SetLoginKeyControl(this.cbUseCloudService, "CheckBox");
			this.cbUseCloudService.Name = "cbUseCloudService";
			this.cbUseCloudService.Size = new System.Drawing.Size(368, 18);
			this.cbUseCloudService.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.cbUseCloudService.TabIndex = 65;
			this.cbUseCloudService.Text = "Use ZalriVio in Enterprise Mode for this organization ({0})";
			this.cbUseCloudService.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.cbUseCloudService.CheckedChanged += new System.EventHandler(this.cbCheckBoxes_CheckedChanged);
			this.cbUseCloudService.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cbCheckBoxes_KeyUp);
			// 
			// cbUseLocalXML
			// 
			this.cbUseLocalXML.AutoSize = true;
			this.cbUseLocalXML.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbUseLocalXML.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbUseLocalXML.FocusCuesEnabled = false;
			this.cbUseLocalXML.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbUseLocalXML.Location = new System.Drawing.Point(40, 336);
			this.loginStyleManager1.SetLoginKeyComponent(this.cbUseLocalXML, "CheckBox");
			this.loginStyleManager1.SetLoginKeyControl(this.cbUseLocalXML, "CheckBox");
			this.cbUseLocalXML.Name = "cbUseLocalXML";
			this.cbUseLocalXML.Size = new System.Drawing.Size(447, 18);
			this.cbUseLocalXML.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.cbUseLocalXML.TabIndex = 65;
			this.cbUseLocalXML.Text = "I don't want these awesome features. Use ZalriVio in Standalone Mode.";
			this.cbUseLocalXML.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.cbUseLocalXML.CheckedChanged += new System.EventHandler(this.cbCheckBoxes_CheckedChanged);
			this.cbUseLocalXML.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cbCheckBoxes_KeyUp);
			// 
			// cbDontShowAgain
			// 
			this.cbDontShowAgain.AutoSize = true;
			this.cbDontShowAgain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbDontShowAgain.FocusCuesEnabled = false;
			this.cbDontShowAgain.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbDontShowAgain.Location = new System.Drawing.Point(60, 359);
			this.loginStyleManager1.SetLoginKeyComponent(this.cbDontShowAgain, "CheckBox");
			this.loginStyleManager1.SetLoginKeyControl(this.cbDontShowAgain, "CheckBox");
			this.cbDontShowAgain.Name = "cbDontShowAgain";
			this.cbDontShowAgain.Size = new System.Drawing.Size(196, 18);
			this.cbDontShowAgain.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
			this.cbDontShowAgain.TabIndex = 65;
			this.cbDontShowAgain.Text = "Do not show this screen again";
			this.cbDontShowAgain.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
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
			this.labelX9.Size = new System.Drawing.Size(217, 26);
			this.labelX9.TabIndex = 66;
			this.labelX9.Text = "Upgrade Configuration";
			// 
			// labelX2
			// 
			this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX2.Font = new System.Drawing.Font("Webdings", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.labelX2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(142)))), ((int)(((byte)(228)))));
			this.labelX2.Location = new System.Drawing.Point(20, 409);
			this.loginStyleManager1.SetLoginKeyComponent(this.labelX2, "AdditionalLinksTriangleLablel");
			this.loginStyleManager1.SetLoginKeyControl(this.labelX2, "AdditionalLinksTriangleLablel");
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(18, 23);
			this.labelX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
			this.labelX2.TabIndex = 75;
			this.labelX2.Text = "\uF034";
			// 
			// lblGoBacToSelectOrg
			// 
			this.lblGoBacToSelectOrg.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblGoBacToSelectOrg.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblGoBacToSelectOrg.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGoBacToSelectOrg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(142)))), ((int)(((byte)(228)))));
			this.lblGoBacToSelectOrg.Location = new System.Drawing.Point(46, 415);
			this.loginStyleManager1.SetLoginKeyComponent(this.lblGoBacToSelectOrg, "AdditionalLinksLablel");
			this.loginStyleManager1.SetLoginKeyControl(this.lblGoBacToSelectOrg, "AdditionalLinksLablel");
			this.lblGoBacToSelectOrg.Name = "lblGoBacToSelectOrg";
			this.lblGoBacToSelectOrg.Size = new System.Drawing.Size(230, 17);
			this.lblGoBacToSelectOrg.Style = DevComponents.DotNetBar.eDotNetBarStyle.Windows7;
			this.lblGoBacToSelectOrg.TabIndex = 74;
			this.lblGoBacToSelectOrg.Text = "Go back to select the ZalriVio organization";
			this.lblGoBacToSelectOrg.Click += new System.EventHandler(this.lblGoBacToSelectOrg_Click);
			// 
			// ucUpgradeConfiguration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Controls.Add(this.labelX2);
			this.Controls.Add(this.lblGoBacToSelectOrg);
			this.Controls.Add(this.labelX9);
			this.Controls.Add(this.cbDontShowAgain);
			this.Controls.Add(this.cbUseLocalXML);
			this.Controls.Add(this.cbUseCloudService);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.waitControl);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.labelX1);
			this.DoubleBuffered = true;
			this.loginStyleManager1.SetLoginKeyComponent(this, null);
			this.loginStyleManager1.SetLoginKeyControl(this, null);
			this.Name = "ucUpgradeConfiguration";
			this.Size = new System.Drawing.Size(720, 450);
			((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
