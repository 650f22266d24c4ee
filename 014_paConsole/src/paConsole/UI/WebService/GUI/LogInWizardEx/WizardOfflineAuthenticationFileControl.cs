/*
 * Implements the wizard page that collects registration details for an offline authentication
 * request and either saves it to a chosen XML file or sends it by e-mail. A button click first
 * clears the error markers and validates the form. It then calls GenerateRequestFile, which builds
 * an OfflineRegistrationFileRequest from the fields and runs the save or mail action. When the
 * login engine has no environment information yet, that build runs on a background thread behind a
 * loading overlay, and the result is marshalled back to the UI thread. InitEngine must be called
 * before either button is used.
 */
using CalnoRix.Configuration;
using CalnoRix.Controls;
using CalnoRix.ZalriVio;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using UserManagement.OfflineFile;
using System.IO;
using System.Diagnostics;
using DevComponents.DotNetBar;
using UserManagement.License;
using DevComponents.DotNetBar.Validator;
using Microsoft.Win32;
using System.Threading;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public partial class WizardOfflineAuthenticationFileControl : UserControl, IWaitForService
    {
        /// <summary>
        /// Request last built by SetCurrRequest or handed in through Init(request). SaveRequestFile
        /// and SendOfflineRequestByMail silently do nothing while it is null.
        /// </summary>
        private OfflineRegistrationFileRequest _currRequest;
        /// <summary>
        /// Set only by InitEngine. SetCurrRequest and GenerateRequestFile throw ArgumentException
        /// while it is null, so the engine must be supplied before the user can click Save or
        /// E-mail.
        /// </summary>
        private LogInEngine loginEngine;
        /// <summary>
        /// Non-null only while the overlay from ShowWaitingControl is on screen. HideWaitingControl
        /// resets it, so a second hide is a no-op.
        /// </summary>
        private LoadingFilePopup loadingFilePopup;
        /// <summary>
        /// %temp% is expanded once, when the control is constructed. The file name is fixed, so
        /// each e-mail send overwrites the file written by the previous one.
        /// </summary>
        private string _fileRequestPath = Environment.ExpandEnvironmentVariables("%temp%") + "\\" +
                                          "offlineFileRequest.xml";

        public WizardOfflineAuthenticationFileControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null or empty result from ReadMailToCommand means no mailto handler is registered. In
        /// that case the user is told, and only the e-mail button is disabled; saving to a file
        /// stays available.
        /// </summary>
        private void WizardOfflineAuthenticationFileControl_Load(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(ReadMailToCommand()))
            {
                MessageBox.Show("Could not determine your email client");
                btnEmailRequestNow.Enabled = false;
            }
        }

        #region public methods

        public void InitEngine(LogInEngine loginEngine)
        {
            this.loginEngine = loginEngine;
        }

        /// <summary>
        /// Prefills only the five identity text boxes. It leaves _currRequest, both password boxes,
        /// the activation code and the organization size radio boxes unchanged.
        /// </summary>
        public void Init(OfflineRegistrationFile file)
        {
            txtEmail.Text = file.Email;
            txtGivenName.Text = file.FirstName;
            txtSurname.Text = file.LastName;
            txtNewOrg.Text = file.OrganizationName;
            txtUserName.Text = file.UserName;
        }

        /// <summary>
        /// Unlike the other overload, this one also stores the request, so _currRequest is non-null
        /// before any click. It also restores the size selection and puts the same stored password
        /// into both boxes, so the match check passes as loaded.
        /// </summary>
        public void Init(OfflineRegistrationFileRequest request)
        {
            _currRequest = request;
            txtEmail.Text = request.Email;
            txtGivenName.Text = request.FirstName;
            txtSurname.Text = request.LastName;
            txtNewOrg.Text = request.OrganizationName;
            SetOrganizationSize(request);
            txtUserName.Text = request.UserName;
            txtNewPassword.Text = request.GetPassword();
            txtNewPasswordValidation.Text = request.GetPassword();
        }

        /// <summary>
        /// Maps a stored head count onto a size bucket using inclusive upper bounds. For example,
        /// 250 fails the &lt;= 100 test and passes &lt;= 500, so cb100to500 is checked. Zero or a
        /// negative value lands in cb100.
        /// </summary>
        private void SetOrganizationSize(OfflineRegistrationFileRequest request)
        {
            if (request.OrganizationSize <= 100)
            {
                cb100.Checked = true;
            }
            else if (request.OrganizationSize <= 500)
            {
                cb100to500.Checked = true;
            }
            else if(request.OrganizationSize <= 1000)
            {
                cb500to1000.Checked = true;
            }
            else if(request.OrganizationSize > 1000)
            {
                cbMorethan1000.Checked = true;
            }
        }
        
        #endregion

        #region private methods

        #region valid form

        /// <summary>
        /// Checks run in screen order and stop at the first failure. Only one field is marked red
        /// at a time, and the next click reports the next problem. The activation code is never
        /// checked because it is optional.
        /// </summary>
        private bool IsRequstFormValid()
        {
            bool result = true;

            if (String.IsNullOrEmpty(txtUserName.Text))
            {
                ShowErrorOnControl(txtUserName, "Must enter user name!");
                return false;
            }

            if (String.IsNullOrEmpty(txtEmail.Text))
            {
                ShowErrorOnControl(txtEmail, "Must enter email!");
                return false;
            }

            if(!sxCommonRegex.IsValidEmailAddress(txtEmail.Text))
            {
                ShowErrorOnControl(txtEmail, "\"" + txtEmail.Text + "\" is not a valid email!");
                return false;
            }

            if (String.IsNullOrEmpty(txtGivenName.Text))
            {
                ShowErrorOnControl(txtGivenName, "Must enter first name!");
                return false;
            }

            if (String.IsNullOrEmpty(txtSurname.Text))
            {
                ShowErrorOnControl(txtSurname, "Must enter last name!");
                return false;
            }

            if (String.IsNullOrEmpty(txtNewOrg.Text))
            {
                ShowErrorOnControl(txtNewOrg, "Must enter organization name!");
                return false;
            }

            if (String.IsNullOrEmpty(txtNewPassword.Text))
            {
                ShowErrorOnControl(txtNewPassword, "Must enter password!");
                return false;
            }

            // A password of 5 characters fails here even though it is non-empty; 6 or more passes.
            if (txtNewPassword.Text.Length < 6)
            {
                ShowErrorOnControl(txtNewPassword, "Password must be at list 6 characters!");
                return false;
            }

            if (String.IsNullOrEmpty(txtNewPasswordValidation.Text))
            {
                ShowErrorOnControl(txtNewPasswordValidation, "Must enter password validation!");
                return false;
            }

            // Any non-zero result from String.Compare, including a difference only in letter case,
            // counts as a mismatch.
            if (String.Compare(txtNewPassword.Text, txtNewPasswordValidation.Text) != 0)
            {
                ShowErrorOnControl(txtNewPasswordValidation, "Passwords must be identical");
                return false;
            }

            if(!OrganizationSizeIsValid())
            {
                ShowErrorOnControl(groupOrganizationSize,"Must select organization size!");
                return false;
            }
            return result;
        }

        private bool OrganizationSizeIsValid()
        {
            // At least one of the four size boxes must be checked. GetOrganizationSize depends on
            // this, since with none checked it would return 0.
            return cb100.Checked || cb100to500.Checked || cb500to1000.Checked || cbMorethan1000.Checked;
        }

        /// <summary>
        /// Each error is shown in two ways at once: the ErrorProvider icon with its tooltip text
        /// and a red highlighter border. ClearErrorFromControl undoes both.
        /// </summary>
        private void ShowErrorOnControl(Control control, string error)
        {
            errorProvider1.SetError(control, error);
            highlighter1.SetHighlightColor(control, eHighlightColor.Red);
        }

        private void ClearErrorFromControl(Control control)
        {
            errorProvider1.SetError(control, null);
            highlighter1.SetHighlightColor(control, eHighlightColor.None);
        }

        /// <summary>
        /// Resets every control that IsRequstFormValid can mark. It runs before each validation
        /// pass so that markers from an earlier click do not remain.
        /// </summary>
        private void ClearErrors()
        {
            ClearErrorFromControl(txtEmail);
            ClearErrorFromControl(txtGivenName);
            ClearErrorFromControl(txtNewOrg);
            ClearErrorFromControl(txtNewPassword);
            ClearErrorFromControl(txtNewPasswordValidation);
            ClearErrorFromControl(txtSurname);
            ClearErrorFromControl(txtUserName);
            ClearErrorFromControl(groupOrganizationSize);
        }
        #endregion

        #region generate request file

        /// <summary>
        /// Copies the form into a new request object. It replaces any request passed to Init. On
        /// the background path this is the call that runs off the UI thread, including the read of
        /// loginEngine.oEnvironmentHashInfo.
        /// </summary>
        private void SetCurrRequest()
        {
            if (loginEngine == null)
            {
                throw new ArgumentException("Login engine was not set and therefore offline request file could not be generated.");
            }

            _currRequest = new OfflineRegistrationFileRequest
            {
                Email = txtEmail.Text,
                FirstName = txtGivenName.Text,
                LastName = txtSurname.Text,
                OrganizationName = txtNewOrg.Text,
                OrganizationSize = GetOrganizationSize(),
                UserName = txtUserName.Text,
                ApplicationVersion = Utils.Version.ToString(),
                IsNewAccount = true,
                IsNewOrganization = true,
                JoinExistingOrganization = true,
                EnvironmentId = loginEngine.oEnvironmentHashInfo,
                ActivationCode = txtActivationCode.Text
            };
            // The password goes through SetPassword rather than a property in the initializer.
            // Init reads it back with GetPassword.
            _currRequest.SetPassword(txtNewPassword.Text);
        }

        /// <summary>
        /// Turns the checked bucket into its upper bound: 100, 500, 1000, or 10000 for the
        /// open-ended bucket. Checks run in order, and the first checked box wins. Reading back
        /// through SetOrganizationSize maps 10000 to cbMorethan1000 again.
        /// </summary>
        private int GetOrganizationSize()
        {
            int result = 0;
            if(cb100.Checked)
            {
                result = 100;
            }
            else if(cb100to500.Checked)
            {
                result = 500;
            }
            else if(cb500to1000.Checked)
            {
                result = 1000;
            }
            else if(cbMorethan1000.Checked)
            {
                result = 10000;
            }
            return result;
        }
        #endregion
        
        #region IWaitForService Members

        public void StartWaiting()
        {
        }

        public void StopWaiting()
        {
        }

        #endregion

        /// <summary>
        /// The given action (save or mail) always runs after _currRequest has been rebuilt. When
        /// environment info is already available, everything happens at once on the calling thread.
        /// Otherwise the work moves to a background thread.
        /// </summary>
        private void GenerateRequestFile(MethodInvoker afterFileGenerated)
        {
            if (loginEngine == null)
            {
                throw new ArgumentException(
                    "Login engine was not set and therefore offline request file could not be generated.");
            }
            if (loginEngine.HasEnvironmentInfo())
            {
                SetCurrRequest();
                afterFileGenerated();
            }
            else
            {
                LunchGenerateRequestFileAsync(afterFileGenerated);
            }
        }

        /// <summary>
        /// The overlay is shown before the thread starts, so the user sees progress while
        /// SetCurrRequest runs.
        /// </summary>
        private void LunchGenerateRequestFileAsync(MethodInvoker afterFileGenerated)
        {
            ShowWaitingControl();
            // IsBackground lets the process exit even if this thread is still running.
            var thread = new Thread(GenerateRequestFileAsync)
                             {IsBackground = true};
            thread.Start(afterFileGenerated);
        }

        /// <summary>
        /// Picks which UI-thread method to run next. On success, AfterFileGenerated runs with the
        /// original action. If SetCurrRequest throws, OnFileGeneratedError runs instead with a
        /// formatted message. Both paths end in RunOnMainThread, so exceptions do not escape the
        /// thread.
        /// </summary>
        private void GenerateRequestFileAsync(object state)
        {
            var operation = state as MethodInvoker;
            Delegate postAction = new Action<MethodInvoker>(AfterFileGenerated);
            object result = operation;

            try
            {
                SetCurrRequest();
            } 
            catch (Exception e)
            {
                // Both the delegate and its argument are swapped together, so the Action<string>
                // receives a string.
                postAction = new Action<string>(OnFileGeneratedError);
                result = string.Format("An error occured while creating offline request file.\r\n{0}", sxDebug.GetRecursiveException(e)); 
            }
            RunOnMainThread(postAction, result);
        }

        /// <summary>
        /// From a worker thread, this waits for the control's handle and then queues the call with
        /// BeginInvoke, without waiting for it to finish. On the UI thread, it calls the delegate
        /// directly through DynamicInvoke.
        /// </summary>
        private void RunOnMainThread(Delegate method, params object[] args)
        {
            if (InvokeRequired)
            {
                sxGeneralHelper.WaitForHandle(this, 3);
                BeginInvoke(method, args);
            }
            else
            {
                method.DynamicInvoke(args);
            }
        }

        /// <summary>
        /// Exceptions thrown by the action are written to Trace and are not shown to the user.
        /// SaveRequestFile and SendOfflineRequestByMail already show their own error boxes.
        /// </summary>
        private void AfterFileGenerated(MethodInvoker offlineFileOperation)
        {
            try
            {
                HideWaitingControl();
                offlineFileOperation();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error occured while performing offline file request operation.\r\n" + sxEventLog.GetExceptionDescription(e));
            }
        }

        /// <summary>
        /// Hides the overlay before showing the modal box, so the overlay does not stay behind it.
        /// </summary>
        private void OnFileGeneratedError(string error)
        {
            HideWaitingControl();
            MessageBoxEx.Show(error, Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Starting the wait also clears the field error markers. The overlay fills
        /// backGroundPanel1 and is brought to the front, covering the form while the request is
        /// generated.
        /// </summary>
        private void ShowWaitingControl()
        {
            ClearErrors();
            loadingFilePopup = new LoadingFilePopup();
            loadingFilePopup.SetMessageText("Generating offline request file..");
            backGroundPanel1.Controls.Add(loadingFilePopup);
            loadingFilePopup.Visible = true;
            loadingFilePopup.Dock = DockStyle.Fill;
            loadingFilePopup.BringToFront();
            loadingFilePopup.BackColor = Color.Transparent;
            loadingFilePopup.Show();
        }

        /// <summary>
        /// Removes and disposes the overlay. Any exception during teardown is swallowed, so closing
        /// the overlay never stops the follow-up action.
        /// </summary>
        private void HideWaitingControl()
        {
            if(loadingFilePopup == null)
            {
                return;
            }
            try
            {
                loadingFilePopup.Close();
                backGroundPanel1.Controls.Remove(loadingFilePopup);
                loadingFilePopup.Dispose();
                loadingFilePopup = null;
            }
            catch { }
        }
        
        /// <summary>
        /// Writes the request to the full path of the file the user picks. Cancelling the dialog
        /// writes nothing. Save errors are shown in a message box rather than thrown.
        /// </summary>
        private void SaveRequestFile()
        {
            try
            {
                if (_currRequest == null)
                    return;

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    _currRequest.Save(Path.GetFullPath(saveFileDialog1.FileName));
            }
            catch (Exception e)
            {
                var message = string.Format("An error occured while saving the request file.\r\n\r\n{0}",
                                sxDebug.GetRecursiveException(e));
                MessageBoxEx.Show(message, Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The request is first saved to the fixed temp path so that it can be attached. Which mail
        /// path is used depends on whether the registered mailto command mentions OUTLOOK.
        /// </summary>
        private void SendOfflineRequestByMail()
        {
            try
            {
                if (_currRequest == null)
                    return;
                _currRequest.Save(_fileRequestPath);
                if (MailToCommandContainsOutlook())
                {
                    SendOutlookMail();
                }
                else
                {
                    SendMailTo();
                }
            }
            catch (Exception e)
            {
                var message = string.Format("An error occured while sending your request file by mail.\r\n\r\n{0}",
                                sxDebug.GetRecursiveException(e));
                MessageBoxEx.Show(message, Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region button click handlers

        /// <summary>
        /// Validation runs on the UI thread before any request is built. An invalid form never
        /// reaches GenerateRequestFile.
        /// </summary>
        private void btnSaveRequestAs_Click(object sender, EventArgs e)
        {
            ClearErrors();
            if (!IsRequstFormValid())
            {
                return;
            }
            GenerateRequestFile(SaveRequestFile);
        }

        private void btnEmailRequestNow_Click(object sender, EventArgs e)
        {
            ClearErrors();
            if (!IsRequstFormValid())
            {
                return;
            }
            GenerateRequestFile(SendOfflineRequestByMail);
        }

        #endregion

        /// <summary>
        /// The test uses a case-sensitive Contains on the registered mailto command text. It reads
        /// the registry again on every call.
        /// </summary>
        private bool MailToCommandContainsOutlook()
        {
            bool outlook = false;
            string mailToValue = ReadMailToCommand();
            if(!String.IsNullOrEmpty(mailToValue) && mailToValue.Contains("OUTLOOK"))
            {
                outlook = true;
            }
            return outlook;
        }

        /// <summary>
        /// Builds a mailto: URI with the read-only address box as recipient and passes it to the
        /// shell. The body names the temp path, so the user can attach the file by hand if the
        /// client ignores the Attachment part.
        /// </summary>
        private void SendMailTo()
        {
            var subject = "Offline Authentication Request";
            var body = "Authentication request for offline use has been added. If request is not attach please attach it from " + _fileRequestPath;
            Process.Start(string.Format("mailTo:{0}?Subject={1}&Body={2}&Attachment={3}", textBoxX1.Text, subject, body, _fileRequestPath));
        }
 
        /// <summary>
        /// Starts outlook directly with a new-message switch and an attachment switch. Spaces in
        /// the subject and body are replaced with %20 because both are packed into the single /m
        /// argument.
        /// </summary>
        private void SendOutlookMail()
        {
            string subject = "Offline Authentication Request";
            subject = subject.Replace(" ", "%20");
            string body = "Authentication request for offline use has been added.";
            body = body.Replace(" ", "%20");
            Process proc = new Process();
            proc.StartInfo.FileName="outlook";
            proc.StartInfo.Arguments = string.Format("/c ipm.note /m {0}&Subject={1}&Body={2} /a {3}", textBoxX1.Text, subject, body, _fileRequestPath );
            proc.Start();
        }

        /// <summary>
        /// Reads the default value of the mailto open command key. A registry exception returns an
        /// empty string.
        /// </summary>
        private string ReadMailToCommand()
        {
            string result = string.Empty;

            object command = null;
            try
            {
                command =
                    Registry.GetValue(@"HKEY_CLASSES_ROOT\mailto\shell\open\command", "", string.Empty);
            }
            catch
            {
                return result;
            }

            if (command != null)
            {
                // A value that is not a string becomes null here. Callers therefore test with
                // IsNullOrEmpty.
                result = command as string;
            }
            return result;
        }

        #region clear errors

        /// <summary>
        /// These TextChanged handlers remove the error marker as soon as the user edits the field
        /// that failed validation.
        /// </summary>
        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtGivenName_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtSurname_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtNewPassword_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtNewPasswordValidation_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        private void txtNewOrg_TextChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(sender as TextBox);
        }

        #endregion

        /// <summary>
        /// This ends the whole process with exit code 0, not just this wizard page.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Raised after the form has been reset. Subscribers can switch the wizard to the offline
        /// login page.
        /// </summary>
        public event EventHandler GoOfflineLoginClicked;

        /// <summary>
        /// Empties the identity and password fields, clears the markers and unchecks every size box
        /// before raising the event, so returning to this page starts from a blank form.
        /// </summary>
        private void lblGoOfflineLogin_Click(object sender, EventArgs e)
        {
            txtEmail.Text = string.Empty;
            txtGivenName.Text = string.Empty;
            txtNewOrg.Text = string.Empty;
            txtNewPassword.Text = string.Empty;
            txtNewPasswordValidation.Text = string.Empty;
            txtSurname.Text = string.Empty;
            txtUserName.Text = string.Empty;
            ClearErrors();
            cb100.Checked = false;
            cb100to500.Checked = false;
            cb500to1000.Checked = false;
            cbMorethan1000.Checked = false;

            if (GoOfflineLoginClicked != null)
                GoOfflineLoginClicked(this, EventArgs.Empty);
        }

        #region organization size checkboxs value change

        /// <summary>
        /// Any change to a size radio box clears the group's error marker, whether the box was
        /// checked or unchecked.
        /// </summary>
        private void cb100_CheckedChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(groupOrganizationSize);
        }

        private void cb100to500_CheckedChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(groupOrganizationSize);
        }

        private void cb500to1000_CheckedChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(groupOrganizationSize);
        }

        private void cbMorethan1000_CheckedChanged(object sender, EventArgs e)
        {
            ClearErrorFromControl(groupOrganizationSize);
        }
        #endregion organization size checkboxs value change
    }
}
