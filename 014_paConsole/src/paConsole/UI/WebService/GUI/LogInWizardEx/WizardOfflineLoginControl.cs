/*
 * Lets the user pick an offline authentication file, checks it against the current machine
 * environment, and passes an accepted file to listeners through events. Init copies saved settings
 * into the checkbox and path box; the browse and login buttons then call LoadFile(path), which
 * validates at once when the login engine already has environment info, or otherwise reads that
 * info on a background thread and finishes on the UI thread. The two-argument LoadFile checks
 * version, expiry and account hash, fills the preview and enables Continue; any failure goes
 * through OnLoadFileException, which after a wrong password calls LoadFile again. The fields
 * filePath, interactive, passwordFromConfig and invalidPassword are shared by LoadFile, the
 * password callback and the error handler, and carry state between retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalriVio.WCFConnector;
using System.Diagnostics;
using ZalriVio.WCFConnector.Engines;
using UserManagement;
using UserManagement.DataContracts;
using UserManagement.OfflineFile;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using CalnoRix.Controls.Transparent;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Validator;
using CalnoRix.General;
using paConsole.UI.Properties;
using paConsole.UI.Wizards;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    public partial class WizardOfflineLoginControl : UserControl, IWaitForService
    {
        public WizardOfflineLoginControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any load or click: LoadFile, GetOfflinePassword and btnContinue_Click
        /// all read config and loginEngine. It only seeds the UI from saved settings and loads
        /// nothing.
        /// </summary>
        public void Init(LogInEngine loginEngine, LogInConfiguration config)
        {
            this.loginEngine = loginEngine;
            this.config = config;

            this.cbAlwaysAuthFile.Checked = config.bAlwaysUseOfflineFile;
            this.txtOfflinePath.Text = config.sOfflineFilePath;
        }

        public event EventHandler GetOfflineFileClicked;
        public event EventHandler BackToLogin;
        public event EventHandler GoToCreateOffline;
        public event EventHandler CloseProgram;
        public event EventHandler<OfflineFileLoadedEventArgs> OfflineFileLoaded;
        /// <summary>
        /// Handlers may set CreateNewFile on the args; LoadFile then returns false even though the
        /// file was accepted.
        /// </summary>
        public event EventHandler<OfflineFileNearlyExpiredEventArgs> OfflineFileNearlyExpired;
        /// <summary>
        /// Assigned only after a file passes the version, expiry and account checks. A later failed
        /// load keeps the earlier value, and the UserAborted case relies on that.
        /// </summary>
        public OfflineRegistrationFile OfflineRegistrationFile { get; private set; }

        private LogInConfiguration config;
        private LogInEngine loginEngine;
        /// <summary>
        /// True when the last password was the saved one used without a prompt; a wrong password
        /// then wipes the saved copy instead of flagging the dialog.
        /// </summary>
        private bool passwordFromConfig = false;
        /// <summary>
        /// Set by the browse and login clicks; while false, a saved password is used silently.
        /// </summary>
        private bool interactive = false;
        /// <summary>
        /// Tells the password dialog that the previous attempt failed; cleared after a successful
        /// load or a cancelled dialog.
        /// </summary>
        private bool invalidPassword = false;
        private EnvironmentHashInfo environmentInfo => loginEngine.oEnvironmentHashInfo;
        /// <summary>
        /// Path of the latest load attempt, reused for the wrong-password retry and shown in the
        /// password dialog.
        /// </summary>
        private string filePath = string.Empty;

        public void StartWaiting()
        {
        }

        public void StopWaiting()
        {
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // A cancelled dialog returns here and leaves the path and state untouched.
            if (this.openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            interactive = true;
            this.LoadFile(this.openFileDialog1.FileName);
        }

        /// <summary>
        /// Returns true only when the file is accepted and no nearly-expired handler asks for a new
        /// file. Continue is disabled and the old error cleared first, so a failed load never
        /// leaves an earlier file's Continue enabled. An empty path returns false before the path
        /// box changes.
        /// </summary>
        public bool LoadFile(string path, EnvironmentHashInfo envInfo)
        {
            filePath = path;
            btnContinue.Enabled = false;
            
            ShowControlError(txtOfflinePath, null);

            if (String.IsNullOrEmpty(path))
                return false;
            
            this.txtOfflinePath.Text = path;

            // Handed to the loader as the source of the file's password; it may show a dialog, and
            // it throws OfflineFileValidationException when the user cancels.
            Func<string> onPasswordRequired = this.GetOfflinePassword;
            OfflineRegistrationFile offlineFile = null;
            try
            {
                // A missing environment becomes an exception, so the generic catch shows it on the
                // path box and clears the preview.
                if (envInfo.IsEmpty())
                    throw new EnvironmentMissingException(EnvironmentMissingException.EnvironmentMissingError + "\r\n\r\n" + envInfo.GetError());

                offlineFile = SignedOfflineFile.LoadOfflineRegistrationFile(path, envInfo, onPasswordRequired, true);
                // Getting here means the password worked, so the next prompt must not show the
                // wrong-password state.
                invalidPassword = false;
                this.offlineContent.Init(offlineFile);

                Version supportedVersion = new Version("1.2.0.0");
                Version offlineVersion = null;
                if (offlineFile.OfflineVersion == null)
                    offlineVersion = new Version("1.1.3.0");
                else
                    offlineVersion = new Version(offlineFile.OfflineVersion);

                if (offlineVersion < supportedVersion)
                {
                    // clearData is false, so the preview keeps showing the rejected file's
                    // details.
                    OnLoadFileException(new OfflineFileValidationException("This Offline Authentication File was issued using a previous version of ZalriVio.", OfflineValidationErrorReason.UnsupportedOfflineVersionCoversion), false);
                    return false;
                }
                
                if (offlineFile.ExpirationDate < DateTime.Now)
                {
                    TimeSpan diffTime = DateTime.Now.Date.Subtract(offlineFile.ExpirationDate);
                    StringBuilder errMsg = new StringBuilder();
                    errMsg.Append(String.Format("The offline authentication file at '{0}' is no longer valid", path));

                    // For example, an expiry ten days before today at midnight gives 10 and the
                    // text "expired 10 days ago". An expiry of 08:00 today checked at 14:00 gives
                    // -0.33 days, which truncates to 0, so the message just ends with a period.
                    int totalDaysDiff = Math.Abs((int)Math.Abs((int)diffTime.TotalDays));
                    if (totalDaysDiff > 0)
                        errMsg.Append(String.Format(", and was expired {0} days ago", totalDaysDiff));
                    else errMsg.Append(".");

                    OnLoadFileException(new OfflineFileValidationException(errMsg.ToString(), OfflineValidationErrorReason.FileExpired), false);
                    return false;
                }

                // An empty or placeholder hash in the file skips the account check and is only
                // traced; any other hash must equal the current environment's.
                if (string.IsNullOrEmpty(offlineFile.EnvironmentId.NtAccountHash) || offlineFile.EnvironmentId.NtAccountHash == EnvironmentHashInfo.EmptyGuidHash)
                    Trace.WriteLine("Empty NtAccountHash in file");
                
                else if (!offlineFile.EnvironmentId.NtAccountHash.Equals(envInfo.NtAccountHash))
                {
                    string s = "The offline file was issued for a different NT user account.\nPlease log in using the account that has originally created the request in order to use this file, or prepare a new Offline File Request and send it to CalnoRix at support@vendor.example";
                    OnLoadFileException(new OfflineFileValidationException(s, OfflineValidationErrorReason.NtAccountHashMismatch), false);
                    return false;
                }

                // Set before the nearly-expired event because that event's args read this
                // property.
                OfflineRegistrationFile = offlineFile;

                btnContinue.Enabled = true;
                btnContinue.Select();

                if (offlineContent.IsNearlyExpired && FireOfflineFileNearlyExpired())
                    return false;

                return true;

            }
            catch (OfflineFileValidationException exp)
            {
                // Both catches clear the preview; validation errors are then handled by reason,
                // and the wrong-password case retries.
                return OnLoadFileException(exp, true);
            }
            catch (Exception exp)
            {
                return OnLoadFileException(exp, true);
            }
        }

        /// <summary>
        /// When environment info is already known, this validates synchronously and returns the
        /// result. Otherwise it returns false at once, and the real outcome arrives later on the UI
        /// thread, so false here does not mean the file failed.
        /// </summary>
        public bool LoadFile(string path)
        {
            if (loginEngine.HasEnvironmentInfo())
                return LoadFile(path, loginEngine.oEnvironmentHashInfo);
            
            LunchReadEnvironmentAndLoadFile(path);

            return false;
        }

        void LunchReadEnvironmentAndLoadFile(string path)
        {
            ShowLoadingFile();

            // The environment read runs off the UI thread. IsBackground keeps the thread from
            // holding the process open on exit.
            new Thread(ReadEnvironmentAndLoadFile) { IsBackground = true}.Start(path);
        }

        LoadingFilePopup loadingFilePopup;
        void ShowLoadingFile()
        {
            // The null check stops repeated loads from stacking overlays; CloseLoadingFile sets
            // the field back to null.
            if (loadingFilePopup != null)
                return;

            ShowControlError(txtOfflinePath, null);

            this.loadingFilePopup = new LoadingFilePopup();
            this.backGroundPanel1.Controls.Add(loadingFilePopup);
            loadingFilePopup.Visible = true;
            loadingFilePopup.Dock = DockStyle.Fill;
            loadingFilePopup.BringToFront();
            loadingFilePopup.BackColor = Color.Transparent;
            loadingFilePopup.Show();
        }

        void CloseLoadingFile()
        {
            if (loadingFilePopup == null)
                return;

            // The popup is closed, removed, disposed and then set to null, so ShowLoadingFile can
            // create a fresh one.
            loadingFilePopup.Close();
            this.backGroundPanel1.Controls.Remove(loadingFilePopup);
            loadingFilePopup.Dispose();
            loadingFilePopup = null;
        }

        private void ReadEnvironmentAndLoadFile(object state)
        {
            EnvironmentHashInfo envInfo = EnvironmentHashInfo.GetEnvironmentHashInfo();
            // Stored on the engine, so later loads take the synchronous path.
            loginEngine.oEnvironmentHashInfo = envInfo;
            
            string path = Convert.ToString(state);

                // All control access, including the overlay, Continue and message boxes, happens
                // inside this invoker on the UI thread.
                MethodInvoker m = new MethodInvoker(() => {
                try
                {
                    CloseLoadingFile();
                    // A success enables Continue and raises OfflineFileLoaded right away through
                    // SimulateContinue. On this path the remember-file handling in
                    // btnContinue_Click does not run.
                    if (LoadFile(path, envInfo))
                    {
                        btnContinue.Enabled = true;
                        SimulateContinue();
                    }
                }
                catch (Exception e)
                {
                    MessageBoxEx.Show("Error during load offline registration file. " +sxDebug.GetRecursiveException(e), "Offline Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });

            RunOnMainThread(m);
        }

        private void RunOnMainThread(MethodInvoker m)
        {
            // When QueueSafeInvoke returns false, the invoker runs on the calling thread instead.
            if (!this.QueueSafeInvoke(m))
                m();
        }

        /// <summary>
        /// Returns true only when a wrong-password retry then loads the file successfully.
        /// </summary>
        private bool OnLoadFileException(Exception exp, bool clearData)
        {
            if (clearData)
                offlineContent.Init(null);

            if (exp is OfflineFileValidationException)
            {
                switch (((OfflineFileValidationException)exp).ErrorReason)
                {
                    case OfflineValidationErrorReason.WrongPassword:
                        // If the saved password was used, wiping it makes the next
                        // GetOfflinePassword fall through to the dialog. Otherwise the flag makes
                        // the dialog show the failure. The retry repeats until a password works or
                        // the user cancels.
                        if (passwordFromConfig)
                            config.SetOfflinePassword(String.Empty);
                        else
                            invalidPassword = true;

                        return LoadFile(filePath);

                    case OfflineValidationErrorReason.UserAborted:
                        // No error is shown. Continue reflects whether an earlier accepted file is
                        // still unexpired.
                        btnContinue.Enabled = OfflineRegistrationFile != null && !OfflineRegistrationFile.IsExpired();
                        return false;

                    case OfflineValidationErrorReason.UnsupportedOfflineVersionCoversion:
                        ShowControlError(txtOfflinePath, exp.Message);
                        using (var onlineMandatory = new frmBadOfflineVersion())
                        {
                            // Answering Yes raises GoToCreateOffline.
                            if (onlineMandatory.ShowDialog() == DialogResult.Yes)
                                GoToCreateOffline?.Invoke(this, EventArgs.Empty);
                        }
                        return false;
                }
            }

            // Every other reason, and any non-validation exception, ends up as an error on the
            // path box.
            ShowControlError(txtOfflinePath, exp.Message);

            return false;
        }

        private void ShowControlError(Control control, string error)
        {
            this.errorProvider1.SetError(control, error);
            // A null or empty error removes both the error icon and the red highlight.
            this.highlighter1.SetHighlightColor(control, String.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Red);
        }

        /// <summary>
        /// Returns the saved password without a prompt only when the remember option is on, a
        /// password is saved, and the load was not started by the user. Otherwise a dialog asks for
        /// it. OK saves the typed password to config, whatever the checkbox state, and returns it.
        /// Cancel resets invalidPassword and throws UserAborted.
        /// </summary>
        private string GetOfflinePassword()
        {
            var password = "";
            //If its a silent login, we check we have the password saved in config.
            if (config.bAlwaysUseOfflineFile)
            {
                if (!String.IsNullOrEmpty(password = config.GetOfflinePassword()))
                {
                    if (interactive == false)
                    {
                        passwordFromConfig = true;
                        try
                        {
                            return password;
                        }
                        catch
                        {
                            throw new OfflineFileValidationException(
                                "An error occured while decrypting saved password.",
                                OfflineValidationErrorReason.WrongPassword);
                        }
                    }
                }
            }
            
            passwordFromConfig = false;

            //If we come to here we either need to show the password dialog, or there was a wrong password typed and we now request it again.
            using (OfflineFilePasswordDialog dlgPassword = new OfflineFilePasswordDialog())
            {
                dlgPassword.Init(this.filePath, invalidPassword);
                if (dlgPassword.ShowDialog() == DialogResult.OK)
                {
                    config.SetOfflinePassword(dlgPassword.Password);

                    return dlgPassword.Password;
                }

                invalidPassword = false;

                throw new OfflineFileValidationException("Operation aborted by user", OfflineValidationErrorReason.UserAborted);
            }
        }
        
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // The condition copies the checkbox into config and then tests it. When checked, the
            // path is saved and automatic login is turned off; when unchecked, the saved password
            // is wiped.
            if (config.bAlwaysUseOfflineFile = cbAlwaysAuthFile.Checked)
            {
                config.sOfflineFilePath = this.txtOfflinePath.Text;
                config.bLoginAutomalically = false;
            }
            else
                config.SetOfflinePassword(string.Empty);
            
            FireOfflineFileLoaded();
            // After raising the event, Continue is disabled and the preview cleared, leaving the
            // control ready for another load.
            btnContinue.Enabled = false;
            offlineContent.Init(null);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.txtOfflinePath.Text))
            {
                ShowControlError(txtOfflinePath, "Enter offline file location first and click the load button again.");
                return;
            }

            // Marking the load as interactive means the saved password is not used silently, so
            // the dialog appears.
            interactive = true;
            LoadFile(txtOfflinePath.Text);
        }

        private void FireOfflineFileLoaded()
        {
            if (OfflineFileLoaded != null)
                OfflineFileLoaded(this, new OfflineFileLoadedEventArgs() { OfflineFile = OfflineRegistrationFile });
        }

        private bool FireOfflineFileNearlyExpired()
        {
            OfflineFileNearlyExpiredEventArgs args = new OfflineFileNearlyExpiredEventArgs() { OfflineFile = OfflineRegistrationFile };
            if (OfflineFileNearlyExpired != null)
                OfflineFileNearlyExpired(this, args);

            // Stays false when no handler is attached or no handler sets the flag.
            return args.CreateNewFile;
        }

        internal void SimulateContinue()
        {
            // Continue is enabled only after a file is accepted, so the event fires only then.
            if (this.btnContinue.Enabled == true)
                FireOfflineFileLoaded();
        }

        private void txtOfflinePath_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void lblCreateNewOfflineRequest_Click(object sender, EventArgs e)
        {
            if (GetOfflineFileClicked != null)
                GetOfflineFileClicked(this, EventArgs.Empty);
        }

        private void lblBackToLogin_Click(object sender, EventArgs e)
        {
            if (BackToLogin != null)
                BackToLogin(this, EventArgs.Empty);
        }

        internal void EnableBtnContinue()
        {
            this.btnContinue.Enabled = true;
        }
    }
}
