/*
 * A welcome screen for the login wizard that hands control back to its host by raising LoginClick,
 * RegisterClick or ExitClicked, whose handlers are stored in the private delegate fields. Before
 * raising login or register, a click sets bLogin and calls StartWaiting. StartWaiting disables the
 * register button and shows the circular progress control only on the register path. StopWaiting
 * undoes both. The multi-tenant link runs a TenantTrust check and continues as a register click
 * only when that check reports an MSP user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.General;
using DevComponents.DotNetBar;

namespace paConsole.UI.LoginWizards
{
    public class ucEvaluationWelcome : UserControl, paConsole.UI.WebService.GUI.LogInWizardEx.IWaitForService
    {
        EventHandler MoveToNextScreenDelegate = null;
        EventHandler MoveToRegisterScreenDelegate = null;
        EventHandler ExitClickedDelegate = null;
        LoginStateObject oLoginStateObject = null;
        /// <summary>
        /// Records the path chosen last. It starts true, so a StartWaiting call before any click
        /// keeps the progress control hidden.
        /// </summary>
        private bool bLogin = true;

        public ucEvaluationWelcome()
        {
            InitializeComponent();
        }

        #region IWaitForService Members

        public void Init(LoginStateObject oLoginStateObject)
        {
            this.oLoginStateObject = oLoginStateObject;
        }

        public void StartWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this)) return;

            if (!bLogin)
            {
                waitControlRegister.Visible = true;
                waitControlRegister.IsRunning = true;
            }

            // This runs on both paths, and a disabled button raises no Click, so register cannot
            // fire twice while waiting. Its DisabledImage is the pressed image, so the button
            // looks held down.
            btnRegister.Enabled = false;
        }

        public void StopWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this)) return;

            if (!bLogin)
            {
                waitControlRegister.IsRunning = false;
                waitControlRegister.Visible = false;
            }

            // The button is re-enabled whatever bLogin holds, but the progress control is hidden
            // only on the register path, mirroring StartWaiting.
            btnRegister.Enabled = true;
        }

        #endregion

        private void RaiseExitClicked()
        {
            if (ExitClickedDelegate != null) ExitClickedDelegate(this, EventArgs.Empty);
        }

        #region Event Handlers

        private void btnExit_Click(object sender, EventArgs e)
        {
            RaiseExitClicked();
        }

        private void pictureBox4_Click(object sender, EventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.ReleaseNotesKey);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            ContinueToLogin();
        }

        private void ContinueToLogin()
        {
            // This must precede StartWaiting, which reads bLogin. Otherwise an earlier register
            // click would leave bLogin false and show the progress control on the login path.
            bLogin = true;
            StartWaiting();

            // With no subscriber nothing moves on, yet the register button stays disabled until
            // StopWaiting is called.
            if (MoveToNextScreenDelegate != null)
            {
                MoveToNextScreenDelegate(this, EventArgs.Empty);
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            bLogin = false;
            StartWaiting();

            if (MoveToRegisterScreenDelegate != null)
            {
                MoveToRegisterScreenDelegate(this, EventArgs.Empty);
            }
        }

        private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ContinueToLogin();
        }

        private void MspLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            TenantTrust tenantTrust = new TenantTrust();
            // When isMspUser comes back false, the screen is left unchanged.
            tenantTrust.TreatNewMspUser(out bool isMspUser);

            if (isMspUser)
            {
                btnRegister_Click(this, EventArgs.Empty);  // Continue with registration
            }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// The custom accessors keep handlers in the private fields so this control can invoke them
        /// directly.
        /// </summary>
        public event EventHandler LoginClick
        {
            add { MoveToNextScreenDelegate += value; }
            remove { MoveToNextScreenDelegate -= value; }
        }

        public event EventHandler RegisterClick
        {
            add { MoveToRegisterScreenDelegate += value; }
            remove { MoveToRegisterScreenDelegate -= value; }
        }

        public event EventHandler ExitClicked
        {
            add { ExitClickedDelegate += value; }
            remove { ExitClickedDelegate -= value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires btnExit, btnRegister and mspLinkLabel to their handlers; waitControlRegister
        /// starts hidden until StartWaiting shows it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.btnRegister = new DevComponents.DotNetBar.ButtonX();
            this.waitControlRegister = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.loginStyleManager1 = new LoginStyleManager(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.mspLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close_White;
            this.btnExit.Location = new System.Drawing.Point(1596, 9);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnExit, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Margin = new System.Windows.Forms.Padding(7);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(77, 74);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnExit.TabIndex = 53;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRegister.AllowDrop = true;
            this.btnRegister.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRegister.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRegister.DisabledImage = global::paConsole.UI.Properties.Resources.SignUpForEvaluation_Pressed_2022;
            this.btnRegister.FocusCuesEnabled = false;
            this.btnRegister.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnRegister.Image = global::paConsole.UI.Properties.Resources.SignUpForEvaluation_NotPresse_2022;
            this.btnRegister.Location = new System.Drawing.Point(425, 402);
            this.loginStyleManager1.SetLoginKeyComponent(this.btnRegister, null);
            this.loginStyleManager1.SetLoginKeyControl(this.btnRegister, null);
            this.btnRegister.Margin = new System.Windows.Forms.Padding(7);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.PressedImage = global::paConsole.UI.Properties.Resources.SignUpForEvaluation_Pressed_2022;
            this.btnRegister.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnRegister.Size = new System.Drawing.Size(744, 152);
            this.btnRegister.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnRegister.TabIndex = 55;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // waitControlRegister
            // 
            this.waitControlRegister.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControlRegister.FocusCuesEnabled = false;
            this.waitControlRegister.Location = new System.Drawing.Point(1274, 402);
            this.loginStyleManager1.SetLoginKeyComponent(this.waitControlRegister, "ProgressControl");
            this.loginStyleManager1.SetLoginKeyControl(this.waitControlRegister, "ProgressControl");
            this.waitControlRegister.Margin = new System.Windows.Forms.Padding(7);
            this.waitControlRegister.Name = "waitControlRegister";
            this.waitControlRegister.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.waitControlRegister.Size = new System.Drawing.Size(72, 152);
            this.waitControlRegister.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.waitControlRegister.TabIndex = 56;
            this.waitControlRegister.Visible = false;
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Corbel", 23.25F);
            this.labelX9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(157)))), ((int)(((byte)(173)))));
            this.labelX9.Location = new System.Drawing.Point(453, 98);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX9, null);
            this.loginStyleManager1.SetLoginKeyControl(this.labelX9, null);
            this.labelX9.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(387, 85);
            this.labelX9.TabIndex = 84;
            this.labelX9.Text = "Welcome to";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.Logo_Welcome;
            this.pictureBox1.Location = new System.Drawing.Point(524, 231);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(623, 109);
            this.pictureBox1.TabIndex = 85;
            this.pictureBox1.TabStop = false;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(157)))), ((int)(((byte)(173)))));
            this.labelX1.Location = new System.Drawing.Point(259, 589);
            this.loginStyleManager1.SetLoginKeyComponent(this.labelX1, null);
            this.loginStyleManager1.SetLoginKeyControl(this.labelX1, null);
            this.labelX1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(1101, 96);
            this.labelX1.TabIndex = 86;
            this.labelX1.Text = "It looks like this is the first time you\'re signing in using this NT account. \r\n" +
    "You\'ll have to register this account in ZalriVio.";
            this.labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.info;
            this.pictureBox2.Location = new System.Drawing.Point(165, 589);
            this.loginStyleManager1.SetLoginKeyComponent(this.pictureBox2, null);
            this.loginStyleManager1.SetLoginKeyControl(this.pictureBox2, null);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(47, 45);
            this.pictureBox2.TabIndex = 87;
            this.pictureBox2.TabStop = false;
            // 
            // mspLinkLabel
            // 
            this.mspLinkLabel.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mspLinkLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(157)))), ((int)(((byte)(173)))));
            this.mspLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(85, 89);
            this.mspLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(157)))), ((int)(((byte)(173)))));
            this.mspLinkLabel.Location = new System.Drawing.Point(259, 732);
            this.mspLinkLabel.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.mspLinkLabel.Padding = new System.Windows.Forms.Padding(4);
            this.loginStyleManager1.SetLoginKeyComponent(this.mspLinkLabel, null);
            this.loginStyleManager1.SetLoginKeyControl(this.mspLinkLabel, null);
            this.mspLinkLabel.Name = "mspLinkLabel";
            this.mspLinkLabel.Size = new System.Drawing.Size(1101, 111);
            this.mspLinkLabel.TabIndex = 88;
            this.mspLinkLabel.TabStop = true;
            this.mspLinkLabel.Text = "If you\'re joining an existing ZalriVio environment in a multi-tenanted mode - c" +
    "lick here.";
            this.mspLinkLabel.UseCompatibleTextRendering = true;
            this.mspLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MspLinkLabel_LinkClicked);
            // 
            // ucEvaluationWelcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 29F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::paConsole.UI.Properties.Resources.WelcomeScreen;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.mspLinkLabel);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.labelX9);
            this.Controls.Add(this.waitControlRegister);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnExit);
            this.DoubleBuffered = true;
            this.loginStyleManager1.SetLoginKeyComponent(this, null);
            this.loginStyleManager1.SetLoginKeyControl(this, null);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucEvaluationWelcome";
            this.Size = new System.Drawing.Size(1656, 856);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginStyleManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevComponents.DotNetBar.LabelX labelX1;
        private PictureBox pictureBox2;
        private DevComponents.DotNetBar.LabelX labelX9;
        private PictureBox pictureBox1;
        private ButtonX btnExit;
        private LoginStyleManager loginStyleManager1;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControlRegister;
        private DevComponents.DotNetBar.ButtonX btnRegister;
        private LinkLabel mspLinkLabel;
        private IContainer components;
    }
}
