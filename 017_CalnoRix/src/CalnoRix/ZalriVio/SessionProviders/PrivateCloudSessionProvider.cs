/*
 * Connects the console to a private-cloud user-management (UM) web service and keeps its login,
 * check-in, license and organization state in step with it. A handshake service on the current
 * logon server supplies the UM service URL, which ValidateUMUrl caches in _UMServerURL until a
 * server change clears it. Every UM call follows the same pattern: resolve the URL, set Url and
 * Credentials on the shared _umPrivateClient, send the request, turn an in-band oException into a
 * FaultException, and record the outcome in an OperationResponse. When CheckCertificateExceptions
 * accepts a certificate or proxy error, the same call is repeated. StartOperation runs queued
 * operations by PrivateOperationType, either on the caller's thread or on a new thread when a
 * callback is given.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums.Localization;
using ZalriVio.WCFConnector.Engines;
using LibUserManagement.DataContracts.License;
using LibUserManagement.DataContracts.User;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Chat;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Core.Services;
using CalnoRix.Core.CalnoRix.Crypto;
using CalnoRix.General;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using UserManagement.CheckInData;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.Exceptions;
using UserManagement.ScreenShotRestrictionLevel;
using CalnoRix.UMPrivateCloud.Lib.Client;
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.UMPrivateCloud.Lib.Data.Redirect;

#endregion

namespace CalnoRix.ZalriVio.SessionProviders
{
    /// <summary>
    /// The handshake client, the UM client, _cridentials and _UMServerURL are single instances
    /// shared by every operation. That includes operations that StartOperation runs on their own
    /// threads.
    /// </summary>
    public class PrivateCloudSessionProvider : ZalriVioSessionProvider, ICOPSolveSessionProvider
    {
        protected const string TenantDomainKey = "IsTenantDomainMode";
        protected const string TenantDomainIdentityKey = "TenantDomain";
        protected const string PrivateCloudRegistry = @"HKEY_USERS\S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\";
        private SessionEncryptorAdapter _sessionEncriptAdapter;
        private PrivateOrganizationEncryptor _orgEncryptor;
        private HandshakePrivateCloudClient _serviceClient;
        private UMPrivateCloudClient _umPrivateClient;
        private string _UMServerURL;
        private ScreenShotRestrictionObject _screenShotRestrictionObject;
        /// <summary>
        /// Time of the last successful (or fault-answered) UM call. It starts at DateTime.MinValue,
        /// so PassedTimeFromLastCheckInSucceded is true until the first success.
        /// </summary>
        private DateTime lastSuccessfullConnectionTime;
        /// <summary>
        /// Loaded once in the constructor. SetServer and SetServers replace only its LogonServers
        /// array.
        /// </summary>
        public CloudMetadata CloudMetadata;
        private bool _isVMwareCustomer;
        /// <summary>
        /// NeedsToChangeServer uses a strict &gt;, so the server is switched only on the third
        /// consecutive failed check-in (3 &gt; 2).
        /// </summary>
        private const int MaxConnectionRetries = 2;
        /// <summary>
        /// Counts consecutive failed check-ins. It goes up on each failure in PerformCheckInOnCloud
        /// and returns to 0 on a successful check-in or after a server switch.
        /// </summary>
        private int _failedConnectionsAttempts;
        public PrivateCloudSessionProvider(paConsoleEngine engine) : base(engine)
        {
            ConsoleEngine = engine;
            _sessionEncriptAdapter = new SessionEncryptorAdapter();
            _serviceClient = new HandshakePrivateCloudClient();
            _umPrivateClient = new UMPrivateCloudClient();
            CloudMetadata = CloudMetadataProvider.Provider.GetCloudMetadata();
            ConsoleEngine = engine;
            _screenShotRestrictionObject = new ScreenShotRestrictionObject();
            // Registered under the string key "screenshotRestrictionObject". Code that reads it
            // from the instruction factory must use exactly this key.
            InstructionFactory.CreateFactory().StoreObject( "screenshotRestrictionObject" ,_screenShotRestrictionObject);
            WebServicesController.Controller.ServiceCredentials = _cridentials;
        }

        #region Login & singIn

        /// <summary>
        /// Created in InitComponents and disposed in OnDisposing. The setter is private, so only
        /// this class replaces it.
        /// </summary>
        private LogInEngine _loginEngine;

        public LogInEngine LoginEngine 
        {

            get { return _loginEngine; }

            private set { _loginEngine = value; }

        }

     
        /// <summary>
        /// Set to Online by a successful application or service-user login and to Offline by a
        /// successful logoff. SetOrganizationConfiguration sends nothing unless this is Online.
        /// </summary>
        private OnlineStatus _loginMode;

        public OnlineStatus LoginMode
        {
            get => _loginMode;
            set => _loginMode = value;
        }

        /// <summary>
        /// Written by RaiseApplicationExpired from the fault details of an expired-application
        /// error.
        /// </summary>
        private NewVersionInfo _newVersion;

        public NewVersionInfo NewVersion
        {
            get => _newVersion;
            set => _newVersion = value;
        }

        /// <summary>
        /// Attached to both the handshake and UM clients before every call, and mirrored into
        /// WebServicesController.Controller whenever it changes.
        /// </summary>
        private NetworkCredential _cridentials = CredentialCache.DefaultNetworkCredentials;
        /// <summary>
        /// Captured once when the instance is created and sent as AppVersion in most requests.
        /// </summary>
        private string _appVersion = Utils.Version.ToString();
        private string _handshakeUrlFormat = "https://{0}/HandshakeService/HandshakePrivateCloudService.asmx";

        public void SetNetworkCredentials(string userName, string password)
        {
            string[] parts = userName.Split( '\\' );
            if (parts.Length < 2)
            {
                _cridentials = new NetworkCredential(userName, password);
            }
            else
            {
                _cridentials = new NetworkCredential(parts[1], password, parts[0]);
            }
            WebServicesController.Controller.ServiceCredentials = _cridentials;
        }

        /// <summary>
        /// Replaces the credentials object as given, including null, and mirrors it to the
        /// controller.
        /// </summary>
        public void SetNetworkCredentials(NetworkCredential creds)
        {
            _cridentials = creds;
            WebServicesController.Controller.ServiceCredentials = _cridentials;
        }


        public string GetNetworkUserName()
        {
            return _cridentials != null && !String.IsNullOrEmpty(_cridentials.UserName)
                ? string.Format( "{0}\\{1}", _cridentials.Domain, _cridentials.UserName )
                : null;
        }


        /// <summary>
        /// Clearing the cached URL forces the next ValidateUMUrl to run the handshake again against
        /// the new server.
        /// </summary>
        public void  SetServer(string serverName)
        {
            CloudMetadata.LogonServers = new[] { serverName };
            _UMServerURL = null;
        }
        /// <summary>
        /// Same as SetServer for several servers. The list is copied to an array, and a null list
        /// throws.
        /// </summary>
        public void SetServers(List<string> servers)
        {
            CloudMetadata.LogonServers = servers.ToArray();
            _UMServerURL = null;
        }

        /// <summary>
        /// The login engine is built only after base initialization. TraficSourceID is set only
        /// when Utils.FileComment is valid, while AppVersion is always set.
        /// </summary>
        protected override void InitComponents()
        {
            base.InitComponents();
            LoginEngine = new LogInEngine(this);
            if (Utils.FileComment.IsValid)
                LoginEngine.TraficSourceID = Utils.FileComment.HashId;
            LoginEngine.AppVersion = Utils.Version.ToString();
        }

        /// <summary>
        /// Base disposal runs first. The engine is read into a local so the null check and Dispose
        /// act on the same instance.
        /// </summary>
        protected override void OnDisposing(bool @managed)
        {
            base.OnDisposing( managed );
            LogInEngine eng = LoginEngine;
            if (eng != null)
                eng.Dispose();
        }

        /// <summary>
        /// Asks the handshake service on the director's current logon server for the UM URL. The
        /// sUrl it returns is itself a format string whose {0} is filled with the server name. On
        /// failure, ReAttemptGetUmServiceUrl advances to the next server and calls back into this
        /// method, so the two recurse until a server answers, the director has no attempts left, or
        /// an exception escapes.
        /// </summary>
        private string GetUMServiceUrl()
        {
            log.Debug( "GetUMServiceUrl() ENTER" );
            string handshakeUrl = null;
            string workingUMUrl = null;
            string umUrl = string.Empty;

            // The director holds the logon server list and the current index. GetLogonServer,
            // SetNextServerIndex and ResetLogonServer all act on this shared object.
            var director = CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director;

            try
            {
                string loginServer = director.GetLogonServer();
                handshakeUrl = string.Format(_handshakeUrlFormat, loginServer);
                log.Debug("GetUMServiceUrl()  loginServer = '" + loginServer + "'   handshakeUrl = '" + handshakeUrl + "'");
                // Url and Credentials are set on each lookup, because the server can change
                // between lookups.
                _serviceClient.Url = handshakeUrl;
                _serviceClient.Credentials = _cridentials;
                var redirectRequest = new PrivateRedirectRequest
                                          {
                                              AppVersion = _appVersion
                                          };
                workingUMUrl = string.Format(_serviceClient.GetWcfURL( redirectRequest ).sUrl, loginServer);
                log.Debug( "Connection SUCCESS  to  handshakeService at " + loginServer);
            }
            catch (LoginServerMissingException)
            {
                // A missing logon server is rethrown at once with no retry. ApplicationLogin and
                // ServiceUserLogin turn it into ConnectionFailure.
                throw;
            }
            catch (WebException webEx)
            {
                // On a network failure the next server is tried. The original WebException is
                // thrown only when no other server produced a URL.
                log.Error("Error during GetServiceUrl - WebException.", webEx);
                umUrl = ReAttemptGetUmServiceUrl(director);
                if (umUrl == null)
                    throw webEx;
            }
            catch (FaultException<ErrorParameters> errParameters)
            {
                log.Error("Error during GetServiceUrl - FaultException.", errParameters);
                // Error code 13 is handled apart from other service faults. If no other server
                // answers, the logon server is reset and the application-expired path runs, which
                // forces a logoff. That path rethrows only when args.Cancel is true; otherwise
                // this method returns null.
                if (errParameters.Detail.ErrorCode == 13)
                {
                    umUrl = ReAttemptGetUmServiceUrl(director);
                    if (umUrl == null)
                    {
                        director.ResetLogonServer( );
                        RaiseApplicationExpired( errParameters );
                    }
                }
                else
                {
                    // Any other service fault gets the same next-server retry and is rethrown when
                    // none is left.
                    umUrl = ReAttemptGetUmServiceUrl(director);
                    if (umUrl == null)
                        throw errParameters;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during GetServiceUrl - Exception.", ex);
                IWebServicesController controller = WebServicesController.Controller;
                // On a pending certificate error, the controller is asked to approve it. Approval
                // restarts the whole lookup on the same server and returns its result. A refusal
                // tries another server and throws an "untrusted address" exception when none is
                // left.
                if (controller != null && controller.IsCertificateError)
                {
                    if (controller.ApproveCertificateError())
                    {
                        umUrl = GetUMServiceUrl();
                        return umUrl;
                    }

                    umUrl = ReAttemptGetUmServiceUrl(director);
                    if (umUrl == null)
                        throw new Exception(string.Format("Address {0} is not trusted. Certificate error.", handshakeUrl));
                }
                // Every other error, or a certificate branch that found a URL, goes through the
                // retry once more. With nothing left, the error is wrapped in a general exception.
                umUrl = ReAttemptGetUmServiceUrl(director);
                if (umUrl == null)
                    throw new Exception("An error occurred while getting the user management service URL from the handshake service.", ex);
            }
            finally
            {
                // Runs on success and on every handled failure. A URL found by a retry becomes the
                // return value only when the first attempt produced none.
                if (string.IsNullOrEmpty(workingUMUrl) && !string.IsNullOrEmpty(umUrl))
                    workingUMUrl = umUrl;
            }

            return workingUMUrl;
        }


        /// <summary>
        /// While the selector reports attempts remaining, this advances the server index and runs
        /// the full lookup again. With none left it returns null. The logon server is reset only
        /// when the director did not hold multiple server entries. If the director does not
        /// implement IPrivateCloudServerSelector, the property access throws, and the catch resets
        /// and rethrows.
        /// </summary>
        private string ReAttemptGetUmServiceUrl(IZalriVioCloudServicesDirector director)
        {
            log.Debug( "ReAttemptGetUmServiceUrl() : ENTER" );
            bool wasMultipleEntries = false;
            try
            {
                var _director = director as IPrivateCloudServerSelector;
                wasMultipleEntries = _director.IsMultipleServerEntries;
   
                if (_director.ConnectionAttemptsAvailable > 0)
                {
                    _director.SetNextServerIndex( );
                    var nextServer = GetUMServiceUrl();
                    log.Debug( "ReAttemptGetUmServiceUrl() :   nextServer = " + nextServer );
                    return  nextServer;
                }
                else
                {
                    log.Debug( "ReAttemptGetUmServiceUrl() :   nextServer = null  since  ConnectionAttemptsAvailable = 0" );
                }

                if (!wasMultipleEntries)
                    director.ResetLogonServer( );
                
                return null;
            }
            catch (Exception e)
            {
                log.Debug( string.Format( "ReAttemptGetUmServiceUrl() :  exception=  {0}", e ) );
                if (!wasMultipleEntries)
                    director.ResetLogonServer( );
                throw;
            }
        }


        /// <summary>
        /// Has no body, so calling Login on this provider does nothing. Application login runs
        /// through DoLoginOperation or through StartOperation with ApplicationLogin.
        /// </summary>
        public override void Login(ZalriVioSession session)
        {
        }

        /// <summary>
        /// Passes the current global edition flag. The response is discarded, so results show only
        /// through side effects such as LoginMode, license state and console edition flags.
        /// </summary>
        protected virtual void DoLoginOperation()
        {
            var response = ApplicationLogin( ConsoleEdition.IsConsoleInCuForVMwareHorizonMode );
        }

        /// <summary>
        /// Resolves the UM URL, then sends an application-login request. On success it stores
        /// license info, sets LoginMode to Online, applies session parameters and validates license
        /// flags. Inner catches record call failures in the response. Outer catches mark
        /// URL-resolution failures as connection failures, except that HTTP 401 is reported as
        /// NotManagerAdmin. An accepted certificate or proxy error repeats the whole call.
        /// </summary>
        protected virtual OperationResponse ApplicationLogin(bool isVMWare)
        {
            log.Debug( "===>   ApplicationLogin(...)");
            OperationResponse response = new OperationResponse();

            try
            {
                // Kept so that later check-in requests send the same flag that was used at login.
                _isVMwareCustomer = isVMWare;
                ValidateUMUrl();

                PrivateApplicationLoginResponse ret = null;
                try
                {
                     _umPrivateClient.Url = _UMServerURL;
                    log.Debug( "===>   ApplicationLogin(...)   _UMServerURL = " + _UMServerURL );
                    _umPrivateClient.Credentials = _cridentials;

                    Guid userId = Guid.Empty;
                    string orgId = String.Empty;
                    // A failure to read the account only logs which link in
                    // ConsoleEngine.CurrentAccount was null. Login continues regardless.
                    try
                    {
                        userId = ConsoleEngine.CurrentAccount.UserId;
                    }
                    catch
                    {
                        bool isConsoleEngineNULL = ConsoleEngine == null;
                        bool isCurrentAccountNULL = ConsoleEngine?.CurrentAccount == null;
                        bool isUserIdNULL = (ConsoleEngine?.CurrentAccount.UserId == null);
                        log.Error( string.Format( "ApplicationLogin  FAILED to set userId:  isConsoleEngineNULL = {0}  isCurrentAccountNULL = {1} isUserIdNULL = {2}", isConsoleEngineNULL, isCurrentAccountNULL, isUserIdNULL ) );
                    }

                    try
                    {
                        // Reading the organization id is guarded the same way, so a missing engine
                        // or configuration never aborts the login.
                        orgId = LoginEngine.Configuration.sOrgId;
                    }
                    catch
                    {
                        bool isLoginEngineNULL = LoginEngine == null;
                        bool isConfigurationNULL = LoginEngine?.Configuration == null;
                        bool isOrgIdNULL = LoginEngine?.Configuration?.sOrgId == null;
                        log.Error( string.Format( "ApplicationLogin  FAILED to set userId:  isLoginEngineNULL = {0}  isConfigurationNULL= {1}  isOrgIdNULL= {2} ", isLoginEngineNULL, isConfigurationNULL, isOrgIdNULL ) );
                    }

                    var request = new PrivateApplicationLoginRequest
                                      {
                                          AppVersion = _appVersion,
                                          sTraficSourceID = Utils.FileComment.HashId,
                                          IsVMWareCustomer = isVMWare
                                      };

                    ret = _umPrivateClient.ApplicationLogin( request );
                    // License info is applied before CheckBaseResponseException. It is therefore
                    // stored even when the response carries a service error.
                    ConsoleEngine.RestrictionsManager.SetLicenseInfo( ret.LicenseInfo );
                    CheckBaseResponseException( ret );
                    response.Success = true;
                    LoginMode = OnlineStatus.Online;
                    // Empty in this class and virtual, so subclasses can read more from the login
                    // response after LoginMode is set.
                    ApplySessionParameters( ret );
                }
                catch (WebException ex)
                {
                    // When certificate approval or proxy handling accepts the error, the method
                    // calls itself and returns that result instead of recording the failure.
                    if (CheckCertificateExceptions( ex ))
                        return ApplicationLogin(isVMWare);
                    ExceptionHandle( ex, true, ref response );
                }
                catch (Exception ex)
                {
                    response.OnError( ex );
                }
                // Runs after both success and recorded failures, so ret may be null here.
                FireNotifyMsgToUser( ret );
                response.Response = ret;
            }
            catch (LoginServerMissingException)
            {
                // The handshake found no logon server, so the failure is a connection failure with
                // no error description.
                response.ConnectionFailure = true;
            }
            catch (Exception ex)
            {
                response.ConnectionFailure = true;
                response.ErrorDescription = sxDebug.GetRecursiveException( ex );
                // An HTTP 401 from the handshake or URL lookup means the credentials were refused.
                // It is reported as NotManagerAdmin and not as a connection failure.
                if (ex is WebException)
                {
                    var wEx = ex as WebException;
                    HttpWebResponse wRes = wEx.Response as HttpWebResponse;
                    if (wRes != null && wRes.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        response.ConnectionFailure = false;
                        response.ErrorType = UserManagementErrors.NotManagerAdmin;
                    }
                }
            }

            // Only a successful login refreshes the last-success time and applies license flags.
            // Failed responses leave global edition state untouched.
            if (response.Success)
            {
                lastSuccessfullConnectionTime = DateTime.Now;
                ValidateLicenseLogin( response );
            }

            return response;
        }

        /// <summary>
        /// Applies the license flags from the login response to global console state, in this
        /// order: edition mode, Solve entries, screenshot instructions, browser-URL entries. A
        /// missing or differently typed response is logged and nothing changes.
        /// </summary>
        protected void ValidateLicenseLogin(OperationResponse response)
        {
            log.Debug( "ValidateLicenseLogin ENTER" );

            PrivateApplicationLoginResponse ret = response.Response as PrivateApplicationLoginResponse;

            if (ret == null)
            {
                log.Error( "ConsolePrivateCloudSessionProvider ValidateLicenseLogin failed:  loginResponse == null" );
                return;
            }

            log.Debug( string.Format( "IsVMwareCustomer='{0}  'DisableGetSessionScreenshot= '{1}'  DisableActiveAppBrowserUrl= '{2}'", ret.IsVMwareCustomer, ret.LicenseInfo.DisableGetSessionScreenshot, ret.LicenseInfo.DisableActiveAppBrowserUrl ) );

            ValidateVMwareCustomer( ret.IsVMwareCustomer );
            ValidateSolve( ret.LicenseInfo.IsIgnoreSolVE );
            ValidateGetSessionScreenshot( ret.LicenseInfo.DisableGetSessionScreenshot );
            ValidateDisableActiveAppBrowserUrl( ret.LicenseInfo.DisableActiveAppBrowserUrl );
        }

        /// <summary>
        /// Only removes entries. A later false value does not restore entries already removed.
        /// </summary>
        protected void ValidateSolve(bool IsIgnoreSolVE)
        {
            if (IsIgnoreSolVE)
            {
                SecurityPolicyFactory.Instance.RemoveSolveEntries( );
            }
        }

        /// <summary>
        /// Overwrites the global edition flag with the server's answer. Later ApplicationLogin runs
        /// started by StartOperation read this value back.
        /// </summary>
        protected void ValidateVMwareCustomer(bool isVMwareCustomer)
        {
            ConsoleEdition.IsConsoleInCuForVMwareHorizonMode = isVMwareCustomer;
            log.Debug( string.Format( "ValidateVMwareCustomer:   ConsoleEdition.IsConsoleInCuForVMwareHorizonMode = {0}", ConsoleEdition.IsConsoleInCuForVMwareHorizonMode ) );
        }

        /// <summary>
        /// The global DisableGetSessionScreenshot flag is always written, but instructions are
        /// removed only when it is true. A later false does not re-add them.
        /// </summary>
        protected void ValidateGetSessionScreenshot(bool isDisableGetSessionScreenshot)
        {
            log.Info( String.Format( "DisableGetSessionScreenshot: {0}", isDisableGetSessionScreenshot ) );
            ConsoleEdition.DisableGetSessionScreenshot = isDisableGetSessionScreenshot;

            if (isDisableGetSessionScreenshot)
            {
                log.Debug( "ConsolePrivateCloudSessionProvider: BEFORE RemoveGetSessionScreenshotInstructions()" );
                InstructionFactory.CreateFactory( ).RemoveGetSessionScreenshotInstructions( );
                log.Debug( "ConsolePrivateCloudSessionProvider: AFTER RemoveGetSessionScreenshotInstructions()" );
            }
        }

        /// <summary>
        /// Removes browser URL and window title entries from the security policy only when
        /// disabled. Nothing is restored on false.
        /// </summary>
        protected void ValidateDisableActiveAppBrowserUrl(bool isDisableActiveAppBrowserUrl)
        {
            if (isDisableActiveAppBrowserUrl)
            {
                SecurityPolicyFactory.Instance.RemoveBrowserURLAndWindowsTitleEntries( );
                log.Debug( "ConsolePrivateCloudSessionProvider: AFTER RemoveBrowserURLAndWindowsTitleEntries()" );
            }
        }

        /// <summary>
        /// Empty hook called from ApplicationLogin after LoginMode is set to Online.
        /// </summary>
        protected virtual void ApplySessionParameters(PrivateApplicationLoginResponse ret)
        {
        }

        /// <summary>
        /// The organization configuration is sent before the base success handling.
        /// SetOrganizationConfiguration passes no callback, so the request finishes on this thread
        /// before the await.
        /// </summary>
        protected override async Task OnSuccessfullLogin()
        {
            SetOrganizationConfiguration();
            await base.OnSuccessfullLogin();
        }

        /// <summary>
        /// Builds a PrivateSetOrgConfigRequest from OrgConfigInfo and the login state and sends it
        /// synchronously. Nothing is sent without config, when not Online, or in
        /// ConfigurationMode.None. The request holds the same OrgConfigInfo object, so each change
        /// below updates both the local config and the request.
        /// </summary>
        private void SetOrganizationConfiguration()
        {
            log.Debug( "Start Set Organization Configuration operation" );
            if (OrgConfigInfo == null || LoginMode != OnlineStatus.Online || OrgConfigInfo.eConfigurationMode == ConfigurationMode.None)
                return;
            // With cloud service in use, a published configuration marks the organization as
            // having a shared configuration.
            if (LoginStateObject.UseCloudService)
            {
                if (LoginStateObject.PublishedConfiguration)
                    OrgConfigInfo.HasSharedConfig = true;

            }

            var req = new PrivateSetOrgConfigRequest
                                                    {
                                                        OrgId = CurrentSession.OrganizationContext.Organization.OrganizationId,
                                                        OrgConfigInfo = OrgConfigInfo,
                                                        SetConfigOwner = LoginStateObject.PublishedConfiguration,
                                                        SetHasSharedConfig = LoginStateObject.PublishedConfiguration
                                                    };



            if (ConfigurationManager != null)
            {
                if (ConfigurationManager.HasCustomSecurityPolicy != OrgConfigInfo.IsSecuredOrg)
                {
                    req.OrgConfigInfo.IsSecuredOrg = OrgConfigInfo.IsSecuredOrg = ConfigurationManager.HasCustomSecurityPolicy;
                    req.SetIsSecuredOrg = true;

                    if (OrgConfigInfo.IsSecuredOrg)
                    {
                        if (string.IsNullOrEmpty(OrgConfigInfo.MinAppVersion) || Utils.CompareVersions(OrgConfigInfo.MinAppVersion, "2.0.0.0") < 0)
                        {
                            OrgConfigInfo.MinAppVersion = "2.0.0.0";
                            req.SetMinAppVersion = true;
                        }
                    }
                }
            }

            // A new organization using cloud service without a published configuration is set to
            // UseCloudService. An existing UseCloudService organization that publishes its
            // configuration is switched to UsePrivateCloudOwnService. All other cases leave
            // SetCloudServicePolicy false.
            if (CurrentSession.SessionContext.IsSelectedOrgNew && LoginStateObject.UseCloudService && !LoginStateObject.PublishedConfiguration)
            {
                req.SetCloudServicePolicy = true;
                req.OrgConfigInfo.eServicePolicy = ServicePolicy.UseCloudService;
            }
            else
            {
                if (OrgConfigInfo.eServicePolicy == ServicePolicy.UseCloudService)
                {
                    if (LoginStateObject.PublishedConfiguration)
                    {
                        req.SetCloudServicePolicy = true;
                        req.OrgConfigInfo.eServicePolicy = ServicePolicy.UsePrivateCloudOwnService;
                    }
                }
            }

            StartOperation( PrivateOperationType.SetOrganizationConfiguration, req, null );
            log.Debug( "After send Set Organization Configuration request" );
        }

        /// <summary>
        /// Same pattern as ApplicationLogin, for a monitor service account identified by computer
        /// name, creating user and organization. It sets Online and the last-success time, but does
        /// not store license info or validate license flags. A 401 from URL lookup stays a plain
        /// connection failure here.
        /// </summary>
        protected OperationResponse ServiceUserLogin(MonitorMetadata info)
        {
            OperationResponse response = new OperationResponse();

            try
            {
                ValidateUMUrl();
                PrivateServiceUserLoginResponse ret = null;
                try
                {
                    _umPrivateClient.Url = _UMServerURL;
                    _umPrivateClient.Credentials = _cridentials;
                    var req = new PrivateServiceUserLoginRequest
                                  {
                                      AppVersion = _appVersion,
                                      sTraficSourceID = Utils.FileComment.HashId,
                                      ComputerName = info.ComputerName,
                                      CreatingUserId = info.CreatingMonitorUserId,
                                      OrganizationId = info.OrgId
                                  };
                    ret = _umPrivateClient.ServiceUserLogin( req );
                    CheckBaseResponseException( ret );
                    response.Success = true;
                    LoginMode = OnlineStatus.Online;
                }
                catch (WebException ex)
                {
                    if (CheckCertificateExceptions( ex ))
                        return ServiceUserLogin(info);
                    ExceptionHandle( ex, true, ref response );
                }
                catch (Exception ex)
                {
                    response.OnError( ex );
                }
                FireNotifyMsgToUser( ret );
                response.Response = ret;
            }
            catch (LoginServerMissingException)
            {
                response.ConnectionFailure = true;
            }
            catch (Exception ex)
            {
                response.ConnectionFailure = true;
                response.ErrorDescription = sxDebug.GetRecursiveException( ex );
            }
            if (response.Success)
                lastSuccessfullConnectionTime = DateTime.Now;
            return response;
        }

        /// <summary>
        /// Lazily resolves and caches the UM URL, and every UM operation calls it first. The cache
        /// is cleared by SetServer, SetServers and a server switch after failed check-ins. A null
        /// lookup result leaves the cache empty, so the next call tries the handshake again.
        /// Exceptions from the lookup reach the caller.
        /// </summary>
        private void ValidateUMUrl()
        {
            if (string.IsNullOrEmpty( _UMServerURL ))
            {
                _UMServerURL = GetUMServiceUrl();
                log.Debug("ValidateUMUrl()  _UMServerURL = '" + _UMServerURL + "'" );
            }
        }

        /// <summary>
        /// Returns true when the caller should repeat its request. That happens when a pending
        /// certificate error is approved by the controller, or when the controller reports the
        /// error as a proxy error. A refused certificate returns false without the proxy check, and
        /// a missing controller always returns false.
        /// </summary>
        private bool CheckCertificateExceptions(WebException ex)
        {
            IWebServicesController controller = WebServicesController.Controller;
            if (controller == null)
                return false;
            if (controller.IsCertificateError)
            {
                if (controller.ApproveCertificateError())
                {
                    return true;
                }
                return false;
            }
            return controller.CheckIfProxyError(ex);
        }

        /// <summary>
        /// Turns the service's in-band error object into a FaultException&lt;ErrorParameters&gt;.
        /// Callers can then treat service errors through the same catch blocks as transport errors.
        /// </summary>
        private void CheckBaseResponseException(BaseResponse ret)
        {
            if (ret.oException != null)
            {
                throw new FaultException<ErrorParameters>( ret.oException, ret.oException.Message );
            }
        }

        /// <summary>
        /// Records the error and sets ConnectionFailure as requested. An HTTP 401 changes the error
        /// to NoPermittedBuyerMember and clears ConnectionFailure. A WebException without an HTTP
        /// response throws inside the try and is ignored, keeping the first classification.
        /// </summary>
        private void ExceptionHandle(Exception ex, bool connectionFailure, ref OperationResponse response)
        {
            if (response == null)
                response = new OperationResponse();
            response.OnError( ex );
            response.ConnectionFailure = connectionFailure;
            if (ex is WebException)
            {
                try
                {
                    var wEx = ex as WebException;
                    HttpWebResponse wRes = wEx.Response as HttpWebResponse;
                    if (wRes.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        response.ErrorType = UserManagementErrors.NoPermittedBuyerMember;
                        response.ConnectionFailure = false;
                    }
                }
                catch { }
            }
            
        }

        /// <summary>
        /// Copies the new-version info from the fault details and forces a logoff with
        /// NewVersionExsits. The fault is rethrown only when args.Cancel is true after the handler.
        /// </summary>
        private void RaiseApplicationExpired(FaultException<ErrorParameters> errParameters)
        {
            ApplicationExpiredEventArgs args = new ApplicationExpiredEventArgs( errParameters.Detail );
            NewVersion = args.NewVersionInfo;
            OnAppExpired( args );
            if (args.Cancel)
            {
                throw errParameters;
            }
        }

        private void OnAppExpired(ApplicationExpiredEventArgs e)
        {
            FireForceLogoff(LogOffReason.NewVersionExsits);
        }
        #endregion

        #region Log out

        /// <summary>
        /// Hands the session to the base class's BeginLogoffSession.
        /// </summary>
        public override void LogOff(ZalriVioSession session)
        {
            BeginLogoffSession( session );
        }


        /// <summary>
        /// LogoffCompleted is passed as the callback, so the logoff runs on a new thread. The
        /// returned OperationRequest has no Response yet.
        /// </summary>
        public override OperationRequest LogoffFromCloud(ZalriVioSession session, UserAccount account)
        {
            PrivateApplicationLogOffRequest request = new PrivateApplicationLogOffRequest
                                                          {
                                                              UserId = account.UserId,
                                                          };

            return StartOperation( PrivateOperationType.ApplicationLogOff, request, LogoffCompleted );
        }

        /// <summary>
        /// ValidateUMUrl runs outside the try, so a failed URL lookup propagates from here, onto
        /// the operation thread when started with a callback. On success, LoginMode becomes
        /// Offline.
        /// </summary>
        private OperationResponse ApplicationLogOff(PrivateApplicationLogOffRequest request)
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateApplicationLogOffResponse ret = null;
            try
            {
                 _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.ApplicationLogOff( request );
                CheckBaseResponseException( ret );
                response.Success = true;
                LoginMode = OnlineStatus.Offline;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return ApplicationLogOff( request );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            response.Response = ret;
            FireNotifyMsgToUser( ret );
            return response;
        }
        #endregion

        /// <summary>
        /// Private cloud sessions are never renewed. Login is cancelled with an explanatory
        /// exception, and LoginArgs then throws it if required.
        /// </summary>
        public override void RenewSession(ZalriVioSession session)
        {
            CancelLogin(new Exception("Private cloud is not supporting renew session."));
            LoginArgs.ThrowExceptionIfNeeds();
        }

        /// <summary>
        /// Renewal is disabled on every new session and again after a logon-session reset, matching
        /// RenewSession's refusal.
        /// </summary>
        public override ZalriVioSession CreateSession()
        {
            ZalriVioSession session = base.CreateSession();
            session.SessionContext.RenewSessionEnabled = false;
            return session;
        }

        protected override void ResetLogonSession()
        {
            base.ResetLogonSession();
            CurrentSession.SessionContext.RenewSessionEnabled = false;
        }

        /// <summary>
        /// Passes an empty monitor id and false to PerformCheckInOperation, whatever resetUserGuid
        /// holds.
        /// </summary>
        public override void Checkin(ZalriVioSession session, CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false)
        {
            log.Debug( "privateCloudSessionProvider Checkin(..) ==> PerformCheckInOperation(session...)" );
            PerformCheckInOperation(session, licenseCache, restrictionsManager, "", false);
        }

        /// <summary>
        /// Fills gUserId and gOrganizationID from the current session when each chain of contexts
        /// is non-null. A missing link leaves that request field as it was.
        /// </summary>
        public static void SetOrganizationAndUser(BaseRequest req)
        {
            if (ZalriVioSession.Current != null &&
                ZalriVioSession.Current.AccountContext != null &&
                ZalriVioSession.Current.AccountContext.Account != null)
            {
                req.gUserId = ZalriVioSession.Current.AccountContext.Account.UserId;
            }

            if (ZalriVioSession.Current != null &&
                ZalriVioSession.Current.OrganizationContext != null &&
                ZalriVioSession.Current.OrganizationContext.Organization != null)
            {
                req.gOrganizationID = ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId;
            }
        }

        /// <summary>
        /// Sends a reliable check-in and tracks connection health. Success refreshes the
        /// last-success time and zeroes the failure count, and each failure increments it. Too many
        /// failures re-resolve the UM URL through the handshake. A failed check-in forces a logoff
        /// when the service returned a fault or when more than a day has passed since the last
        /// success.
        /// </summary>
        public override void PerformCheckInOnCloud(CheckInData CheckInData, ConfigurationErrorInfo configErrInfo, string sCheckInKey, string tableVersion, string monitorId = "", bool resetUserGuid = false)
        {
            OperationResponse response = new OperationResponse();
            log.Debug("privateCloudSessionProvider   PerformCheckInOnCloud(..) ==>  START");
            ValidateUMUrl();
            PrivateReliableCheckInUserResponse ret = null;
            bool fireTheForceLogOff = false;
            try
            {


                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;


                // The edition flag stored by the last ApplicationLogin is sent again here, so
                // check-ins report the same mode as login.
                var checkinReq = new PrivateReliableCheckInUserRequest
                                     {
                                         sTableVersion = tableVersion,

                                         AppVersion = _appVersion,
                                         ConfigInfo = configErrInfo,

                                         sSessionsKey = sCheckInKey,
                                         
                                         IsVMWareCustomer = _isVMwareCustomer
                                     };


                var FillOrgAndUser = checkinReq;
                SetOrganizationAndUser( FillOrgAndUser );

                log.Debug("CheckInReliableSession(..) ==>  RunningMode == RunningStatus. ExecutableMode");
                ret = _umPrivateClient.ReliableCheckInUser( checkinReq );
                CheckBaseResponseException( ret );
                response.Success = true;
                lastSuccessfullConnectionTime = DateTime.Now;
                _failedConnectionsAttempts = 0;
            }
            catch (WebException ex)
            {
                log.Debug("PerformCheckInOnCloud(..) ==>  WebException:  " + ex.Message);
                if (CheckCertificateExceptions(ex))
                {
                    log.Debug("PerformCheckInOnCloud(..) ==>  Exception --> IsResolvable --> follow up call to   PerformCheckInOnCloud");
                    // The repeated call omits monitorId and resetUserGuid, so both fall back to
                    // their defaults.
                    PerformCheckInOnCloud(CheckInData, configErrInfo, sCheckInKey, tableVersion);
                    return;
                }
                _failedConnectionsAttempts++;
                ExceptionHandle( ex, true, ref response );
            }
            catch (FaultException<ErrorParameters> exParameters)
            {
                log.Debug("PerformCheckInOnCloud(..) ==>  FaultException:  " + exParameters.Message );
                fireTheForceLogOff = true;

                // A service fault refreshes the last-success time as well. It also sets
                // fireTheForceLogOff, so a logoff follows below.
                lastSuccessfullConnectionTime = DateTime.Now;
                _failedConnectionsAttempts++;
                response.OnError( exParameters );
            }
            catch (Exception ex)
            {
                log.Debug("PerformCheckInOnCloud(..) ==>  Exception:  " + ex.Message);
                _failedConnectionsAttempts++;
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;

            // For example, three failed check-ins in a row move the count 1, 2, 3. At 3 the check
            // 3 > 2 is true, so the cached URL is cleared, re-resolved and shared with
            // UpdateAvailableServers, and the count returns to 0.
            if (NeedsToChangeServer())
            {
                _UMServerURL = null;
                ValidateUMUrl();
                UpdateAvailableServers( );
                log.Debug( string.Format( "PerformCheckInOnCloud(..) ==> NeedsToChangeServer = TRUE  _failedConnectionsAttempts = {0}  --> resetting to 0", _failedConnectionsAttempts ) );
                _failedConnectionsAttempts = 0;      
            }

            if (!response.Success)
            {
                if (fireTheForceLogOff || PassedTimeFromLastCheckInSucceded())
                {
                    log.Debug( "PerformCheckInOnCloud(..) ==>  FireForceLogoff(..)" );
                    FireForceLogoff( new SessionForceLogoffEventArgs(LogOffReason.CheckInException, false) {Tag = response} );
                }
            }
        }

        /// <summary>
        /// True once the consecutive failures exceed MaxConnectionRetries.
        /// </summary>
        private bool NeedsToChangeServer()
        {
            return _failedConnectionsAttempts > MaxConnectionRetries;
        }

        /// <summary>
        /// True when more than 24 hours have passed since the last recorded success, and always
        /// true before any success because the field starts at DateTime.MinValue.
        /// </summary>
        private bool PassedTimeFromLastCheckInSucceded()
        {
            return DateTime.Now - lastSuccessfullConnectionTime > TimeSpan.FromDays(1);
        }

        /// <summary>
        /// Returns the raw license response. On a service error, ret was already assigned before
        /// CheckBaseResponseException threw, so it comes back with oException set. On a transport
        /// error it is null. The local OperationResponse is not returned.
        /// </summary>
        public PrivateQueryLicenseResponse GetLicense(ZalriVioSession session)
        {
            ValidateUMUrl();
            PrivateQueryLicenseResponse ret = null;
            OperationResponse response = new OperationResponse();
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                PrivateQueryLicenseRequest request = new PrivateQueryLicenseRequest
                                                         {
                                                             UserId = session.AccountContext.Account.UserId
                                                         };
                ret = _umPrivateClient.QueryLicense( request );
                CheckBaseResponseException( ret );
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return GetLicense( session );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            return ret;
        }

        /// <summary>
        /// Queries the license, forces a logoff when the query fails, then applies LicenseInfo to
        /// the restrictions manager and session and wraps the response for the caller. Certificate
        /// retries return the nested call's result.
        /// </summary>
        public override LicenseUsageInfo RefreshLicense(ZalriVioSession session)
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateQueryLicenseResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                PrivateQueryLicenseRequest request = new PrivateQueryLicenseRequest
                                                         {
                                                             UserId = session.AccountContext.Account.UserId
                                                         };
                ret = _umPrivateClient.QueryLicense( request );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return RefreshLicense(session);
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;
            if (!response.Success)
            {
                FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.CheckInException, false) { Tag = response });
            }
            ConsoleEngine.RestrictionsManager.SetLicenseInfo(ret.LicenseInfo);
            session.SessionContext.SetLicenseInfo(ret.LicenseInfo);
            return new LicenseUsageInfo(ret);
        }

        /// <summary>
        /// Always the single adapter created in the constructor.
        /// </summary>
        public override ISessionEncryptor GetSessionEncryptor()
        {
            return _sessionEncriptAdapter;
        }

        /// <summary>
        /// Builds an organization encryptor keyed by the current organization id string and
        /// registers it as the IOrganizationEncryptor service. The password bytes are not passed to
        /// it.
        /// </summary>
        public override void StoreOrganizationPassword(byte[] password)
        {
            _orgEncryptor = new PrivateOrganizationEncryptor(CurrentSession.OrganizationContext.Organization.OrganizationId.ToString());
            ServiceDirector.SetService<IOrganizationEncryptor>(_orgEncryptor);
        }

        /// <summary>
        /// Null until StoreOrganizationPassword has run.
        /// </summary>
        public override IOrganizationEncryptor GetOrganizationEncryptor()
        {
            return _orgEncryptor;
        }

        public override void HandleSecurityError(InvalidTokenException exception)
        {
        }

        /// <summary>
        /// Delegates to the base class's PerformeSimulateLogin.
        /// </summary>
        public override void SimulateLogin(ZalriVioSession session)
        {
            log.Debug("privateCloudSessionProvider SimulateLogin(..) ==> PerformeSimulateLogin(session)");
            PerformeSimulateLogin(session);
        }

        /// <summary>
        /// Completes at once with false and never contacts the service.
        /// </summary>
        public override Task<bool> SimulateLoginAsync(ZalriVioSession session)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Re-validates the current user by name and organization. A failure forces a logoff on a
        /// service fault, or when more than a day has passed since the last success. A plain
        /// success does not update the last-success time.
        /// </summary>
        protected OperationResponse SimulateLoginUser()
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateSimulateLoginResponse ret = null;
            bool fireTheForceLogOff = false;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                var req = new PrivateSimulateLoginRequest
                              {
                                  UserName = CurrentSession.AccountContext.Account.UserName,
                                  AppVersion = _appVersion,
                                  OrganizationId = CurrentSession.OrganizationContext.Organization.OrganizationId,
                              };

                ret = _umPrivateClient.SimulateLogin( req );


                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                {
                    return SimulateLoginUser( );
                }
                ExceptionHandle( ex, true, ref response );
            }
            catch (FaultException<ErrorParameters> exParameters)
            {
                fireTheForceLogOff = true;

                lastSuccessfullConnectionTime = DateTime.Now;

                response.OnError( exParameters );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;

            if (!response.Success)
            {
                if (fireTheForceLogOff || PassedTimeFromLastCheckInSucceded())
                {
                    FireForceLogoff( new SessionForceLogoffEventArgs(LogOffReason.CheckInException, false) {Tag = response} );
                }
            }
            return response;
        }

        /// <summary>
        /// Same as SimulateLoginUser but identifies the user by id. The else branch also refreshes
        /// the last-success time on success and on any failure that does not trigger a logoff.
        /// </summary>
        protected OperationResponse SimulateLoginMonitor()
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateSimulateLoginResponse ret = null;
            bool fireTheForceLogOff = false;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                var req = new PrivateSimulateLoginMonitorRequest
                              {
                                  AppVersion = _appVersion,
                                  OrganizationId = CurrentSession.OrganizationContext.Organization.OrganizationId,
                                  UserId = CurrentSession.AccountContext.Account.UserId,
                              };

                ret = _umPrivateClient.SimulateLoginMonitor( req );


                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return SimulateLoginMonitor( );
                ExceptionHandle( ex, true, ref response );
            }
            catch (FaultException<ErrorParameters> exParameters)
            {
                fireTheForceLogOff = true;

                lastSuccessfullConnectionTime = DateTime.Now;

                response.OnError( exParameters );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;

            if (!response.Success && (fireTheForceLogOff || PassedTimeFromLastCheckInSucceded()))
            {
                FireForceLogoff( new SessionForceLogoffEventArgs(LogOffReason.CheckInException, false) {Tag = response} );
            }
            else
                lastSuccessfullConnectionTime = DateTime.Now;

            return response;
        }

        /// <summary>
        /// On success, copies license info into the session and restrictions manager. When the
        /// response has organization config, it reads its configuration service URL and copies the
        /// penalty and server URLs into the session's OrgInfo before refreshing available servers.
        /// </summary>
        protected void OnSimulateLogInResponse(OperationResponse response)
        {
            if (response.Success)
            {
                PrivateSimulateLoginResponse ret = response.Response as PrivateSimulateLoginResponse;



                CurrentSession.SessionContext.SetLicenseInfo( ret.LicenseInfo );
                ConsoleEngine.RestrictionsManager.SetLicenseInfo( ret.LicenseInfo );


                if (ret.OrgConfigInfo != null)
                {
                    ret.OrgConfigInfo.ReadConfigurationServicUrl();
                    OrgConfigInfo tmp = CurrentSession.OrganizationContext.OrgInfo;
                    tmp.CrossedLicenseDelayPenalty = ret.OrgConfigInfo.CrossedLicenseDelayPenalty;
                    tmp.ConfigurationServers = ret.OrgConfigInfo.ConfigurationServers;
                    tmp.ConfigurationServerUrl = ret.OrgConfigInfo.ConfigurationServerUrl;
                    tmp.ServicesUrl = ret.OrgConfigInfo.ServicesUrl;
                    UpdateAvailableServers();
                }
            }
        }

        /// <summary>
        /// Runs from StartOperationInternal for UpdateUserDetails. The request is sent as given,
        /// and accepted certificate or proxy errors repeat it.
        /// </summary>
        protected OperationResponse UpdateUserDetails(PrivateUpdateUserDetailsRequest request)
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateUpdateUserDetailsResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.UpdateUserDetails( request );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return UpdateUserDetails( request );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;
            return response;
        }

        /// <summary>
        /// Overload run by StartOperationInternal. Certificate or proxy handling still runs, but
        /// the request is not repeated, and a web error is recorded without marking a connection
        /// failure.
        /// </summary>
        protected OperationResponse SetOrganizationConfiguration(PrivateSetOrgConfigRequest request)
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateSetOrgConfigResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.SetOrganizationConfiguration( request );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                bool res = CheckCertificateExceptions( ex );
                ExceptionHandle( ex, false, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;
            return response;
        }

        /// <summary>
        /// Fetches organization members and reports through opRequest.CallBack on the calling
        /// thread, without going through StartOperation. The response carries both the UM request
        /// and the original OperationRequest. A repeated call after an accepted certificate error
        /// makes its own callback.
        /// </summary>
        public override void RefreshOrgMembers(OperationRequest opRequest)
        {
            OperationResponse response = new OperationResponse();
            ValidateUMUrl();
            PrivateGetOrgMembersResponse ret = null;
            PrivateGetOrgMembersRequest request = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                request = new PrivateGetOrgMembersRequest
                              {
                                  AppVersion = _appVersion,
                                  OrgGuid = CurrentSession.OrganizationContext.Organization.OrganizationId
                              };
                ret = _umPrivateClient.GetOrgMembers( request );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                {
                    RefreshOrgMembers( opRequest );
                    return;
                }
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            FireNotifyMsgToUser( ret );
            response.Response = ret;
            response.Request = request;
            response.OperationRequest = opRequest;
            if (opRequest.CallBack != null)
                opRequest.CallBack( response );
        }

        /// <summary>
        /// Both permission updates have no body, so callers get no callback for them from this
        /// provider.
        /// </summary>
        public override void UpdateHRPermissions(OperationRequest opRequest)
        {
        }

        public override void UpdateOrgPermissions(OperationRequest opRequest)
        {
        }

        /// <summary>
        /// Receives the raw service response after most operations, even when it is null after a
        /// failure. Empty in this class.
        /// </summary>
        protected virtual void FireNotifyMsgToUser(object ret)
        {
        }

        /// <summary>
        /// Overrides the base descriptor's database name for every session of this provider.
        /// </summary>
        protected override CommonConfigurationInstanceDescriptor GetCommonDescriptor(ZalriVioSession zalriVioSession)
        {
            var ret = base.GetCommonDescriptor( zalriVioSession );
            ret.DBName = "zalrivio";
            return ret;
        }

        /// <summary>
        /// With a callback, the operation runs on a new foreground thread, which keeps the process
        /// alive until it ends. req.Response is then null, because Thread.Start returns at once,
        /// and the result reaches only the callback. Without a callback, the operation runs on the
        /// caller's thread and req.Response holds the result. For example,
        /// SetOrganizationConfiguration passes null, so its request is finished when this returns.
        /// </summary>
        public OperationRequest StartOperation(PrivateOperationType type, object request, OperationResponseCallBack callback)
        {
            OperationRequest req = new OperationRequest
                                           {
                                               Tag = type,
                                               Request = request,
                                               CallBack = callback,
                                           };
            OperationResponse response = null;
            if (callback != null)
            {
                new Thread(StartOperationAsync).Start(req);
            }
            else
            {
                response = StartOperationInternal(req);
            }
            req.Response = response;
            return req;
        }

        /// <summary>
        /// Runs a caller-supplied call on the shared client after resolving the URL. A web error
        /// during URL resolution is ignored only when certificate or proxy handling accepts it, and
        /// the call then proceeds with the current Url. Errors from the call itself propagate, with
        /// service errors as FaultException.
        /// </summary>
        public T PerformOperationSync<T>(Func<UMPrivateCloudClient, T> op) where T : BaseResponse
        {
            try
            {
                ValidateUMUrl();
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
            }
            catch (WebException webEx)
            {
                if (!CheckCertificateExceptions(webEx))
                    throw;
            }

            T res = op( _umPrivateClient );
            CheckBaseResponseException( res );
            return res;
        }

        /// <summary>
        /// Thread entry for StartOperation. The state must be the OperationRequest built there.
        /// </summary>
        protected void StartOperationAsync(object state)
        {
            var request = state as OperationRequest;
            StartOperationInternal(request);
        }

        /// <summary>
        /// Dispatches on the PrivateOperationType stored in Tag and casts Request to the type each
        /// operation expects. An unlisted type leaves the response null, and so does
        /// SendDirectEMail. The callback runs before WaitHandle is set, so a waiter wakes only
        /// after the callback has returned.
        /// </summary>
        private OperationResponse StartOperationInternal(OperationRequest request)
        {
            OperationResponse response = null;
            switch ((PrivateOperationType) request.Tag)
            {
                case PrivateOperationType.ApplicationLogin:
                    // Request.Request is not read here. The edition flag comes from global console
                    // state.
                    response = ApplicationLogin(ConsoleEdition.IsConsoleInCuForVMwareHorizonMode);
                    break;
                case PrivateOperationType.UpdateUserDetails:
                    response = UpdateUserDetails( request.Request as PrivateUpdateUserDetailsRequest );
                    break;
                case PrivateOperationType.ApplicationLogOff:
                    response = ApplicationLogOff( request.Request as PrivateApplicationLogOffRequest );
                    break;
                case PrivateOperationType.SetOrganizationConfiguration:
                    response = SetOrganizationConfiguration( request.Request as PrivateSetOrgConfigRequest );
                    break;
                case PrivateOperationType.SendDirectEMail:
                    // SendDirectEMail returns nothing, so the callback receives a null response.
                    SendDirectEMail( request.Request as ExpertActionAddedRequest );
                    break;
                case PrivateOperationType.StartTrialPeriodForAA:
                    response = StartAATrialPeriod( request.Request as StartAATrialPeriodRequest );
                    break;
                case PrivateOperationType.StartTrialPeriodForSolve:
                    response = StartSolveTrialPeriod( request.Request as StartSolveTrialPeriodRequest );
                    break;                
                case PrivateOperationType.StartTrialPeriodForClientMetrics:
                    response = StartClientMetricsTrialPeriod( request.Request as StartClientMetricsTrialPeriodRequest );
                    break;
            }
            if (request.CallBack != null)
            {
                request.CallBack( response );
            }

            if (request.WaitHandle != null)
            {
                request.WaitHandle.Set();
            }
            return response;
        }

        /// <summary>
        /// Converts the generic request to the private type and sends it. A repeat after an
        /// accepted certificate error converts the original request again. Trial-period operations
        /// do not call FireNotifyMsgToUser.
        /// </summary>
        private OperationResponse StartAATrialPeriod(StartAATrialPeriodRequest request)
        {
            PrivateStartAATrialPeriodRequest newRequest = Convert(request);
            OperationResponse response = new OperationResponse();

            ValidateUMUrl();
            PrivateStartAATrialPeriodResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.StartAATrialPeriod( newRequest );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return StartAATrialPeriod( request );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            response.Response = ret;
            return response;
        }

        /// <summary>
        /// Same flow as StartAATrialPeriod, for the Solve trial period.
        /// </summary>
        private OperationResponse StartSolveTrialPeriod(StartSolveTrialPeriodRequest request)
        {
            PrivateStartSolveTrialPeriodRequest newRequest = Convert( request );
            OperationResponse response = new OperationResponse();

            ValidateUMUrl();
            PrivateStartSolveTrialPeriodResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.StartSolveTrialPeriod( newRequest );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return StartSolveTrialPeriod( request );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            response.Response = ret;
            return response;
        }

        /// <summary>
        /// Same flow as StartAATrialPeriod, for the client metrics trial period.
        /// </summary>
        private OperationResponse StartClientMetricsTrialPeriod(StartClientMetricsTrialPeriodRequest request)
        {
            var newRequest = Convert( request );
            OperationResponse response = new OperationResponse();

            ValidateUMUrl();
            PrivateStartClientMetricsTrialPeriodResponse ret = null;
            try
            {
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                ret = _umPrivateClient.StartClientMetricsTrialPeriod( newRequest );
                CheckBaseResponseException( ret );
                response.Success = true;
            }
            catch (WebException ex)
            {
                if (CheckCertificateExceptions( ex ))
                    return StartClientMetricsTrialPeriod( request );
                ExceptionHandle( ex, true, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
            response.Response = ret;
            return response;
        }      

        /// <summary>
        /// Converts and sends the e-mail request with URL resolution inside the try. Any error is
        /// recorded in a local OperationResponse that is not returned. Certificate errors are not
        /// retried.
        /// </summary>
        public void SendDirectEMail(ExpertActionAddedRequest request)
        {
            OperationResponse response = new OperationResponse();
            try
            {
                PrivateExpertActionAddedRequest newRequest = Convert(request);
                ValidateUMUrl();
                _umPrivateClient.Url = _UMServerURL;
                _umPrivateClient.Credentials = _cridentials;
                _umPrivateClient.SendDirectEMail( newRequest );
            }
            catch (WebException ex)
            {
                ExceptionHandle( ex, false, ref response );
            }
            catch (Exception ex)
            {
                response.OnError( ex );
            }
        }

        /// <summary>
        /// Copies the address lists into new lists, turning null lists into empty ones. The
        /// remaining fields are assigned directly.
        /// </summary>
        private PrivateExpertActionAddedRequest Convert(ExpertActionAddedRequest request)
        {
            PrivateExpertActionAddedRequest newRequest = new PrivateExpertActionAddedRequest();
            newRequest.Emails = new List<string>();
            newRequest.CC = new List<string>();
            if (request.Emails != null)
            {
                newRequest.Emails.AddRange(request.Emails);
            }
            if (request.CC != null)
            {
                newRequest.CC.AddRange(request.CC);
            }
            newRequest.Paramaters = request.Paramaters;
            newRequest.Type = request.Type;
            newRequest.Subject = request.Subject;
            newRequest.Message = request.Message;
            return newRequest;
        }

        /// <summary>
        /// Each trial-period conversion copies only EnvironmentId into the private request type.
        /// </summary>
        private PrivateStartAATrialPeriodRequest Convert(StartAATrialPeriodRequest request)
        {
            PrivateStartAATrialPeriodRequest newRequest = new PrivateStartAATrialPeriodRequest();
            newRequest.EnvironmentId = request.EnvironmentId;
            return newRequest;
        }

        private PrivateStartSolveTrialPeriodRequest Convert(StartSolveTrialPeriodRequest request)
        {
            var newRequest = new PrivateStartSolveTrialPeriodRequest();
            newRequest.EnvironmentId = request.EnvironmentId;
            return newRequest;
        }

        private PrivateStartClientMetricsTrialPeriodRequest Convert(StartClientMetricsTrialPeriodRequest request)
        {
            var newRequest = new PrivateStartClientMetricsTrialPeriodRequest();
            newRequest.EnvironmentId = request.EnvironmentId;
            return newRequest;
        }              
    }
}
