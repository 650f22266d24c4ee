/*
 * Lets a user turn on certificate-based authentication for the organization and choose the
 * certificate that all monitors will use. The constructor calls Init, which reads the current mode
 * and certificate into the form. A certificate then comes from the Generate or Browse buttons and
 * is held in SelectedCertificate. The Apply button confirms with the user, then runs the save on a
 * worker thread: SaveCertificateInTablesAndSync stores the certificate, sends its public key to
 * the server, and CheckResponse pushes it to the monitors and records the result.
 * _olderCertificateThumbprint is shared by every step and decides when Apply is enabled and what a
 * failed replacement reverts to.
 */
using DevComponents.DotNetBar.Metro;
using log4net;
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.General;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.SessionProviders;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Core.Auditing;
using System.Threading.Tasks;
using LibUserManagement.DataContracts.Organization;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class AdvancedAuthorizationSettings : MetroForm
    {
        /// <summary>
        /// Fixed captions and texts for the message boxes. Where the error path has its own text,
        /// it is placed before some of these messages.
        /// </summary>
        private const string CAPTION_CONTINUE = "Warning";
        private const string MESSAGE_WARNING_CONTINUE = "Warning: Advanced authentication is not reversible. Once you click OK, the certificate is applied to all monitors in this organization. Those monitors will automatically be restarted after applying the certificate.";
        private const string MESSAGE_GENERATE_FAILED = "Failed to generate a certificate. Please try again";
        private const string MESSAGE_SAVE_FAILED = "Failed to distribute certificate to one or more monitors.";
        private const string CAPTION_ERROR = "Error";
        private const string MESSAGE_ADVANCED_REVERT_BACK_ERROR = "Failed to switch to advanced authentication. Reverting to simple authentication. Please try again";
        private const string MESSAGE_REPLACE_CERTIFICATE_FAILED = "Replacing certificate failed. Reverting to previous setting.";
        private const string MESSAGE_REVERT_BACK_TO_FAILED = "Failed to revert to previous setting. Please contact support";
        private const string MESSAGE_NO_PERMISSION_SAVE = "You have no permissions to save certificates in store.";
        private const string MESSAGE_POPULATE_CERT_FAILURE = "Error: can’t populate certificates list";


        /// <summary>
        /// Set to true on the worker thread when a certificate is replaced while advanced mode is
        /// already on. It is passed to CreateAuditTransferActivity, so the audit entry can tell a
        /// replacement from a first-time setup.
        /// </summary>
        private bool ReplacingCert { get; set; } = false;
        private X509Certificate2 _selectedCertificate;
        /// <summary>
        /// Thumbprint of the certificate last known to be applied. Init sets it from the current
        /// certificate, and CheckResponse updates it after the certificate reaches the monitors.
        /// Each comparison that enables Apply uses it, and ReplaceCert uses it to find the
        /// certificate to revert to.
        /// </summary>
        private string _olderCertificateThumbprint;

        private CertificateSelectionDialog _certificateSelectionDialog;
        /// <summary>
        /// Starts true. The first successful apply sets it to false, and it is never set back, so
        /// Cancel stays disabled for the rest of the dialog's life.
        /// </summary>
        private bool _closeOnCancel = true;

        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.UI.Settings");
        private readonly IAdvancedAuthenticationController _advancedAuthenticationManager;
        private readonly IUIManager _uiManager;

        public X509Certificate2 SelectedCertificate
        {
            get => _selectedCertificate;
            private set => _selectedCertificate = value;
        }

        /// <summary>
        /// InitializeComponent has to run before Init, because Init writes to the designer-created
        /// controls.
        /// </summary>
        public AdvancedAuthorizationSettings(IAdvancedAuthenticationController advancedAuthenticationManager, IUIManager uiManager)
        {
            InitializeComponent();
            _advancedAuthenticationManager = advancedAuthenticationManager;
            _uiManager = uiManager;
            Init();
        }

        /// <summary>
        /// Once advanced mode is on, the checkbox is locked so the mode cannot be turned off again
        /// from here. When the mode is off, the certificate panel stays disabled until the box is
        /// ticked.
        /// </summary>
        public void Init()
        {
            // If setting Checked changes the box's value, cbxEnableAdvanced_CheckedChanged runs
            // here too. It disables Apply, but the last line of Init sets Apply again.
            cbxEnableAdvanced.Checked = _advancedAuthenticationManager.GetAdvancedMode();
            if (cbxEnableAdvanced.Checked)
            {
                cbxEnableAdvanced.Enabled = false;

            }
            else
            {
                pnlCertificate.Enabled = false;
            }
            X509Certificate2 currentCertificate = _advancedAuthenticationManager.GetCurrentCertificate();
            if (currentCertificate == null)
            {
                return;
            }

            SetFieldsValues(currentCertificate);
            SelectedCertificate = currentCertificate;
            // The thumbprint is only recorded when none is known yet, so an earlier value is never
            // overwritten here.
            if (string.IsNullOrEmpty(_olderCertificateThumbprint))
            {
                _olderCertificateThumbprint = SelectedCertificate.Thumbprint;
            }
            // Apply is enabled only when the current certificate's thumbprint is null or empty. In
            // every other case the user has to pick a different certificate first.
            btnApplySetup.Enabled = string.IsNullOrEmpty(SelectedCertificate.Thumbprint);
        }

        /// <summary>
        /// The panel follows the checkbox. Apply is disabled until a certificate is generated or
        /// chosen after the change.
        /// </summary>
        private void cbxEnableAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            pnlCertificate.Enabled = cbxEnableAdvanced.Checked;
            btnApplySetup.Enabled = false;
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            try
            {
                // The permission check runs before any certificate is created.
                if (!_advancedAuthenticationManager.IsUserPermittedToSave())
                {
                    ShowMessage(CAPTION_ERROR, MESSAGE_NO_PERMISSION_SAVE, MessageBoxButtons.OK);
                    return;
                }
                X509Certificate2 newCertificate = _advancedAuthenticationManager.GenerateCertificate();
                if (newCertificate == null)
                {
                    ShowMessage(CAPTION_ERROR, MESSAGE_GENERATE_FAILED, MessageBoxButtons.OK);
                    return;
                }

                SetFieldsValues(newCertificate);
                SelectedCertificate = newCertificate;

                // Example: when the older thumbprint is "A" and the new certificate's is "B",
                // Apply becomes enabled. If the two thumbprints match, it stays disabled.
                btnApplySetup.Enabled = SelectedCertificate.Thumbprint != _olderCertificateThumbprint;
                

            }
            catch (Exception ex)
            {
                _log.Error($"Error in generate certificate, error = {ex}");
                ShowMessage(CAPTION_ERROR, MESSAGE_GENERATE_FAILED, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Each label changes only when its value is not empty, so an empty name leaves the
        /// previous certificate's text on screen.
        /// </summary>
        private void SetFieldsValues(X509Certificate2 certificate)
        {
            string issuerName = _advancedAuthenticationManager.GetNameFromCertificate(certificate.Issuer);
            if (!string.IsNullOrEmpty(issuerName))
            {
                lblIssueByValue.Text = issuerName;
            }

            string subjectName = _advancedAuthenticationManager.GetNameFromCertificate(certificate.Subject);
            if (!string.IsNullOrEmpty(subjectName))
            {
                lblIssueToValue.Text = subjectName;
            }

            string effectiveDate = certificate.GetEffectiveDateString();
            if (!string.IsNullOrEmpty(effectiveDate))
            {
                lblIssueDateValue.Text = effectiveDate;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {           
            // The store result is a dictionary keyed by thumbprint. The selection dialog only
            // returns details, and the real certificate is looked up from this dictionary by that
            // key.
            var storedCertificates = _advancedAuthenticationManager.ReadCertificatesFromStore();
            if (storedCertificates == null)
            {
                ShowMessage(CAPTION_ERROR, MESSAGE_POPULATE_CERT_FAILURE, MessageBoxButtons.OK);
                return;
            }
            BindingList<CertificateDetails> bindingCertificates = GetBindingCertificatesFromStore(storedCertificates);
            _certificateSelectionDialog = new CertificateSelectionDialog(bindingCertificates);
            try
            {
                // Closing the dialog without OK, or with nothing selected, leaves the current
                // selection and the labels as they are.
                if (_certificateSelectionDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                
                if (_certificateSelectionDialog.SelectedCertificate == null)
                {
                    return;
                }

                CertificateDetails selectedCertificateDetails = _certificateSelectionDialog.SelectedCertificate;

                // A thumbprint that is no longer in the dictionary changes nothing on screen.
                if (storedCertificates != null &&
                    storedCertificates.TryGetValue(selectedCertificateDetails.Thumbprint, out X509Certificate2 chosenCertificate) && chosenCertificate != null)
                {
                    SetFieldsValues(chosenCertificate);
                    SelectedCertificate = chosenCertificate;
                    btnApplySetup.Enabled = SelectedCertificate.Thumbprint != _olderCertificateThumbprint;
                }
            }
            finally
            {
                // The finally block disposes the dialog on every exit path, including the early
                // returns.
                _certificateSelectionDialog?.Dispose();
            }
        }

        /// <summary>
        /// Turns each stored certificate into a row for the selection dialog. The rows follow the
        /// dictionary's enumeration order, and each row's Thumbprint is the key used to find the
        /// certificate again.
        /// </summary>
        private BindingList<CertificateDetails> GetBindingCertificatesFromStore(
            Dictionary<string, X509Certificate2> storedCertificates)
        {
            BindingList<CertificateDetails> bindingCertificates = new BindingList<CertificateDetails>();

            foreach (KeyValuePair<string, X509Certificate2> pair in storedCertificates)
            {
                var certificate = pair.Value;
                var certificateDetails = new CertificateDetails()
                {
                    Name = certificate.FriendlyName,
                    IssuedBy = _advancedAuthenticationManager.GetNameFromCertificate(certificate.Issuer),
                    IssuedFor = _advancedAuthenticationManager.GetNameFromCertificate(certificate.Subject),
                    IssuedDate = certificate.GetEffectiveDateString(),
                    Thumbprint = certificate.Thumbprint
                };
                bindingCertificates.Add(certificateDetails);
            }

            return bindingCertificates;
        }

        /// <summary>
        /// Runs on the UI thread until the await. It continues on the UI thread afterwards because
        /// of the WinForms synchronization context, and that is where the auditing and button
        /// updates happen.
        /// </summary>
        private async void btnApplySetup_Click(object sender, EventArgs e)
        {
            DialogResult userApproval = ShowMessage(CAPTION_CONTINUE, MESSAGE_WARNING_CONTINUE, MessageBoxButtons.OKCancel);
            if (userApproval != DialogResult.OK)
            {
                return;
            }

            // The previous certificate is read before the apply only in MSP mode. It lets the
            // audit entry describe the change as "turned on" (no previous certificate) or as
            // "changed".
            bool mspModeIsOn = IsMspModeIsOn();
            X509Certificate2 previousCertificate = null;

            if (mspModeIsOn)
            {
                previousCertificate = _advancedAuthenticationManager.GetCurrentCertificate();
            }

            bool success = true;
            ShowProgressWheel(true);
            // OK and Cancel are disabled so the dialog cannot close while the worker thread is
            // still applying the certificate.
            ToggleButtons(false);

            // The lambda runs on a thread-pool thread and writes to the captured success flag.
            // That flag is read only after the await.
            await Task.Run(() => { success = ApplyAdvancedAuthenticationSettings(); });

            if (mspModeIsOn)
            {
                // The audit report is sent in MSP mode whether the apply succeeded or failed.
                ReportToCentralAuditing(previousCertificate);
            }
            ShowProgressWheel(false);
            btnOK.Enabled = true;
            
            // After a success Cancel stays disabled and only OK closes the dialog. After a failure
            // that comes before any success, Cancel is enabled again.
            if (success && _closeOnCancel)
            {
                _closeOnCancel = false;

            }
            else if (_closeOnCancel)
            {
                btnCancel.Enabled = true;
            }
            previousCertificate = null;
        }
        /// <summary>
        /// The new certificate is read back from the controller, so the audit entry shows whatever
        /// certificate is current after the apply. Errors inside the try are logged at debug level
        /// and are not shown to the user.
        /// </summary>
        void ReportToCentralAuditing(X509Certificate2 oldCertificate)
        {
            X509Certificate2 newCertificate = _advancedAuthenticationManager.GetCurrentCertificate();
            try
            {
                var auditingManager = (ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).ActionManager.AuditingManager;
                ZalriVioSession zalriVioSession = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
                string userLoginName = zalriVioSession.SessionContext.IdentityContext.AccountContext.LoginName;
                string organizationName = zalriVioSession.OrganizationContext.Organization.OrganizationName;
                
                string title, description;
                if (oldCertificate == null)
                {
                    title = $"Use Certificate mode was turned on while MSP is ON.";
                    description =
                        $"User {userLoginName} has turned on Use Certificate mode while MSP is ON, in organization {organizationName}.   FriendlyName = {newCertificate.FriendlyName}   IssuerName = {newCertificate.IssuerName.Name}.";
                }
                else
                {
                    title = $"Certificate was changed while MSP is ON.";
                    description =
                        $"User {userLoginName} has changed Certificate While MSP is ON, in organization {organizationName}.     Old certificate : FriendlyName = {oldCertificate.FriendlyName}   IssuerName={oldCertificate.IssuerName.Name}.     New certificate : FriendlyName = {newCertificate.FriendlyName}   IssuerName={newCertificate.IssuerName.Name}." ;
                }

                var auditEvent = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), title, null, null);
                auditEvent.Details.Add("Description", description);
                auditingManager.InsertLogEntry(auditEvent);

            }
            catch (Exception e)
            {
                _log.Debug($"Report to Central Auditing was failed ! function=UceCertificateReportToCA stackTrace={e.StackTrace} message={e.Message}");
            }
        }



        /// <summary>
        /// Any failure while looking up the engine or its settings gives false, so MSP auditing is
        /// skipped rather than blocking the apply.
        /// </summary>
        private bool IsMspModeIsOn()
        {
            try
            {              
                var advancedSettings = (ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine)?.GetProvider<IAdvancedSettingsComponent>().Object;
                return advancedSettings?.IsMspMode ?? false;
            }
            catch (Exception e)
            {
                _log.Debug($"IsMspMode couldn't retrieved for Central Auditing purpose. function=IsMspMode stackTrace={e.StackTrace} message={e.Message}");
                return false;
            }

        }
        /// <summary>
        /// Runs on the worker thread. When advanced mode is already on, this is a replacement and
        /// may revert. Otherwise it is the first switch to advanced mode. Errors are shown from
        /// here, and a thrown exception is only logged.
        /// </summary>
        private bool ApplyAdvancedAuthenticationSettings()
        {

            bool success = true;
            try
            {
                if (_advancedAuthenticationManager.GetAdvancedMode())
                {
                    string message = MESSAGE_REVERT_BACK_TO_FAILED;
                    ReplacingCert = true;

                    if (!ReplaceCert(out string reverMessage))
                    {
                        if (!string.IsNullOrEmpty(reverMessage))
                        {
                            // Example: when the revert returns "Timeout", the text shown is
                            // "Timeout," then a new line, then the revert-failed message.
                            message = reverMessage + "," + Environment.NewLine + MESSAGE_REVERT_BACK_TO_FAILED;
                        }
                        ReplacingCert = false;
                        success = false;
                        ShowMessage(CAPTION_ERROR, message, MessageBoxButtons.OK);
                    }

                }
                else
                {
                    if (!SaveCertificateInTablesAndSync(SelectedCertificate,  out string errorMessage))
                    {
                        string message = MESSAGE_ADVANCED_REVERT_BACK_ERROR;
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            message = errorMessage + "," + Environment.NewLine + MESSAGE_ADVANCED_REVERT_BACK_ERROR;
                        }
                        success = false;
                        ShowMessage(CAPTION_ERROR, message, MessageBoxButtons.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"Error in ApplyAdvancedAuthenticationSettings, error = {ex}");
                success = false;
            }

            return success;


        }

        /// <summary>
        /// Tries the selected certificate first. If that fails, it tries to re-apply the
        /// certificate with the older thumbprint from the store. A true result means either the new
        /// certificate or the restored previous one was applied. The error message from the first
        /// attempt is replaced when the revert is tried.
        /// </summary>
        private bool ReplaceCert(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (SaveCertificateInTablesAndSync(SelectedCertificate,  out errorMessage))
            {
                return true;
            }

            ShowMessage(CAPTION_ERROR, MESSAGE_REPLACE_CERTIFICATE_FAILED, MessageBoxButtons.OK);
            // With no earlier thumbprint, or an empty store, there is nothing to revert to, and
            // false is returned.
            if (string.IsNullOrEmpty(_olderCertificateThumbprint))
            {
                return false;
            }
            Dictionary<string, X509Certificate2> certificates = _advancedAuthenticationManager.ReadCertificatesFromStore();
            if (certificates == null || !certificates.Any())
            {
                return false;
            }
            bool certificateFound = certificates.TryGetValue(_olderCertificateThumbprint, out X509Certificate2 previousCertificate);
            return certificateFound && SaveCertificateInTablesAndSync(previousCertificate,  out errorMessage);



        }

        /// <summary>
        /// The audit entry is created first, so each failure path below can mark it as failed
        /// through UpdateAuditTransferActivity.
        /// </summary>
        private bool SaveCertificateInTablesAndSync(X509Certificate2 certificate, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            ActionAuditLogEntry transferEvent = null;
            try
            {
                transferEvent = _advancedAuthenticationManager.CreateAuditTransferActivity(ReplacingCert);

                //If the cert is null, revert immediately as storing or transferring cannot happen
                if (certificate == null)
                {
                   
                    transferEvent.Details.Add("errorMessage", $"Certificate is null");
                    _advancedAuthenticationManager.UpdateAuditTransferActivity(false, transferEvent);
                    return false;
                }
                Dictionary<string, X509Certificate2> certificates = _advancedAuthenticationManager.ReadCertificatesFromStore();
                // When the thumbprint is already a key in the store, StoreCertificate is skipped
                // because of the short-circuit. Otherwise storing must succeed before the server
                // call is made.
                if ((certificates.Count > 0 && certificate.Thumbprint != null && certificates.TryGetValue(certificate.Thumbprint, out _)) ||
                    _advancedAuthenticationManager.StoreCertificate(certificate))
                {
                    ApplyOrganizationCertificateRequest request = CreateCertificateApplyingRequest(certificate);
                    ApplyOrganizationCertificateResponse serverResponse =  _advancedAuthenticationManager.ApplyOrganizationCertificate(request);
                    success = CheckResponse(certificate, serverResponse, transferEvent);
                }
                else
                {
                    transferEvent.Details.Add("errorMessage", $"Storing the new certificate has failed");
                    _advancedAuthenticationManager.UpdateAuditTransferActivity(false, transferEvent);
                }

            }
            catch (Exception e)
            {
                _log.Error("Failed to apply organization certificate due to:  ", e);
                // The exception text is returned to the caller, which places it before the
                // user-facing error message.
                errorMessage = e.Message;
                success = false;
                if(transferEvent != null)
                {
                    transferEvent.Details.Add("errorMessage", "Failed to apply organization certificate due to an exception");
                    _advancedAuthenticationManager.UpdateAuditTransferActivity(false, transferEvent);
                }
                
            }

            return success;
        }

        /// <summary>
        /// When sxGeneralHelper.QueueSafeInvoke returns true, this returns DialogResult.OK without
        /// showing the box itself. Otherwise the box is shown with the information icon, whatever
        /// the caption.
        /// </summary>
        private DialogResult ShowMessage(string caption, string message, MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK)
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this, new object[] { caption, message, messageBoxButtons }))
            {
                return DialogResult.OK;
            }

            return MessageBoxWithState.Show(new MessageBoxProperties()
            {
                Caption = caption,
                Message = message,
                MessageBoxButtons = messageBoxButtons,
                MessageBoxIcons = MessageBoxIcon.Information,
                ShowCheckBox = false
            });
        }

        private void ShowProgressWheel(bool startProgressBar)
        {
            // call this method for the UI thread only.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { startProgressBar }))
            {
                return;
            }

            //do we have to show a progress animation?
            try
            {
                // Visibility and animation are switched together, and an exception while switching
                // them is ignored.
                circularProgress1.Visible = circularProgress1.IsRunning=startProgressBar;
            }
            catch
            {
            }
        }



        /// <summary>
        /// The monitors are only contacted after the server accepts the certificate. If the monitor
        /// manager is not a BelmeZoManager, the method returns false before TurnOnAdvancedMode is
        /// called.
        /// </summary>
        private bool CheckResponse(X509Certificate2 certificate, ApplyOrganizationCertificateResponse serverResponse,
            ActionAuditLogEntry auditEntry)
        {
            bool success = serverResponse.Success;

            if (success)
            {
                BelmeZoManager uiMonitorManager = _uiManager.MonitorUIManager as BelmeZoManager;

                if (uiMonitorManager == null)
                {
                    return false;
                }

                ConfigurationWizard.DistributeCertificateResult distributeResult = uiMonitorManager.DistributeCertificateToMonitors(certificate);

                success = distributeResult.Success;

                if (!success)
                {
                    _log.Error("Failed to distribute certificate to monitors");
                    ShowMessage(CAPTION_ERROR, distributeResult.ErrorMessage ?? MESSAGE_SAVE_FAILED, MessageBoxButtons.OK);

                }
                else
                {
                    // The thumbprint only becomes the older one once the monitors have received
                    // the certificate. A failed distribution keeps the previous certificate as the
                    // one to revert to.
                    _olderCertificateThumbprint = certificate.Thumbprint;
                }
            }
            else
            {
                _log.Error("Failed to apply certificate in cloud");
                ShowMessage(CAPTION_ERROR, MESSAGE_ADVANCED_REVERT_BACK_ERROR , MessageBoxButtons.OK);
            }

            // TurnOnAdvancedMode is called with the final success flag on both the success and the
            // failure paths, and the audit entry is passed with it.
            _advancedAuthenticationManager.TurnOnAdvancedMode(certificate, success, auditEntry);
            // Example: after a successful apply the thumbprints match, so Apply is disabled. After
            // a failure the older thumbprint is unchanged, so Apply stays enabled for a retry.
            ToggleOkButton(btnApplySetup, certificate.Thumbprint != _olderCertificateThumbprint);
            return success;
        }

        private delegate void UIToggleOKButtonDelegate(Button btn, bool enable);
        /// <summary>
        /// This is called from the worker thread, so it re-calls itself through the form's Invoke.
        /// The button is then changed on the UI thread, and the worker waits until that is done.
        /// </summary>
        private void ToggleOkButton(Button btn, bool enable)
        {
            if (btn.InvokeRequired)
            {
                UIToggleOKButtonDelegate toggleOKButton = ToggleOkButton;
                Invoke(toggleOKButton, new object[] { btn, enable });
            }
            else
            {
                btn.Enabled = enable;
            }
        }
        private ApplyOrganizationCertificateRequest CreateCertificateApplyingRequest(X509Certificate2 certificate)
        {
            // The cast requires the public key to be an RSACryptoServiceProvider; any other key
            // type throws and ends in the catch of SaveCertificateInTablesAndSync. Passing false
            // to ExportCspBlob exports only the public part of the key, which is then
            // Base64-encoded for the request.
            byte[] byteExportedPublicKey = ((RSACryptoServiceProvider)certificate.PublicKey.Key).ExportCspBlob(false);
            var request = new ApplyOrganizationCertificateRequest
            {
                PublicKey = Convert.ToBase64String(byteExportedPublicKey),
                Thumbprint = certificate.Thumbprint,
                KeySize = certificate.PublicKey.Key.KeySize
            };
            return request;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The designer also sets this button as the form's CancelButton with DialogResult.Cancel,
        /// so Escape leads to the same close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// OK and Cancel always change state together here. After an apply, btnApplySetup_Click
        /// re-enables them one at a time.
        /// </summary>
        private void ToggleButtons(bool isEnabled)
        {
            btnOK.Enabled = isEnabled;
            btnCancel.Enabled = isEnabled;
        }
    }
}
