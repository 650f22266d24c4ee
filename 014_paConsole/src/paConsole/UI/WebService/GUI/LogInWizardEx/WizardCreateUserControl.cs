/*
 * Collects the sign-up data (user name, email, first and last name, password and its
 * confirmation), checks it locally, and raises events so a host can create the account or ask
 * whether a name or email is free. The host reads the entered values through GetAccount and feeds
 * server replies back through ShowAvailabilityResult, ShowKnownError, UserNameContainsIllegalChars
 * and OnSuccessfullAccountCreation. Field errors are shown with an ErrorProvider icon plus a red
 * highlight, and a field's mark is removed as soon as its text changes. Availability replies pop a
 * tooltip beside the field, and each of the four tooltips has its own timer, with a 5000 ms
 * interval, that hides and disables it. StartWaiting and StopWaiting show the progress indicator
 * and toggle the inputs of the inner panel while a call is pending.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using ZalriVio.WCFConnector.Engines;
using UserManagement.Exceptions;
using UserManagement.DataContracts;
using CalnoRix.General;
using paConsole.UI.Properties;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public partial class WizardCreateUserControl : System.Windows.Forms.UserControl, IWaitForService
    {
        public WizardCreateUserControl()
        {
            InitializeComponent();
        }

        private void txtNickname_HandleCreated(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Builds a new UserAccount from the current texts on each call; the confirmation box is
        /// not read here, and only ValidateCreateAccount checks that both password boxes agree.
        /// </summary>
        public UserAccount GetAccount()
        {
            return new UserAccount() { UserName = txtNewUserName.Text, Email = txtEmail.Text, FirstName = txtGivenName.Text, LastName = txtSurname.Text, Password = txtNewPassword.Text };
        }

        /// <summary>
        /// Routes a reply to one of four tooltip and timer pairs, chosen by IsMailRequest and
        /// Available; a null reply is ignored.
        /// </summary>
        public void ShowAvailabilityResult(NameAvailabilityResponse res)
        {
            if (res == null)
                return;
            // Example: IsMailRequest false and Available false shows stNotAvailableName beside the
            // user name box and starts hideTimerNameNotAvailable, whose tick hides it after 5000
            // ms.
            if (res.IsMailRequest == false)
            {
                if (res.Available)
                {
                    ShowAvailabilityResult(stAvailableName, res.Available, txtNewUserName);
                    hideTimerNameAvailable.Start();
                }
                else
                {
                    ShowAvailabilityResult(stNotAvailableName, res.Available, txtNewUserName);
                    hideTimerNameNotAvailable.Start();
                }
            }
            else
            {
                if (res.Available)
                {
                    ShowAvailabilityResult(stAvailableMail, res.Available, txtEmail);
                    hideTimerMailAvailable.Start();
                }
                else
                {
                    ShowAvailabilityResult(stNotAvailableMail, res.Available, txtEmail);
                    hideTimerMailNotAvailable.Start();
                }
            }
           
          

        }

        /// <summary>
        /// The tooltips start disabled in the designer, so each one is enabled here before it is
        /// shown.
        /// </summary>
        private void ShowAvailabilityResult(DevComponents.DotNetBar.SuperTooltip toolTip, bool available, Control ctrl)
        {
            toolTip.Enabled = true;

            // Location is the box's top-left corner inside pnlFillBottom; swapping X for Right
            // puts the tooltip at the box's right edge, top-aligned, e.g. a box at (147, 68) that
            // is 345 wide gives (492, 68) before conversion.
            var pnt = ctrl.Location;
            pnt.X = ctrl.Right;
            // The point is converted through pnlFillBottom because the text boxes are its direct
            // children, so their Location is in that panel's coordinates.
            pnt = pnlFillBottom.PointToScreen(pnt);
            toolTip.ShowTooltip(ctrl, pnt);
        }

        /// <summary>
        /// Returns true only for CreateUser or LogIn responses whose error maps to a field, after
        /// marking that field; every other operation or error type returns false and leaves the
        /// fields unmarked.
        /// </summary>
        public bool ShowKnownError(OperationResponse response)
        {
            Control controlToShowError = null;
            if (response.OperationType == OperationType.CreateUser || response.OperationType == OperationType.LogIn) 
            {
                switch (response.ErrorType)
                {
                    case UserManagementErrors.AccountNameNotAvailable:
                        {
                            controlToShowError = txtNewUserName;
                        }
                        break;
                    case UserManagementErrors.AccountMailNotAvailable:
                        {
                            controlToShowError = txtEmail;
                        }
                        break;
                    // Rewrites ErrorDescription with the user name taken from the
                    // AddAccountRequest carried in the response, then returns false so no field is
                    // marked.
                    case UserManagementErrors.ErrorSendingMail:
                        {
                            AddAccountRequest request = response.Request as AddAccountRequest;
                            UserAccount useColoonAcc = request.UserAccount;

                            response.ErrorDescription = string.Format("The user {0} was created successfully and can be used to for login purposes.\r\nHowever the activation mail was not successfully sent.\r\nPlease login to our web site and send a request for another activation mail.", useColoonAcc.UserName);
                            return false;
                        }
                    // Returns false without marking; UserNameContainsIllegalChars is the separate
                    // public method that marks the user name box for this case.
                    case UserManagementErrors.UserNameContainsIllegalChars:
                        return false;
                }
                
            }
           
            if (controlToShowError != null)
            {
                ShowControlError(controlToShowError, response.ErrorDescription);
                return true;
            }
            return false;
        }

        public void OnSuccessfullAccountCreation()
        {
            // Empties all six sign-up boxes after the host reports a created account.
            ClearControls(txtNewUserName,txtGivenName,txtEmail,txtSurname,txtNewPassword,txtNewPasswordValidation);
            txtNewPassword.Text = txtNewPasswordValidation.Text = string.Empty;
        }

        /// <summary>
        /// A null or empty error removes both the red highlight and the ErrorProvider icon, so this
        /// routine both sets and clears a field's mark.
        /// </summary>
        private void ShowControlError(Control control, string error)
        {
            highlighter1.SetHighlightColor(control, string.IsNullOrEmpty(error) ? DevComponents.DotNetBar.Validator.eHighlightColor.None : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            errorProvider1.SetError(control, error);
        }

        public void ClearError()
        {
            // When QueueSafeInvoke returns true, the method returns here without touching the
            // fields.
            if (this.QueueSafeInvoke())
                return;
            ShowControlError(txtNewUserName, null);
            ShowControlError(txtEmail, null);
            ShowControlError(txtGivenName, null);
            ShowControlError(txtSurname, null);
            ShowControlError(txtNewPassword, null);
            ShowControlError(txtNewPasswordValidation, null);
        }

        /// <summary>
        /// Each Validate method sets or clears the control's mark and returns true when there is no
        /// error.
        /// </summary>
        private bool ValidateEmptyField(Control control)
        {
            string error = string.IsNullOrEmpty(control.Text) ? "Field value is missing" : null;
            ShowControlError(control, error);

            return string.IsNullOrEmpty(error);
        }

        private bool ValidateEmailAddress(Control control)
        {
            string error = sxCommonRegex.IsValidEmailAddress(control.Text) ? null : "Field value is not a valid email address";
            ShowControlError(control, error);
            return string.IsNullOrEmpty(error);
        }

        private bool ValidatePasswordMinLength(Control control)
        {
            // The threshold is inclusive: a 4-character password fails and a 5-character one
            // passes.
            string error = control.Text.Length >= 5 ? null : "Password length must be at least 5 chars length";
            ShowControlError(control, error);
            return string.IsNullOrEmpty(error);
        }

        private bool ValidateSameValue(Control first, Control toCompare)
        {
            string error = null;
            if (first.Text != toCompare.Text)
                error = "Passwords mismatch";

            // The mismatch mark goes on the confirmation box, not on the first password box.
            ShowControlError(toCompare, error);
            return string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// ClearError runs first so marks from an earlier attempt go away; because &amp;&amp;
        /// short-circuits, checks stop at the first failure, so at most one field is marked, in the
        /// order user name, email, first name, last name, password length, password match.
        /// </summary>
        public bool ValidateCreateAccount()
        {
            ClearError();
            bool validationResult =  ValidateEmptyField(txtNewUserName) && 
                                     ValidateEmailAddress(txtEmail) &&
                                     ValidateEmptyField(txtGivenName) && 
                                     ValidateEmptyField(txtSurname) && 
                                     ValidatePasswordMinLength(txtNewPassword) && 
                                     ValidateSameValue(txtNewPassword, txtNewPasswordValidation);
            return validationResult;
        }

       

        /// <summary>
        /// Raises NameAvailabilityRequest only when the user name box is not empty; otherwise the
        /// box is marked as missing.
        /// </summary>
        private void lblCheckName_Click(object sender, EventArgs e)
        {
            if (ValidateEmptyField(txtNewUserName))
                OnNameAvailabilityRequest();     
        }

        /// <summary>
        /// Also reached with null arguments when Enter is pressed in one of the text boxes.
        /// </summary>
        private void btnSignup_Click(object sender, EventArgs e)
        {
            IsEmpty(txtNewUserName, txtGivenName, txtEmail, txtSurname, txtNewPassword, txtNewPasswordValidation);
            if (ValidateCreateAccount())
                OnSignupClick();
        }

        /// <summary>
        /// Returns true for a null array or when every control's Text is empty, and false at the
        /// first control that has text.
        /// </summary>
        bool IsEmpty(params Control[] controls)
        {
            bool empty = true;
            
            if (controls == null)
                return empty;
            foreach (Control control in controls)
            {
                if (!string.IsNullOrEmpty(control.Text))
                    return false;
            }
            return empty;
            
        }

        /// <summary>
        /// Sets each control's Text to empty; a null array does nothing.
        /// </summary>
        void ClearControls(params Control[] controls)
        {
            if (controls == null)
                return;

            foreach (var control in controls)
                control.Text = string.Empty;
        }

        public void ClearSignUpFields()
        {
            ClearControls(new Control[] {  txtNewUserName, txtGivenName, txtEmail, txtSurname, txtNewPassword, txtNewPasswordValidation });
        }

        private void lblCheckEmail_Click(object sender, EventArgs e)
        {
            // The email pattern check runs first and the empty check only after it passes, so the
            // final mark reflects the empty check.
            if (ValidateEmailAddress(txtEmail) && ValidateEmptyField(txtEmail))
                OnEmailAvailabilityRequest();
        }


        /// <summary>
        /// Every event is raised with this control as sender and EventArgs.Empty, so handlers read
        /// the data back through the public methods.
        /// </summary>
        public event EventHandler SignupClick;
        public event EventHandler LoginClick;
        public event EventHandler NameAvailabilityRequest;
        public event EventHandler EmailAvailabilityRequest;
        public event EventHandler GoToOfflineClick;
        public event EventHandler ForgotPasswordClicked;
        public event EventHandler AlreadyHaveAccountClicked;

        private void OnSignupClick()
        {

            if (SignupClick != null)
                SignupClick(this, EventArgs.Empty);

        }

        private void OnLoginClick()
        {

            if (LoginClick != null)
                LoginClick(this, EventArgs.Empty);

        }

        private void OnNameAvailabilityRequest()
        {

            if (NameAvailabilityRequest != null)
                NameAvailabilityRequest(this, EventArgs.Empty);

        }

        private void OnEmailAvailabilityRequest()
        {

            if (EmailAvailabilityRequest != null)
                EmailAvailabilityRequest(this, EventArgs.Empty);

        }

        private void OnForgotPasswordClicked()
        {

            if (ForgotPasswordClicked != null)
                ForgotPasswordClicked(this, EventArgs.Empty);

        }

        private void InputControlKeyUp(object sender, KeyEventArgs e)
        {
            // Enter in a box whose parent is pnlFillBottom acts as a click on sign-up; all six
            // text boxes have that parent.
            if (e.KeyCode == Keys.Return)
            {
                Control ctrl = sender as Control;
                if (ctrl == null)
                    return;
                if (ctrl.Parent == this.pnlFillBottom)
                    this.btnSignup_Click(null, null);
            }
        }

        public void StartWaiting()
        {
            // When QueueSafeInvoke returns true, the method returns here without changing the
            // controls.
            if (this.QueueSafeInvoke())
                return;
            waitControl.Visible = true;
            waitControl.IsRunning = true;
            // Disables the inputs so the form cannot be edited or resubmitted while the call runs;
            // StopWaiting enables them again.
            EnableControls(this.pnlFillBottom, false);
        }

        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;
            waitControl.IsRunning = false;
            waitControl.Visible = false;
            EnableControls(this.pnlFillBottom, true);
        }

        /// <summary>
        /// Visits only the direct children of the given container, toggling those with TabStop set
        /// and skipping TransparentRichTextBox; controls nested deeper are not visited.
        /// </summary>
        void EnableControls(Control tableLogin, bool p)
        {
            foreach (Control control in tableLogin.Controls)
            {
                if (control.TabStop && !(control is CalnoRix.Controls.Transparent.TransparentRichTextBox))
                    control.Enabled = p;
            }
            
        }

        public void FocusOnFirstControl()
        {
            
        }

        private void lblGoToOffline_Click(object sender, EventArgs e)
        {
            if (GoToOfflineClick != null)
                GoToOfflineClick(this, EventArgs.Empty);
        }


        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            var control = sender as Control;
            
            if (control == null)
                return;
            
            // The mark is cleared only when the control has one, so typing in an unmarked box does
            // nothing.
            if (!string.IsNullOrEmpty(errorProvider1.GetError(control)))
                ShowControlError(control, null);
           
        }
        
        private void linkLabelForgotPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PerformForgotPasswordClicked();
        }

        private void PerformForgotPasswordClicked()
        {
        }

        private void labelX1_Click(object sender, EventArgs e)
        {
            if (AlreadyHaveAccountClicked != null)
            {
                AlreadyHaveAccountClicked(this, EventArgs.Empty);
            }
        }

        private void hideTooltipTimer_Tick(object sender, EventArgs e)
        {
            hideTimerNameAvailable.Enabled = false;
            stAvailableName.HideTooltip();
            stNotAvailableName.HideTooltip();
            stAvailableName.Enabled = false;
            stNotAvailableName.Enabled = false;
        }

        private void hideTimerNameNotAvailable_Tick(object sender, EventArgs e)
        {
            hideTimerNameNotAvailable.Enabled = false;
            stNotAvailableName.HideTooltip();
            stNotAvailableName.Enabled = false;
        }

        /// <summary>
        /// Each tick handler stops its own timer so it fires once per shown result, then hides its
        /// tooltip and disables it again, restoring the designer's initial state until the next
        /// reply.
        /// </summary>
        private void hideTimerNameAvailable_Tick(object sender, EventArgs e)
        {
            hideTimerNameAvailable.Enabled = false;
            stAvailableName.HideTooltip();
            stAvailableName.Enabled = false;
        }

        private void hideTimerMailAvailable_Tick(object sender, EventArgs e)
        {
            hideTimerMailAvailable.Enabled = false;
            stAvailableMail.HideTooltip();
            stAvailableMail.Enabled = false;
        }

        private void hideTimerMailNotAvailable_Tick(object sender, EventArgs e)
        {
            hideTimerMailNotAvailable.Enabled = false;
            stNotAvailableMail.HideTooltip();
            stNotAvailableMail.Enabled = false;
        }

        private void buttonX1_Click(object sender, EventArgs e)
        {
            // Open the "Privacy Policy" page with the default browser - using CalnoRix
            try
            {
                // The URL is built by putting the privacy statement key into LinkRedirectorUrl,
                // and Process.Start hands it to the default browser.
                Process.Start(string.Format(CalnoRix.ZalriVio.Utils.LinkRedirectorUrl, CalnoRix.ZalriVio.Client.LinksManager.HelpAboutPrivacyStatementKey));
            }
            catch (Exception ex)
            {
                // Any failure is reported in a message box with the full exception chain, so it
                // does not leave the click handler.
                string msg = string.Format("Error during open URL.\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(ex));
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void UserNameContainsIllegalChars(OperationResponse response)
        {
            // Marks the user name box with the server's description, using the same highlight and
            // error icon as local validation.
            ShowControlError(txtNewUserName, response.ErrorDescription);
        }
    }
}
