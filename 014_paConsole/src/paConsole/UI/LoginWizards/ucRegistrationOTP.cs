/*
 * A passcode step of a sign-in wizard that hands every server action to its host through events.
 * Init stores the activation request, the view the user came from and any organization data,
 * resets the screen, and usually raises SendPasscodeClicked. Continue checks the code locally and
 * raises ValidatePasscode; the host replies by calling Init(ValidatePasscodeResponse), which
 * either shows the error or calls FireContinue. FireContinue picks one continue event by the
 * stored view. StartWaiting and StopWaiting lock and unlock the inputs around the host's work.
 */
using Syncfusion.Windows.Forms;
using System;
using System.Windows.Forms;
using UserManagement.DataContracts;

namespace paConsole.UI.LoginWizards
{
    public partial class ucRegistrationOTP : UserControl, WebService.GUI.LogInWizardEx.IWaitForService
    {
        /// <summary>
        /// {0} is "" on the first send and "new " on a resend; {1} is the email, so a resend reads
        /// "An email with your new passcode has been sent to" followed by a line break and the
        /// address.
        /// </summary>
        private const string INFORMATION_TEXT = "An email with your {0}passcode has been sent to \n{1}";

        /// <summary>
        /// Set by Init; Continue and Resend read its Email and ID fields, so Init must run before
        /// either is used.
        /// </summary>
        private ActivateUserRequest m_ActivateRequest { get; set; }
        private FromView _fromView;

        public ucRegistrationOTP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The already-registered notice and its warning icon are shown together; in the
        /// SelectOrganization and BeforeDialog views this call changes nothing.
        /// </summary>
        public void ShowCUEmailAlreadyExists(bool result)
        {
            if (_fromView == FromView.SelectOrganization || _fromView == FromView.BeforeDialog)
            {
                return;
            }

            spacedLabel1.Visible = result;
            pictureBox3.Visible = result;
        }

        OrganizationInfo m_OrgInfo;
        WebService.GUI.LogInWizardEx.CreateOrganizationEventArgs createOrgArgs;
        /// <summary>
        /// Resets passcode, error and notice on every call so one instance can be reused; the back
        /// link shows only for SelectOrganization with showSwitchBack true, and the header text
        /// changes only in the two organization views.
        /// </summary>
        public void Init(ActivateUserRequest activateRequest, FromView fromView, OrganizationInfo orgInfo, bool showSwitchBack, WebService.GUI.LogInWizardEx.CreateOrganizationEventArgs newOrgArgs)
        {
            this.m_ActivateRequest = activateRequest;
            this.createOrgArgs = newOrgArgs;
            labelX1.Text = string.Format(INFORMATION_TEXT, "", this.m_ActivateRequest.Email);
            this._fromView = fromView; 
            this.m_OrgInfo = orgInfo;

            txtPasscode.Text = string.Empty;
            if (this._fromView == FromView.SelectOrganization || _fromView == FromView.BeforeDialog)
            {
                labelX9.Text = "2-Step Verification";
            }
            errorProvider1.SetError(panelUserName, null);
            lblSelectOrg.Visible = this._fromView == FromView.SelectOrganization && showSwitchBack;
            pictureBox2.Visible = false;


            this.spacedLabel1.Visible = false;
            pictureBox3.Visible = false;

            // For BeforeDialog no passcode request is raised here, so from this control one is
            // only requested through the Resend link.
            if (fromView != FromView.BeforeDialog)
            {
                OnSendPasscodeClicked();
            }
        }

        /// <summary>
        /// The host's answer to ValidatePasscode: an invalid result puts its Error beside the
        /// passcode panel and stays on this step; a valid one moves on through FireContinue.
        /// </summary>
        public void Init(ValidatePasscodeResponse validatePasscode)
        {
            if(validatePasscode.IsValid == false)
            {
                errorProvider1.SetError(panelUserName, validatePasscode.Error);
                return;
            }

            FireContinue();//Continue
        }

        public event EventHandler ExitClicked;
        public event EventHandler<AccountExpiredEventArgs> SendPasscodeClicked;
        public event EventHandler<AccountExpiredEventArgs> ContinueSignInClicked;
        public event EventHandler<AccountExpiredEventArgs> ContinueSignUpClicked;
        public event EventHandler<ValidatePasscodeEventArgs> ValidatePasscode;
        public event EventHandler<AccountExpiredEventArgs>  ContinueSelectOrgClicked;
        public event EventHandler<WebService.GUI.LogInWizardEx.CreateOrganizationEventArgs> ContinueNewOrgClicked;
        public event EventHandler GoBacToSelectOrgClicked;

