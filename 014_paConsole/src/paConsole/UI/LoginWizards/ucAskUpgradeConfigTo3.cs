/*
 * Presents one step of the login wizard that asks whether to upgrade the configuration, and
 * reports the user's choice to its host through events. Continue records true in ToUpgrade and
 * raises UpgradeConfigDecision with Upgrade set to true. The back link records false and raises
 * GoBacToSelectOrgClicked, and the close button raises ExitClicked alone. StartWaiting and
 * StopWaiting, from IWaitForService, show or hide the spinner and lock or unlock the two choice
 * controls, so the host pairs them around its own work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using paConsole.UI.WebService.GUI.LogInWizardEx;
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
	public class ucAskUpgradeConfigTo3 : UserControl,
		IWaitForService
    {
        public ucAskUpgradeConfigTo3()
        {
            InitializeComponent();
        }

        #region UpgradeConfigDecision Event

        private bool _ToUpgrade;

        /// <summary>
        /// Holds the last choice made on this step. It stays false until a click, and a later back
        /// click resets it to false even after Continue was pressed.
        /// </summary>
        public bool ToUpgrade
        {
            get { return _ToUpgrade; }
            private set { _ToUpgrade = value; }
        }

        public void Init()
        {
        }

        public void StartWaiting()
        {
            if (this.QueueSafeInvoke())
                return;

            waitControl.Visible = true;
            waitControl.IsRunning = true;
            // The exit button is not disabled here, so ExitClicked can still fire while waiting.
            this.btnContinue.Enabled = lblGoBacToSelectOrg.Enabled = false;
        }

        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;

            waitControl.IsRunning = false;
            waitControl.Visible = false;
            this.btnContinue.Enabled = lblGoBacToSelectOrg.Enabled = true;
        }

        private void  btnContinue_Click(object sender, EventArgs e)
        {
            // The property is set before the event is raised, so handlers that read ToUpgrade
            // already see the new value.
            ToUpgrade = true;
            RaiseUpgradeConfigDecision(true);
        }

        private void lblGoBacToSelectOrg_Click(object sender, EventArgs e)
        {
            ToUpgrade = false;
            RaiseGoBacToSelectOrgClicked();
        }

        public event EventHandler<UpgradeConfigEventArgs> UpgradeConfigDecision;

        private void RaiseUpgradeConfigDecision(bool upgrade)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            EventHandler<UpgradeConfigEventArgs> tmp = UpgradeConfigDecision;

            if (tmp != null)
            {
                tmp(this, new UpgradeConfigEventArgs { Upgrade = upgrade });
            }
        }
        #endregion

		#region GoBacToSelectOrgClicked event

		public event EventHandler GoBacToSelectOrgClicked;

		private void RaiseGoBacToSelectOrgClicked()
		{
			EventHandler tmp = GoBacToSelectOrgClicked;

			if (tmp != null)
			{
				tmp(this, System.EventArgs.Empty);
			}
		}

		#endregion

		#region ExitClicked event

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			RaiseExitClicked();
		}

		public event EventHandler ExitClicked;

		private void RaiseExitClicked()
		{
			EventHandler tmp = ExitClicked;

			if (tmp != null)
			{
				tmp(this, System.EventArgs.Empty);
			}
		}
		#endregion
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the designer container; a finalizer call goes
			// straight to the base.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated custom

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// controls

		private DevComponents.DotNetBar.LabelX capHeader;
		private DevComponents.DotNetBar.ButtonX btnExit;
		private LoginStyleManager styleManager;
		private paConsole.UI.Wizards.SpacedLabel spacedLabel1;
		private DevComponents.DotNetBar.Controls.CircularProgress waitControl;

        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX lblGoBacToSelectOrg;
	    private ButtonX btnContinue;
        /// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAskUpgradeConfigTo3));
            this.capHeader = new DevComponents.DotNetBar.LabelX();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.lblGoBacToSelectOrg = new DevComponents.DotNetBar.LabelX();
            this.btnContinue = new DevComponents.DotNetBar.ButtonX();
            this.styleManager = new LoginStyleManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).BeginInit();
            this.SuspendLayout();
            // 
            // capHeader
            // 
            this.capHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.capHeader.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.capHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.capHeader.Location = new System.Drawing.Point(96, 41);
            this.styleManager.SetLoginKeyComponent(this.capHeader, "HeaderLabel");
            this.styleManager.SetLoginKeyControl(this.capHeader, "HeaderLabel");
            this.capHeader.Margin = new System.Windows.Forms.Padding(2);
            this.capHeader.Name = "labelX9";
            this.capHeader.Size = new System.Drawing.Size(340, 26);
            this.capHeader.TabIndex = 33;
            this.capHeader.Text = "ZalriVio Upgrade Configuration";
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Default;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(686, 0);
            this.styleManager.SetLoginKeyComponent(this.btnExit, null);
            this.styleManager.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnExit.TabIndex = 50;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(544, 385);
            this.styleManager.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.styleManager.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Spoke;
            this.waitControl.Size = new System.Drawing.Size(28, 51);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.waitControl.TabIndex = 71;
            this.waitControl.Visible = false;
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.spacedLabel1.Location = new System.Drawing.Point(35, 86);
            this.styleManager.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(660, 128);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 69;
            this.spacedLabel1.Text = resources.GetString("spacedLabel1.Text");
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("Webdings", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.labelX2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(142)))), ((int)(((byte)(228)))));
            this.labelX2.Location = new System.Drawing.Point(21, 409);
            this.styleManager.SetLoginKeyComponent(this.labelX2, "AdditionalLinksTriangleLablel");
            this.styleManager.SetLoginKeyControl(this.labelX2, "AdditionalLinksTriangleLablel");
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(18, 23);
            this.labelX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.labelX2.TabIndex = 75;
            this.labelX2.Text = "\uF034";
            // 
            // lblGoBacToSelectOrg
            // 
            this.lblGoBacToSelectOrg.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGoBacToSelectOrg.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGoBacToSelectOrg.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGoBacToSelectOrg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(142)))), ((int)(((byte)(228)))));
            this.lblGoBacToSelectOrg.Location = new System.Drawing.Point(54, 415);
            this.styleManager.SetLoginKeyComponent(this.lblGoBacToSelectOrg, "AdditionalLinksLablel");
            this.styleManager.SetLoginKeyControl(this.lblGoBacToSelectOrg, "AdditionalLinksLablel");
            this.lblGoBacToSelectOrg.Name = "lblGoBacToSelectOrg";
            this.lblGoBacToSelectOrg.Size = new System.Drawing.Size(230, 17);
            this.lblGoBacToSelectOrg.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.lblGoBacToSelectOrg.TabIndex = 74;
            this.lblGoBacToSelectOrg.Text = "Go back to Select Organization Screen";
            this.lblGoBacToSelectOrg.Click += new System.EventHandler(this.lblGoBacToSelectOrg_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnContinue.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnContinue.FocusCuesEnabled = false;
            this.btnContinue.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Default;
            this.btnContinue.Image = global::paConsole.UI.Properties.Resources.Continue_button;
            this.btnContinue.Location = new System.Drawing.Point(579, 396);
            this.styleManager.SetLoginKeyComponent(this.btnContinue, null);
            this.styleManager.SetLoginKeyControl(this.btnContinue, null);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.PressedImage = global::paConsole.UI.Properties.Resources.Continue_pressed;
            this.btnContinue.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnContinue.Size = new System.Drawing.Size(116, 36);
            this.btnContinue.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnContinue.TabIndex = 76;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // ucAskUpgradeConfigTo3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.lblGoBacToSelectOrg);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.capHeader);
            this.DoubleBuffered = true;
            this.styleManager.SetLoginKeyComponent(this, null);
            this.styleManager.SetLoginKeyControl(this, null);
            this.Name = "ucAskUpgradeConfigTo3";
            this.Size = new System.Drawing.Size(720, 450);
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion
		#endregion
	
	}

    /// <summary>
    /// Carries the Continue decision. As raised in this control, Upgrade is always true, because
    /// the back link uses a plain EventHandler instead.
    /// </summary>
    public class UpgradeConfigEventArgs : EventArgs
    {
        public UpgradeConfigEventArgs()
        {}

        private bool _Upgrade;

        public bool Upgrade
        {
            get { return _Upgrade; }
            set { _Upgrade = value; }
        }
    }
}
