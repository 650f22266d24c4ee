/*
 * Logs the monitor service into the public cloud and drives its status and error reporting through
 * each stage of that login. Login picks an online or offline path from the monitor metadata. The
 * online path starts asynchronous operations whose callbacks (OnServiceLogInResponse, then
 * OnGetConfigurationResponse) fill the session. The offline path loads a signed local file
 * instead. Either way, the calling thread blocks on the shared LoginArgs wait handle until a
 * success, cancel or failure hook sets it, and the flags gathered meanwhile decide the final
 * MonitorStatus. After configuration loads, the monitor makes sure it is listed in the
 * configuration and refreshes its automatic node capacity.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Auditing.Interfaces;
using Common.Logging;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WebSocket;
using HorizonCommon.HelperClasses;
using LibUserManagement.DataContracts.ServiceUser;
using log4net;
using paClient.Core.Identities;
using paCommon.Core;
using paCommon.Core.HelperClasses;
using paCommon.Core.ServiceDiscovery;
using CalnoRix.API;
using CalnoRix.ApplicationClient.BootstrapService;
using CalnoRix.Common;
using CalnoRix.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Security.Certificate;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.SessionProviders.Login;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.Core.Security;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using CalnoRix.Core.CalnoRix.Security.Sessions.Services;
using CalnoRix.General;
using CalnoRix.Security.MultiLicense;
using CalnoRix.Services;
using CalnoRix.UMPrivateCloud.Lib.Helper;
using UserManagement.CheckInData;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Login;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;
using UserManagement.Exceptions;
using UserManagement.OfflineFile;
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public class MonitorPublicCloudSessionProvider : PublicCloudSessionProvider, IMonitorLogonController, IMonitorSessionProvider, IAutorizationTokenProvider
    {
        #region Constants
        /// <summary>
        /// Registry path under HKEY_USERS that GetAdvancedModeFromRegistry reads; when its
        /// ADVANCED_MODE_CERTIFICATE_VALUE value exists, login switches to certificate-signed
        /// claims.
        /// </summary>
        private const string MONITOR_SERVICE_KEY = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc";
        private const string ADVANCED_MODE_CERTIFICATE_VALUE = "AdvancedModeCertificate";
        /// <summary>
        /// Upper bound for automatic capacity updates. EnsureMonitorInConfiguration recomputes a
        /// node's capacity only while its current ClusterNodeCapacity is at or below this value, so
        /// a node already above 4000 keeps its value.
        /// </summary>
        private const int MaxAutomaticCapacity = 4000;

        /// <summary>
        /// These defaults are read only by LoginOffline, where they overwrite the capacities of an
        /// offline license whose LicenseExpireAt has passed.
        /// </summary>
        private const int DefaultServerCapacity = 1;
        private const int DefaultVMCapcity = 1;
        private const int DefaultManagedServerCapacity = 5;
        private const int DefaultManagedVMCapacity = 1;
        private static int DefaultNetScalerCapacity = 0;
        private static int DefaultLinuxCapacity = 0;
        #endregion

        /// <summary>
        /// Snapshot of the local monitor entry, taken in OnAfterConfigurationLoad. By contrast, the
        /// MonitorConfig property looks the entry up again on every read.
        /// </summary>
        protected MonitorClientModel? Config;
        /// <summary>
        /// Built in InitComponents. EnsureMonitorInConfiguration uses it to decide whether the
        /// monitor must be added and to add it.
        /// </summary>
        protected MonitorPublicCloudInstaller _monitorInstaller;
        /// <summary>
        /// Set in InitComponents with GetService. OnGetConfigurationResponse initialises its
        /// identities client once the organization's infra GUID is known.
        /// </summary>
        protected IAccountIdentitiesManager _accountIdentities;

        #region Constructors
        public MonitorPublicCloudSessionProvider(paConsoleEngine engine) : base(engine) {
            // Starting state of the status chain. Login sets Login, OnBeforeLoadConfiguration sets
            // Logged, OnAfterConfigurationLoad sets ConfigurationLoaded, and Login's finally block
            // finishes at Running or at a failure status.
            MonitorStatus = eMonitorStatus.Loggedoff;
        }


        #endregion

        protected override void InitComponents() {
            // The base components come first because the installer below is built from
            // ServiceMonitorInfo.Provider, LoginEngine and ConsoleEngine state.
            base.InitComponents();
            // The error buffer is created here, before any login. Every error path in this class
            // writes to it, so InitComponents must run before Login.
            MonitorErrorsBuffer = new MonitorErrorsBuffer();

            var adConnectionsComponent = ConsoleEngine.GetProvider<IAdConnectionsComponent>();
            var monitorClientsComponent = ConsoleEngine.GetProvider<IMonitorClientsComponent>();
            // These three components are fetched with TryGetService, while the two above come from
            // ConsoleEngine.GetProvider. All five are handed to the installer as they are.
            var proxySettingsComponent = ServiceDirector.TryGetService<IProxySettingsComponent>();
            var clusterSitesComponent = ServiceDirector.TryGetService<IClusterSitesComponent>();
            var organizationSharedCredentialsComponent = ServiceDirector.TryGetService<ISharedCredentialsComponent>();

            _monitorInstaller = new MonitorPublicCloudInstaller(ServiceMonitorInfo.Provider, LoginEngine, ConsoleEngine.PublicConfiguration, adConnectionsComponent, monitorClientsComponent,
                proxySettingsComponent, clusterSitesComponent, organizationSharedCredentialsComponent);
            _accountIdentities = ServiceDirector.GetService<IAccountIdentitiesManager>();
        }

        #region Override Methods

        public override void Login(ZalriVioSession session) {
            try {
                // reset login wait handle flags
                LoginArgs.Reset();

                MonitorStatus = eMonitorStatus.Login;

                // The metadata's IsOnline flag chooses the branch below. A null result ends the
                // login through the catch block as a Disconnected failure.
                var monitorMetadata = ServiceMonitorInfo.Provider.GetMetadata();

                if (monitorMetadata == null) {
                    throw new Exception("The monitor service login information is missing.");
                }

                // the monitor is able to connect to the internet
                if (monitorMetadata.IsOnline) {
                    log.Debug("Monitor Online Login");
                    // after the monitor creates the organization it should sign in to the public configuration
                    LoginOnline(monitorMetadata);

                    // The proxy sync error is removed as soon as the login operation has been
                    // started without an exception.
                    MonitorErrorsBuffer.RemoveSyncErrorByType(eErrorStatus.Proxy);
                }
                // the monitor is unable to connect to the internet
                else {
                    log.Debug("Monitor Offline Login");
                    // The offline path needs the file named in the login configuration.
                    // IsOfflineFileRequired tells the caller whether a new file must be supplied.
                    var offlineFileExist = File.Exists(LoginEngine.Configuration.sOfflineFilePath);
                    // the monitor is logged offline
                    IsOfflineFileRequired = !offlineFileExist;

                    if (!offlineFileExist) {
                        // Monitor connection error - a critical error where we can't reach the public config
                        ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                        var errError = MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Login Error", "Offline file is missing");

                        throw new OfflineFileValidationException("Offline file is missing",
                            OfflineValidationErrorReason.OfflineFileValidationFailed);
                    }
                    else {
                        // Unlike the online path, LoginOffline fills the session synchronously and
                        // throws OfflineFileValidationException when the file fails validation.
                        LoginOffline(monitorMetadata);
                    }
                }
            }
            catch (Exception exp) {
                log.Error("Failed in MonitorPublicCloudSessionProvider.Login", exp);

                // HTTP 407 from a proxy becomes a sync error keyed by the monitor's proxy
                // CredentialsKey. This matches the error OnProxyCredentialNeeded records for the
                // same status code.
                if (exp is WebException) {
                    if (((WebException)exp).Response is HttpWebResponse) {
                        if (((HttpWebResponse)(((WebException)exp).Response)).StatusCode == HttpStatusCode.ProxyAuthenticationRequired) {

                            var proxySettingsComponent = ConsoleEngine.GetProvider<IMonitorSharedConfigSynchronizer>();
                            var proxy = proxySettingsComponent.GetMonitorProxySettings(MonitorConfig.ClientId);
                            MonitorErrorsBuffer.AddSyncError(proxy.CredentialsKey, eErrorStatus.Proxy, ErrorLevel.Error, string.Empty, "Could not connect to the public configuration due to a missing password used to connect to the proxy server. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.");
                        }
                    }
                }

                

                // Monitor connection error - a critical error where we can't reach the public config
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);

                // complete the login wait handle which will except in the exception exp
                LoginArgs.Set();

                // Set before the rethrow. Because LoginArgs was set just above, the finally
                // block's wait returns at once instead of blocking on a login that never started.
                MonitorStatus = eMonitorStatus.Disconnected;
                throw;
            }
            finally {
                log.Debug("Start completing MonitorPublicCloudSessionProvider.Login ...");
                // Blocks until LoginArgs.Set is called, by OnSuccessfullLogin, OnCancelLogin or
                // the catch block above. The branches below then read the flags filled in
                // meanwhile, for example by IsFailedResponse.
                LoginArgs.WaitForCompletion();
                if (LoginArgs.LoginSuccess) {
                    // Checked first, so a successful login wins over any failure flag. The virtual
                    // SetMonitorStatusAfterLogin lets a subclass choose a status other than
                    // Running.
                    SetMonitorStatusAfterLogin();
                }
                else if (LoginArgs.AdvancedLoginFailed) {
                    MonitorStatus = eMonitorStatus.AdvancedLoginFailed;
                    MonitorErrorsBuffer.AddError(eErrorStatus.AdvancedMode, "", "Failed to authenticate using advanced authentication");
                    ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                }
                else if (LoginArgs.MakLoginFailed)
                {
                    MonitorStatus = eMonitorStatus.MakAuthenticationFailed;
                    MonitorErrorsBuffer.AddError(eErrorStatus.MakAuthFailure, "", "Failed to authenticate using Mak authentication");
                    ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                }
                else {
                    MonitorStatus = eMonitorStatus.Disconnected;
                }

                // Any exception held by LoginArgs surfaces from here, after the status has been
                // settled.
                LoginArgs.ThrowExceptionIfNeeds();
            }
            
        }

        /// <summary>
        /// Synchronous, unlike the login operations. It connects the LoginEngine and calls
        /// NewMspUserLogin directly with a claim signed by the given certificate, then returns the
        /// organizations the service links to that certificate.
        /// </summary>
        public OrganizationInfoCollection GetOrgsByCertificate(X509Certificate2 certificate, ZalriVioSession? zalriVioSession = null) {
            try {
                ServiceMonitorInfo.Provider.GetMetadata();
                var request = BuildNewMspServiceLoginRequest(certificate, zalriVioSession);
                NewMspUserLoginResponse response = null;
                LoginEngine.Connect();
                response = LoginEngine.Client.NewMspUserLogin(request);

                mspLog.Debug(
                    string.Format("Amount of organizations correspond to the certificate: {0}",
                        response.OrganizationInfoCollection?.Count));

                return response.OrganizationInfoCollection;
            }
            catch (Exception exp) {
                log.Error(
                    "function=GetOrgsByCertificate message=" + exp.Message +
                    " stackTrace=" + exp.StackTrace);
                // The error is logged and rethrown unchanged, so callers see the original
                // exception.
                throw;
            }
        }
        protected virtual void SetMonitorStatusAfterLogin() {
            MonitorStatus = eMonitorStatus.Running;
        }
        #region Login Service

        /// <summary>
        /// The session argument is not read. An empty SimulateLogInMonitorRequest is started and
        /// its result goes to OnSimulateLogInResponse.
        /// </summary>
        protected override void StartSimulateLogin(ZalriVioSession session) {
            var request = new SimulateLogInMonitorRequest();
            StartOperation(OperationType.SimulateLogInMonitor, request, OnSimulateLogInResponse);
        }

        #endregion

        public override void RenewSession(ZalriVioSession session) {
            // Waits for the logoff to finish before logging in again, so the new login does not
            // overlap with teardown of the old session.
            BeginLogoffSession(session).WaitForCompletion();
            Login(session);
        }

        #endregion

        #region Methods

        private void LoginOffline(MonitorMetadata metadata) {
            var filePath = LoginEngine.Configuration.sOfflineFilePath;
            MonitorOfflineFile? offlineFile = null;

            // CheckOfflineFileValidity records its own errors and returns false on any failure.
            // The else branch then throws a generic validation exception so Login's catch block
            // handles it.
            if (CheckOfflineFileValidity(filePath, LoginEngine.oEnvironmentHashInfo, out offlineFile)) {
                var account = offlineFile.GetUserAccount();
                var organization = offlineFile.GetOrganizationInfo();

                LoginEngine.CurrentAccount = account;
                LoginEngine.CurrentOrganization = organization;
                // The login mode is set both on the LoginEngine here and on the session below.
                // Both places read Offline for the rest of this session.
                LoginEngine.SetLoginMode(OnlineStatus.Offline);
                LoginEngine.ScreenshotRestriction = (UserManagement.ScreenshotRestriction)offlineFile.ScreenshotRestriction;

                ZalriVioSession session = CurrentSession;
                session.AccountContext.SetAccount(account);
                session.OrganizationContext.Organization = organization;
                var orgInfo = OrgConfigInfo.Offline;
                session.OrganizationContext.SetOrgInfo(orgInfo);

                // A file without license data gets the default restrictions, with its trial period
                // ending on the file's own expiration date.
                if (offlineFile.LicenseInfo == null) {
                    offlineFile.LicenseInfo = LicenseRestrictionsManager.Default;
                    offlineFile.LicenseInfo.TrialPeriodExpirationDate = offlineFile.ExpirationDate;
                }

                // An expired license is not refused. It is replaced by class "A" with no expiry
                // and the default capacities: VM and server coefficients of 1, 5 managed servers,
                // 1 managed VM, and zero NetScaler and Linux.
                if (offlineFile.LicenseInfo.LicenseExpireAt < DateTime.Now) {
                    offlineFile.LicenseInfo.LicenseClassIfNotGetFree = "A";
                    offlineFile.LicenseInfo.LicenseClass = "A";
                    offlineFile.LicenseInfo.LicenseExpireAt = DateTime.MaxValue;
                    offlineFile.LicenseInfo.CloudCoefficient = DefaultVMCapcity;
                    offlineFile.LicenseInfo.NetScalerRestrictions = DefaultNetScalerCapacity;
                    offlineFile.LicenseInfo.LinuxRestrictions = DefaultLinuxCapacity;
                    offlineFile.LicenseInfo.VMCoefficient = DefaultServerCapacity;
                    offlineFile.LicenseInfo.ManagedServersCoefficient = DefaultManagedServerCapacity;
                    offlineFile.LicenseInfo.ManagedVMSCoefficient = DefaultManagedVMCapacity;
                }

                session.SessionContext.SetLicenseInfo(offlineFile.LicenseInfo);

                session.SessionContext.LoginStateObject.UsedOfflineOnce = true;

                session.LoginMode = OnlineStatus.Offline;

                // Offline login goes straight to configuration loading, with no service login
                // operation.
                LoadConfiguration();
            }
            else {
                throw new OfflineFileValidationException("Offline file failed to load.", OfflineValidationErrorReason.OfflineFileValidationFailed);
            }
        }

        private bool CheckOfflineFileValidity(string filePath, EnvironmentHashInfo environmentHashInfo, out MonitorOfflineFile? offlineFile) {
            // reset offline warnings flags on monitor
            ConsoleEngine.SetMonitorWarningFlag(MonitorWarningFlags.OfflineFileExpired, false);

            offlineFile = null;

            if (string.IsNullOrEmpty(filePath)) {
                return false;
            }

            // Callback that SignedOfflineFile calls when it needs the password. GetOfflinePassword
            // turns a metadata failure into a decryption-issue exception.
            Func<string> OnMissingOfflinePassword = GetOfflinePassword;

            try {
                // Empty environment hash info means the machine environment could not be read. The
                // thrown exception is caught below and reported through HandleOfflineFileError
                // like any other failure.
                if (environmentHashInfo.IsEmpty()) {
                    throw new EnvironmentMissingException(
                        EnvironmentMissingException.EnvironmentMissingError
                        + "\r\n\r\n"
                        + environmentHashInfo.GetError());
                }

                offlineFile = SignedOfflineFile.LoadMonitorOfflineFile(filePath, environmentHashInfo, OnMissingOfflinePassword, true);

                if (offlineFile.ExpirationDate < DateTime.Now) {
                    // Days are counted from today's midnight. For example, a file that expired
                    // three days ago at 10:00 gives 2 days 14 hours, truncated to "2 days ago". A
                    // file that expired earlier today gives a negative fraction, which truncates
                    // to 0, so the message just ends with a period.
                    var diffFromToday = DateTime.Now.Date - offlineFile.ExpirationDate;
                    var sb = new StringBuilder();
                    sb.Append($"The offline authentication file at '{filePath}' is no longer valid");
                    var expiredDaysCount = Math.Abs((int)diffFromToday.TotalDays);
                    if (expiredDaysCount > 0) {
                        sb.Append($", and was expired {expiredDaysCount} days ago");
                    }
                    else {
                        sb.Append(".");
                    }
                    HandleOfflineFileError(new OfflineFileValidationException(sb.ToString(), OfflineValidationErrorReason.OfflineFileExpired));
                    return false;
                }

                // A file without an account hash, or with the empty-GUID hash, only logs an error
                // and passes this check. Only a non-empty hash that differs from the current
                // account's hash rejects the file.
                if (string.IsNullOrEmpty(offlineFile.EnvironmentId.NtAccountHash) || offlineFile.EnvironmentId.NtAccountHash == EnvironmentHashInfo.EmptyGuidHash)
                {
                    log.Error("Empty NtAccountHash in file");
                }
                else if (offlineFile.EnvironmentId.NtAccountHash != environmentHashInfo.NtAccountHash)
                {
                    var errorMsg = "The offline file was issued for a different NT user account.\nPlease log in using the " +
                                   "account that has originally created the request in order to use this file, or prepare a new Offline File Request and send it to support at " + ConsoleEdition.GetSupportLinkEmail();
                    HandleOfflineFileError(new OfflineFileValidationException(errorMsg, OfflineValidationErrorReason.ValidationCriteriaError));
                    return false;
                }

                var monitorComputerName = ServiceMonitorInfo.Provider.GetMetadata().ComputerName;
                // The metadata computer name is compared with the local machine name, ignoring
                // case. A mismatch throws, and the catch block below reports it.
                if (string.Compare(monitorComputerName, Environment.MachineName, true) != 0) {
                    throw new OfflineFileValidationException("The file is not assigned to the specific machine.", OfflineValidationErrorReason.OfflineFileInvalidComputerName);
                }

                // Reached only with an unexpired file, so diff is not negative. For example, an
                // expiry five days away adds a warning and raises the warning flag but still
                // returns true.
                TimeSpan diff = offlineFile.ExpirationDate - DateTime.Now;
                // show warning message to user and set monitor state as warning
                if (diff.TotalDays < 7) {
                    var description = $"Your offline file is soon to be expired (valid until {offlineFile.ExpirationDate.ToShortDateString()}).\r\n" +
                        $"Please contact us to renew your offline file";
                    var warningError = MonitorErrorsBuffer.AddError(eErrorStatus.General,
                        "Offline file about to expire", description, ErrorLevel.Warning,
                        1101, EventLogEntryType.Error);
                    ConsoleEngine.SetMonitorWarningFlag(MonitorWarningFlags.OfflineFileExpired, true);
                }
                return true;
            }
            catch (OfflineFileValidationException offlineFileValidationException) {
                HandleOfflineFileError(offlineFileValidationException);

                return false;
            }
            catch (Exception exception) {
                HandleOfflineFileError(exception);
                return false;
            }
        }

        /// <summary>
        /// Turns a validation failure into an "Offline error" buffer entry and raises the Login
        /// error flag. Decryption and format errors get fixed texts, and every other case logs the
        /// full exception chain.
        /// </summary>
        private void HandleOfflineFileError(Exception exception) {
            string messageToLog= "";
            if (exception is OfflineFileValidationException)
            {
                switch (((OfflineFileValidationException)exception).ErrorReason)
                {
                    case OfflineValidationErrorReason.OfflineFileDecryptionIssue:
                        messageToLog = " Invalid offline file password";
                        break;
                    case OfflineValidationErrorReason.OfflineFileFormatError:
                        messageToLog = "Your Offline Authentication File was issued using a previous version of ZalriVio\r\n. " +
                                       "In order to continue using the new version of ZalriVio, you need to issue a new request for Offline Authentication.";
                        break;
                }
            }
            // Also covers validation reasons that have no case in the switch, so every error gets
            // a non-empty message.
            if (String.IsNullOrEmpty(messageToLog))
            {
                messageToLog = CalnoRix.General.sxDebug.GetRecursiveException(exception);
            }
            var errError = MonitorErrorsBuffer.AddError(eErrorStatus.General,
                "Offline error", messageToLog);
            ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
        }

        private string GetOfflinePassword() {
            try {
                // Any failure to read the password, including a metadata error, becomes a
                // decryption-issue exception, which HandleOfflineFileError reports as an invalid
                // password.
                return ServiceMonitorInfo.Provider.GetMetadata().OfflinePassword;
            }
            catch {
                throw new OfflineFileValidationException("An error occurred during get offline password.", OfflineValidationErrorReason.OfflineFileDecryptionIssue);
            }
        }

        public virtual void GetAuthJWTokenAsync(MonitorMetadata metadata, OperationResponseCallBack OnGetJWTResponse) {
            if (metadata == null) {
                // The metadata is resolved here when none is passed in. The request below uses
                // only MonitorConfig.ClientId and the fixed APIVersion "None".
                metadata = ServiceDirector.TryGetService<IMonitorMetadataProvider>().GetMetadata();
            }

            var request = new GetJWTTokenRequest {
                MonitorId = MonitorConfig.ClientId,
                APIVersion = "None"
            };
            StartOperation(OperationType.GeAuthorizationJWT, request, OnGetJWTResponse);
        }

        private void LoginOnline(MonitorMetadata? metadata) {
            // A null request means the request builder has already cancelled the login. No
            // operation starts, and Login's finally block relies on that cancellation to be
            // released.
            ServiceUserLoginRequest request = BuildServiceLoginRequest(metadata);

            if (request == null) {
                return;
            }

            var operation = StartOperation(OperationType.ServiceUserLogin, request, OnServiceLogInResponse);
        }

        /// <summary>
        /// Builds the service login request from the metadata. A passed certificate wins over the
        /// registry-configured one. When a certificate is found, a claim is signed with its RSA
        /// private key over the forest hash and session id, and advanced login mode is turned on.
        /// </summary>
        private ServiceUserLoginRequest BuildServiceLoginRequest(MonitorMetadata metadata, X509Certificate2 certificate = null, ZalriVioSession zalriVioSession = null) {
            log.Debug("Start BuildServiceLoginRequest in MonitorPublicCloudSessionProvider, computer name = " + metadata.ComputerName);
            ServiceUserLoginRequest request = null;

            try {
                X509Certificate2 signingCertificate = null;
                request = new ServiceUserLoginRequest {
                    AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
                    ComputerName = metadata.ComputerName,
                    gOrganizationID = metadata.OrgId,
                    gUserId = metadata.CreatingMonitorUserId,
                    CreatingUserId = metadata.CreatingMonitorUserId,
                    IsMspMode = metadata.IsMspMode
                };

                if (certificate != null) {
                    signingCertificate = certificate;
                }
                else if (!HandleAdvancedAuthenticationMode(out string thumbprint, out signingCertificate)) {
                    return null;
                }

                if (signingCertificate != null) {
                    log.Debug("BuildServiceLoginRequest - certificate not null");
                    // Falls back to the passed session when no current session exists. If both are
                    // null, the claim is generated with a null session id.
                    var session = CurrentSession ?? zalriVioSession;
                    var claim = ClaimBasedAuthorization.GenerateClaim(LoginEngine.oEnvironmentHashInfo.ForestHash,
                        session?.SessionContext.SessionId.ToString(),
                        (hash, algorithm) => ((RSACryptoServiceProvider)signingCertificate.PrivateKey).SignHash(hash, algorithm));
                    request.Claims = new List<AuthenticationClaim> { claim };
                    request.IsAdvancedLoginMode = true;
                }
            }
            catch (CryptographicException e) {
                log.Error(string.Format("Cryptographic Error in BuildServiceLoginRequest, error = {0}", e));
                request = null;
                CancelLoginAndShowTenantNotExistsClientError();
            }

            return request;
        }

        private void CreateOrgFrom(string newOrgName, string sourceOrgId, X509Certificate2 sourceCertificate, X509Certificate2 newCertificate) {
            var request = BuildCreateOrgFromRequest(newOrgName, sourceOrgId, sourceCertificate, newCertificate);

            if (request == null) {
                return;
            }

            var operation = StartOperation(OperationType.CreateOrgFrom, request, OnCreateOrgFromResponse);
        }

        /// <summary>
        /// Builds a request to create an organization from an existing one. It carries a claim
        /// signed by the source organization's certificate and another signed by the new
        /// certificate, both over the same forest hash and session id, plus the new certificate's
        /// public key and thumbprint and the current environment hash info.
        /// </summary>
        private LibUserManagement.DataContracts.CreateOrgFromRequest BuildCreateOrgFromRequest(string newOrgName, string sourceOrgId, X509Certificate2 sourceCertificate, X509Certificate2 newCertificate, ZalriVioSession zalriVioSession = null) {
            log.Debug("BuildCreateOrgFromRequest - start");

            var sourceSession = CurrentSession ?? zalriVioSession;
            var sourceClaim = ClaimBasedAuthorization.GenerateClaim(LoginEngine.oEnvironmentHashInfo.ForestHash,
                sourceSession?.SessionContext.SessionId.ToString(),
                (hash, algorithm) => ((RSACryptoServiceProvider)sourceCertificate.PrivateKey).SignHash(hash, algorithm));

            var newSession = CurrentSession ?? zalriVioSession;
            var newClaim = ClaimBasedAuthorization.GenerateClaim(LoginEngine.oEnvironmentHashInfo.ForestHash,
                newSession?.SessionContext.SessionId.ToString(),
                (hash, algorithm) => ((RSACryptoServiceProvider)newCertificate.PrivateKey).SignHash(hash, algorithm));

            var request = new LibUserManagement.DataContracts.CreateOrgFromRequest {
                AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
                SourceOrgId = sourceOrgId,
                SourceOrgCertificateThumbprint = sourceCertificate.Thumbprint,
                SourceOrgClaims = new List<AuthenticationClaim> { sourceClaim },
                NewOrgEnvironment = EnvironmentHashInfo.GetEnvironmentHashInfo(),
                NewOrgName = newOrgName,
                NewOrgCertificatePublicKey = newCertificate.PublicKey.ToString(),
                NewOrgCertificateThumbprint = newCertificate.Thumbprint,
                NewOrgCertificateClaims = new List<AuthenticationClaim> { newClaim }
            };

            log.Debug("BuildCreateOrgFromRequest - end");
            return request;
        }

        /// <summary>
        /// Same claim generation as BuildServiceLoginRequest, but always with the given
        /// certificate, keyed by its thumbprint, and with no organization or version fields.
        /// </summary>
        private NewMspUserLoginRequest BuildNewMspServiceLoginRequest(X509Certificate2 certificate, ZalriVioSession zalriVioSession = null) {
            NewMspUserLoginRequest request = null;

            try {
                request = new NewMspUserLoginRequest();
                request.ThumbPrint = certificate.Thumbprint;
                log.Debug("BuildServiceLoginRequest - certificate not null");

                var session = CurrentSession ?? zalriVioSession;
                var claim = ClaimBasedAuthorization.GenerateClaim(LoginEngine.oEnvironmentHashInfo.ForestHash,
                    session?.SessionContext.SessionId.ToString(),
                    (hash, algorithm) => ((RSACryptoServiceProvider)certificate.PrivateKey).SignHash(hash, algorithm));
                request.Claims = new List<AuthenticationClaim> { claim };
            }
            catch (CryptographicException e) {
                log.Error(string.Format("Cryptographic Error in BuildServiceLoginRequest, error = {0}", e));
                request = null;
                CancelLoginAndShowTenantNotExistsClientError();
            }

            return request;
        }

        protected void OnCreateOrgFromResponse(OperationResponse response) {
            log.Debug("CreateOrgFrom operation completed");

            // IsFailedResponse runs first because it may change MonitorStatus, which decides
            // whether a retry is allowed.
            if (IsFailedResponse(response)) {
                CurrentSession.SessionContext.recoverLoginMode = true;
                AllowRetryLogin = MonitorStatus != eMonitorStatus.AdvancedLoginFailed
                                  && MonitorStatus != eMonitorStatus.MakAuthenticationFailed;
                CancelLogin(new Exception(response.ErrorDescription));
            }
        }

        /// <summary>
        /// Callback of the ServiceUserLogin operation. On success it fills the session's account,
        /// environment, JWT and organization configuration. It stores the account and organization
        /// passwords, checks the license, then loads configuration and requests the organization
        /// members. Any exception cancels the login.
        /// </summary>
        protected void OnServiceLogInResponse(OperationResponse response) {
            try {
                log.Debug("ServiceUserLogin operation completed");

                if (IsFailedResponse(response)) {
                    TraceLoginEvent("Service login failed." + response.ErrorDescription);
                    CurrentSession.SessionContext.recoverLoginMode = true;
                    // Retry is refused after an advanced or MAK authentication failure, which
                    // IsFailedResponse has just recorded in MonitorStatus, and when the monitor is
                    // not authorized.
                    AllowRetryLogin = MonitorStatus != eMonitorStatus.AdvancedLoginFailed
                                      && MonitorStatus != eMonitorStatus.MakAuthenticationFailed
                                      && response.ErrorType != UserManagementErrors.MonitorNotAuthorized;
                    CancelLogin(new Exception(response.ErrorDescription));
                    return;
                }

                TraceLoginEvent("Service login completed.");
                var loginResponse = response.Response as ServiceUserLoginResponse;

                // Check-in data is created on demand so the management operations from the
                // response always have somewhere to be stored.
                if (ZalriVioSession.Current.SessionContext.CheckinData == null) {
                    ZalriVioSession.Current.SessionContext.CheckinData = new UserManagement.CheckInData.CheckInData();
                }
                ZalriVioSession.Current.SessionContext.CheckinData.cuManagementOperations = loginResponse?.CuManagementOperations;

                LogLoginResponse("OnServiceLogInResponse", loginResponse);

                var organization = loginResponse?.GetOrganizationInfo();
                var account = loginResponse?.GetUserAccount();

                CurrentSession.AccountContext.SetAccount(account);
                StoreAccountPassword(account.UserId, organization?.OrganizationId.ToString());
                LoginStateObject.SuccessfullLogin = true;

                // Throws if EnvironmentGuid is not a valid GUID. The catch block then cancels the
                // login.
                CurrentSession.OrganizationContext.EnvId = new Guid(loginResponse.EnvironmentGuid);
                CurrentSession.SessionContext.SetJwtMeta(loginResponse.JwtToken, loginResponse.PythonServicesUrl);
                ConsoleEngine.InitEMailManager();
                CurrentSession.OrganizationContext.Organization = organization;

                var orgConfigInfo = loginResponse.OrgConfigInfo;
                orgConfigInfo.ReadConfigurationServicUrl();
                // Any organization configuration received through this login is forced to Public
                // mode.
                orgConfigInfo.eConfigurationMode = ConfigurationMode.Public;
                CurrentSession.OrganizationContext.SetOrgInfo(orgConfigInfo);

                StoreOrganizationPassword(loginResponse.UserKey);

                // A license that fails SetDexLicense cancels the login with
                // LicenseInvalidOrExpiredException before any configuration is loaded.
                if (!SetDexLicense(organization.OrganizationId.ToString())) {
                    CancelLogin(new CalnoRix.ZalriVio.Common.LicenseInvalidOrExpiredException());
                    return;
                }

                LoginSuccess();
                // Runs after LoginSuccess has started configuration loading.
                // FillOrganizationsMembers logs its own failures, so the login is not cancelled if
                // the members cannot be fetched.
                FillOrganizationsMembers(organization);
            }
            catch (Exception e) {
                CancelLogin(e);
            }
        }

        /// <summary>
        /// Logs only the services URL and the token's length, never the token itself. The catch
        /// keeps a null response from failing the login callback.
        /// </summary>
        private void LogLoginResponse(string source, ServiceUserLoginResponse loginResponse) {
            try {
                log.Debug(source + " ==> loginResponse.PythonServicesUrl == " + loginResponse.PythonServicesUrl);

                if (!string.IsNullOrEmpty(loginResponse.JwtToken)) {
                    log.Debug(source + " ==> loginResponse.JwtToken is set, length = " + loginResponse.JwtToken.Length);
                }
                else {
                    log.Debug(source + " ==> loginResponse.JwtToken == NULL OR EMPTY");
                }
            }
            catch {
                log.Debug(source + " ==> loginResponse.JwtToken ==  UNDEFINED:   'CANNOT LOG TOKEN'");
            }
        }

        protected virtual void FillOrganizationsMembers(OrganizationInfo org) {
            try {
                GetConfigurationRequest request = BuildGetConfigurationRequest(org);
                log.Debug("Start Get Organization Configuration operation");
                StartOperation(OperationType.GetOrganizationConfiguration, request, OnGetConfigurationResponse);
            }
            catch (Exception e) {
                log.Error("FillOrganizationsMembers failed,", e);
            }
        }

        /// <summary>
        /// Returns null if building fails; the error is logged, not thrown. A certificate adds a
        /// claim signed with the session id of the current session taken from the service
        /// directory.
        /// </summary>
        private GetConfigurationRequest BuildGetConfigurationRequest(OrganizationInfo org, X509Certificate2 certificate = null) {
            GetConfigurationRequest request = null;

            try {
                request = new GetConfigurationRequest {
                    UserId = CurrentSession?.AccountContext?.Account?.UserId.ToString(),
                    OrganizationId = org.OrganizationId.ToString(),
                    SelectedOrganization = org,
                    AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString()
                };

                if (certificate != null) {
                    var session = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
                    var claim = ClaimBasedAuthorization.GenerateClaim(LoginEngine.oEnvironmentHashInfo.ForestHash,
                        session.SessionContext.SessionId.ToString(),
                        (hash, algorithm) => ((RSACryptoServiceProvider)certificate.PrivateKey).SignHash(hash, algorithm));
                    request.Claims = new List<AuthenticationClaim> { claim };
                }
            }
            catch (Exception e) {
                log.Error(string.Format("Error in BuildGetConfigurationRequest, error = {0}", e));
            }

            return request;
        }

        /// <summary>
        /// Callback of GetOrganizationConfiguration. On success it replaces the organization's
        /// members, refreshes the session JWT, and sets up the identities client with the infra
        /// GUID, or with the organization id when the infra GUID is null. Failures are logged and
        /// not rethrown.
        /// </summary>
        protected void OnGetConfigurationResponse(OperationResponse response) {
            try {
                log.Debug("After Get Organization Configuration operation ended");

                var responseModel = (response.Response as GetConfigurationResponse);

                if (!response.Success) {
                    return;
                }

                OrganizationManagerAdapter.OrganizationManager.ResetOrganizationMembers(responseModel.OrgUsers);

                CurrentSession.SessionContext.UpdateJwtToken(responseModel.JwtToken);
                OrganizationManagerAdapter.OrganizationManager.OrgInfraGuid = responseModel.OrgInfraGuid;
                _accountIdentities.InitIdentitiesClient(responseModel.OrgInfraGuid ?? responseModel.OrganizationId);
            }
            catch (Exception e) {
                log.Error("OnGetConfigurationResponse in the monitor");
            }
        }

        protected virtual void LoginSuccess() {
            LoadConfiguration();
        }

        /// <summary>
        /// Returns true for any unsuccessful response and records why. Connection and
        /// version-expired failures are checked first. Only those and the fallback branch raise the
        /// Login error flag. Advanced and MAK failures only set the status and LoginArgs flags,
        /// which Login's finally block turns into errors.
        /// </summary>
        private bool IsFailedResponse(OperationResponse response) {
            if (response.Success) {
                return false;
            }

            // The version check keeps an expired-version error that also reports a connection
            // failure from being shown as a plain connection error.
            if (response.ConnectionFailure && !response.IsVersionExpiredError) {
                MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Login Error", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                return true;
            }

            if (response.IsVersionExpiredError) {
                var versionError = MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Current version has expired.", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
                return true;
            }

            if (response.ErrorType == UserManagementErrors.EnvironmentTrustError) {
                var trustError = MonitorErrorsBuffer.AddError(eErrorStatus.TrustError, "Environment Trust Error", response.ErrorDescription);
            }
            else if (response.ErrorType == UserManagementErrors.PrivateCloudOrganization) {
                MonitorErrorsBuffer.AddError(eErrorStatus.General, "ZalriVio Private Cloud", response.ErrorDescription);
                // A private cloud organization switches the cloud option on, besides logging the
                // error.
                CloudMetadataProvider.Provider.SetCloudOption(true);
            }
            else if (response.ErrorType == UserManagementErrors.AdvancedLoginFailed) {
                MonitorStatus = eMonitorStatus.AdvancedLoginFailed;
                LoginArgs.AdvancedLoginFailed = true;
            }
            else if (response.ErrorType == UserManagementErrors.MakAuthenticationFailed) {
                MonitorStatus = eMonitorStatus.MakAuthenticationFailed;
                LoginArgs.MakLoginFailed = true;
            }
            else if (response.ErrorType == UserManagementErrors.MonitorNotAuthorized) {
                // The service's description is replaced with a fixed message.
                // OnServiceLogInResponse also reads this error type to refuse a retry.
                response.ErrorDescription = "The ZalriVio Monitor is not authorized to connect to ZalriVio.";
                var authorizationError = MonitorErrorsBuffer.AddError(eErrorStatus.General, "Login Error", response.ErrorDescription);
            }
            else {
                var loginError = MonitorErrorsBuffer.AddError(eErrorStatus.Login, "Login Error", response.ErrorDescription);
                ConsoleEngine.SetMonitorErrorFlag(MonitorErrorFlags.Login, true);
            }

            return true;
        }

        #endregion

        protected override async Task OnSessionStatusChanged(SessionModeChangedEventArgs e) {
            // Auditing is stopped only on the move from Online to None, before the base class
            // handles the change.
            if (e.OldStatus == OnlineStatus.Online && e.NewStatus == OnlineStatus.None) {
                ServiceDirector.GetService<IAuditingManager>().Stop();
            }

            await base.OnSessionStatusChanged(e);
        }

        protected override void OnCertificateError(CertificateErrorEventArgs e) {
            bool approved = false;
            string issuer = e.Issuer;
            const string CERTIFICATE_REGISTRY_ROOT = @"Software\CalnoRix\ZalriVio\ApprovedCertificate";

            // Approved issuers are kept as values under the current user's key, one per issuer
            // name. CreateSubKey creates the key if it is missing, and a missing value reads as
            // false.
            using (RegistryKey keyCertificate = Registry.CurrentUser.CreateSubKey(CERTIFICATE_REGISTRY_ROOT))
            {
                approved = Convert.ToBoolean(keyCertificate.GetValue(issuer, false));
            }

            if (approved) {
                e.Approved = true;
                e.Handled = true;
            }
            else {
                // An unapproved issuer is added to the buffer only once, however often the same
                // issuer's certificate fails.
                if (!MonitorErrorsBuffer.CertificateIssuerErrorExist(e.Issuer)) {
                    var errError = MonitorErrorsBuffer.AddError(eErrorStatus.Certificates, "Certificate Error", e.Issuer);
                }
            }
        }

        /// <summary>
        /// A generic proxy error is always recorded. A 407 status adds a sync error keyed by the
        /// proxy's CredentialsKey, the same entry Login's catch block writes.
        /// </summary>
        protected override void OnProxyCredentialNeeded(ProxyCredentialsEventArgs e) {
            var description = "There was a proxy authentication error.";
            var errError = MonitorErrorsBuffer.AddError(eErrorStatus.Proxy, "Proxy authentication error", description);

            if (e.StatusCode == HttpStatusCode.ProxyAuthenticationRequired) {
                MonitorErrorsBuffer.AddSyncError(e.ProxySettings.CredentialsKey, eErrorStatus.Proxy,
                    ErrorLevel.Error, string.Empty,
                    "Could not connect to the public configuration due to a missing password used to connect to the proxy server. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.");
            }
        }

        protected override void OnApplicationExpired(ApplicationExpiredEventArgs e) {
            var description = string.Empty;
            if (e.NewVersionInfo != null) {
                description = string.Format("The monitor version is expired.\r\nThere is a new version available {0}.", e.NewVersionInfo.NewVersion);
            } else {
                description = "The monitor version is expired. Please upgrade monitor.";
            }

            // The expiry event is marked cancelled before the base handler runs. The monitor
            // records the expiry as a buffer error with the new version number when one is known.
            e.Cancel = true;

            var errError = MonitorErrorsBuffer.AddError(eErrorStatus.General, "Monitor version is expired", description);

            base.OnApplicationExpired(e);
        }

        protected override void OnBeforeLoadConfiguration() {
            base.OnBeforeLoadConfiguration();

            MonitorStatus = eMonitorStatus.Logged;
        }

        protected override async Task OnAfterConfigurationLoad() {
            await base.OnAfterConfigurationLoad();

            // The local monitor entry is captured only after the base class has finished loading,
            // so the model already holds the loaded configuration.
            Config = ServiceMonitorInfo.FindLocalMonitor(ConsoleEngine.MonitorClientsComponent.Model);

            MonitorStatus = eMonitorStatus.ConfigurationLoaded;
        }

        protected override void OnConfigurationLoadFailure(Exception exp, string err) {
            TraceLoginEvent("Loading configuration failed - " + err);

            var errError = MonitorErrorsBuffer.AddError(eErrorStatus.General, "Load Configuration Error", err);

            // this method will be called if some errors occurred during configuration loading.
            // we will allow the user to re-login or renew session if log-off                            
            AllowRetryLogin = exp is not MonitorNotInConfigurationException;
            CurrentSession.SessionContext.recoverLoginMode = AllowRetryLogin;
            MonitorStatus = eMonitorStatus.Loggedoff;

            // complete the login wait handle which will except in the LoginArgs.ThrowExceptionIfNeeds
            CancelLogin(exp);
        }

        protected override async Task OnSuccessfullLogin() {
            await base.OnSuccessfullLogin();

            // check if there are still errors related with login
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Proxy);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.TrustError);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Certificates);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Login);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.Configuration);
            MonitorErrorsBuffer.RemoveByType(eErrorStatus.AdvancedMode);

            LoginArgs.Set();
        }

        protected override void OnCancelLogin() {
            base.OnCancelLogin();

            // Releases the wait in Login's finally block for a cancelled login.
            LoginArgs.Set();
        }

        protected override async Task PerformSelfConfigurationIfRequired() {
            await EnsureMonitorInConfiguration();
        }

        /// <summary>
        /// Makes sure the local monitor is in the configuration, adding it through the installer
        /// when it is absent. Then, unless the capacity was set manually or is above 4000, it
        /// recomputes the node capacity from processor count and RAM and saves it.
        /// </summary>
        private async Task EnsureMonitorInConfiguration() {
            log.Info("EnsureMonitorInConfiguration - start, client = " + CurrentSession.IdentityContext.AccountContext.LoginName);
            var monitorClient = ServiceMonitorInfo.FindLocalMonitor(this.ConsoleEngine.MonitorClientsComponent.Model);

            // Only logged. The existing entry is still used for the capacity step below.
            if (monitorClient != null && _monitorInstaller.ShouldBeInstalled()) {
                TraceLoginEvent("Control Monitor Service already exist in configuration.");
                log.Error("EnsureMonitorInConfiguration - Control Monitor Service already exist in configuration.");
            }
            else if (monitorClient == null) {
                // Monitor service is not in configuration, we should add it. 
                TraceLoginEvent("Monitor was not found in configuration.");

                var addedMonitor = await _monitorInstaller.AddMonitorToConfiguration(CurrentSession.OrganizationContext.Organization, TraceLoginEvent);
                monitorClient = MonitorClientsModelExtensions.ToModel(addedMonitor);

                if (monitorClient != null) {
                    TraceLoginEvent("Monitor auto setup has completed");
                }
            }

            // Reached when the monitor was neither found nor added. The exception stops the login,
            // and OnConfigurationLoadFailure then refuses retries for it.
            if (monitorClient == null) {
                OnMonitorNotFoundInConfiguration();
                var error = GetMonitorNotInConfigurationError();
                log.Error($"EnsureMonitorInConfiguration - " + error);
                throw new MonitorNotInConfigurationException(error);
            }

            // Update monitor capacity if required:
            if (!monitorClient.ManuallyConfiguredCapacity && monitorClient.ClusterNodeCapacity <= MaxAutomaticCapacity) {
                // if the capacity can be calculated automatically, calculate it and assign to the node
                var capacityProvider = ServiceDirector.GetService<ICapacityProvider>();
                var numberOfCores = Environment.ProcessorCount;
                var ramInGB = apiProcess.GetTotalRamInGB();
                var calculatedCapacity = capacityProvider.GetNodeCapacity(numberOfCores, ramInGB);

                // A new model is built from the existing entry's fields with only the capacity
                // replaced, then saved through the clients component.
                var capacity = new MonitorClientModel(monitorClient.ServrFQDN,
                    monitorClient.DomainFQDN,
                    monitorClient.PublicDNSName,
                    monitorClient.NetBios,
                    monitorClient.Port,
                    monitorClient.ClientId,
                    monitorClient.OrganizationId,
                    monitorClient.OrganizationName,
                    monitorClient.ClusterSite,
                    calculatedCapacity,
                    monitorClient.ClusterTemplate,
                    monitorClient.IsMspMode,
                    false, false);

                await ConsoleEngine.MonitorClientsComponent.UpdateMonitorClient(capacity, false, false);
            }
        }

        #region Configuration
        protected override void InitEvents() {
            base.InitEvents();
            // Each handler added here is removed in ClearEvents. Both methods must keep the same
            // handler list so no subscription outlives the provider.
            ConsoleEngine.PublicConfigurationPublisher.PublishFailed += PublicConfigurationPublisher_PublishFailed;
            monitorClientsComponent.MonitorClientsDeleted += MonitorClientsComponent_MonitorClientsDeleted;
        }

        /// <summary>
        /// Try cancels the publish in the event handler
        /// </summary>
        private void PublicConfigurationPublisher_PublishFailed(object obj, CalnoRix.Configuration.Events.PublishFailedEventArgs e) {
            // A failed public configuration publish is never retried for the monitor.
            e.TryAgain = false;
        }

        protected override void ClearEvents() {
            base.ClearEvents();
            ConsoleEngine.PublicConfigurationPublisher.PublishFailed -= PublicConfigurationPublisher_PublishFailed;
            monitorClientsComponent.MonitorClientsDeleted -= MonitorClientsComponent_MonitorClientsDeleted;
        }

        #endregion

        #region IMonitorLogonController Members
        public eMonitorStatus MonitorStatus { get; set; }

        public bool AllowRetryLogin { get; set; }

        public bool IsOfflineFileRequired { get; set; }

        public MonitorErrorsBuffer? MonitorErrorsBuffer { get; private set; }

        /// <summary>
        /// Looked up again on each read, so it reflects later configuration changes, unlike the
        /// Config snapshot.
        /// </summary>
        public MonitorClientModel? MonitorConfig {
            get {
                return ServiceMonitorInfo.FindLocalMonitor(ConsoleEngine.MonitorClientsComponent.Model);
            }
        }

        public void InvalidateEnvironmentInfo(string domainName) {
            LoginEngine.InvalidateEnvironmentInfo(domainName);
        }

        private Action _retryLogin;
        /// <summary>
        /// Holds a single pending retry action. A later call replaces the earlier one.
        /// </summary>
        public void WhenRetryLoginCalled(Action action) {
            _retryLogin = action;
        }

        /// <summary>
        /// A retry runs at most once per registration, and only while AllowRetryLogin is true. The
        /// action is cleared before it runs, so a new one registered during the call is kept.
        /// </summary>
        public void RetryLogin() {
            if (!AllowRetryLogin) return;

            var action = _retryLogin;
            _retryLogin = null;
            action?.Invoke();
        }


        #endregion

        #region Methods

        /// <summary>
        /// Returns false only when the registry names an advanced-mode certificate that is empty or
        /// missing from the LocalMachine personal store; the login is cancelled first. If the
        /// registry value is absent, or an exception is logged, it returns true with no
        /// certificate.
        /// </summary>
        private bool HandleAdvancedAuthenticationMode(out string thumbprint, out X509Certificate2 certificate) {
            thumbprint = string.Empty;
            certificate = null;
            log.Debug("Start HandleAdvancedAuthenticationMode in MonitorPublicCloudSessionProvider");
            try {
                if(GetAdvancedModeFromRegistry(out thumbprint)) {
                    if (string.IsNullOrEmpty(thumbprint) || !GetCertificateByThumbprint(thumbprint, out certificate)) {
                        log.Debug("HandleAdvancedAuthenticationMode - thumbprint is empty or certificate not available");
                        CancelLoginAndShowTenantNotExistsClientError();
                        return false;
                    }
                }
            } catch (Exception ex) {
                log.Error(string.Format("Error in HandleAdvancedAuthenticationMode, error = {0}", ex));
            }

            return true;
        }

        /// <summary>
        /// Cancels with no exception and marks the failure as an advanced login failure, which
        /// Login's finally block reports.
        /// </summary>
        private void CancelLoginAndShowTenantNotExistsClientError() {
            CancelLogin(null);
            LoginArgs.AdvancedLoginFailed = true;
        }

        private bool GetCertificateByThumbprint(string thumbprint, out X509Certificate2 certificate) {
            certificate = null;
            log.Debug("Start GetCertificateByThumbprint in MonitorPublicCloudSessionProvider");
            try {
                // Searches the LocalMachine personal store. When more than one certificate
                // matches, the first is used.
                List<X509Certificate2> certificates = CertificateManager.ReadCertificateFromStore(thumbprint, X509FindType.FindByThumbprint, StoreName.My, StoreLocation.LocalMachine);
                if (certificates != null && certificates.Count > 0) {
                    certificate = certificates.First();
                    log.Debug("Start GetCertificateByThumbprint  - read certificate with thumbprint = " + thumbprint + ", successfully");
                    return true;
                }
            } catch (Exception ex) {
                log.Error(string.Format("Error in GetCertificateByThumbprint, error = {0}", ex));
            }

            return false;
        }

        /// <summary>
        /// True only when the value exists under the monitor service key, with its text as the
        /// thumbprint. A missing key, a missing value or a read error gives false.
        /// </summary>
        private bool GetAdvancedModeFromRegistry(out string thumbprint) {
            thumbprint = string.Empty;
            bool success = false;

            log.Info("Start GetAdvancedModeFromRegistry in MonitorPublicCloudSessionProvider");

            try
            {
                using (RegistryKey key = Registry.Users.OpenSubKey(MONITOR_SERVICE_KEY))
                {
                    if (key != null)
                    {
                        if (key.GetValue(ADVANCED_MODE_CERTIFICATE_VALUE) != null)
                        {
                            object value = key.GetValue(ADVANCED_MODE_CERTIFICATE_VALUE);
                            thumbprint = value.ToString();
                            success = true;

                            log.Info("HandleAdvancedAuthenticationMode - read registry AdvancedModeCertificate succeeded");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(string.Format("Error reading the advanced mode key from registry, error = {0}", e));
            }

            return success;
        }

        /// <summary>
        /// Asks the service synchronously for the organization configuration as a new MSP user. The
        /// request carries a claim signed with the given certificate and the tenant's environment
        /// hash instead of the local one. The response is not used.
        /// </summary>
        public void CreateTrust(OrganizationInfo selectedOrgInfoByNewMspUser, 
                EnvironmentInfo environmentInfoOfTenant, 
                X509Certificate2? certificate) {
            GetConfigurationRequest request = BuildGetConfigurationRequest(selectedOrgInfoByNewMspUser, certificate);
            request.NewMspUser = true;
            request.oEnvironmentHashInfo = new EnvironmentHashInfo(environmentInfoOfTenant);
            LoginEngine.Connect();

            LoginEngine.Client.GetOrganizationConfiguration(request);
        }

        protected override void SaveLoginConfiguration() {
            // The monitor saves its login configuration with a null argument.
            SaveLoginConfigurationInternal(null);
        }
        #endregion
    }
}