        private void OnCancel()
        {
            if (ExitClicked != null)
            {
                ExitClicked(this, EventArgs.Empty);
            }
        }

        private void OnSendPasscodeClicked()
        {
            if (SendPasscodeClicked != null)
            {
                SendPasscodeClicked(this, new AccountExpiredEventArgs
                {
                    ActivateUserRequest = m_ActivateRequest
                });
            }
        }

        /// <summary>
        /// SelectOrganization and BeforeDialog go to ContinueSelectOrgClicked when org info was
        /// given, otherwise to ContinueNewOrgClicked with the createOrgArgs stored by Init instead
        /// of args; any other view matches no case and raises nothing.
        /// </summary>
        public void FireContinue()
        {
            var args = new AccountExpiredEventArgs
            {
                ActivateUserRequest = m_ActivateRequest,
                FromView = this._fromView,
                OrgInfo = this.m_OrgInfo
            };
            switch (_fromView)
            {
                case FromView.SignIn:
                    if (ContinueSignInClicked != null)
                    {
                        ContinueSignInClicked(this, args);
                    }
                    break;

                case FromView.SignUp:
                        if (ContinueSignUpClicked != null)
                        {
                            ContinueSignUpClicked(this, args);
                        }
                        break;

                case FromView.SelectOrganization:
                case FromView.BeforeDialog:
                    if (m_OrgInfo != null)
                    {
                        if (ContinueSelectOrgClicked != null)
                        {
                            ContinueSelectOrgClicked(this, args);
                        }
                    }
                    else
                    {
                        if (ContinueNewOrgClicked != null)
                        {
                            ContinueNewOrgClicked(this, createOrgArgs);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Disabling Resend, Continue and the text box keeps the user from raising a second request
        /// while the host is working.
        /// </summary>
        public void StartWaiting()
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this)) return;

            this.waitControl.Visible = true;
            this.waitControl.IsRunning = true;
            this.resendLinkLabel.Enabled = false;
            this.btnContinue.Enabled = false;
            this.txtPasscode.Enabled = false;
        }

        public void StopWaiting()
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this)) return;

            this.waitControl.IsRunning = false;
            this.waitControl.Visible = false;
            this.resendLinkLabel.Enabled = true;
            this.btnContinue.Enabled = true;
            this.txtPasscode.Enabled = true;
            // Puts focus back in the text box so a rejected code can be retyped straight away.
            this.ActiveControl = this.txtPasscode;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            OnCancel();
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            var passcode = txtPasscode.Text.Trim();
            // Only the trimmed length is checked, not the characters: " 12345 " trims to five and
            // is rejected, while "abcdef" passes on to the host.
            if (string.IsNullOrEmpty(passcode) || passcode.Length != 6)
            {
                errorProvider1.SetError(panelUserName, "Please provide a valid passcode");
                return;
            }

            // The identity and environment fields come from the stored activation request, so the
            // code is checked for the same user and organization the passcode was sent for.
            var args = new ValidatePasscodeEventArgs
            {
                PasscodeRequest = new ValidatePasscodeRequest
                {
                    Passcode = passcode,
                    Email = m_ActivateRequest.Email,
                    gUserId = m_ActivateRequest.gUserId,
                    gOrganizationID = m_ActivateRequest.gOrganizationID,
                    oEnvironmentHashInfo = m_ActivateRequest.oEnvironmentHashInfo,
                    appVersion = m_ActivateRequest.appVersion
                }
            };

            if (ValidatePasscode != null)
            {
                ValidatePasscode(this, args);
            }
        }

        private void resendLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clears the old input and error and switches the text to mention a new passcode
            // before asking the host to send one.
            this.txtPasscode.Text = string.Empty;
            labelX1.Text = string.Format(INFORMATION_TEXT, "new ", this.m_ActivateRequest.Email);
            errorProvider1.SetError(panelUserName, null);
            OnSendPasscodeClicked();
        }

        private void lblSelectOrg_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnSelectOrg();
        }

        private void OnSelectOrg()
        {
            if (this.GoBacToSelectOrgClicked != null)
            {
                this.GoBacToSelectOrgClicked(this, EventArgs.Empty);
            }
        }

        private void txtPasscode_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // While StartWaiting has the box disabled, Enter is ignored so a pending
                // validation is not raised a second time.
                if (!(sender as Control).Enabled)
                {
                    return;
                }
                // Nulls are passed because btnContinue_Click does not read its sender or event
                // arguments.
                this.btnContinue_Click(null, null);
            }
        }
    }
}
