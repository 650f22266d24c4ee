/*
 * Runs a browser-based login for the console and keeps the resulting session alive until its token
 * expires. StartLogin records whether a saved domain is in use, probes the login engine and sets
 * up the login data provider with the service URLs and proxy. On the first login it then blocks
 * the calling thread on a FunctionCallSuspend while StartPublicCloudWebLogin runs on a worker
 * task. Each response goes through OnReceivedLoginResponse, which handles certificates, retries or
 * errors until an ApplicationLoginResponse with a future TTL fills the account and logs into the
 * organization. Success or cancellation releases the blocked thread, and two one-shot timers
 * started from the TTL raise a warning ten minutes before expiry and an expiry event at the TTL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static System.Extensions;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using DevComponents.DotNetBar;
using log4net;
using Microsoft.Win32;
using paConsole.UI.PublicCloud.ApplicationLoginService;
using paConsole.UI.ToasPopMessage;
using paConsole.UI.WebService.GUI;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.Core.Services;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using CalnoRix.Services;
using UserManagement.DataContracts;

namespace paConsole.UI.LoginWizards {
   public class WebPublicCloudSessionProvider : ConsolePublicCloudSessionProvider
   {
      /// <summary>
      /// Minutes sent to the login service as StartLoginTimeout_minutes and as the
      /// certificate-handling Timeout; read from the registry once in the constructor, default 10.
      /// </summary>
      private int _startLoginTimeout;
      /// <summary>
      /// Minutes sent as ShortRequestsLoginTimeout_minutes; read from the registry once in the
      /// constructor, default 1.
      /// </summary>
      private int _shortLoginTimeout;
      /// <summary>
      /// Gate shared by the blocking login paths and their releasers:
      /// SuspendStartAndWaitForSuccesfullLogin and LoginToDexApp set WaitingForSignal and wait,
      /// while CancelLogin and OnSuccessfullLogin call Release to let the waiting thread continue.
      /// </summary>
      private readonly FunctionCallSuspend _suspendLogin;
      private frmLogin _mainForm;
      private readonly ILoginDataProvider _loginDataProvider;
      /// <summary>
      /// One-shot timer that fires at the token TTL and raises the WebTokenExpired login-expired
      /// event.
      /// </summary>
      private System.Timers.Timer _tokenExpirationTimer;
      /// <summary>
      /// One-shot timer that fires ten minutes before the TTL to raise the expiration warning; it
      /// is not started when ten minutes or less remain.
      /// </summary>
      private System.Timers.Timer _expirationWarningTimer;
      /// <summary>
      /// Ten minutes in milliseconds, the unit of Timer.Interval: 10 × 60 × 1000 = 600000.
      /// </summary>
      private const double TenMinutes = 600000;
      /// <summary>
      /// The {0} placeholder is filled with ErrorData.Port in OnLoginResponseError.
      /// </summary>
      public const string WebSocketError = "Cannot establish a connection on local port {0}.\nPlease try relaunching the console.\n If the issue persists, refer to our Knowledge Base for detailed troubleshooting steps.";
      private const string OverStartLoginMessage = "Your login timed out. Relaunch the Real-Time Console and try again.";
      private const string ServerUnavailableMessage = "We are currently experiencing technical difficulties and our services are temporarily unavailable. \nIf the issue persists, contact ZalriVio Support.";
      /// <summary>
      /// Both timeouts are read only here, so a registry change takes effect only for a newly
      /// created provider.
      /// </summary>
      public WebPublicCloudSessionProvider(CalnoRix.ZalriVio.Client.paConsoleEngine engine, ILoginDataProvider loginDataProvider) : base(engine)
      {
         _startLoginTimeout = GetStartLoginTimeout();
         _shortLoginTimeout = GetShortLoginTimeout();
         _suspendLogin = new FunctionCallSuspend();
         _loginDataProvider = loginDataProvider;
         // The timers are created stopped; nothing fires until ScheduleExit starts them from a
         // login response TTL.
         InitTimer();
      }

      /// <summary>
      /// The new modifier hides the base logger, so entries from this class carry its own type
      /// name.
      /// </summary>
      protected new static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// AutoReset is false, so each timer fires at most once per Start;
      /// ScheduleTokenExpirationHandling sets a new Interval and starts it again for each login.
      /// </summary>
      private void InitTimer()
      {
         _tokenExpirationTimer = new System.Timers.Timer();
         _tokenExpirationTimer.Elapsed += TokenExpirationTimerOnElapsed;
         _tokenExpirationTimer.Enabled = false;
         _tokenExpirationTimer.AutoReset = false;
         
         _expirationWarningTimer = new System.Timers.Timer();
         _expirationWarningTimer.Elapsed += ExpirationWarningTimerOnElapsed;
         _expirationWarningTimer.Enabled = false;
         _expirationWarningTimer.AutoReset = false;
      }
      
      public override string ProviderName => "ZalriVio";

      /// <summary>
      /// Hooking SplashScreenClosedEvent means closing the splash screen cancels any in-flight web
      /// login through CloseSplashScreen.
      /// </summary>
      protected override void InitComponents()
      {
         base.InitComponents();
         _mainForm = new frmLogin(this, ConsoleEngine, advancedAuthenticationManager);
         ApplicationLoadInformation.SplashScreenClosedEvent += CloseSplashScreen;
         _mainForm.ucServerUnavailable1.AvailabilityResolveAction += _mainForm_AvailabilityResolveAction;
      }

      /// <summary>
      /// Retry handler for the server-unavailable view: the form closes only when the connection
      /// now succeeds, otherwise TryGetServiceState shows the error view again with the new
      /// message.
      /// </summary>
      private void _mainForm_AvailabilityResolveAction(object sender, WebService.GUI.LogInWizardEx.UnavailableServerEventArgs e)
      {
         var success = TryGetServiceState();
         if (success)
         {
            _mainForm.Close();
         }
      }

      /// <summary>
      /// Probes the service by connecting; any exception becomes the server-unavailable view and a
      /// false result, which makes StartLogin return without initializing.
      /// </summary>
      private bool TryGetServiceState()
      {
         try
         {
            LoginEngine.Connect();
            return true;
         }
         catch (Exception exception)
         {
            ShowServerUnavailableError(exception.Message);
         }

         return false;
      }

      private void ShowServerUnavailableError(string errorMessage)
      {
         // The view changes are wrapped in RunOnMainThread because WinForms controls must be
         // updated on the thread that created them.
         RunOnMainThread(() =>
                         {
                            _mainForm.ucServerUnavailable1.Init(null, errorMessage);
                            _mainForm.SwitchToView(LoginViews.ServerUnavailable);
                            _mainForm.ucServerUnavailable1.Refresh();
                            _mainForm.PopupWindow();
                         });
      }

      /// <summary>
      /// Without a supported browser, the error is shown and the login is cancelled, so the data
      /// provider stays uninitialized and StartLogin skips the blocking wait.
      /// </summary>
      private void InitLoginServices()
      {
         if (!WebLoginBrowserSupport.IsSupportedBrowserInstalled())
         {
            // GetResult blocks until the modal toast is closed and CancelLogin has run on the
            // worker thread.
            Task.Run(ShowBrowserRequiredError).GetAwaiter().GetResult();
            return;
         }

         // The proxy is null when no IWebServicesController service is registered, and it is
         // passed to Init as is.
         IWebProxy proxy = ServiceDirector.TryGetService<IWebServicesController>(null)?.ApplyProxySettings(LoginEngine.ServicesUrls.CoreLoginUrl);
         _loginDataProvider.Init(LoginEngine.ServicesUrls, proxy);
      }

      private void ShowBrowserRequiredError()
      {
         ShowToastMessage(OperationType.WebLogin, "Web login error occurred",
            "Signing into the Real-Time DX Console requires Google Chrome or Microsoft Edge. \nMake sure one of these browsers is installed and try again.", string.Empty, false);
         CancelLogin();
      }

      /// <summary>
      /// The finally block runs ThrowExceptionIfNeeds on every exit, including the early return
      /// after a failed connection probe.
      /// </summary>
      protected override void StartLogin()
      {
         Interlocked.Increment(ref totalInstances);

         try
         {
            CheckIfNeedToUseSavedDomain();
            
            if (!_loginDataProvider.IsInitialized)
            {
               if(!TryGetServiceState())
                  return;
               
               InitLoginServices();
               logger.Info("Login provider initialized");
            }
            
            // IsInitialized is checked again because InitLoginServices returns without
            // initializing when no supported browser is found; only the first login blocks here.
            if (IsProcessFirstLogin && _loginDataProvider.IsInitialized)
            {
               SuspendStartAndWaitForSuccesfullLogin();
            }
         }
         finally
         {
            this.LoginArgs.ThrowExceptionIfNeeds();
         }
      }

      private void SuspendStartAndWaitForSuccesfullLogin()
      {
          // The flag is raised before the login task is started, so it is already set by the time
          // that task can reach a Release.
          _suspendLogin.WaitingForSignal = true;
          Task.Run(StartPublicCloudWebLogin);

          ApplicationLoadInformation.SetText(
             "Wait for Dex Login",
             string.Empty);

          _suspendLogin.WaitForSignal(); // this code stops the flow from running until login response will be receive
      }

      /// <summary>
      /// ttl is compared with DateTime.UtcNow, so it must be a UTC time. For example, a ttl 30
      /// minutes ahead gives 1,800,000 ms and starts the timers. A ttl that has already passed
      /// gives an interval of zero or less and returns false, and the caller then starts a new
      /// login.
      /// </summary>
      public bool ScheduleExit(DateTime ttl)
      {
         logger.Info($"ZalriVio Web Login: Login response ttl. {ttl:dd-MM-yyyy HH:mm:ss}");
         var interval = ttl.Subtract(DateTime.UtcNow).TotalMilliseconds;
         if (interval <= 0)
         {
            return false;
         }
         
         ScheduleTokenExpirationHandling(interval);
         return true;
      }

      /// <summary>
      /// Example: 1,800,000 ms starts the expiry timer at 30 minutes and the warning timer at
      /// 1,800,000 − 600,000 = 1,200,000 ms (20 minutes). With 300,000 ms, the warning is raised at
      /// once as "in 5 minutes". The interval is always positive here because ScheduleExit checks
      /// it.
      /// </summary>
      private void ScheduleTokenExpirationHandling(double interval)
      {
         _tokenExpirationTimer.Interval = interval;
         _tokenExpirationTimer.Start();
         
         if (interval <= TenMinutes)
         {
            ScheduleExpirationWarning(interval);
         }
         else
         {
            _expirationWarningTimer.Interval = interval - TenMinutes;
            _expirationWarningTimer.Start();
         }
      }

      /// <summary>
      /// Elapsed is raised on a thread-pool thread, which is why Expire routes the event through
      /// RunOnMainThread.
      /// </summary>
      private void TokenExpirationTimerOnElapsed(object sender, ElapsedEventArgs e)
      {
         Expire();
      }

      private void Expire()
      {
         logger.Info("Web Login Token expiration was reached.");
         RunOnMainThread(FireWebTokenExpired);
      }

      private void FireWebTokenExpired()
      {
         FireLoginExpired(new LoginInteruptedEventArgs { Reason = LogOffReason.WebTokenExpired });
      }

      private void ExpirationWarningTimerOnElapsed(object sender, ElapsedEventArgs e)
      {
         ScheduleExpirationWarning();
      }

      /// <summary>
      /// An argument of 0 means the call came from the warning timer, when ten minutes remain. Any
      /// other value is the remaining time, e.g. 300,000 → "in 5 minutes (HH:mm)". TotalMinutes can
      /// be fractional, e.g. 250,000 ms gives 4.1666… minutes. A negative value leaves the time
      /// text empty. The clock time shown uses local time, while the TTL is compared in UTC.
      /// </summary>
      private void ScheduleExpirationWarning(double expiresInMilliseconds = 0)
      {
         var expirationTimeSpan = TimeSpan.FromMilliseconds(expiresInMilliseconds == 0 ? TenMinutes : expiresInMilliseconds);
         var expirationDate = DateTime.Now.Add(expirationTimeSpan);
         var expirationDateFormatted = expiresInMilliseconds < 0 ? "" : $"in {expirationTimeSpan.TotalMinutes} minutes ({expirationDate:HH:mm})";
         
         logger.Info($"ZalriVio Web Login: The session will expire {expirationDateFormatted}.");
         RunOnMainThread(() => FireLoginExpired(new LoginInteruptedEventArgs
                                                {
                                                   Reason = LogOffReason.WebTokenExpirationWarning,
                                                   Error = $"Your session is about to expire because you have reached the maximum session duration. \nYou will be automatically redirected to the login page {expirationDateFormatted} to reauthenticate."
                                                }));
      }

      /// <summary>
      /// Domain mode is switched on first and switched off if GetCurrentDomain throws, so a console
      /// opened without a saved domain continues in non-domain mode.
      /// </summary>
      private void CheckIfNeedToUseSavedDomain()
      {
         dsCache.Domains.SetInDomainMode(true);
         try
         {
            dsDomain currentDomain;
            GetCurrentDomain(out currentDomain);
         }
         catch
         {
            logger.Info("Console opened without domain");
            dsCache.Domains.SetInDomainMode(false);
         }
      }

      /// <summary>
      /// The empty override turns off the base class handling; the organization comes from the web
      /// login response in OnWebTokenApplicationLoginResponse instead.
      /// </summary>
      protected override void ApplyAvailableOrganizations()
      {
      }

      /// <summary>
      /// Sends ChangeOrganization with an empty OrgId and the error code that led here, then passes
      /// the result to the same response handler, so a recoverable error leads to another login
      /// round.
      /// </summary>
      async Task LoginToDexAppAsync(ErrorCodes errorCode = ErrorCodes.Ok)
      {
         logger.Info($"***** WebLogin Change Organization. Current Org name: {CurrentSession?.OrganizationContext?.Organization?.OrganizationName}, Org Id: {CurrentSession?.OrganizationContext?.Organization?.OrganizationId}");
         var applicationLoginResponse = await _loginDataProvider.ChangeOrganization(new ChangeOrganizationParameters()
         {
            AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
            OrgId = string.Empty,
            StartLoginTimeout_minutes = _startLoginTimeout,
            ShortRequestsLoginTimeout_minutes = _shortLoginTimeout,
            ErrorCode = errorCode
         });

         await OnReceivedLoginResponse(applicationLoginResponse);
      }

      /// <summary>
      /// Requests the initial web login with empty OrgId and InfraGuid; the response may lead
      /// through certificate handling or retries before a session is built.
      /// </summary>
      async Task StartPublicCloudWebLogin()
      {
         BaseApplicationLoginResponse webLoginResponse = await _loginDataProvider.GetLoginResponse(new WebLoginParameters
         {
            AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
            OrgId = string.Empty,
            StartLoginTimeout_minutes = _startLoginTimeout,
            ShortRequestsLoginTimeout_minutes = _shortLoginTimeout,
            InfraGuid = String.Empty
         });

         await OnReceivedLoginResponse(webLoginResponse);
      }

      /// <summary>
      /// Dispatches a response: null shows an error and cancels, Failed goes to
      /// OnLoginResponseError, a certificate challenge is answered and the next response handled
      /// here, and an application response is accepted only when its TTL is still in the future.
      /// </summary>
      async Task OnReceivedLoginResponse(BaseApplicationLoginResponse response)
      {
         if (response == null)
         {
            logger.Error("ZalriVio Web Login: Empty Login response was received");
            ShowToastMessage(OperationType.WebLogin, "Web login error occurred",
               "Login response is not valid", string.Empty, false);
            CancelLogin();
            return;
         }

         // Failed is nullable, and a null value counts as success.
         if (response.Failed ?? false)
         {
            OnLoginResponseError(response.ErrorData, response.LoginId);
            return;
         }

         logger.Debug("ZalriVio Web Login: A login response was received");
         if (response is AdvancedAuthenticationResponse advancedAuthenticationResponse)
         {
            await OnCertificateResponseReceived(advancedAuthenticationResponse);
         }
         else
         {
            ApplicationLoginResponse applicationLoginResponse = response as ApplicationLoginResponse;
            if (ScheduleExit(applicationLoginResponse.Ttl))
            {
               ApplicationLoadInformation.SetText(
                  "Login User",
                  string.Empty);

               OnWebTokenApplicationLoginResponse(response as ApplicationLoginResponse);
            }
            else
            {
               logger.Info("ZalriVio Web Login: the login response TTL expired. Calling \"Change organization\"");
               // The restarted login is not awaited; a thread blocked on _suspendLogin stays
               // blocked until a later response ends in success or cancellation.
               _ = StartPublicCloudWebLogin();
            }
         }
      }
      
      /// <summary>
      /// Only the start-login timeout, ServiceDown and WebSocketError codes end the login. Any
      /// other code is reported and retried through ChangeOrganization, carrying the code. An empty
      /// loginId is reported as "Unknown".
      /// </summary>
      void OnLoginResponseError(ErrorData errorData, string loginId)
      {
         var loginIdLogLineMessage = string.IsNullOrEmpty(loginId) ? "Unknown" : loginId;
         logger.Error($"Error Login response received. Error: {errorData.Message}, ErrorCode: {errorData.ErrorCode} Exception: {errorData.InnerException}");

         switch (errorData.ErrorCode)
         {
            case (int) ErrorCodes.StartLoginTimeoutError:
               ShowAndReportLoginError(OverStartLoginMessage, isSessionError: true);
               _loginDataProvider.ReportEvent(new Dictionary<string, string>()
                                             {
                                                {"event", "login_timeout"},
                                                {"login_id", loginIdLogLineMessage}
                                             });
               break;
            case (int)ErrorCodes.ServiceDown: 
               ShowAndReportLoginError(ServerUnavailableMessage);
               break;
            case (int)ErrorCodes.WebSocketError:
               // The port from the error fills the message, and the exception message, if any, is
               // shown as warning text.
               ShowAndReportLoginError(String.Format(WebSocketError, errorData.Port), isSessionError: true, warningText: errorData.ExceptionData?.Message);
               _loginDataProvider.ReportEvent(new Dictionary<string, string>()
                                             {
                                                {"event", "websocket_error"},
                                                {"login_id", loginIdLogLineMessage}
                                             });
               break;
            default:
               _loginDataProvider.ReportEvent(new Dictionary<string, string>()
                                             {
                                                {"event", "general_error"},
                                                {"message", errorData.Message},
                                                {"error_code", errorData.ErrorCode.ToString()},
                                                {"login_id", loginIdLogLineMessage}
                                             });
               _ = LoginToDexAppAsync((ErrorCodes)errorData.ErrorCode);
               break;
         }
      }
      
      /// <summary>
      /// isSessionError picks the "Notification" header and warning styling instead of "Error"; the
      /// login is always cancelled once the dialog closes.
      /// </summary>
      private void ShowAndReportLoginError(string text, bool isSessionError = false, string warningText = "")
      {
         ShowToastMessage(
            OperationType.WebLogin,
            "Web Login " + (isSessionError ? "Notification" : "Error") ,
            text,
            warningText.IsNullOrEmpty() ? string.Empty : warningText,
            false,
            isSessionError);
         CancelLogin();
      }

      /// <summary>
      /// Marks whether a certificate with the requested thumbprint exists locally before asking the
      /// data provider to handle it, using the start-login timeout; the answer is then handled as a
      /// new login response.
      /// </summary>
      async Task OnCertificateResponseReceived(AdvancedAuthenticationResponse webLoginCertResponse)
      {
         if (advancedAuthenticationManager.GetSpecificCertificate(webLoginCertResponse.CertificateThumbprint) != null)
         {
            webLoginCertResponse.IsCertificateExists = true;
         }
         else
         {
            webLoginCertResponse.IsCertificateExists = false;
         }

         var loginResponse = await _loginDataProvider.HandleCertificate(new CertificateParameters() { AdvancedAuthenticationResponse = webLoginCertResponse, Timeout = _startLoginTimeout });
         await OnReceivedLoginResponse(loginResponse);
      }

      /// <summary>
      /// The toast is modal, so the caller waits until it is closed. Any exception while building
      /// or showing it falls back to an error message box with the short description.
      /// </summary>
      public void ShowToastMessage(OperationType operationType, string sHeader, string sLimitedDescription,  string sFullDescription, bool success, bool warning = false)
      {
         try
         {
            ToastInfo ti = new ToastInfo(sHeader, sFullDescription, sLimitedDescription, success);
            ti.Warning = warning;
            
            using (frmToastMessage f = new frmToastMessage())
            {
               f.Init(ti, false);
               f.ShowDialog();
            }
         }
         catch
         {
            MessageBoxEx.Show( sLimitedDescription, "Login Error", MessageBoxButtons.OK,MessageBoxIcon.Error);
         }
      }

      /// <summary>
      /// An error from organization login is not shown here; it triggers a ChangeOrganization round
      /// with ApplicationLoginError.
      /// </summary>
      protected override void ShowLoginErrorToUser(OperationResponse response)
      {
         logger.Error("Call to change organization due to error:" + response.ErrorDescription);
         _ = LoginToDexAppAsync(ErrorCodes.ApplicationLoginError);
      }

      /// <summary>
      /// Blocking form of LoginToDexAppAsync used by RenewSession: the thread waits on
      /// _suspendLogin until success or cancellation, and any exception is logged and rethrown.
      /// </summary>
      void LoginToDexApp(ErrorCodes errorCode = ErrorCodes.Ok)
      {
         try
         {
            _suspendLogin.WaitingForSignal = true;
            Task.Run(async () => await LoginToDexAppAsync(errorCode));
            _suspendLogin.WaitForSignal(); // this code stops the flow from running until login response will receive
         }
         catch (Exception ex)
         {
            log.Error(ex);
            throw;
         }
         finally
         {
            this.LoginArgs.ThrowExceptionIfNeeds();
         }
      }

      /// <summary>
      /// Release follows the base cancellation, so a thread blocked in WaitForSignal resumes and
      /// then reaches ThrowExceptionIfNeeds in its finally block.
      /// </summary>
      public override void CancelLogin()
      {
         base.CancelLogin();
         _suspendLogin.Release();
      }
    
      /// <summary>
      /// Uses the first available organization, or null when the list is missing or empty.
      /// </summary>
      public void LoginToOrganization()
      {
         var orgInf = CurrentSession.SessionContext.AvailableOrganizations?.FirstOrDefault();
         LoginToOrganization(orgInf);
      }

      protected override void ShowErrorInSelectOrgAfterLoadConfig(string errMsg)
      {
         logger.Error("Call to change organization due to error:" + errMsg + " ");
         ShowToastMessage(OperationType.WebLogin, "Web login error occurred",
            errMsg, string.Empty, false);
          _ = LoginToDexAppAsync(ErrorCodes.ApplicationLoginError);
      }

      /// <summary>
      /// The old session is logged off and its timers stopped before blocking for a new login, so
      /// the earlier TTL cannot raise events during the renewed session.
      /// </summary>
      public override void RenewSession(ZalriVioSession session)
      {
         LogOff(session);
         ClearExpirationTimers();
         LoginToDexApp();
      }

      void ClearExpirationTimers()
      {
         _tokenExpirationTimer.Stop();
         _expirationWarningTimer.Stop();
      }

      /// <summary>
      /// A Guid that fails to parse stays Guid.Empty. The account password is generated locally
      /// from the login name rather than taken from the response, and the response Jwt is passed to
      /// LoginToOrganization with OnGetConfigurationResponse as callback.
      /// </summary>
      void OnWebTokenApplicationLoginResponse(ApplicationLoginResponse applicationLoginResponse)
      {
         ApplicationLoadInformation.SetText(
            "Loading configuration",
            string.Empty);

         Guid orgId, userId;
         Guid.TryParse(applicationLoginResponse.OrgId, out orgId);
         Guid.TryParse(applicationLoginResponse.UserId, out userId);

         string loginName = applicationLoginResponse.Email;
         string password = CalnoRix.ZalriVio.Client.Utilities.CreateStrongRandomPassword(loginName);

         CurrentSession.AccountContext.SetPassword(password);
         CurrentSession.AccountContext.LoginName = loginName;
         CurrentSession.AccountContext.Account = new UserAccount
                                                 {
                                                    Email = applicationLoginResponse.Email, UserId = userId
                                                 };
         CurrentSession.AccountContext.UserInfraGuid = applicationLoginResponse.UserId;

         OrganizationInfo organization = new OrganizationInfo
                                         {
                                            CertificateThumbprint = applicationLoginResponse.CertificateThumbprint,
                                            OrganizationId = orgId,
                                            OrganizationName = applicationLoginResponse.OrgName
                                         };
         
         LoginToOrganization(organization, OnGetConfigurationResponse, applicationLoginResponse.Jwt);
      }

      /// <summary>
      /// The application login response is applied before the base handling, and the license is
      /// then set from the organization id that OnLogInResponse stored in the session.
      /// </summary>
      protected override void OnGetConfigurationResponse(OperationResponse response)
      {
         if (IsErrorResponse(response))
         {
            ShowLoginErrorToUser(response);
            return;
         }

         GetConfigurationResponse configurationResponse = response.Response as GetConfigurationResponse;
         OnLogInResponse(configurationResponse.ApplicationLogInResponse);

         base.OnGetConfigurationResponse(response);

         SetDexLicense(this.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString());
      }

      /// <summary>
      /// The first organization goes to both the login engine and the session (null if the list is
      /// empty); the password is the one generated in OnWebTokenApplicationLoginResponse.
      /// </summary>
      protected void OnLogInResponse(ApplicationLogInResponse response)
      {
         if (response == null)
            return;

         LoginEngine.CurrentOrganization = response.Organizations.FirstOrDefault();
         CurrentSession.OrganizationContext.Organization = response.Organizations.FirstOrDefault();
         LoginEngine.HandleApplicationLoginResponse(response, CurrentSession.AccountContext.GetPassword());
         base.OnLogInResponse(new OperationResponse { Success = true, Response = response}, false);
      }

      /// <summary>
      /// The null-conditional call skips cancellation when no data provider was supplied.
      /// </summary>
      void CloseSplashScreen(object sender, EventArgs e)
      {
         logger.Info("ZalriVio Web Login: Closing splash screen");
         _loginDataProvider?.CancelLogin();
      }

      /// <summary>
      /// Release comes after the base success handling finishes, so the blocked login thread
      /// resumes only once the session is fully set up.
      /// </summary>
      protected override async Task OnSuccessfullLogin()
      {
         await base.OnSuccessfullLogin();

         _suspendLogin.Release();

         logger.Info($"ZalriVio Web Login: logged successfully to org \"{CurrentSession?.OrganizationContext?.Organization.OrganizationName}\" (id={CurrentSession?.OrganizationContext?.Organization?.OrganizationId}) ");
      }

      /// <summary>
      /// Registry.GetValue returns null when the key is missing and the default when the value is
      /// missing. A value that is not a DWORD fails the int cast and is caught, so the default of
      /// 10 is used.
      /// </summary>
      private int GetStartLoginTimeout()
      {
         var defaultInterval = 10;
         try
         {
            string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Console";
            string value = @"StartLoginRequestTimeoutInMinutes";
            var registryValue = Registry.GetValue(key, value, defaultInterval);
            return registryValue != null ? (int)registryValue : defaultInterval;
         }
         catch
         {
            return defaultInterval;
         }
      }

      /// <summary>
      /// Same lookup as GetStartLoginTimeout for the short-request timeout, with a default of 1
      /// minute for a missing key, missing value or non-integer value.
      /// </summary>
      private int GetShortLoginTimeout()
      {
         var defaultInterval = 1;
         try
         {
            string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Console";
            string value = @"ShortLoginRequestsTimeoutInMinutes";
            var registryValue = Registry.GetValue(key, value, defaultInterval);
            return registryValue != null ? (int)registryValue : defaultInterval;
         }
         catch
         {
            return defaultInterval;
         }
      }
   }
}
