/*
 * Drives a login wizard as a set of screens on one tab control whose tab strip is hidden, so
 * moving between screens means setting tabControl.SelectedTab. A host calls Init, which can show a
 * first-use dialog, fill the login screen from the saved LogInConfiguration, and then either load
 * a cached login cookie or go on to an online login that may log in on its own. Each server call
 * goes through StartOperation to the LogInEngine, and its response comes back to one of the
 * On...Response callbacks. Those callbacks send errors to ShowErrorToUser and chain on to the next
 * step: login, then EULA, then organizations, then organization configuration. OnFinish saves the
 * configuration and cookie and raises FinishButtonClick. The offline path loads an authentication
 * file, applies its license and EULA state, and finishes without contacting the server.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Xml.Serialization;
using System.IO;


namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    using System.Threading;

    using UserManagement;
    using UserManagement.DataContracts;
    using UserManagement.Exceptions;
    using UserManagement.Helpers;

    using License.WS.Shared.DataContracts;

    using ZalriVio.WCFConnector.Engines;
    using CalnoRix.Core.Security;

    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Validator;

    using global::paConsole.UI.MessagePopup;

    using Microsoft.Win32;
    using CalnoRix.API;
    using CalnoRix.ZalriVio;
    using CalnoRix.Controls.Templates;
    using CalnoRix.General;
    using ApplicationExpiredEventArgs = ZalriVio.WCFConnector.Engines.ApplicationExpiredEventArgs;
    using OperationRequest = ZalriVio.WCFConnector.Engines.OperationRequest;

    public partial class LoginWizardControl : UserControl, IWaitForService
    {
        /// <summary>
        /// Holds the IWaitForService control found on each tab's panel, so one StartWaiting or
        /// StopWaiting call covers every screen. The constructor fills it after InitializeComponent
        /// has built the panels.
        /// </summary>
        WaitingControlCollection waitingControls = new WaitingControlCollection();
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER. Each accepted EULA version is stored here as a
        /// DWORD value named by that version; wizardEulaControl1_BtnAgreeClick writes it and
        /// IsNeedEULA reads it.
        /// </summary>
        public static readonly string CONST_EULA = "Software\\CalnoRix\\ZalriVio\\License Agreements";
        public static readonly string CONST_NeedEULASignature = "NeedEULASignature";



        /// <summary>
        /// The child controls must exist before the engine is wired and the tabs are scanned, so
        /// InitializeComponent runs first.
        /// </summary>
        public LoginWizardControl()
        {
            InitializeComponent();
            // Each engine event is subscribed here, before any Init call can start an operation.
            // Several handlers show dialogs, and they rely on RunOnMainThreadAndWait when the
            // engine raises them from a worker thread.
            Engine = new LogInEngine();
            Engine.AppVersion = Utils.Version.ToString();
            Engine.CertificateError += new EventHandler<CertificateErrorEventArgs>(Engine_CertificateError);
            Engine.OperationStarted += new EventHandler<OperationInvokeEventArgs>(Engine_OperationStarted);
            Engine.OperationFinished += new EventHandler<OperationInvokeEventArgs>(Engine_OperationFinished);
            Engine.ProxyCredentialNeeded += new EventHandler<ProxyCredentialsEventArgs>(Engine_ProxyCredentialNeeded);
            Engine.AppVersion=Utils.Version.ToString();
            Engine.ApplicationExpired += new EventHandler<ApplicationExpiredEventArgs>(Engine_ApplicationExpired);
            // Only the first IWaitForService that is a direct child of each tab's panel is
            // collected. A tab with no such control, such as the evaluation page with plain
            // buttons, adds nothing.
            foreach (TabItem item in tabControl.Tabs)
            {
                IWaitForService waitingControl = ExtractFromContainer(item.AttachedControl);
                if (waitingControl != null)
                {
                    waitingControls.Add(waitingControl);
                }
            }
            // The offline-authentication-file screen receives the same engine instance that this
            // control uses for all other operations.
            wizardOfflineAuthenticationFileControl1.InitEngine(Engine);
        }


        
        /// <summary>
        /// Runs when the engine reports that this client version is no longer supported. If no new
        /// version is described, it shows an error and ends the process with exit code 3. If one is
        /// described, it asks whether to download it; any answer other than Yes also exits with
        /// code 3. Otherwise it starts Engine.DownloadNewVersion, whose completion goes to
        /// OnNewVersionDownloaded.
        /// </summary>
        void Engine_ApplicationExpired(object sender, ApplicationExpiredEventArgs e)
        {
            MethodInvoker mi = () =>
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("The ZalriVio version you are running ({0}) is no longer supported.", Utils.Version.ToString()));
                NewVersionInfo newVersionInfo = e.NewVersionInfo;
                if (newVersionInfo == null)
                {
                    sb.AppendLine("New version infomation is not available. Please contact use through support@vendor.example.");

                    DevComponents.DotNetBar.MessageBoxEx.Show(sb.ToString(), "ZalriVio", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    Environment.Exit(3);
                    return;
                }
                sb.AppendLine(string.Format("Would you like to download an updated version ({0}) from the ZalriVio website?", newVersionInfo.NewVersion));
                DialogResult res = DevComponents.DotNetBar.MessageBoxEx.Show(sb.ToString(), "ZalriVio", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                if (res != System.Windows.Forms.DialogResult.Yes)
                {
                    Environment.Exit(3);
                }
            };
            OperationRequest opreq = new OperationRequest();
            opreq.CallBack = OnNewVersionDownloaded;
            // When raised off the UI thread, the prompt runs on the UI thread and this thread
            // waits for it to finish. The download then runs on a background thread, and Join
            // blocks the calling thread until that thread ends. Because of this, the engine's
            // caller does not continue before the download call has returned.
            if (InvokeRequired)
            {
                RunOnMainThreadAndWait(mi);
                Thread thr = new Thread(Engine.DownloadNewVersion);
                thr.IsBackground = true;
                thr.Start(opreq);
                thr.Join();
                return;
            }
            // When already on the UI thread, the prompt and the download call both run in sequence
            // on this thread.
            mi.Invoke();
            Engine.DownloadNewVersion(opreq);           
        }

        /// <summary>
        /// Callback for the new-version download. After the thread check it closes the form that
        /// hosts this control, whatever the response contains.
        /// </summary>
        private void OnNewVersionDownloaded(OperationResponse e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, e))
            {
                return;
            }
            FindForm().Close();
        }

        /// <summary>
        /// Shows the proxy credentials dialog on the UI thread and blocks the engine's thread until
        /// the user closes it. e.Handled and e.ProxySettings are set only when the user confirms
        /// with OK, so cancelling leaves the event arguments unchanged for the engine.
        /// </summary>
        private void Engine_ProxyCredentialNeeded(object sender, ProxyCredentialsEventArgs e)
        {
            MethodInvoker mi = () =>
                                   {
                                       using (UI.Dialogs.frmSetProxyCredentials form = new UI.Dialogs.frmSetProxyCredentials())
                                       {
                                           form.Init(e);
                                           form.BringToFront();
                                           form.StartPosition = FormStartPosition.CenterParent;
                                           if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                           {
                                               e.Handled = true;
                                               e.ProxySettings = form.oProxySettings;
                                           }
                                       }
                                   };
            RunOnMainThreadAndWait(mi);
        }

        /// <summary>
        /// Asks whether to accept a server certificate that failed validation and writes the answer
        /// to e.Approved. The remembered answer is keyed by the registry value
        /// "Issuer|Subject|SerialNumber" under the ApprovedCertificate subkey, so a different
        /// serial number counts as a new certificate.
        /// </summary>
        void Engine_CertificateError(object sender, CertificateErrorEventArgs e)
        {
            MethodInvoker mi = () =>
                                   {
                                       string sIssuer = e.Subject;
                                       if (!string.IsNullOrEmpty(sIssuer))
                                       {
                                           sIssuer = sIssuer.ToLower();
                                       }
                                       StringBuilder sb = new StringBuilder();
                                       sb.AppendLine(string.Format("There seems to be a problem with the server certificate"));
                                       sb.AppendLine(string.Format("Subject: {0}", e.Subject));
                                       sb.AppendLine(string.Format("Issuer: {0}", e.Issuer));
                                       sb.AppendLine(string.Format("Serial number: {0}", e.SerialNumber));
                                       sb.AppendLine();
                                       sb.AppendLine("Would you like to continue anyway?");
                                       UI.Dialogs.MessageBoxProperties properties = new UI.Dialogs.MessageBoxProperties();
                                       properties.Caption = Application.ProductName;
                                       properties.Message = sb.ToString();
                                       properties.MessageBoxButtons = MessageBoxButtons.YesNo;
                                       properties.MessageBoxDefaultButton = MessageBoxDefaultButton.Button1;
                                       properties.MessageBoxIcons = MessageBoxIcon.Question;
                                       properties.RegistrySubKey = @"Software\CalnoRix\ZalriVio\ApprovedCertificate";
                                       properties.RegistryValue = string.Format("{0}|{1}|{2}", e.Issuer, e.Subject, e.SerialNumber);
                                       bool approve;
                                       // In non-interactive mode no dialog is shown; only a
                                       // previously stored answer is read, and anything other than
                                       // a stored Yes means not approved.
                                       if (e.NonInteractive)
                                       {
                                           approve = UI.Dialogs.MessageBoxWithState.ReadPropertiesFromRegistry(properties) == System.Windows.Forms.DialogResult.Yes;
                                       }
                                       else
                                       {
                                           approve = UI.Dialogs.MessageBoxWithState.Show(properties) == System.Windows.Forms.DialogResult.Yes;
                                       }
                                       e.Approved = approve;
                                   };           
            RunOnMainThreadAndWait(mi);
        }


        /// <summary>
        /// Every engine operation ends here, so the busy state started in StartOperation is cleared
        /// whether the operation succeeded or failed.
        /// </summary>
        void Engine_OperationFinished(object sender, OperationInvokeEventArgs e)
        {
            StopWaiting();
        }

        void Engine_OperationStarted(object sender, OperationInvokeEventArgs e)
        {
        }


        /// <summary>
        /// File name of the login cookie. It is joined to Utils.PersistentFolder with a backslash:
        /// SaveConfiguration writes it, and GoToOffline and HandleConnectionError read it.
        /// </summary>
        public string LoginCacheName
        {
            get { return "LastLogin.xml"; }
        }


        /// <summary>
        /// Public settable property. No shown code in this control reads or writes it.
        /// </summary>
        public OrganizationInfo OfflineOrganization { get; set; }

        public LogInEngine Engine
        {
            get;
            private set;
        }

        /// <summary>
        /// The account from the last successful online login, or the one set through
        /// SetCurrentAccount. SendGetOrganizationConfigurationRequest, SaveConfiguration and
        /// SaveOfflineFile all read it, and SaveConfiguration dereferences it without a null check.
        /// </summary>
        public UserAccount CurrentAccount
        {
            get;
            private set;
        }

        /// <summary>
        /// Forwards to Engine.Credentials. It is hidden from designer serialization, so the form
        /// designer never writes it into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetworkCredential Crendential
        {
            get
            {
                return Engine.Credentials;
            }
            set
            {
                Engine.Credentials = value;
            }
        }

        public bool ShowDetailedExceptions
        {
            get;
            set;
        }

        public LoginMode LoginMode
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the credentials on the engine before the main Init runs, so any operation that
        /// Init starts already uses them.
        /// </summary>
        public void Init(string handshakeAddress, NetworkCredential creds)
        {
            this.Crendential = creds;
            Init(handshakeAddress);
        }

        /// <summary>
        /// Order matters here. ShowFirstDialog sets bNewAccount, which OnLoad and the auto-login
        /// checks below read, and OnLoad fills the login fields before any automatic login. When
        /// the engine allows an offline file, the method returns early: the redirector address is
        /// never set and bInitialized stays false.
        /// </summary>
        public void Init(string handshakeAddress)
        {
            focusedControl = null;
            IsSelectedOrgNew = false;
            ShowFirstDialog();    
            OnLoad();
            if (Engine.AllowOfflineFile)
            {
                GoToOffline(true); 
                return;
            }
            else
            {
                Engine.RedirectorAddress = handshakeAddress;
            }


            // Automatic login or automatic offline-file login happens only on the first Init, in
            // LoginMode.Login, and when the first-use dialog did not choose a new account. Later
            // Init calls always show the selected screen and wait for the user.
            if (Engine.Configuration.bLoginAutomalically
                && !bInitialized && LoginMode == LoginMode.Login
                && !bNewAccount)
            {
                // The stored password is copied back into the login control so that PerformLogin
                // can raise LoginClick with the saved credentials.
                wizardLoginControl1.Password = Engine.Configuration.GetPassword();
                wizardOrganizationControl1.RememberOrg = Engine.Configuration.bAlwaysUseSpecificOrg;
                wizardLoginControl1.ClearError();
                tabControl.SelectedTab = tabLogin;
                wizardLoginControl1.PerformLogin();
            }
            else if (Engine.Configuration.bAlwaysUseOfflineFile
                && !bInitialized && LoginMode == LoginMode.Login
                && !bNewAccount)
            {

                tabControl.SelectedTab = tabOfflineLogin;
                // SimulateContinue is called only when the configured offline file loads. If
                // loading fails, the offline login screen stays open for the user.
                if (wizardOfflineLoginControl1.LoadFile(Engine.Configuration.sOfflineFilePath))
                {
                    wizardOfflineLoginControl1.SimulateContinue(); 
                }

            }


            // Set after the first Init. It stops later Init calls from auto-logging in again and
            // stops OnLoad from resetting the selected tab.
            bInitialized = true;

        }

        public void FocuseOnUserName()
        {
            wizardLoginControl1.FocusOnFirstControl();
        }

        /// <summary>
        /// Copies the saved user name, and the password only when automatic login is on, into the
        /// login control. It then moves focus: to the password box when a name is known without a
        /// password, or to the Login button when both are present. The starting tab is chosen only
        /// before the first full initialization: create-user for a new account, login otherwise.
        /// </summary>
        private void OnLoad()
        {
            LogInConfiguration cfg = Engine.Configuration;
            wizardLoginControl1.AutoLogin = cfg.bLoginAutomalically;
            wizardLoginControl1.NickName = cfg.sUserName;

            wizardLoginControl1.Password = cfg.bLoginAutomalically ? cfg.GetPassword() : "";
            if (!string.IsNullOrEmpty(wizardLoginControl1.NickName) && string.IsNullOrEmpty(wizardLoginControl1.Password))
            {
                wizardLoginControl1.FocusOnPassword();
            }
            else if (!string.IsNullOrEmpty(wizardLoginControl1.NickName) && !string.IsNullOrEmpty(wizardLoginControl1.Password))
            {
                wizardLoginControl1.FocusOnButtonLogin();
            }

            // The offline login control is re-initialized with the current engine and
            // configuration on every Init.
            wizardOfflineLoginControl1.Init(Engine, cfg);
            if (!bInitialized)
            {
                if (bNewAccount)
                {
                    tabControl.SelectedTab = tabCreateUser;
                }
                else
                {
                    tabControl.SelectedTab = tabLogin;
                }
            }
        }

        /// <summary>
        /// no internet connection - bring offline login screen
        /// or load cookie
        /// </summary>
        private void GoToOffline(bool loadCookie)
        {
            // With loadCookie true and a cookie that loads from the persistent folder, the wizard
            // finishes at once using the LicenseInfo read from the cookie. Otherwise, including
            // when loadCookie is false, the offline login screen is shown.
            if (loadCookie && Engine.LoadLoginCookie(Utils.PersistentFolder + "\\" + LoginCacheName, out LicenseInfo))
            {

                tabControl.SelectedTab = tabLogin;
                OnFinish();
                return;
            }
            tabControl.SelectedTab = tabOfflineLogin;            
        }

        /// <summary>
        /// Handles connection failures. For login, user creation, name checks and password reset it
        /// first tries the cached login cookie and finishes if that loads. Otherwise the
        /// unavailable-server screen receives the original request so it can be retried. Failures
        /// of any other operation type only show an error popup and leave the current screen in
        /// place.
        /// </summary>
        private void HandleConnectionError(OperationResponse opResponse)
        {
            switch (opResponse.OperationRequest.Type)
            {
                case OperationType.LogIn:
                case OperationType.CreateUser:
                case OperationType.CheckNames:
                case OperationType.SendResetPasswordLink:
                    if (Engine.LoadLoginCookie(Utils.PersistentFolder + "\\" + LoginCacheName, out LicenseInfo))
                    {
                        tabControl.SelectedTab = tabLogin;
                        OnFinish();
                        return;
                    }
                    wizardUnAvailableServerControl1.Init(opResponse.OperationRequest);
                    tabControl.SelectedTab = tabServerUnavailable;
                    break;
                default:
                    messagePopup1.ShowError(this, string.Format(@"There was an error accessing ZalriVio servers.
{0}", opResponse.ErrorDescription));
                    break;
            }

        }

        /// <summary>
        /// Shows a popup anchored to the hosting form; the error flag chooses error or success
        /// styling. The popup is queued on the UI thread without waiting, so a worker thread
        /// calling this continues at once.
        /// </summary>
        private void ShowMessage(string title, string msg, bool error, TabItem tab)
        {

            MethodInvoker mi = () =>
                                   {
                                       if (error)
                                       {
                                           messagePopup1.ShowError(FindForm(), string.Format("{0}\r\n{1}", title, msg));
                                       }
                                       else
                                       {
                                           messagePopup1.ShowSuccess(FindForm(), string.Format("{0}\r\n{1}", title, msg));
                                       }

                                   };
            RunOnMainThread(mi);
        }

        private void ClearValidationErrors()
        {
        }

        /// <summary>
        /// An empty or null error clears both the red highlight and the error-provider icon, so
        /// calling this with an empty string resets the control.
        /// </summary>
        private void ShowControlError(Control control, string error)
        {
            highlighter1.SetHighlightColor(control, String.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Red);
            errorProvider1.SetError(control, error);
        }

        /// <summary>
        /// The login field accepts either a nickname or an e-mail address. If sxCommonRegex accepts
        /// the text as an e-mail address it is sent as EMail; otherwise it is sent as UserName, and
        /// only one of the two fields is set.
        /// </summary>
        private void wizardLoginControl1_LoginClick(object sender, EventArgs e)
        {
            ApplicationLogInRequest requestObj = new ApplicationLogInRequest();
            requestObj.Password = wizardLoginControl1.Password;
            requestObj.AppVersion = Utils.Version.ToString();

            if (sxCommonRegex.IsValidEmailAddress(wizardLoginControl1.NickName))
            {
                requestObj.EMail = wizardLoginControl1.NickName;
            }
            else
            {
                requestObj.UserName = wizardLoginControl1.NickName;
            }

            StartOperation(OperationType.LogIn, requestObj, OnLogInResponse);
        }

        /// <summary>
        /// Wired to SignupClick on both the login and the create-user controls, and in both cases
        /// the account data comes from the create-user control. A successful reply goes to
        /// OnCreateUserResponse, which then logs the new user in.
        /// </summary>
        private void wizardLoginControl1_SignupClick(object sender, EventArgs e)
        {
            AddAccountRequest requestObj = new AddAccountRequest();
            requestObj.UserAccount = wizardCreateUserControl1.GetAccount();
            StartOperation(OperationType.CreateUser, requestObj, OnCreateUserResponse);
        }


        /// <summary>
        /// Checks the user name from the create-user form; SearchByEMail false tells the server to
        /// treat UniqueName as a name. The email handler below sends the same request type with the
        /// flag set to true.
        /// </summary>
        private void wizardLoginControl1_NameAvailabilityRequest(object sender, EventArgs e)
        {

            NameAvailabilityRequest requestObj = new NameAvailabilityRequest();
            requestObj.SearchByEMail = false;
            requestObj.UniqueName = wizardCreateUserControl1.GetAccount().UserName;

            StartOperation(OperationType.CheckNames, requestObj, OnAvailabilityCheck);
        }

        private void wizardLoginControl1_EmailAvailabilityRequest(object sender, EventArgs e)
        {
            NameAvailabilityRequest requestObj = new NameAvailabilityRequest();
            requestObj.SearchByEMail = true;
            requestObj.UniqueName = wizardCreateUserControl1.GetAccount().Email;

            StartOperation(OperationType.CheckNames, requestObj, OnAvailabilityCheck);
        }

        /// <summary>
        /// Chooses the e-mail or the user-name field the same way as
        /// wizardLoginControl1_LoginClick, using the text in the login box.
        /// </summary>
        private void wizardLoginControl1_ForgotPasswordClicked(object sender, EventArgs e)
        {
            ResetPasswordRequest requestObj = new ResetPasswordRequest();
            if (sxCommonRegex.IsValidEmailAddress(wizardLoginControl1.NickName))
            {
                requestObj.UserMail = wizardLoginControl1.NickName;
            }
            else
            {
                requestObj.UserName = wizardLoginControl1.NickName;
            }
            StartOperation(OperationType.SendResetPasswordLink, requestObj, OnForgotPasswordResponse);
        }
        /// <summary>
        /// Records acceptance before anything else by writing DWORD 1 under the LicenseVersion
        /// name, which IsNeedEULA checks on later offline loads. In offline mode the wizard
        /// finishes locally. Online, the acceptance is also sent to the server, and
        /// OnAcceptEULAResponse then asks for the organization list.
        /// </summary>
        private void wizardEulaControl1_BtnAgreeClick(object sender, EventArgs e)
        {
            using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey(CONST_EULA))
			{
				baseKey.SetValue(wizardEulaControl1.LicenseVersion, 1, RegistryValueKind.DWord);
			}
            if (wizardEulaControl1.bIsOfflineMode)
            {
                tabControl.SelectedTab = tabLogin;
                OnFinish();
                return;
            }
            StartOperation(OperationType.AcceptEULA, wizardEulaControl1.CreateRequest(), OnAcceptEULAResponse);
        }

        private void wizardOfflineControl1_OfflineFileLoaded(object sender, OfflineFileEventArgs e)
        {
        }
        /// <summary>
        /// Shared by the organization list and the create-organization screen, which are both wired
        /// to this handler. The reply goes to OnCreateOrganizationResponse.
        /// </summary>
        private void wizardOrganizationControl1_CreateOrganizationClick(object sender, CreateOrganizationEventArgs e)
        {
            AddOrganizationRequest requestObj = new AddOrganizationRequest();
            requestObj.Organization = new OrganizationInfo();
            requestObj.Organization.OrganizationName = e.OrganizationName;

            requestObj.eOrganizationSize = e.eOrganizationSize;

            StartOperation(OperationType.CreateOrganization, requestObj, OnCreateOrganizationResponse);

        }
        /// <summary>
        /// Shared by both organization screens. bSelectedOrg is set first, so a later
        /// SetOrganizationsList will not force-select the remembered organization over the user's
        /// own choice. The standalone pseudo-organization finishes at once after an information
        /// message; any real organization first fetches its configuration.
        /// </summary>
        private void wizardOrganizationControl1_OrganizationSelected(object sender, OrganizationSelectionEventArgs e)
        {
            this.bSelectedOrg = true;
            Engine.CurrentOrganization = e.OrganizationInfo;
            IsSelectedOrgNew = e.IsNewOrganization;
            if (e.OrganizationInfo == OrganizationInfo.StandAlone)
            {
                const string caption = "StandaloneOrganization";
                string sMessage = "When work in Stanadlone mode, you will only be able to use zalrivio from one workstation simultaneously. Additionaly, once you or your colleague connect to remote computers while using an organization, you will only be able to connect to these computers while connected to the same organization.";
                const string sTitle = "Organization Selection";

                sxMessageBox.ShowMessage(sMessage, sTitle, caption, true, eMessageButton.OK, eMessageIcon.Information);
                OnFinish();
            }
            else
            {
                SendGetOrganizationConfigurationRequest(e.OrganizationInfo);
            }

        }

        private void wizardLoginControl1_CreateNewAccount(object sender, EventArgs e)
        {
            wizardLoginControl1.ClearError();
            tabControl.SelectedTab = tabCreateUser;
        }

        private void wizardCreateUserControl1_AlreadyHaveAccountClicked(object sender, EventArgs e)
        {
            wizardCreateUserControl1.ClearSignUpFields();
            wizardCreateUserControl1.ClearError();
            tabControl.SelectedTab = tabLogin;
        }

        /// <summary>
        /// Passes 1 to the create-organization screen, whereas SetOrganizationsList passes the
        /// actual list count (0 when there is none).
        /// </summary>
        private void wizardOrganizationControl1_CreateNewOrganizationSelected(object sender, EventArgs e)
        {
            wizardCreateOrganizationControl1.Init(1);
            tabControl.SelectedTab = tabNewOrganization;
        }

        private void wizardCreateOrganizationControl1_BackToOrganizations(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOrganization;
            wizardOrganizationControl1.cmbOrganizationsFocus();
        }

        private void wizardOfflineAuthenticationFileControl1_GoToOfflineLoginClicked(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineLogin;
        }

        private void wizardOfflineLoginControl1_CreateNewOfflineRequestClicked(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineAuthenticationFile;
        }

        /// <summary>
        /// Lets the user edit the engine's proxy settings. They are applied only when the user
        /// confirms with OK; no operation is retried here.
        /// </summary>
        private void OpenDialogProxySettings()
        {
            using (UI.Dialogs.frmSetProxyCredentials form = new UI.Dialogs.frmSetProxyCredentials())
            {
                form.Init(Engine.ProxySettings);
                form.BringToFront();
                form.StartPosition = FormStartPosition.CenterParent;
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Engine.SetProxySettings(form.oProxySettings);
                }   
            }
        }


        private void wizardUnAvailableServerControl1_Exit(object sender, EventArgs e)
        {
            Environment.Exit(3);
        }

        /// <summary>
        /// Requires CurrentAccount for the user id. Without it the method only writes a trace line
        /// and finishes the wizard, so no configuration request is sent.
        /// </summary>
        private void SendGetOrganizationConfigurationRequest(OrganizationInfo org)
        {
            if (CurrentAccount != null)
            {
                GetConfigurationRequest requestObj = new GetConfigurationRequest();
                requestObj.UserId = CurrentAccount.UserId.ToString();
                requestObj.OrganizationId = org.OrganizationId.ToString();
                requestObj.SelectedOrganization = org;
                StartOperation(OperationType.GetOrganizationConfiguration, requestObj, OnGetConfigurationResponse); 
            }
            else
            {
                Trace.WriteLine("Organization was selected without refrence to ZalriVio Account!!");
                OnFinish(); 
            }

        }


        private void wizardOfflineAuthenticationFileControl1_GoOfflineLoginClicked(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineLogin;
        }

        private void wizardOfflineLoginControl1_GetOfflineFileClicked(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineAuthenticationFile;
        }


        /// <summary>
        /// Each response callback returns at once when sxGeneralHelper.QueueSafeInvoke reports
        /// true, so the rest of its body runs only on the path where it reports false. A failed
        /// check shows an error and additionally flags the user-name field when the server reports
        /// illegal characters. A successful one passes the availability result to the create-user
        /// form.
        /// </summary>
        private void OnAvailabilityCheck(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if (!response.Success)
            {
                if (bNewAccount)
                {
                    ShowMessage("Error checking name uniqueness.", response.ErrorDescription, true, tabCreateUser);
                }
                else
                {
                    ShowMessage("Error checking name uniqueness.", response.ErrorDescription, true, tabLogin);
                }
                if (response.ErrorType == UserManagementErrors.UserNameContainsIllegalChars)
                {
                    wizardCreateUserControl1.UserNameContainsIllegalChars(response);
                }
                return;
            }
            wizardCreateUserControl1.ShowAvailabilityResult(response.Response as NameAvailabilityResponse);
        }


        /// <summary>
        /// Failure is handled by ShowErrorToUser. Success continues the online flow by requesting
        /// the organization list.
        /// </summary>
        private void OnAcceptEULAResponse(OperationResponse response)
        {
            if (ShowErrorToUser(response))
            {
                return;
            }
            SendGetOrganizationsRequest();
        }

        /// <summary>
        /// Only a failure with ErrorType None gets the generic error message here. Successes and
        /// failures that carry a specific error type both go to the create-organization screen,
        /// which shows the result.
        /// </summary>
        private void OnCreateOrganizationResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if (!response.Success)
            {
				if (response.ErrorType == UserManagementErrors.None)
                {
                    ShowErrorToUser(response);
	                return;
                }
            }

            wizardCreateOrganizationControl1.OnCreateOrganizationResponse(response);
        }

        /// <summary>
        /// After a successful sign-up it tells the form, shows the grace-day message, and then logs
        /// in with the user name and password taken from the original AddAccountRequest. That
        /// login's reply is handled by OnLogInResponse, exactly like a manual login.
        /// </summary>
        private void OnCreateUserResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if( ShowErrorToUser(response))
            {
                return;
            }

            wizardCreateUserControl1.OnSuccessfullAccountCreation();
            NewAccountResponse nwRes = response.Response as NewAccountResponse;
            if (nwRes != null && nwRes.UserAccount != null)
            {
                string message = string.Format(@"Your new ZalriVio nickname was created successfully.
Please check the e-mail account you provided for a welcome e-mail from Contoso. In this e-mail, you will be provided with an activation link.
Please use this link within the next {0} days in order to activate your new account."
                                       , nwRes.UserAccount.GraceDays);

                ShowMessage("New Account", message, false, tabCreateUser);
            }

            AddAccountRequest nwReq = response.Request as AddAccountRequest;
            if (nwReq != null)
            {
                ApplicationLogInRequest reqLogIn = new ApplicationLogInRequest();
                reqLogIn.Password = nwReq.UserAccount.Password;
                reqLogIn.UserName = nwReq.UserAccount.UserName;
                StartOperation(OperationType.LogIn, reqLogIn, OnLogInResponse);
            }
        }


        /// <summary>
        /// Casts the reply without a null check and passes its organizations, which may be null or
        /// empty, to SetOrganizationsList.
        /// </summary>
        private void OnGetOrganizationResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if (ShowErrorToUser(response))
            {
                return;
            }
            OrganizationResponse orgResponse = response.Response as OrganizationResponse;
            SetOrganizationsList(orgResponse.Organizations);
        }

        /// <summary>
        /// Picks the next screen from the organization list. FindOrganization looks up the saved
        /// organization id. If it matches, the user has not picked one yet, and the "always use
        /// specific organization" setting is on, the organization screen is skipped and its
        /// configuration is requested directly. Otherwise a null or empty list leads to the
        /// create-organization screen, and a non-empty list leads to the selection screen.
        /// </summary>
        private void SetOrganizationsList(OrganizationInfoCollection Organizations)
        {
            

            OrganizationInfo lastOrg = FindOrganization(this.Engine.Configuration.sOrgId, Organizations);
            // True only when the saved id matches an entry in this list (FindOrganization returns
            // StandAlone for no match or a null list) and nothing has been selected yet in this
            // session.
            bool bOrgIdForceSelect = lastOrg != OrganizationInfo.StandAlone && !this.bSelectedOrg;
            if(Engine.Configuration.bAlwaysUseSpecificOrg)
            {
                if(bOrgIdForceSelect)
                {
                    this.bSelectedOrg = true;
                    this.Engine.CurrentOrganization = lastOrg;
                    SendGetOrganizationConfigurationRequest(lastOrg);
                    return;
                }
            }
            if (Organizations == null || Organizations.Count == 0)
            {
                //No orgs - go to new org
                wizardCreateOrganizationControl1.Init(Organizations == null ? 0 : Organizations.Count);
                tabControl.SelectedTab = tabNewOrganization;

            }
            else
            {
                wizardOrganizationControl1.Init(Organizations, this.Engine.Configuration.sOrgId, Engine.Configuration.bAlwaysUseSpecificOrg, bOrgIdForceSelect);
                tabControl.SelectedTab = tabOrganization;
                wizardOrganizationControl1.cmbOrganizationsFocus();
            }
        }


        /// <summary>
        /// Handles a successful login. It stores the account, then routes to the EULA screen when a
        /// signature is needed, or to organization selection otherwise. The license info is
        /// published in both cases, and the registry flag that suppresses the first-use dialog is
        /// set.
        /// </summary>
        private void OnLogInResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if( ShowErrorToUser(response))
            {
                return;
            }

            ApplicationLogInResponse logInResponse = response.Response as ApplicationLogInResponse;
            CurrentAccount = logInResponse.UserAccount;

            // With automatic login on, the password is saved in the configuration and the text
            // field is cleared, so the plain password is kept only in the stored configuration.
            if (wizardLoginControl1.AutoLogin)
            {
                Engine.Configuration.SetPassword(wizardLoginControl1.Password);
                wizardLoginControl1.Password = "";
            }

            if (logInResponse.NeedEULASignature)
            {
                tabControl.SelectedTab = tabLicenseAggrement;
                // The false argument marks online mode, so accepting this EULA sends an AcceptEULA
                // request instead of finishing locally.
                wizardEulaControl1.Init(logInResponse.EULAText, logInResponse.EULAVersion, false);
                wizardEulaControl1.UserId = logInResponse.UserAccount.UserId;
            }
            else
            {
                SetOrganizationsList(logInResponse.Organizations);
            }

            // A missing license falls back to LicenseRestrictionsManager.Default before
            // subscribers see it.
            if (logInResponse.LicenseInfo == null)
            {
                logInResponse.LicenseInfo = LicenseRestrictionsManager.Default;
            }
            FireSetLicenseInfo(logInResponse.LicenseInfo, logInResponse.EnvironmentGuid);

            SetIsUserLoggedIn();

        }

        /// <summary>
        /// Writes the flag that GetIsUserLoggedIn reads, so ShowFirstDialog stops offering the
        /// first-use dialog. Registry failures are only traced and never stop the login.
        /// </summary>
        private static void SetIsUserLoggedIn()
        {
            try
            {
                using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey(FirstUsageDialog.CONST_IsUserLoggedIn))
                {
                    baseKey.SetValue(FirstUsageDialog.CONST_IsUserLoggedInValueName, true, RegistryValueKind.DWord);
                }
            }
            catch (Exception exception)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error, "Login", "Error during set registry key IsUserLoggedIn");
                Trace.WriteLine("Error during get registry key IsUserLoggedIn. " + sxDebug.GetRecursiveException(exception));
            }
        }

        /// <summary>
        /// Confirms that the activation mail was requested. It is the callback for the
        /// SendActivationLink operation started from SendActivationLink.
        /// </summary>
        private void OnActivationLinkSent(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {

                return;
            }
            if (ShowErrorToUser(response))
            {
                return;
            }

            ShowMessage("Activation", "Activation link was sent to your e-mail address.", false, tabCreateUser);
        }

        /// <summary>
        /// Returns false on success, so the caller goes on; true means the error has been shown or
        /// handled and the caller must stop. Known errors are handled by IsKnownError. The one
        /// exception is UserExists during CreateUser, which returns false so that
        /// OnCreateUserResponse goes on. Other errors get an operation-specific message.
        /// </summary>
        private bool ShowErrorToUser(OperationResponse response)
        {
            #region Assertions


            if (response.Success)
            {
                return false;
            } 
            #endregion
            if (IsKnownError(response))
            {
                if (response.ErrorType == UserManagementErrors.UserExists && 
                    response.OperationType == OperationType.CreateUser)
                {
                    return false;
                }
                return true;
            }
            #region Other Errors
            

            string action = "";
            string caption = "";


            switch (response.OperationType)
            {
                case OperationType.LogIn:
                    action = "logging in user";
                    caption = "Log in";
                    break;
                case OperationType.CreateUser:
                    caption = "New Account";
                    action = "creating new account";
                    break;
                case OperationType.GetOrganizations:
                    caption = "Available Organizations";
                    action = "getting available organizations. You can try to connect without an organization refrence, or try again later."; 
                    // A failed organization fetch resets the organization screen to an empty list,
                    // so the user can continue without an organization reference.
                    wizardOrganizationControl1.Init(new OrganizationInfoCollection(), string.Empty, false);
                    break;
                case OperationType.CheckNames:
                    action = "checking name/e-mail availability";
                    break;
                case OperationType.CreateOrganization:
                    caption = "New Organization";
                    action = "creating new organization";
                    break;
                case OperationType.AcceptEULA:
                    caption = "License Agreement";
                    action = "accepting license agreement";
                    break;
                default:
                    break;
            }

            string errorString = string.Format("An error occured while {0}.\r\n{1}", action, response.ErrorDescription);

            // The detailed form appends exception type, error code and stack trace. For example,
            // "An error occured while logging in user.\r\n<description>" gains three more lines.
            if (ShowDetailedExceptions)
            {
                errorString = string.Format("{0}\r\nException type: {1}\r\nError Code: {2}\r\nStack trace: {3}",
                                         errorString, response.ExceptionType, response.ExecptionCode, response.StackTrace);
            }
			// An ActivationLink error gets here only for LogIn or CreateUser responses that the
			// login control did not handle, because IsKnownError already returns true for a
			// non-None error type on any other operation. It opens the activation dialog instead
			// of an error popup.
			if(response.ErrorType == UserManagementErrors.ActivationLink)
			{
				SendActivationLink(response);
			}
			else
			{
                ShowMessage(caption, errorString, true, tabLogin);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Runs on the UI thread and blocks the caller until the dialog closes. The ErrorData sent
        /// with the error is deserialized to find the user, and a confirmed dialog requests a new
        /// activation mail, optionally to an alternative address. Any exception while preparing it
        /// is only traced, and no message is shown.
        /// </summary>
        private void SendActivationLink(OperationResponse response)
        {
            MethodInvoker mi = () =>
                                   {
                                       
                                           try
                                           {
                                               UserExpirationInfo ui = null;
                                               ui = UserExpirationInfo.Deserialize(response.ErrorData);
                                               using (ActivationMailDialog dlg = new ActivationMailDialog())
                                               {
                                                   dlg.Init(ui);
                                                   if (dlg.ShowDialog() == DialogResult.OK)
                                                   {
                                                       ActivateUserRequest activateMe = new ActivateUserRequest();
                                                       activateMe.UserId = new Guid(ui.UserId);
                                                       activateMe.AlternativeEmail = dlg.AlternativeEmail;
                                                       StartOperation(OperationType.SendActivationLink, activateMe, OnActivationLinkSent);
                                                   }
                                               }
                                           }
                                           catch (Exception exception)
                                           {
                                               CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error, "Login", 0, "Error while prepering activation link request.\r\n{0}", sxDebug.GetRecursiveException(exception));
                                           }
                                           
                                   };
            RunOnMainThreadAndWait(mi);
            return;
        }

        private void OnForgotPasswordResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            if (ShowErrorToUser(response))
            {
                return;
            }

            string message = string.Format("Reset password Link was sent to your e-mail address,Please follow this link in order to reset your password.");

            ShowMessage("Reset Password", message, false, tabLogin);
        }

        /// <summary>
        /// Checks run in a fixed order. A connection failure goes to HandleConnectionError, and an
        /// environment error gets a message box; both return true. ErrorType None returns false so
        /// ShowErrorToUser builds the generic message. LogIn and CreateUser errors go first to the
        /// login control's ShowKnownError, with extra messages for a few error types. Any other
        /// operation with a typed error only gets a popup and counts as handled.
        /// </summary>
        private bool IsKnownError(OperationResponse response)
        {
            if (response.ConnectionFailure)
            {
                apiHelperFunctions.OutputDebugString("Connection failure: " + response.ErrorDescription);
                HandleConnectionError(response);
                return true;
            }

            if (response.IsEnvironmentError)
            {
                apiHelperFunctions.OutputDebugString("Environment failure: " + response.ErrorDescription);
                DevComponents.DotNetBar.MessageBoxEx.Show(response.ErrorDescription, Utils.PRODUCTNAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            if (response.ErrorType == UserManagementErrors.None)
            {
                return false;
            }
            if (response.OperationType == OperationType.CreateUser || response.OperationType == OperationType.LogIn)
            {
                // bSolved starts with the login control's own result. UserExists (only when that
                // control did not handle it), EnvironmentIsExpired and AccountIsDisabled mark the
                // error handled; for illegal characters the user-name field is flagged and the
                // result of ShowKnownError is returned.
                bool bSolved = wizardLoginControl1.ShowKnownError(response);
                if (response.ErrorType == UserManagementErrors.UserNameContainsIllegalChars)
                {
                    wizardCreateUserControl1.UserNameContainsIllegalChars(response);
                }
                else if (!bSolved && response.ErrorType == UserManagementErrors.UserExists)
                {
                    bSolved = true;
                    ShowMessage("Account Creation", response.ErrorDescription, true, tabCreateUser);
                }
                else if (response.ErrorType == UserManagementErrors.EnvironmentIsExpired)
                {
                    bSolved = true;
                    ShowMessage("Environment Is Expired", response.ErrorDescription, true, tabCreateUser);
                }
                else if (response.ErrorType == UserManagementErrors.AccountIsDisabled)
                {
                    bSolved = true;
                    ShowMessage("Account Is Disabled", response.ErrorDescription, true, tabCreateUser);
                }

                return bSolved;
            }

            messagePopup1.ShowError(this, response.ErrorDescription);
            return true;
        }

        #region Get Organization configuration

        /// <summary>
        /// The last step of the online flow. After the thread check it completes the wizard through
        /// OnFinish, whatever the outcome.
        /// </summary>
        private void OnGetConfigurationResponse(OperationResponse response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, response))
            {
                return;
            }
            object obj = response.Response;

            OnFinish();

        }

        #endregion


        public event EventHandler<SetLicenseInfoEventArgs> SetLicenseInfo;

        /// <summary>
        /// Subscribers receive the license and may replace it through args.LicenseInfo. The stored
        /// LicenseInfo field, which SaveConfiguration later writes into the login cookie, is
        /// updated only when at least one subscriber exists.
        /// </summary>
        private void FireSetLicenseInfo(LicenseInfo licenseInfo, string sEnvGuid)
        {
            if (SetLicenseInfo != null)
            {
                SetLicenseInfoEventArgs args = new SetLicenseInfoEventArgs(licenseInfo, sEnvGuid);
                SetLicenseInfo(this, args);
                LicenseInfo = args.LicenseInfo;
            }
        }

        /// <summary>
        /// The license saved into the login cookie by SaveConfiguration. It is also filled by the
        /// cookie loads in GoToOffline and HandleConnectionError.
        /// </summary>
        private LicenseInfo LicenseInfo;

        private void ClearAllError()
        {
        }

        /// <summary>
        /// The reply goes to OnGetOrganizationResponse and from there to SetOrganizationsList.
        /// </summary>
        private void SendGetOrganizationsRequest()
        {
            OrganizationRequest requestObj = new OrganizationRequest();
            StartOperation(OperationType.GetOrganizations, requestObj, OnGetOrganizationResponse);
        }

        /// <summary>
        /// This event is fired when OK button is clicked.
        /// </summary>
        public event EventHandler FinishButtonClick;

        /// <summary>
        /// This event is fired when Cancel button is clicked.
        /// </summary>
        public event EventHandler CancelButtonClick;

        public event EventHandler CloseProgram;

        /// <summary>
        /// Raised through OnFinish and by the evaluation button; the host treats it as completion
        /// of the wizard.
        /// </summary>
        private void FireFinishButtonClick()
        {
            if (FinishButtonClick != null)
            {
                FinishButtonClick(this, EventArgs.Empty);
            }
        }

        private void FireCancelButtonClick()
        {
            OnCancel();
            if (CancelButtonClick != null)
            {
                CancelButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares the string form of each OrganizationId with the stored id string. A null list
        /// or no match returns OrganizationInfo.StandAlone, which SetOrganizationsList treats as
        /// "no remembered organization".
        /// </summary>
        private OrganizationInfo FindOrganization(string id, OrganizationInfoCollection orgs)
        {
            if (orgs == null)
            {
                return OrganizationInfo.StandAlone;
            }
            foreach (OrganizationInfo org in orgs)
            {
                if (org.OrganizationId.ToString() == id)
                {
                    return org;
                }
            }
            return OrganizationInfo.StandAlone; 
        }


        /// <summary>
        /// Copies the account and organization into the configuration, and saves the login cookie,
        /// only after a full online login or an offline-file login. It reads CurrentAccount and
        /// Engine.CurrentOrganization, so both must be set in those modes. The configuration file
        /// is saved in every mode.
        /// </summary>
        private void SaveConfiguration()
        {
            if (Engine.LoginMode == UserManagement.DataContracts.OnlineStatus.OnlineComplete || Engine.LoginMode == UserManagement.DataContracts.OnlineStatus.OfflineLogin)
            {
                Engine.Configuration.bLoginAutomalically = wizardLoginControl1.AutoLogin;
                Engine.Configuration.bAlwaysUseSpecificOrg = wizardOrganizationControl1.RememberOrg;
                Engine.Configuration.sUserName = CurrentAccount.UserName;
                Engine.Configuration.sUserId = CurrentAccount.UserId.ToString();
                Engine.Configuration.sOrgName = Engine.CurrentOrganization.OrganizationName;
                Engine.Configuration.sOrgId = Engine.CurrentOrganization.OrganizationId.ToString();

                // Without automatic login the stored password is wiped from both the configuration
                // and the field, so only the user name is remembered.
                if (!wizardLoginControl1.AutoLogin)
                {
                    Engine.Configuration.SetPassword(string.Empty);
                    wizardLoginControl1.Password = string.Empty;
                }
                Engine.SaveLoginCookie(Utils.PersistentFolder + @"\" + LoginCacheName, LicenseInfo);
            }

            Engine.Configuration.Save();
        }

        /// <summary>
        /// Saves first, so the host's FinishButtonClick handler already sees the updated
        /// configuration. Resetting to the login tab makes the next Init start from that screen.
        /// </summary>
        private void OnFinish()
        {
            SaveConfiguration();
            FireFinishButtonClick();
            tabControl.SelectedTab = tabLogin;
        }

        private void OnCancel()
        {
            FireCancelButtonClick();
        }

        /// <summary>
        /// The busy state starts only when called on the UI thread; calls from worker threads, such
        /// as the login chained from OnCreateUserResponse, skip it. Engine_OperationFinished always
        /// calls StopWaiting.
        /// </summary>
        private void StartOperation(OperationType type, object request, OperationResponseCallBack callback)
        {
            if (!InvokeRequired)
            {
                StartWaiting();
            }
            OperationRequest operationRequest = new OperationRequest();
            operationRequest.Type = type;
            operationRequest.Request = request;
            operationRequest.CallBack = callback;
            Engine.StartOperation(operationRequest);
        }


        /// <summary>
        /// Shows the full popup text in a message box, with the icon chosen by whether the popup
        /// was an error.
        /// </summary>
        private void messagePopup1_PopupMoreInfoClick(object sender, PopupMoreInfoClickEventArgs e)
        {
            MessageBoxEx.Show(e.Message, "", MessageBoxButtons.OK, e.IsError ? MessageBoxIcon.Error : MessageBoxIcon.Information);

        }

        private void organizationPanel_HeaderPanel_Enter(object sender, EventArgs e)
        {
            ClearAllError();
        }
        private void txtUserName_KeyUp(object sender, KeyEventArgs e)
        {

        }


        #region IWaitForService Members

        /// <summary>
        /// The thread check comes first, so the waiting collection is touched only on the path
        /// where QueueSafeInvoke reports false.
        /// </summary>
        public void StartWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }
            waitingControls.StartWaiting();
        }


        /// <summary>
        /// Returns the first IWaitForService among the direct children of the selected tab's panel,
        /// or null when no tab is selected or none is found.
        /// </summary>
        private IWaitForService GetCurrentPageControl()
        {
            IWaitForService recievedControl = null;
            Control currentControl = tabControl.SelectedTab != null ? tabControl.SelectedTab.AttachedControl : null;
            if (currentControl != null)
            {
                foreach (Control control in currentControl.Controls)
                {
                    if (control is IWaitForService)
                    {
                        recievedControl = (IWaitForService)control;
                        break;
                    }
                }
            }
            return recievedControl;
        }



        /// <summary>
        /// Searches only direct children and returns the first match; nested controls are not
        /// found, and a null container gives null.
        /// </summary>
        private IWaitForService ExtractFromContainer(Control container)
        {
            if (container == null)
            {
                return null;
            }
            foreach (Control control in container.Controls)
            {
                if (control is IWaitForService)
                {
                    return (IWaitForService)control;
                }
            }
            return null;
        }

        public void StopWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }
            waitingControls.StopWaiting();
        }
        #endregion


        /// <summary>
        /// Always opens the offline login screen. The Continue button is enabled only when the
        /// configuration asks to always use the offline file and that file loads.
        /// </summary>
        private void wizardLoginControl1_GoToOfflineClick(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineLogin;
            if (Engine.Configuration.bAlwaysUseOfflineFile && wizardOfflineLoginControl1.LoadFile(Engine.Configuration.sOfflineFilePath))
            {
                wizardOfflineLoginControl1.EnableBtnContinue();
            }
        }

		/// <summary>
		/// Serializes the current account into an offline registration file and saves it where the
		/// user chooses. It does nothing without a logged-in account, and creation and save errors
		/// are reported separately in message boxes.
		/// </summary>
		public void SaveOfflineFile()
		{
			if (CurrentAccount == null)
			{
				return;
			}
			byte[] baOfflineFile = null;
			try
			{
				UserManagement.paOfflineRegFile offlineRegFile = new UserManagement.paOfflineRegFile(CurrentAccount);
				baOfflineFile = offlineRegFile.ToBytes();
			}
			catch (Exception ex)
			{
				DevComponents.DotNetBar.MessageBoxEx.Show("An error occured while creating an Offline file.\r\n" + sxDebug.GetRecursiveException(ex), Application.ProductName,
													   MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				// The suggested name has the form "<UserName>_Authentication_File.oaf", and the
				// dialog filter limits the choice to .oaf files.
				string fileName = string.Format("{0}_Authentication_File.oaf", CurrentAccount.UserName);
				saveFileDialog1.FileName = fileName;
				if (saveFileDialog1.ShowDialog() == DialogResult.OK)
				{
					fileName = saveFileDialog1.FileName;
					// OpenOrCreate does not truncate, so SetLength trims leftovers. For example,
					// writing 4 KB over an existing 10 KB file and then setting the length to 4 KB
					// removes the old trailing 6 KB.
					using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate))
					{
						fs.Write(baOfflineFile, 0, baOfflineFile.Length);
						fs.Flush();
						fs.SetLength(baOfflineFile.Length);
						fs.Close();
					}
				}
			}
			catch (Exception ex)
			{
				DevComponents.DotNetBar.MessageBoxEx.Show("An error occured while saving the Offline file.\r\n" + sxDebug.GetRecursiveException(ex), Application.ProductName,
												   MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#region utils
		/// <summary>
		/// Off the UI thread this posts the delegate and then blocks until the UI thread has run
		/// it, so values the delegate sets, such as e.Approved, are ready on return. On the UI
		/// thread it simply calls the delegate.
		/// </summary>
		private void RunOnMainThreadAndWait(MethodInvoker method)
        {
            if (this.InvokeRequired)
            {
                sxGeneralHelper.WaitForHandle(this, 3);

                IAsyncResult res = this.BeginInvoke(method);
                res.AsyncWaitHandle.WaitOne();
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// Same marshalling as RunOnMainThreadAndWait but without waiting; the caller may continue
        /// before the delegate has run.
        /// </summary>
        private void RunOnMainThread(MethodInvoker method)
        {
            if (this.InvokeRequired)
            {
                sxGeneralHelper.WaitForHandle(this, 3);
                this.BeginInvoke(method);
            }
            else
            {
                method();
            }
        }
		#endregion



        /// <summary>
        /// Becomes true at the end of the first Init that does not take the offline-file path.
        /// </summary>
        private bool bInitialized;

        /// <summary>
        /// Set once an organization is chosen by the user or forced from the saved id. It stops
        /// SetOrganizationsList from forcing the remembered organization again.
        /// </summary>
        private bool bSelectedOrg;

        public bool IsSelectedOrgNew { get; private set; }

        /// <summary>
        /// Reset to null by Init; no other shown code reads it.
        /// </summary>
        private TextBoxBase focusedControl;

        /// <summary>
        /// The first time the user is logged on is a new account (marks third screen)
        /// </summary>
        private bool bNewAccount { get; set; }

        void LoginWizardControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the first-use dialog only when the registry flag says no user has logged in yet
        /// and the application runner has no main form yet. Its choice sets bNewAccount; in every
        /// other case, including an exception, bNewAccount is false.
        /// </summary>
        private void ShowFirstDialog()
        {
            try
            {
                bool bIsUserLoggedIn = GetIsUserLoggedIn();
                if (!bIsUserLoggedIn && CalnoRix.General.ApplicationRunner.Current.MainForm == null)
                {
                    using (var form = new FirstUsageDialog())
                    {
                        form.ShowDialog();
                        bNewAccount = form.bNewAccount;
                    }
                }
                else
                {
                    bNewAccount = false;
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine("Error during Login Popup. " + exception.Message);
                bNewAccount = false;
            }
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it if missing. A missing value defaults to false,
        /// and any registry error is traced and also yields false.
        /// </summary>
        private static bool GetIsUserLoggedIn()
        {
            bool bIsUserLoggedIn = false;

            try
            {
                using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey(FirstUsageDialog.CONST_IsUserLoggedIn))
                {
                    bIsUserLoggedIn = Convert.ToBoolean(baseKey.GetValue(FirstUsageDialog.CONST_IsUserLoggedInValueName, false));
                }
            }
            catch (Exception exception)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error, "Login", "Error during get registry key IsUserLoggedIn");
                Trace.WriteLine("Error during get registry key IsUserLoggedIn. " + sxDebug.GetRecursiveException(exception));
            }
            return bIsUserLoggedIn;
        }

        /// <summary>
        /// Acts on the choice made on the unavailable-server screen. Retry returns to the screen
        /// that fits the operation and resends the same request with its original callback. The
        /// proxy choice only edits settings without retrying. The two offline choices prepare and
        /// open their screens. Exit ends the process with code 0, and RegisterLater does nothing.
        /// </summary>
        private void wizardUnAvailableServerControl1_AvailabilityResolveAction(object sender, UnavailableServerEventArgs e)
        {
            switch (e.ResolveAction)
            {
                case eAvailabilityResolveAction.Retry:
                    tabControl.SelectedTab = GetTabByOperationType(e.OperationRequest.Type);
                    StartOperation(e.OperationRequest.Type, e.OperationRequest.Request, e.OperationRequest.CallBack);
                    break;
                case eAvailabilityResolveAction.ProxySettings:
                    OpenDialogProxySettings();
                    break;
                case eAvailabilityResolveAction.OfflineAuthenticationFile:
                    OfflineAuthenticationFile(e.OperationRequest);
                    tabControl.SelectedTab = tabOfflineAuthenticationFile;
                    break;
                case eAvailabilityResolveAction.OfflineLogin:
                    wizardOfflineLoginControl1.Init(Engine, Engine.Configuration);
                    tabControl.SelectedTab = tabOfflineLogin;
                    break;
                case eAvailabilityResolveAction.Exit:
                    Environment.Exit(0);
                    break;
                case eAvailabilityResolveAction.RegisterLater:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pre-fills the offline authentication file request from the failed operation's
        /// credentials. Only login and user-creation requests are copied, and any other operation
        /// type leaves the request empty. A null operation request leaves the screen untouched.
        /// </summary>
        private void OfflineAuthenticationFile(OperationRequest operationRequest)
        {
            #region assertions
            try
            {
                #endregion
                if(operationRequest == null)
                {
                    return;
                }

                UserManagement.OfflineFile.OfflineRegistrationFileRequest orfReq = new UserManagement.OfflineFile.OfflineRegistrationFileRequest();
                switch (operationRequest.Type)
                {
                    case OperationType.LogIn:
                        // The cast uses LogInRequest. If Request holds an object of another type
                        // the cast gives null, and only IsNewAccount keeps its default.
                        LogInRequest logRequest = operationRequest.Request as LogInRequest;
                        if (logRequest != null)
                        {
                            orfReq.Email = logRequest.EMail;
                            orfReq.Password = logRequest.Password;
                            orfReq.UserName = logRequest.UserName;
                            orfReq.IsNewAccount = false;
                        }
                        break;
                    case OperationType.CreateUser:
                        AddAccountRequest newAccountRequest = operationRequest.Request as AddAccountRequest;
                        if (newAccountRequest != null)
                        {
                            orfReq.Email = newAccountRequest.UserAccount.Email;
                            orfReq.Password = newAccountRequest.UserAccount.Password;
                            orfReq.UserName = newAccountRequest.UserAccount.UserName;
                            orfReq.FirstName = newAccountRequest.UserAccount.FirstName;
                            orfReq.LastName = newAccountRequest.UserAccount.LastName;
                            orfReq.IsNewAccount = true;
                        }
                        break;
                    default:
                        break;
                }
#region assertions
                wizardOfflineAuthenticationFileControl1.Init(orfReq);
            }
            catch (Exception)
            {
                throw;
            }
            #endregion
        }

        /// <summary>
        /// Maps an operation back to the screen it came from: login and password reset to the login
        /// tab, sign-up and name checks to the create-user tab. Any other type keeps the current
        /// tab.
        /// </summary>
        private TabItem GetTabByOperationType(OperationType operationType)
        {
            switch (operationType)
            {
                case OperationType.LogIn:
                case OperationType.SendResetPasswordLink:
                    return tabLogin;
                case OperationType.CreateUser:
                case OperationType.CheckNames:
                    return tabCreateUser;
                default:
                    return tabControl.SelectedTab;
            }
        }

        /// <summary>
        /// Applies a loaded offline file. Account, organization and screenshot restriction come
        /// from the file, and the license is normalized and published before any navigation. It
        /// then opens the EULA screen in offline mode if this EULA version has not been accepted on
        /// this machine, or finishes otherwise.
        /// </summary>
        private void wizardOfflineLoginControl1_OfflineFileLoaded(object sender, OfflineFileLoadedEventArgs e)
        {
            Engine.CurrentAccount = e.OfflineFile.GetUserAccount(); 
            Engine.CurrentOrganization = e.OfflineFile.GetOrganizationInfo();

            bool bNeedEULA = IsNeedEULA(e.OfflineFile.EULAVersion);
            Engine.ScreenshotRestriction = (ScreenshotRestriction)e.OfflineFile.ScreenshotRestriction;

            #region PRO-454

            // A file with no license gets the default restrictions, and the file's own expiration
            // date becomes the trial expiration.
            if (e.OfflineFile.LicenseInfo == null)
            {
                e.OfflineFile.LicenseInfo = LicenseRestrictionsManager.Default;
                //for backward compatilitly
                e.OfflineFile.LicenseInfo.TrialPeriodExpirationDate = e.OfflineFile.ExpirationDate;
            }

            // An expired license is downgraded to class "A" and its expiration set to
            // DateTime.MaxValue, so the same file is not treated as expired again.
            if (e.OfflineFile.LicenseInfo.LicenseExpireAt < DateTime.Now)
            {
                e.OfflineFile.LicenseInfo.LicenseClassIfNotGetFree = "A";//RI1 no license
                e.OfflineFile.LicenseInfo.LicenseClass = "A";//RI1 no license
                e.OfflineFile.LicenseInfo.LicenseExpireAt = DateTime.MaxValue;
            }

            FireSetLicenseInfo(e.OfflineFile.LicenseInfo, string.Empty);
            #endregion
            if (bNeedEULA)
            {
                tabControl.SelectedTab = tabLicenseAggrement;
                // The true argument marks offline mode, so accepting finishes through
                // wizardEulaControl1_BtnAgreeClick without a server call.
                wizardEulaControl1.Init(e.OfflineFile.EULAContentRTF, e.OfflineFile.EULAVersion, true);
                wizardEulaControl1.UserId = new Guid(e.OfflineFile.UserId);
            }
            else
            {
                tabControl.SelectedTab = tabLogin;
                OnFinish();

            }

            SetIsUserLoggedIn();
        }

        /// <summary>
        /// Returns true when this version has no stored acceptance. A missing value reads as false
        /// and returns true; the DWORD 1 written on agreement reads as true and returns false.
        /// </summary>
        private bool IsNeedEULA(string sEULAVersion)
        {
            bool bIsNeedEULA = false;

            using (RegistryKey baseKey = Registry.CurrentUser.CreateSubKey(CONST_EULA))
            {
                bIsNeedEULA = Convert.ToBoolean(baseKey.GetValue(sEULAVersion, false));
            }

            return !bIsNeedEULA;
        }

        /// <summary>
        /// Offers renewal when the offline file is close to expiring. On Yes, setting
        /// e.CreateNewFile tells the offline login control that renewal was chosen, and the
        /// authentication file screen opens pre-filled from the current file. On No nothing
        /// changes.
        /// </summary>
        private void wizardOfflineLoginControl1_OfflineFileNearlyExpired(object sender, OfflineFileNearlyExpiredEventArgs e)
        {
            string msg = string.Format(@"Your offline file is soon to be expired (valid until {0}).
Would you like to renew your offline file now?", e.OfflineFile.ExpirationDate.ToShortDateString());
            DialogResult res = MessageBoxEx.Show(msg, Utils.PRODUCTNAME, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            if (res == DialogResult.Yes)
            {
                e.CreateNewFile = true;
                wizardOfflineAuthenticationFileControl1.Init(e.OfflineFile);
                tabControl.SelectedTab = tabOfflineAuthenticationFile;
            }
        }

        private void wizardOfflineLoginControl1_BackToLogin(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabLogin;
        }

        /// <summary>
        /// Keeps the popup size in step with this control's size.
        /// </summary>
        private void LoginWizardControl_SizeChanged(object sender, EventArgs e)
        {
            Size size = GetPopupPrefferedSize();
            messagePopup1.PopupWidth = size.Width;
            messagePopup1.PopupHeight = size.Height;
        }


        /// <summary>
        /// Each side is a third of the control's size, clamped between 250x130 and 400x200. For
        /// example, 1024x768 gives min(341,400)=341 wide and min(256,200)=200 high, so 341x200;
        /// 600x300 gives 200 and 100, raised to 250x130.
        /// </summary>
        private Size GetPopupPrefferedSize()
        {
            Size sizeMax = new Size(400, 200);
            Size sizeMin = new Size(250, 130);

            return new Size(
                Math.Max(Math.Min(Width / 3, sizeMax.Width), sizeMin.Width), Math.Max(Math.Min(Height / 3, sizeMax.Height), sizeMin.Height));

        }

        private void wizardOfflineLoginControl1_GoToCreateOffline(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabOfflineAuthenticationFile;
        }

        /// <summary>
        /// Forwards the offline control's request to the host through CloseProgram; nothing happens
        /// when no handler is attached.
        /// </summary>
        private void wizardOfflineLoginControl1_CloseProgram(object sender, EventArgs e)
        {
			if (CloseProgram != null)
			{
                CloseProgram(this, EventArgs.Empty);
            }
        }

        #region Set current account environment

        /// <summary>
        /// Lets the host supply the account that SendGetOrganizationConfigurationRequest and
        /// SaveOfflineFile need when no online login happened in this control.
        /// </summary>
        public void SetCurrentAccount(UserAccount userAccount)
        {
            CurrentAccount = userAccount;
        }
        #endregion

        /// <summary>
        /// Publishes the default license with a null environment id and completes the wizard
        /// straight away. It bypasses OnFinish, so SaveConfiguration does not run and no cookie is
        /// written.
        /// </summary>
        private void btnEvaluation_Click(object sender, EventArgs e)
        {
            FireSetLicenseInfo((LicenseInfo)LicenseRestrictionsManager.Default, null);
            FireFinishButtonClick();
        }
    }
}
