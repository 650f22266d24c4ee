/*
 * Implements a login wizard page that shows the new email of a pending activation request and
 * turns the user's clicks into events for the owning wizard. Init must run first: it stores the
 * ActivateUserRequest that the resend, change-email and retry events carry, and shows its
 * AlternativeEmail.NewEmail in a read-only text box. The exit and back-to-sign-in events carry
 * only EventArgs.Empty. Through IWaitForService, the owner brackets its service calls with
 * StartWaiting and StopWaiting, which show a spinner and lock the three action controls in the
 * meantime.
 */
using paClient.Core;
using paConsole.UI.Wizards;
using paConsole.UI.WebService.GUI.LogInWizardEx;
using CalnoRix.General;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// Login wizard page shown when the account email address has to be verified
    /// </summary>
    public class ucAccountExpired : UserControl, paConsole.UI.WebService.GUI.LogInWizardEx.IWaitForService
    {
        /// <summary>
        /// Cleared by Init and read only by btnResendLink_EnabledChanged, which shows it in an
        /// error box when it is non-empty.
        /// </summary>
        string errorMessage;
        /// <summary>
        /// Main constructor 
        /// </summary>
        /// 
        public ucAccountExpired()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Set by Init and passed by reference in every AccountExpiredEventArgs, so all handlers
        /// see one shared object. It is null until Init runs, and the resend path dereferences it.
        /// </summary>
        UserManagement.DataContracts.ActivateUserRequest ActivateRequest;
        /// <summary>
        /// Receive the activation request whose email is shown
        /// </summary>
        /// 
        /// <param name="activateRequest">The activation request of the user</param>
        public void Init(UserManagement.DataContracts.ActivateUserRequest activateRequest)
        {
            // Init dereferences activateRequest.AlternativeEmail, so neither may be null. Clearing
            // errorMessage stops a message kept from an earlier request from showing for this one.
            ActivateRequest = activateRequest;
            txtMail.Text = ActivateRequest.AlternativeEmail.NewEmail;
            errorMessage = null;
        }

        /// <summary>
        /// Private backing delegate behind the explicit add and remove accessors of ExitClicked;
        /// every event on this page uses the same pattern.
        /// </summary>
        event EventHandler m_ExitClicked;
        public event EventHandler ExitClicked
        {
            add { m_ExitClicked += value; }
            remove { m_ExitClicked -= value; }
        }
        void OnExitClicked()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null to invoke.
            EventHandler handler = m_ExitClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        event EventHandler<AccountExpiredEventArgs> m_ResendMailClicked;
        public event EventHandler<AccountExpiredEventArgs> ResendMailClicked
        {
            add { m_ResendMailClicked += value; }
            remove { m_ResendMailClicked -= value; }
        }
        void OnResendMailClicked()
        {
            EventHandler<AccountExpiredEventArgs> handler = m_ResendMailClicked;
            if (handler != null)
            {
                // Marks the shared request as a resend before handlers see it. The flag is set
                // only when someone is subscribed, and later ChangeEmail and Retry events carry
                // the same object with the flag still set.
                ActivateRequest.AlternativeEmail.ResendLink = true;
                handler(this, new AccountExpiredEventArgs() { ActivateUserRequest = ActivateRequest});
            }
        }

        event EventHandler<AccountExpiredEventArgs> m_ChangeEmailClicked;
        public event EventHandler<AccountExpiredEventArgs> ChangeEmailClicked
        {
            add { m_ChangeEmailClicked += value; }
            remove { m_ChangeEmailClicked -= value; }
        }
        void OnChangeEmailClicked()
        {
            EventHandler<AccountExpiredEventArgs> handler = m_ChangeEmailClicked;
            if (handler != null)
            {
                handler(this, new AccountExpiredEventArgs() { ActivateUserRequest = ActivateRequest });
            }
        }

        event EventHandler<AccountExpiredEventArgs> m_RetryClicked;
        public event EventHandler<AccountExpiredEventArgs> RetryClicked
        {
            add { m_RetryClicked += value; }
            remove { m_RetryClicked -= value; }
        }
        void OnRetryClicked()
        {
            EventHandler<AccountExpiredEventArgs> handler = m_RetryClicked;
            if (handler != null)
            {
                handler(this, new AccountExpiredEventArgs() { ActivateUserRequest = ActivateRequest });
            }
        }
        /// <summary>
        /// BackToLogin has no On method; lblOffline_LinkClicked raises it directly.
        /// </summary>
        event EventHandler m_BackToLogin;
        public event EventHandler BackToLogin
        {
            add { m_BackToLogin += value; }
            remove { m_BackToLogin -= value; }
        }

        #region IWaitForService Implementation

        public void StartWaiting()
        {
            // The controls are touched only when QueueSafeInvoke returns false; when it returns
            // true, the method returns at once.
            if (this.QueueSafeInvoke())
                return;

            // The spinner is shown before the resend button, the change link and the retry button
            // are disabled. The exit button and the back-to-sign-in link stay usable while
            // waiting.
            waitControl.Visible = true;
            waitControl.IsRunning = true;

            btnResendLink.Enabled = false;
            lblChange.Enabled = false;
            btnRetry.Enabled = false;
        }

        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;


            // Re-enables exactly the three controls that StartWaiting disabled. Calls are not
            // counted, so one StopWaiting ends any number of earlier StartWaiting calls.
            waitControl.IsRunning = false;
            waitControl.Visible = false;

            btnResendLink.Enabled = true;
            lblChange.Enabled = true;
            btnRetry.Enabled = true;
        }
        #endregion

        #region UI User Input Event Handlers
        /// <summary>
        /// User clicked the exit label, close this login window
        /// </summary>
        /// <param name="sender">The sending object</param>
        /// <param name="e">Event Arguments</param>
        private void exitButton_Click(object sender, EventArgs e)
        {
            OnExitClicked();
        }

        private void btnResendMail_Click(object sender, EventArgs e)
        {
            OnResendMailClicked();
        }

        private void btnChangeEmail_Click(object sender, EventArgs e)
        {
            OnChangeEmailClicked();
        }

        private void ResendLink_Click(object sender, EventArgs e)
        {
            OnResendMailClicked();
        }

        private void Retry_Click(object sender, EventArgs e)
        {
            OnRetryClicked();
        }

        /// <summary>
        /// User clicked the change email label, raise ChangeEmailClicked event
        /// </summary>
        /// <param name="sender">The sending object</param>
        /// <param name="e">Event Arguments</param>
        private void lblChange_Click(object sender, EventArgs e)
        {
            OnChangeEmailClicked();
        }

        private void lblChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnChangeEmailClicked();
        }

        /// <summary>
        /// User clicked the go back to sign in label, raise BackToLogin event
        /// </summary>
        /// <param name="sender">The sending object</param>
        /// <param name="e">Event Arguments</param>
        private void lblOffline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Raised with EventArgs.Empty. Unlike the other events, it reads the field directly
            // instead of a local copy.
            if (m_BackToLogin != null)
            {
                m_BackToLogin(this, EventArgs.Empty);
            }
        }

        private void btnResendLink_EnabledChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(errorMessage))
                DevComponents.DotNetBar.MessageBoxEx.Show(errorMessage, "Activation email error",MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components owns styleManager, so disposing it releases the style manager before the
            // base control disposes its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAccountExpired));
            this.waitControl = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnExit = new DevComponents.DotNetBar.ButtonX();
            this.btnRetry = new DevComponents.DotNetBar.ButtonX();
            this.headerLabel = new DevComponents.DotNetBar.LabelX();
            this.panelUserName = new DevComponents.DotNetBar.PanelEx();
            this.txtMail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.btnResendLink = new DevComponents.DotNetBar.ButtonX();
            this.lblChange = new System.Windows.Forms.LinkLabel();
            this.spacedLabel1 = new paConsole.UI.Wizards.SpacedLabel();
            this.labelX1 = new paConsole.UI.Wizards.SpacedLabel();
            this.styleManager = new LoginStyleManager(this.components);
            this.lblOffline = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panelUserName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // waitControl
            // 
            this.waitControl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.waitControl.FocusCuesEnabled = false;
            this.waitControl.Location = new System.Drawing.Point(556, 409);
            this.styleManager.SetLoginKeyComponent(this.waitControl, "ProgressControl");
            this.styleManager.SetLoginKeyControl(this.waitControl, "ProgressControl");
            this.waitControl.Name = "waitControl";
            this.waitControl.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.waitControl.ProgressColor = System.Drawing.Color.White;
            this.waitControl.Size = new System.Drawing.Size(28, 38);
            this.waitControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.waitControl.TabIndex = 61;
            this.waitControl.Visible = false;
            // 
            // btnExit
            // 
            this.btnExit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExit.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnExit.FocusCuesEnabled = false;
            this.btnExit.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnExit.Image = global::paConsole.UI.Properties.Resources.Splash_Screen_Close;
            this.btnExit.Location = new System.Drawing.Point(684, 4);
            this.styleManager.SetLoginKeyComponent(this.btnExit, null);
            this.styleManager.SetLoginKeyControl(this.btnExit, null);
            this.btnExit.Name = "btnExit";
            this.btnExit.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnExit.Size = new System.Drawing.Size(33, 33);
            this.btnExit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExit.TabIndex = 64;
            this.btnExit.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRetry.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRetry.DisabledImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
            this.btnRetry.FocusCuesEnabled = false;
            this.btnRetry.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnRetry.Image = global::paConsole.UI.Properties.Resources.Retry_not_pressed;
            this.btnRetry.Location = new System.Drawing.Point(590, 409);
            this.styleManager.SetLoginKeyComponent(this.btnRetry, null);
            this.styleManager.SetLoginKeyControl(this.btnRetry, null);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.PressedImage = global::paConsole.UI.Properties.Resources.Retry_pressed;
            this.btnRetry.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnRetry.Size = new System.Drawing.Size(115, 38);
            this.btnRetry.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRetry.TabIndex = 3;
            this.btnRetry.Click += new System.EventHandler(this.Retry_Click);
            // 
            // headerLabel
            // 
            this.headerLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.headerLabel.Font = new System.Drawing.Font("Corbel", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.headerLabel.Location = new System.Drawing.Point(24, 68);
            this.styleManager.SetLoginKeyComponent(this.headerLabel, "HeaderLabel");
            this.styleManager.SetLoginKeyControl(this.headerLabel, "HeaderLabel");
            this.headerLabel.Margin = new System.Windows.Forms.Padding(2);
            this.headerLabel.Name = "labelX9";
            this.headerLabel.Size = new System.Drawing.Size(458, 31);
            this.headerLabel.TabIndex = 69;
            this.headerLabel.Text = "Email Verification Required";
            // 
            // panelUserName
            // 
            this.panelUserName.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelUserName.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.panelUserName.Controls.Add(this.txtMail);
            this.panelUserName.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelUserName.Location = new System.Drawing.Point(231, 205);
            this.styleManager.SetLoginKeyComponent(this.panelUserName, null);
            this.styleManager.SetLoginKeyControl(this.panelUserName, null);
            this.panelUserName.Name = "panelUserName";
            this.panelUserName.Size = new System.Drawing.Size(346, 43);
            this.panelUserName.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelUserName.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelUserName.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelUserName.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelUserName.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(193)))), ((int)(((byte)(202)))));
            this.panelUserName.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            this.panelUserName.Style.BorderWidth = 2;
            this.panelUserName.Style.CornerDiameter = 4;
            this.panelUserName.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panelUserName.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelUserName.Style.GradientAngle = 90;
            this.panelUserName.TabIndex = 84;
            this.panelUserName.Text = "panelEx1";
            // 
            // txtMail
            // 
            this.txtMail.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMail.Border.BackColor = System.Drawing.Color.White;
            this.txtMail.Border.BackColor2 = System.Drawing.Color.White;
            this.txtMail.Border.BorderColor = System.Drawing.Color.White;
            this.txtMail.Border.BorderColor2 = System.Drawing.Color.White;
            this.txtMail.Border.Class = "TextBoxBorder";
            this.txtMail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMail.DisabledBackColor = System.Drawing.Color.White;
            this.txtMail.Font = new System.Drawing.Font("Trebuchet MS", 12F);
            this.txtMail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(39)))), ((int)(((byte)(53)))));
            this.txtMail.Location = new System.Drawing.Point(10, 8);
            this.styleManager.SetLoginKeyComponent(this.txtMail, null);
            this.styleManager.SetLoginKeyControl(this.txtMail, null);
            this.txtMail.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.txtMail.Name = "txtMail";
            this.txtMail.ReadOnly = true;
            this.txtMail.Size = new System.Drawing.Size(322, 26);
            this.txtMail.TabIndex = 0;
            this.txtMail.WatermarkColor = System.Drawing.Color.White;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::paConsole.UI.Properties.Resources.CU_Login_Logo;
            this.pictureBox1.Location = new System.Drawing.Point(24, 13);
            this.styleManager.SetLoginKeyComponent(this.pictureBox1, null);
            this.styleManager.SetLoginKeyControl(this.pictureBox1, null);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(125, 25);
            this.pictureBox1.TabIndex = 89;
            this.pictureBox1.TabStop = false;
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Corbel", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(39)))), ((int)(((byte)(53)))));
            this.labelX3.Location = new System.Drawing.Point(24, 214);
            this.styleManager.SetLoginKeyComponent(this.labelX3, "UserInputLabel");
            this.styleManager.SetLoginKeyControl(this.labelX3, "UserInputLabel");
            this.labelX3.Margin = new System.Windows.Forms.Padding(2);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(200, 20);
            this.labelX3.TabIndex = 91;
            this.labelX3.Text = "Your current email address:";
            // 
            // btnResendLink
            // 
            this.btnResendLink.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnResendLink.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnResendLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnResendLink.DisabledImage = global::paConsole.UI.Properties.Resources.Resend_Link_smaller_pressed;
            this.btnResendLink.FocusCuesEnabled = false;
            this.btnResendLink.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnResendLink.Image = global::paConsole.UI.Properties.Resources.Resend_Link_smaller;
            this.btnResendLink.Location = new System.Drawing.Point(592, 210);
            this.styleManager.SetLoginKeyComponent(this.btnResendLink, null);
            this.styleManager.SetLoginKeyControl(this.btnResendLink, null);
            this.btnResendLink.Name = "btnResendLink";
            this.btnResendLink.PressedImage = global::paConsole.UI.Properties.Resources.Resend_Link_smaller_pressed;
            this.btnResendLink.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.btnResendLink.Size = new System.Drawing.Size(104, 33);
            this.btnResendLink.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnResendLink.TabIndex = 92;
            this.btnResendLink.Click += new System.EventHandler(this.ResendLink_Click);
            // 
            // lblChange
            // 
            this.lblChange.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblChange.AutoSize = true;
            this.lblChange.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblChange.Font = new System.Drawing.Font("Corbel", 12F);
            this.lblChange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblChange.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblChange.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblChange.Location = new System.Drawing.Point(234, 258);
            this.styleManager.SetLoginKeyComponent(this.lblChange, "InnerLinksLablel");
            this.styleManager.SetLoginKeyControl(this.lblChange, "InnerLinksLablel");
            this.lblChange.Name = "lblChange";
            this.lblChange.Size = new System.Drawing.Size(100, 19);
            this.lblChange.TabIndex = 72;
            this.lblChange.TabStop = true;
            this.lblChange.Text = "Change email";
            this.lblChange.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblChange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblChange_LinkClicked);
            this.lblChange.Click += new System.EventHandler(this.lblChange_Click);
            // 
            // spacedLabel1
            // 
            this.spacedLabel1.Font = new System.Drawing.Font("Corbel", 12F);
            this.spacedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.spacedLabel1.Location = new System.Drawing.Point(24, 302);
            this.styleManager.SetLoginKeyComponent(this.spacedLabel1, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.spacedLabel1, "InformationLabel");
            this.spacedLabel1.Name = "spacedLabel1";
            this.spacedLabel1.Size = new System.Drawing.Size(663, 86);
            this.spacedLabel1.Spacing = 0F;
            this.spacedLabel1.TabIndex = 90;
            this.spacedLabel1.Text = resources.GetString("spacedLabel1.Text");
            // 
            // labelX1
            // 
            this.labelX1.Font = new System.Drawing.Font("Corbel", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(126)))), ((int)(((byte)(141)))));
            this.labelX1.Location = new System.Drawing.Point(24, 115);
            this.styleManager.SetLoginKeyComponent(this.labelX1, "InformationLabel");
            this.styleManager.SetLoginKeyControl(this.labelX1, "InformationLabel");
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(663, 70);
            this.labelX1.Spacing = 0F;
            this.labelX1.TabIndex = 4;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            // 
            // lblOffline
            // 
            this.lblOffline.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblOffline.AutoSize = true;
            this.lblOffline.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOffline.Font = new System.Drawing.Font("Corbel", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOffline.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblOffline.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblOffline.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblOffline.Location = new System.Drawing.Point(27, 419);
            this.styleManager.SetLoginKeyComponent(this.lblOffline, null);
            this.styleManager.SetLoginKeyControl(this.lblOffline, null);
            this.lblOffline.Name = "lblOffline";
            this.lblOffline.Size = new System.Drawing.Size(110, 15);
            this.lblOffline.TabIndex = 94;
            this.lblOffline.TabStop = true;
            this.lblOffline.Text = "Go back to Sign In";
            this.lblOffline.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.lblOffline.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblOffline_LinkClicked);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::paConsole.UI.Properties.Resources.back_in_login;
            this.pictureBox2.Location = new System.Drawing.Point(21, 423);
            this.styleManager.SetLoginKeyComponent(this.pictureBox2, null);
            this.styleManager.SetLoginKeyControl(this.pictureBox2, null);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(12, 12);
            this.pictureBox2.TabIndex = 95;
            this.pictureBox2.TabStop = false;
            // 
            // ucAccountExpired
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.lblOffline);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btnResendLink);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.spacedLabel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelUserName);
            this.Controls.Add(this.lblChange);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.waitControl);
            this.Controls.Add(this.labelX1);
            this.DoubleBuffered = true;
            this.styleManager.SetLoginKeyComponent(this, null);
            this.styleManager.SetLoginKeyControl(this, null);
            this.Name = "ucAccountExpired";
            this.Size = new System.Drawing.Size(720, 450);
            this.panelUserName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private paConsole.UI.Wizards.SpacedLabel labelX1;
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.ButtonX btnExit;
        private DevComponents.DotNetBar.ButtonX btnRetry;
        private DevComponents.DotNetBar.LabelX headerLabel;
        /// <summary>
        /// Extender component owned by components. It tags controls with keys such as HeaderLabel
        /// or ProgressControl through SetLoginKeyComponent and SetLoginKeyControl.
        /// </summary>
        private LoginStyleManager styleManager;
        private DevComponents.DotNetBar.PanelEx panelUserName;
        /// <summary>
        /// Read-only; its text is set only by Init.
        /// </summary>
        private DevComponents.DotNetBar.Controls.TextBoxX txtMail;
        private System.Windows.Forms.PictureBox pictureBox1;
        private paConsole.UI.Wizards.SpacedLabel spacedLabel1;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.ButtonX btnResendLink;
        private System.Windows.Forms.LinkLabel lblChange;
        private System.Windows.Forms.LinkLabel lblOffline;
        private System.Windows.Forms.PictureBox pictureBox2;
    }
}
