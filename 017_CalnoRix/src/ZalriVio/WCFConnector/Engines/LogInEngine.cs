using ZalriVio.WCFConnector.Enums;
using FolderTreeSync;
using LibUserManagement.DataContracts;
using LibUserManagement.DataContracts.License;
using LibUserManagement.DataContracts.Login;
using LibUserManagement.DataContracts.Organization;
using LibUserManagement.DataContracts.SessionsToken;
using LibUserManagement.DataContracts.User;
using libSecureStream;
using libCalnoRixCommon.CalnoRix.Crypto;
using log4net;
using log4net.Core;
using License.WS.Shared.Base;
using License.WS.Shared.DataContracts;
using Microsoft.Win32;
using CalnoRix;
using CalnoRix.API;
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Login.LatestVersion;
using CalnoRix.ZalriVio.Client.Login.UnZip;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Core.CalnoRix.CloudLogger;
using CalnoRix.Core.CalnoRix.Crypto;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using CalnoRix.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using UserManagement;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Login;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;
using UserManagement.Exceptions;
using UserManagement.ScreenShotRestrictionLevel;
using UserManagement.WSClients;
using OnlineStatus = UserManagement.DataContracts.OnlineStatus;

namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// This class implements the Login engine.
    /// </summary>
    public partial class LogInEngine : IDownloadOperation
    {
        #region Singleton

        /// <summary>
        /// Source of the current session, the session encryptor and the account password store.
        /// LogIn, ChangeStatus, GetOrganizationConfiguration and ServiceUserLogin take their
        /// encryptor from it, and ThrowIfResponseHasErrors reports security-token errors to it
        /// before throwing.
        /// </summary>
        private IZalriVioSessionProvider _sessionProvider;
        /// <summary>
        /// Static so that the static helpers Verbose, LogError and GetAlternativeUrl, and the
        /// nested worker class, can log without an engine instance.
        /// </summary>
        private static readonly ILog _Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Login.Engine");
        /// <summary>
        /// Separate logger used only for the MSP-mode traces in SetOrganizationConfiguration and
        /// ServiceUserLogin, so those lines can be routed apart from the main engine log.
        /// </summary>
        private static readonly ILog _MspLogger = LogManager.GetLogger("mspLogger");

        /// <summary>
        /// Used only by CheckForNewVersion, which asks this provider over its own HTTP service
        /// instead of the ProxyService client, so a version check does not need a resolved
        /// user-management URL.
        /// </summary>
        private ILatestVersionInfoProvider _latestVersionInfoProvider;
        /// <summary>
        /// Cached result of GetServiceUrl. Connect resolves again whenever this is null or its
        /// UserManagementUrl is empty, so LogOff while offline, ChangeStatus to Offline and
        /// ResetAffectiveLoginServer all force a fresh lookup on the next connection.
        /// </summary>
        private ServicesUrls _serviceUrls;
        /// <summary>
        /// File name of the login cache inside Utils.PersistentFolder; LoadOtpToken reads the OTP
        /// token from it and SaveOtpTokenCookie writes the token back to it.
        /// </summary>
        public const string LoginCacheName = "LastLogin.xml";

        /// <summary>
        /// Registry value names that HandleAlternativeUrl checks for override URLs. The
        /// user-management name is also the dictionary key for that URL in ProcessUrls, so the
        /// registry name and the key must stay equal.
        /// </summary>
        private const string NAME_OF_USER_MANAGEMENT_PATH_IN_REGISTRY = "UserManagement";
        private const string NAME_OF_DEX_LOGIN_BASE_PATH_IN_REGISTRY = "DexLoginBase";
        private const string NAME_OF_CORE_WEB_LOGIN_PATH_IN_REGISTRY = "CoreLogin";

        /// <summary>
        /// Creates the login engine and registers it in the Service Director.
        /// </summary>
        public LogInEngine(IZalriVioSessionProvider sessionProvider)
        {
            // Initialize instance variables
            _sessionProvider = sessionProvider;
            // The configuration loader must already be registered in the service director when the
            // engine is built. The login configuration is read here once and kept, and
            // SaveLoginCookie and SaveOtpTokenCookie copy it into every cache object they write.
            var loader = ServiceDirector.GetService<IZalriVioConfigurationLoader>();
            Configuration = loader.LoadLoginConfiguration();
            // Credentials start as an empty NetworkCredential rather than null; only the public
            // setter replaces it afterwards.
            Credentials = new NetworkCredential();
            // Creating the worker starts its dedicated thread at once, so the queue accepts
            // operations as soon as the constructor finishes; Dispose is what stops it.
            _workerQueue = new OperationWorker();
            // One screenshot-restriction object is created per engine and stored in the
            // instruction factory under a fixed key. Other components read that same instance,
            // which CurrentOrganization, ScreenshotRestriction and the policy-change callbacks
            // later update.
            _screenShotRestrictionObject = new ScreenShotRestrictionObject();
            InstructionFactory factory = InstructionFactory.CreateFactory();
            factory.StoreObject("screenshotRestrictionObject", _screenShotRestrictionObject);

            if (_screenShotRestrictionObject != null)
            {
                // At this point _status has not been assigned, so the shared object receives the
                // default OnlineStatus value; it is refreshed each time CurrentOrganization is
                // set.
                _screenShotRestrictionObject.LoginMode = LoginMode;
            }

            // Domain-join state is sampled once per engine. GetRamdomizedTrafficSourceID uses it
            // to choose the parity of the random suffix.
            _is_Domain_Joint = apiNet.GetJoinStatus() == apiNet.NetJoinStatus.DomainJoined;

            // Register the engine in the Service Director.
            ServiceDirector.SetService<IDownloadOperation>(this);

            // The version provider gets its own HTTP service, separate from the ProxyService
            // client that Connect creates.
            _latestVersionInfoProvider = new LatestVersionInfoProvider(new LatestVersionHttpService());
            // Loads the persisted OTP token, so SendActivationLink and
            // GetOrganizationConfiguration can send it without a new ValidatePasscode in this
            // process.
            LoadOtpToken();
        }

        /// <summary>
        /// Reads only the OTP token from the cached login file. A missing or unreadable file leaves
        /// _otpToken null or at its empty initial value, and GetUnencryptedToken treats both as "no
        /// token".
        /// </summary>
        private void LoadOtpToken()
        {
            try
            {
                var downloaded = CachedLoginData.TryLoadData($"{Utils.PersistentFolder}\\{LoginCacheName}", out var loginData);
                // The token is kept exactly as stored, as Base64 text of DPAPI-protected bytes,
                // and is decrypted only on demand by GetUnencryptedToken.
                _otpToken = loginData?.OtpToken;
            }
            catch (Exception exception)
            {
                // A read failure is logged and otherwise ignored, so a damaged cache file does not
                // make the constructor throw.
                _Logger.Error("An error occurred during OTP token reading from LastLogin.xml", exception);
            }
        }

        /// <summary>
        /// Gets the decrypted OTP token, or an empty string when none is held
        /// </summary>
        private string GetUnencryptedToken()
        {
            // Null and empty both mean no token; callers then put an empty string in the request's
            // token field.
            if (string.IsNullOrEmpty(_otpToken))
            {
                return string.Empty;
            }

            string decryptedToken;

            try
            {
                // Reverses SaveTokenInMemory and SaveTokenInEncryptedMemory: it decodes the Base64
                // first and then runs DPAPI unprotect with CurrentUser scope, so only the Windows
                // user who protected the token can read it back.
                var encryptedToken = Convert.FromBase64String(_otpToken);
                var decryptedBytes = ProtectedData.Unprotect(encryptedToken, null, DataProtectionScope.CurrentUser);

                // The plain bytes are read as UTF-16 (Encoding.Unicode), so the token bytes the
                // server returned to ValidatePasscode are treated as UTF-16 text; for example,
                // bytes 41 00 42 00 decode to "AB".
                decryptedToken = Encoding.Unicode.GetString(decryptedBytes);
            }
            catch (Exception exception)
            {
                // Bad Base64, a token protected by another user and corrupted data all end here.
                // The caller gets an empty string instead of an exception.
                _Logger.Error("An error occurred during OTP token decryption.", exception);
                return string.Empty;
            }

            return decryptedToken;
        }


        /// <summary>
        /// Get the client side session
        /// </summary>
        public ZalriVioSession CurrentSession => _sessionProvider.CurrentSession;

        #endregion

        #region Variables

        /// <summary>
        /// A non-null value means ConnectState.Connected. Connect creates it, and Disconnect,
        /// ResetAffectiveLoginServer and the unknown-error path in Connect set it back to null.
        /// </summary>
        private ProxyService _client;
        private OrganizationInfo _currentOrganization;
        /// <summary>
        /// Filled lazily by the Passphrase getter with the encrypted phrase. It stays empty while
        /// encryption keeps failing, so each read tries again.
        /// </summary>
        private string _passphrase;
        /// <summary>
        /// Built on the first read of DomainCollection, with a single entry for the current forest
        /// root domain.
        /// </summary>
        private DomainInfoCollection _domainCollection;
        /// <summary>
        /// Set once in the constructor through the private Configuration setter.
        /// </summary>
        private LogInConfiguration _configuration;
        private UserAccount _currentAccount;
        private ServiceUserAccount _currentServiceUserAccount;
        private NewVersionInfo _newVersion;
        private bool _hasNtAccount;
        private NtAccountInfo _ntAccount;
        private NetworkCredential _creds;
        /// <summary>
        /// Backing field of LoginMode. Login, status-change, simulated-login, service-user and
        /// evaluation flows change it inside this class; outside code changes it only through
        /// SetLoginMode.
        /// </summary>
        private OnlineStatus _status;
        private RunningStatus _runningMode;
        private string _redirectorRelativeUri;
        private string _redirectorAddress;
        private string _appVersion;
        private string _tradicSourceId;
        /// <summary>
        /// Holds the OTP token only in protected form, as Base64 of DPAPI CurrentUser-encrypted
        /// bytes. Plain text exists only as the transient return value of GetUnencryptedToken.
        /// </summary>
        private string _otpToken = string.Empty;
        /// <summary>
        /// Captured in the constructor from the machine's network join status; it is true only for
        /// DomainJoined.
        /// </summary>
        private bool _is_Domain_Joint = false;
        /// <summary>
        /// A single worker whose one thread runs the queued operations one after another. The
        /// synchronous paths SyncLogOff and SyncOperation run DoOperation on the caller's thread
        /// instead.
        /// </summary>
        private OperationWorker _workerQueue;
        /// <summary>
        /// Sticky flag: DoOperation and PerformOperationSync OR it with each result's success, so
        /// once any operation has succeeded it stays true for the engine's life.
        /// </summary>
        private bool _establishedSuccessfulConnection;

        /// <summary>
        /// Filled from the server name in the login reply and in the service-user login reply.
        /// </summary>
        private string _loginServerName;
        /// <summary>
        /// Cache behind oEnvironmentHashInfo. When it is null or empty, it is rebuilt from
        /// EnvironmentInfo on the next getter call.
        /// </summary>
        private EnvironmentHashInfo _environmentHashInfo;
        /// <summary>
        /// This counter retrys authentication token errors 
        /// so it shouldn't retry forever the operation 
        /// </summary>
        Dictionary<OperationType, bool> _invalidTokenRetryErrors = new Dictionary<OperationType, bool>();
        /// <summary>
        /// Environment-level screenshot restriction. The effective value in the shared object is
        /// this value OR'ed with the organization's restriction, as the policy-change callbacks and
        /// GetOrganizationConfiguration compute it.
        /// </summary>
        private ScreenshotRestriction _environmentRestriction;

        /// <summary>
        /// Set from the GetOrganizationConfiguration reply; null until such a call has succeeded.
        /// </summary>
        private string _realTimeStatsUrl;
        private string _centralizedAuditURL;
        /// <summary>
        /// Set from the login reply in HandleApplicationLoginResponse.
        /// </summary>
        private string _quaviviaURL;
        private int _lmr;
        /// <summary>
        /// Counts consecutive WebExceptions in CheckInReliable. A success resets it to zero, and
        /// every second failure resets the login server choice.
        /// </summary>
        private int _invokeCount;
        private ScreenShotRestrictionObject _screenShotRestrictionObject = null;
        private string _proxySettingsPath = string.Concat(Utils.PersistentFolder, "\\ProxySettings.xml");

        /// <summary>
        /// The time the last login took
        /// </summary>
        public TimeSpan LoginTime = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// P/Invoke into the WinINet InternetGetConnectedState function. IsConnectedToInternet
        /// passes 0 for both arguments and uses only the boolean result.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(int description, int reservedValue);
        #endregion

        /// <summary>
        /// Occurs when the engine should open the Update Dialog.
        /// </summary>
        public event EventHandler<OperationResponseEventArgs> DownloadNewVersionDone;

        /// <summary>
        /// Raised only for requests that carry neither a Client nor a CallBack. For a failed
        /// response with a user-management error type, it is raised only if no KnownErrorOccured
        /// handler marks that response handled.
        /// </summary>
        public event EventHandler<OperationResponseEventArgs> OperationDone;

        /// <summary>
        /// Occurs when known exceptions occur from which we can recover.
        /// An example is a problem with the proxy or authentication. 
        /// In which case the handlers can correct the problem and the operation can be retried.
        /// </summary>
        public event EventHandler<OperationResponseEventArgs> KnownErrorOccured;

        /// <summary>
        /// Occurs when an operation is about to start
        /// </summary>
        public event EventHandler<OperationInvokeEventArgs> OperationStarted;

        /// <summary>
        /// Occurs when an operation has finished
        /// </summary>
        public event EventHandler<OperationInvokeEventArgs> OperationFinished;

        /// <summary>
        /// Occurs when an application is expired
        /// </summary>
        public event EventHandler<ApplicationExpiredEventArgs> ApplicationExpired;

        /// <summary>
        /// Occures when a server should display a message to the user
        /// </summary>
        public event EventHandler<NotifyMsgToUserEventArgs> NotifyMsgToUserHandler;

        /// <summary>
        /// Accurs when cached license is going to be loaded but machine has no internet connection
        /// </summary>
        public event EventHandler<LoadLicenseInfoFromCacheEventArgs> LoadLicenseInfoFromCache;

        /// <summary>
        /// Gets the client side Web Services
        /// </summary>
        public ProxyService Client => _client;

        /// <summary>
        /// This property returns a random pass phrase that the client should sign when sending us a message.
        /// The server compares it with the way it thinks the phrase should be signed (the same way we sign it on the client side), so in a way it verifies the client's origin (i.e. program)
        /// </summary>
        public string Passphrase
        {
            // Computed on the first read. EncryptPassphrase returns an empty string on failure,
            // which the IsNullOrEmpty test treats as "not computed", so a later read tries again.
            get
            {
                if (string.IsNullOrEmpty(_passphrase))
                {
                    // Starts from the plain phrase in the client resources; only the encrypted
                    // result is cached and returned.
                    _passphrase = ClientResources.Passphrase;
                    _passphrase = EncryptPassphrase(_passphrase);
                }
                return _passphrase;
            }
        }

        /// <summary>
        /// Encrypts with sxEncryptor and swallows any failure, returning an empty string instead.
        /// SendReport then sends whatever Passphrase yields, empty or not.
        /// </summary>
        private string EncryptPassphrase(string input)
        {
            string output = string.Empty;
            try
            {
                output = (libCalnoRixCommon.CalnoRix.Crypto.sxEncryptor.EncryptString(input));
            }
            catch (Exception)
            {

            }
            return output;
        }
        /// <summary>
        /// Gets a resource containing all the domains that this client has logged
        /// </summary>
        public DomainInfoCollection DomainCollection => _domainCollection ?? (_domainCollection = new DomainInfoCollection { GetCurrentDomainInfo() });

        /// <summary>
        /// Gets the login configuration.
        /// </summary>
        public LogInConfiguration Configuration
        {
            get => _configuration;
            private set => _configuration = value;
        }

        /// <summary>
        /// Gets the current connecting state.
        /// </summary>
        public ConnectState ConnectState
        {
            get
            {
                // Reflects only whether a ProxyService instance exists and does not probe the
                // service. It reads Connected between a successful Connect and the next
                // Disconnect.
                return _client != null ? ConnectState.Connected : ConnectState.Disconnected;
            }
        }

        /// <summary>
        /// Gets or sets the current account.
        /// </summary>
        public UserAccount CurrentAccount
        {
            // Plain field access. Many operations dereference CurrentAccount without a null check,
            // so login, simulated login, service-user login or GoToEvaluationMode must have set it
            // before those operations are queued.
            get => _currentAccount;
            set => _currentAccount = value;
        }

        /// <summary>
        /// Gets or sets the current Service User account
        /// </summary>
        public ServiceUserAccount CurrentServiceUserAccount
        {
            get => _currentServiceUserAccount;
            set => _currentServiceUserAccount = value;
        }

        /// <summary>
        /// Gets or sets the information about the newest available version.
        /// </summary>
        public NewVersionInfo NewVersion
        {
            set => _newVersion = value;
            get => _newVersion;
        }

        /// <summary>
        /// Gets or sets a value indicating that the current user has an NT account
        /// </summary>
        public bool HasNtAccount
        {
            get => _hasNtAccount;
            set => _hasNtAccount = value;
        }

        /// <summary>
        /// Gets or sets the current user's NT account. (for Active Directories support).
        /// </summary>
        public NtAccountInfo NtAccount
        {
            get => _ntAccount;
            set => _ntAccount = value;
        }

        /// <summary>
        /// Gets or sets the current organization.
        /// </summary>
        public OrganizationInfo CurrentOrganization
        {
            get => _currentOrganization;
            // Besides storing the value, the setter pushes the organization and the current
            // LoginMode into the shared screenshot object. When both change, set LoginMode first,
            // as GoToEvaluationMode does, so the object sees the new mode.
            set
            {
                _currentOrganization = value;
                _screenShotRestrictionObject.CurrnetOrganization = value;
                _screenShotRestrictionObject.LoginMode = LoginMode;
            }
        }

        /// <summary>
        /// Gets or sets the credentials of the owner of this application
        /// </summary>
        public NetworkCredential Credentials
        {
            get => _creds;
            set => _creds = value;
        }

        /// <summary>
        /// Gets a value indicating whether the current logged in user is the organization owner (can allow several account boot ups etc.)
        /// </summary>
        public bool IsOrganizationOwner => string.Compare(CurrentOrganization.OrganizationOwner, CurrentAccount.UserName, true) == 0;

        /// <summary>
        /// Gets the status of the client - online or offline mode.
        /// This item is controled by the LogOn button.
        /// </summary>
        public OnlineStatus LoginMode
        {
            // Changes made here do not reach the shared screenshot object until
            // CurrentOrganization is set again.
            get => _status;
            private set => _status = value;
        }

        /// <summary>
        /// Gets or sets running mode.
        /// This item dictates whether the agent is running
        /// as a service or as a user/console application.
        /// </summary>
        public RunningStatus RunningMode
        {
            get => _runningMode;
            set => _runningMode = value;
        }

        /// <summary>
        /// This property holds the address of the Redirector URL (starts with HTTPS://..... not including .asmx)
        /// </summary>
        public string RedirectorRelativeUri
        {
            get => _redirectorRelativeUri;
            set => _redirectorRelativeUri = value;
        }

        /// <summary>
        /// This property hold the address of the Redirector (get from domain controller)
        /// </summary>
        public string RedirectorAddress
        {
            get => _redirectorAddress;
            set => _redirectorAddress = value;
        }

        /// <summary>
        /// This property hold the address of the effective login server
        /// </summary>
        public string AffectiveLoginServer => CloudDirector.Director.GetLogonServer();

        /// <summary>
        /// This property hold the app version looks like 7.0.0.1534
        /// </summary>
        public string AppVersion
        {
            get => _appVersion;
            set => _appVersion = value;
        }

        /// <summary>
        /// This property hold the url of the trafic source data
        /// </summary>
        public string TraficSourceID
        {
            get => _tradicSourceId;
            set => _tradicSourceId = value;
        }

        /// <summary>
        /// Null before the first successful Connect and again after going offline, so callers must
        /// check it before reading any URL.
        /// </summary>
        public ServicesUrls ServicesUrls => _serviceUrls;

        /// <summary>
        /// Name of the server that connected with
        /// </summary>
        public string LoginServerName
        {
            get { return _loginServerName; }
            private set { _loginServerName = value; }
        }

        /// <summary>
        /// Is ZalriVio app can connect to UM's services
        /// </summary>
        public bool EstablishedSuccessfulConnection
        {
            get
            {
                // False until some operation succeeds, then true; no member of this class resets
                // it.
                return _establishedSuccessfulConnection;
            }
            private set
            {
                _establishedSuccessfulConnection = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether environment information is available
        /// </summary>
        /// <returns></returns>
        public bool HasEnvironmentInfo()
        {
            // Unlike the oEnvironmentHashInfo getter, this test loads nothing. LogIn therefore
            // sends environment data only when something earlier has already populated the cache.
            return _environmentHashInfo != null && !_environmentHashInfo.IsEmpty();
        }

        /// <summary>
        /// Gets the environment information
        /// </summary>
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get
            {
                // Rebuilds whenever the cache is null or empty, so an environment that yields
                // empty information is queried again on every read.
                if (_environmentHashInfo == null || _environmentHashInfo.IsEmpty())
                {
                    var oInfo = EnvironmentInfo.GetEnvironmentInfo();
                    _environmentHashInfo = new EnvironmentHashInfo(oInfo);
                    // Each rebuild also records the forest name in the shared screenshot object.
                    _screenShotRestrictionObject.ForestName = oInfo.ForestName;
                }

                return _environmentHashInfo;
            }
            set => _environmentHashInfo = value;
        }

        /// <summary>
        /// Reset the environment information
        /// </summary>
        public void InvalidateEnvironmentInfo(string newDomainName)
        {
            // Clears both the local cache and EnvironmentInfo's own cache for the new domain, so
            // the next oEnvironmentHashInfo read gathers fresh data rather than stale values.
            _environmentHashInfo = null;
            EnvironmentInfo.InvalidateCache(newDomainName);
        }

        /// <summary>
        /// returns if the client allow with offline file, lets say changes to users without connecting to the server!
        /// </summary>
        public bool AllowOfflineFile => !IsConnectedToInternet();

        /// <summary>
        /// returns the url to the statistics begin sent when enter statistics panel
        /// </summary>
        public string RealTimeStatsUrl
        {
            get => _realTimeStatsUrl;
            set => _realTimeStatsUrl = value;
        }

        public string CentralizedAuditURL
        {
            get => _centralizedAuditURL;
            set => _centralizedAuditURL = value;
        }

        public string QuaviviaURL
        {
            get => _quaviviaURL;
            set => _quaviviaURL = value;
        }

        /// <summary>
        /// gets or sets the LMR for the agent
        /// </summary>
        public int Lmr
        {
            get => _lmr;
            set => _lmr = value;
        }

        /// <summary>
        /// Checks whether the machine has an internet connection
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            // Any failure of the native call is rethrown wrapped in a generic Exception, with the
            // original as the inner exception, so AllowOfflineFile can throw as well.
            try
            {
                return InternetGetConnectedState(0, 0);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error was occurred during check Is Connected To Internet.", ex);
            }
        }

        /// <summary>
        /// Gets or sets the screenshot restriction of the environment
        /// </summary>
        public ScreenshotRestriction EnvironmentRestriction
        {
            get => _environmentRestriction;
            set => _environmentRestriction = value;
        }

        /// <summary>
        /// Gets or sets the effective screenshot restriction
        /// </summary>
        public ScreenshotRestriction ScreenshotRestriction
        {
            // Stored in the shared screenshot object rather than in a field, so every holder of
            // that object sees assignments made here.
            get => _screenShotRestrictionObject.Restriction;
            set => _screenShotRestrictionObject.Restriction = value;
        }

        /// <summary>
        /// Callback for an UpdateOrganization request that changed the screenshot policy. On
        /// success it stores the organization's new value and sets the effective restriction to
        /// that value OR the environment value; for example, flags 1 and 2 give 3. In either case
        /// the object is told the outcome, with a message.
        /// </summary>
        public void OnOrganizationScreenshotPolicyChangeResponse(OperationResponse response)
        {
            string message = response.Success ? "The screenshot policy has been modified successfully." : response.ErrorDescription;
            if (response.Success)
            {
                // DoOperation copies opRequest.Request onto response.Request before callbacks run,
                // so this is the original request; a request of any other type makes the cast
                // yield null.
                UpdateOrganizationRequest request = response.Request as UpdateOrganizationRequest;
                CurrentOrganization.ScreenshotRestriction = request.OrganizationInfo.ScreenshotRestriction;
                _screenShotRestrictionObject.Restriction = request.OrganizationInfo.ScreenshotRestriction | EnvironmentRestriction;
            }
            // Reached on both success and failure so the screenshot object can report the result;
            // on failure the message is the server's error description.
            _screenShotRestrictionObject.SetRestrictionResponse(response.Success, message);
        }

        /// <summary>
        /// Environment counterpart of the organization callback: on success it records the new
        /// environment value and recomputes the effective restriction as that value OR the current
        /// organization's restriction.
        /// </summary>
        public void OnEnvironmentScreenshotPolicyChangeResponse(OperationResponse response)
        {
            string message = response.Success ? "The screenshot policy has been modified successfully." : response.ErrorDescription;
            if (response.Success)
            {
                EnvironmentScreenshotRestrictionRequest request = response.Request as EnvironmentScreenshotRestrictionRequest;
                EnvironmentRestriction = request.eScreenshotRestriction;
                _screenShotRestrictionObject.Restriction = request.eScreenshotRestriction | CurrentOrganization.ScreenshotRestriction;
            }
            _screenShotRestrictionObject.SetRestrictionResponse(response.Success, message);
        }

        /// <summary>
        /// A copy holding only the identifier and the name of the current organization;
        /// CurrentOrganization must be set.
        /// </summary>
        private OrganizationInfo GetCurrentOrganizationIdentity()
        {
            return new OrganizationInfo
            {
                OrganizationId = CurrentOrganization.OrganizationId,
                OrganizationName = CurrentOrganization.OrganizationName
            };
        }

        #region Events Raise

        private void OnDownloadNewVersionDone(OperationResponseEventArgs e)
        {
            DownloadNewVersionDone?.Invoke(this, e);
        }

        private void OnOperationDone(OperationResponse response)
        {
            // Raised on the thread that runs DoOperation, which is normally the login worker
            // thread, so handlers run there too.
            if (OperationDone != null)
            {
                OperationDone(this, new OperationResponseEventArgs(response));
            }
        }

        /// <summary>
        /// Occure when some errors are handled (like proxy or bad certificate)
        /// </summary>
        /// <param name="response"></param>
        private bool OnKnownErrorOccured(OperationResponse response)
        {
            // Handlers signal recovery by setting Handled on the shared args; when it comes back
            // true, DoOperation does not raise OperationDone for that response.
            OperationResponseEventArgs e = new OperationResponseEventArgs(response);
            KnownErrorOccured?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Rasies OperationStartedEvent
        /// </summary>
        /// <param name="request"></param>
        private void OnOperationStarted(OperationRequest request)
        {
            // Uses the request's type, while OperationFinished uses the type the operation method
            // set on the response; the two need not be equal.
            OperationStarted?.Invoke(this, new OperationInvokeEventArgs { OpType = request.Type });
        }

        /// <summary>
        /// Rasies OperationFinished
        /// </summary>
        /// <param name="response"></param>
        private void OnOperationFinished(OperationResponse response)
        {
            OperationFinished?.Invoke(this, new OperationInvokeEventArgs { OpType = response.OperationType });
        }

        /// <summary>
        /// Checks whether the response carries ZalriVio messages that should be shown and requests them
        /// </summary>
        private void CheckForNewVersionExist(object response)
        {
            // Looks at the TorraBex message codes of a BaseResponse. When some codes remain to be
            // shown, it runs a GetTorraBexMessages request inline, and any error is logged instead
            // of reaching DoOperation.
            try
            {
                // The as-cast skips responses that are not BaseResponse, including null.
                BaseResponse rsp = response as BaseResponse;

                if (rsp != null && (rsp.TorraBexMessages != null && rsp.TorraBexMessages.Count != 0))
                {
                    // Filters out codes already acknowledged today or flagged in the registry; an
                    // empty result means nothing is requested.
                    var messages = GetMessagesForDisplay(rsp.TorraBexMessages);
                    if (messages != null && messages.Count > 0)
                    {
                        OperationRequest request = new OperationRequest
                        {
                            Request =
                            new TorraBexMessagesRequest { TorraBexMessages = messages },
                            Type = OperationType.GetTorraBexMessages,
                            CallBack = OnTorraBexMessagesResponse
                        };
                        ZalriVioSession.SetOrganizationAndUser(request.Request);
                        // Calls DoOperation directly rather than StartOperation, so the message
                        // request runs nested inside the current DoOperation on the same thread,
                        // with its own connect and disconnect.
                        DoOperation(request);
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error during FireNotifyMsgToUser. " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Fires NotifyMsgToUserHandler with NotifyMsgToUserEventArgs
        /// </summary>
        /// <param name="response"></param>
        private void OnTorraBexMessagesResponse(OperationResponse response)
        {
            // Runs as the CallBack of the GetTorraBexMessages request. A reply of another type, or
            // null, ends here without raising anything.
            TorraBexMessagesResponse messages = response.Response as TorraBexMessagesResponse;

            if (messages == null)
            {
                return;
            }

            TorraBexMessageCollection collection = messages.TorraBexMessageCollection;

            // The event fires only when there is a subscriber and the server returned at least one
            // message.
            if (NotifyMsgToUserHandler != null && collection != null && collection.Count > 0)
            {
                NotifyMsgToUserHandler(this, new NotifyMsgToUserEventArgs { TorraBexMessageCollection = collection });
            }
        }

        /// <summary>
        /// Get the list of zalrivio messages from login server
        /// </summary>
        /// <param name="messages"> list of zalrivio messages codes </param>
        /// <returns> list of zalrivio messages codes that should display to user</returns>
        private List<string> GetMessagesForDisplay(List<string> messages)
        {
            // Builds the subset of codes to show. A code is dropped if the session recorded a
            // check-in for it with today's local date, or if TorraBexMessage.GetRegistryValue
            // returns true for it. For example, codes A and B, with A checked in today and B not
            // flagged, give the list [B].
            List<string> list = new List<string>();

            foreach (var message in messages)
            {
                // Requires a current session with a session context; the dictionary is read again
                // for each code.
                var Notify = CurrentSession.SessionContext.CheckInMessages;
                if (Notify.ContainsKey(message))
                {
                    // Compares only the date part against today's local date, so a check-in
                    // recorded on an earlier day no longer suppresses the code.
                    if (Notify[message].Date == DateTime.Now.Date)
                    {
                        continue;
                    }
                }

                if (!TorraBexMessage.GetRegistryValue(message))
                {
                    list.Add(message);
                }
            }
            return list;
        }
        /// <summary>
        /// Rasies ApplicationExpired
        /// </summary>
        /// <param name="e"></param>
        private void RaiseApplicationExpired(ApplicationExpiredEventArgs e)
        {
            ApplicationExpired?.Invoke(this, e);
        }

        /// <summary>
        /// Rasies LoadLicenseInfoFromCache
        /// </summary>
        /// <param name="e"></param>
        private void RaiseLoadLicenseInfoFromCache(LoadLicenseInfoFromCacheEventArgs e)
        {
            LoadLicenseInfoFromCache?.Invoke(this, e);
        }


        /// <summary>
        /// Validate consistence of environment information
        /// </summary>
        /// <returns></returns>
        private EnvironmentHashInfo GetEnvInfoForOperation()
        {
            // Gate for operations that need environment data. The getter loads the data, and if it
            // is still empty the request is refused with EnvironmentMissingException, unless
            // EnvironmentInfo accepts an empty environment as valid.
            if (oEnvironmentHashInfo.IsEmpty())
            {
                if (!EnvironmentInfo.IsValidEmptyEnvironment)
                {
                    // After the getter has run, _environmentHashInfo is normally set, and GetError
                    // supplies the reason appended below the standard message.
                    string Description = _environmentHashInfo == null ? "" : _environmentHashInfo.GetError();
                    throw new EnvironmentMissingException
                        (EnvironmentMissingException.EnvironmentMissingError + "\r\n\r\n" + Description);
                }
            }
            // Returned even when empty in the valid-empty case, so callers must not assume it
            // carries data.
            return oEnvironmentHashInfo;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Get current domain info
        /// </summary>
        /// <returns></returns>
        private DomainInfo GetCurrentDomainInfo()
        {
            // Starts from a fresh DomainInfo so every exit path, including no domain and any
            // exception, returns an object; in those cases DomainId keeps whatever the DomainInfo
            // constructor set.
            DomainInfo domainInfo = new DomainInfo();
            try
            {
                dsDomain oCurrentDomain = dsCache.Domains.GetDomain();
                if (oCurrentDomain == null)
                {
                    return domainInfo;
                }
                // A domain that is not responding is only logged, and the lookup continues.
                if (!oCurrentDomain.bIsOK)
                {
                    _Logger.Error(string.Format("Domain {0} is not responding", oCurrentDomain.sName));
                }
                // Replaces the machine's domain with the root domain of its forest, looked up by
                // forest name, so the identifier read below belongs to the forest root.
                oCurrentDomain = dsCache.Domains.GetDomain(oCurrentDomain.oForest.Name);
                if (!oCurrentDomain.bIsOK)
                {
                    _Logger.Error(string.Format("Domain {0} is not responding", oCurrentDomain.sName));
                }
                // The objectGUID attribute is read as a byte array and turned into a Guid; a
                // missing attribute or an array of the wrong length throws and lands in the catch
                // below.
                domainInfo.DomainId = new Guid((byte[])oCurrentDomain.GetADProp("objectGUID"));
            }
            catch (Exception exception)
            {
                var errorDescription = "ZalriVio cannot detect your organization. Please make sure that the domain controllers of your forest root domain are available and retry.";
                _Logger.Error(errorDescription, exception);
            }

            return domainInfo;
        }

        /// <summary>
        /// Create a TableStatus object (deserialize)
        /// </summary>
        /// <param name="strMonitors"></param>
        /// <returns></returns>
        private static TableStatus GetTableStatus(string strMonitors)
        {
            // Logs and returns null when the table cannot be decrypted, so callers must handle
            // null.
            try
            {
                return TableStatus.DecryptTable(strMonitors);
            }
            catch (Exception exp)
            {
                _Logger.Error("Error during GetTableStatus.", exp);
                return null;
            }
        }

        #endregion
        #region IClientLoginState Members

        /// <summary>
        ///  Perform a reliable session check-in. 
        ///  Instead of updating the session directly, it enqueues a request to the shared synchronous system (Operation Queue). 
        ///  Once it has dequeue the session, it creates an operation and enqueue again so it can be performed outside the system. 
        ///  It perform the synchronous update, and reliable with both request throttling & exception handling.
        /// </summary>
        /// <param name="sTableVersion">The current table version of the monitors table</param>
        /// <param name="sCheckInKey">The unique key to be resolved for check-in</param>
        /// <param name="sAppVersion">the app version as given by GetIMVersion</param>
        /// <param name="configErrInfo"> error struct</param>
        /// <param name="OnCheckInResponse"> client callback</param>
        /// <param name="resetUserGuid"> an option by the user to reset the userguid of all organization;s servers</param>
        /// <param name="monitorId"> the monitor database id</param>
        public void CheckInReliableSession(string sTableVersion, string checkInType, string sCheckInKey, string sAppVersion, ConfigurationErrorInfo configErrInfo, OperationResponseCallBack OnCheckInResponse, string monitorId, bool resetUserGuid)
        {
            // Does nothing unless the engine is online with a current account, and
            // OnCheckInResponse is not called in that case. Otherwise it builds the check-in
            // request, reading MSP mode at this moment, stamps organization and user, and queues
            // the request on the worker.
            if (LoginMode == OnlineStatus.Online)
            {
                if (CurrentAccount != null)
                {
                    OperationRequest request = new OperationRequest
                    {
                        Request =
                        new ReliableCheckInUserRequest
                        {
                            sTableVersion = sTableVersion,
                            sSessionsKey = sCheckInKey,
                            AppVersion = sAppVersion,
                            ConfigInfo = configErrInfo,
                            isAllOrganization = resetUserGuid,
                            MonitorId = monitorId,
                            IsMspMode = IsMspModeEnabled(),
                        },
                        Type = OperationType.CheckInReliableSession,
                        CallBack = OnCheckInResponse
                    };

                    // Stamps the organization and user ids from the session onto the request
                    // before queuing, because the worker reads the request only later.
                    ZalriVioSession.SetOrganizationAndUser(request.Request);

                    // Queued rather than run inline; the callback therefore runs later on the
                    // worker thread.
                    StartOperation(request);
                }
            }
        }

        #endregion

        #region IClientFunctionality Members

        public void DownloadNewVersionFromLogin(OperationRequest opRequest, IDownloadDialog formToShow)
        {
            // Bundles the request and the dialog because the thread start method takes a single
            // object.
            DownloadObject downloadObject = new DownloadObject
            {
                opRequest = opRequest,
                dialog = formToShow
            };
            // Uses its own thread instead of the login worker queue, so a long download does not
            // hold up queued login operations.
            new Thread(DownloadNewVersion).Start(downloadObject);
        }

        /// <summary>
        /// Download new version.This method is non-static and so it can handle events of new login engine to UI handler
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public void DownloadNewVersion(object state)
        {
            // The state must be a DownloadObject; a bundle without opRequest returns without any
            // callback.
            DownloadObject info = state as DownloadObject;
            OperationRequest request = info.opRequest;
            if (request == null)
            {
                return;
            }

            OperationResponse response = new OperationResponse();
            response.OperationType = OperationType.DownloadNewVersion;

            // Computed before the null check below. Path.GetExtension returns null for a null
            // path, so in that case the temporary name simply has no extension before the check
            // throws.
            string extension = Path.GetExtension(NewVersion?.BinPath);
            // The temp file name keeps the extension of the remote file, for example
            // "%temp%\NewGarmeRo.zip".
            string settingPath = Environment.ExpandEnvironmentVariables(string.Format(@"%temp%\NewGarmeRo{0}", extension));
            IDownloadDialog dialog = null;

            try
            {
                // The exception raised here is caught below and reported through the response, not
                // thrown out of the thread.
                if (NewVersion == null)
                {
                    throw new Exception("There is no available version for download.");
                }

                // Shows the dialog on the UI thread and returns the same instance, which receives
                // the progress updates.
                dialog = ShowDownloadDialog(info.dialog);
                SwitcherCaller caller = new SwitcherCaller();
                StringBuilder builder = new StringBuilder();
                if (!NewVersion.BinPath.StartsWith("https://"))
                {
                    builder.Append("https://");
                    string downloadServer = CloudDirector.Director.GetDownloadServer();
                    builder.Append(downloadServer);
                    builder.Append("/Releases/");
                }

                // Backslashes become forward slashes in both cases, so Windows-style relative
                // paths form a valid URL path.
                builder.Append(NewVersion.BinPath.Replace("\\", "/"));
                string uri = builder.ToString();

                // Returns the path of the extracted installer, which replaces the temporary
                // archive path.
                settingPath = Download(response, settingPath, dialog, caller, uri);
            }
            catch (Exception ex)
            {
                // On failure the dialog is closed unless it is already being disposed, and the
                // exception becomes the response's error.
                if (dialog != null)
                {
                    if (!dialog.IsDisposing)
                        dialog.CloseDownloadDialog();
                }
                response.OnError(ex);
            }

            // Delivery mirrors DoOperation: Client takes precedence over CallBack, and with
            // neither of them the result is dropped.
            if (request.Client != null)
                request.Client.OnOpeationDone(response);
            else if (request.CallBack != null)
                request.CallBack(response);
        }


        /// <summary>
        /// Streams the remote file to settingPath, extracts it according to its extension, checks
        /// the digital signature of the extracted file and launches it; any failure throws to
        /// DownloadNewVersion.
        /// </summary>
        private string Download(OperationResponse response, string settingPath, IDownloadDialog dialog,
            SwitcherCaller caller, string uri)
        {
            // Initial size that the Content-Length header below overwrites; if the header is
            // absent, double.Parse throws and the download ends as an error.
            double contentLength = 30000000;

            //acquire stream from HttpWebRequest
            var newRequest = (HttpWebRequest)(WebRequest.Create(uri));
            var webServicesController = WebServicesController.Controller;
            if (webServicesController != null)
            {
                // When a controller exists, its proxy for this URI is applied; otherwise the
                // request keeps its default proxy settings.
                newRequest.Proxy = webServicesController.ApplyProxySettings(uri);
            }
            // GetResponse throws a WebException for HTTP error statuses, which ends the download
            // with an error response.
            var newResponse = (HttpWebResponse)(newRequest.GetResponse());

            //get the length of the response stream
            contentLength = double.Parse(newResponse.Headers.Get("Content-length"));

            //read the response stream into the target file
            string extension = Path.GetExtension(NewVersion.BinPath);
            IZip zip;
            using (var stream = newResponse.GetResponseStream())
            {
                // Each Read call waits at most 30,000 ms before timing out.
                stream.ReadTimeout = 30000;
                long lSize = 0;
                // Copies the stream in 2048-byte chunks and reports the percentage done after each
                // chunk. For example, with a Content-Length of 30,000,000 and 15,000,000 bytes
                // written, the dialog receives 50.
                int nBuffering = 2048;
                byte[] buffer = new byte[nBuffering];

                //create file to write to
                using (FileStream file = SecureStream.GetFileStream(settingPath, FileMode.OpenOrCreate))
                {
                    int lReadCount = 0;
                    while ((lReadCount = stream.Read(buffer, 0, nBuffering)) > 0)
                    {
                        file.Write(buffer, 0, lReadCount);
                        lSize = lSize + lReadCount;
                        double value = ((double)lSize / contentLength) * 100;
                        dialog.ProgressChanged(value);
                    }
                    file.Close();
                }
            }

            // The factory picks an extractor from the file extension; an unknown extension gives
            // null, and the download is rejected below.
            zip = ZipFactory.GetZip(extension);
            if (zip != null)
            {
                // Forwards extraction progress to the same dialog that showed the download
                // progress.
                zip.UnZipProgressChanged += (sender, e) => HandleUnzipProgressChanged(sender, e, dialog);
                dialog.StartUnzipFile();
                // Extraction returns the path of the unpacked file, so from here on settingPath
                // names the installer rather than the archive.
                settingPath = zip.UnZip(settingPath);
                dialog.CloseDownloadDialog();

                // The unpacked file must carry a valid signature before it is handed to the
                // switcher; otherwise an exception ends the update.
                if (!AdvancedAuthenticationManager.IsContorlupConsoleSignatureValid(settingPath))
                {
                    throw new Exception("Invalid digital signature found. Please manually download the installation file from www.vendor.example");
                }
                if (!AdvancedAuthenticationManager.IsContorlupConsoleSignatureValid(settingPath))
                {
                    throw new Exception("Invalid digital signature found. Please manually download the installation file from www.vendor.example");
                }
            }
            if (zip == null)
            {
                // Reached only when no extractor matched the extension.
                throw new Exception("Invalid format file. Please manually download the installation file from www.vendor.example");
            }
            try
            {
                // Failures while handing the file over are rethrown with the file path in the
                // message.
                OpenConsoleNewVersion(response, settingPath, caller);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed copying the file to: {0}\r\n", settingPath), ex);
            }
            return settingPath;
        }

        private void HandleUnzipProgressChanged(object sender, ProgressChangedEventArgs e, IDownloadDialog dialog)
        {
            dialog.ProgressChanged(e.ProgressPercentage);
        }

        /// <summary>
        /// Adds shift to each of the first count bytes modulo 256, wrapping around. For example,
        /// 250 with shift 10 gives (250+10+256)%256 = 4, and 3 with shift -10 gives 249; the added
        /// 256 keeps the sum non-negative for shifts down to -256.
        /// </summary>
        private void ShiftBytes(byte[] buffer, int count, int shift)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[i] = (byte)((buffer[i] + shift + 256) % 256);
            }
        }

        /// <summary>
        /// Success is set only after CallSwitcher returns; an exception from it leaves Success
        /// unset and propagates to Download.
        /// </summary>
        private static void OpenConsoleNewVersion(OperationResponse response, string settingPath, SwitcherCaller caller)
        {
            caller.CallSwitcher(settingPath);
            response.Success = true;
        }

        /// <summary>
        /// Marshals the dialog to the UI thread when needed. The wait handle is set at the start of
        /// the delegate, so the caller waits at most 10 seconds for the UI thread to begin running
        /// it, not for the dialog to finish. On the UI thread itself the delegate runs inline.
        /// </summary>
        private IDownloadDialog ShowDownloadDialog(IDownloadDialog response)
        {
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            MethodInvoker showDialog = () =>
            {
                waitHandle.Set();
                var res = response.ShowDownloadDialog();
            };

            if (ApplicationRunner.Current.InvokeRequired)
            {
                var result = ApplicationRunner.Current.BeginInvoke(showDialog);
                var isSignaled = waitHandle.WaitOne(TimeSpan.FromSeconds(10), false);
            }
            else
            {
                showDialog();
            }
            // Returns the same dialog object it was given.
            return response;
        }

        #endregion

        #region LogInLogOut Members

        /// <summary>
        /// Logs off.
        /// </summary>
        public void LogOff()
        {
            // When online with an account, a ChangeStatus to Offline is queued on the worker.
            // Otherwise there is nothing to tell the server, and only the cached service URLs are
            // cleared so the next Connect resolves them again.
            if (LoginMode == OnlineStatus.Online && CurrentAccount != null)
            {
                OperationRequest request = InitLogOffOperationRequest();
                StartOperation(request);
            }
            else
            {
                _serviceUrls = null;
            }
        }

        /// <summary>
        /// Performs change status to offline synchronously.
        /// This function should be called in the application termination context
        /// because a thread switch may cause synchronization issues
        /// (WCF function are called while closing the app).
        /// </summary>
        public void SyncLogOff()
        {
            // Same check as LogOff, but the request runs through DoOperation on the calling
            // thread, and the method returns only when the request has finished.
            if (LoginMode == OnlineStatus.Online)
            {
                if (CurrentAccount != null)
                {
                    OperationRequest request = InitLogOffOperationRequest();
                    DoOperation(request);
                }
            }
        }

        /// <summary>
        /// Init log off operation request, to be use by both sync and async logoff operations
        /// </summary>
        /// <returns> request to perform the logoff operation</returns>
        private OperationRequest InitLogOffOperationRequest()
        {
            // Shared by LogOff and SyncLogOff, so both send the same ChangeStatus-to-Offline
            // request with the same callback.
            OperationRequest request = new OperationRequest
            {
                Request = new ChangeStatusRequest { Status = OnlineStatus.Offline },
                Type = OperationType.ChangeStatus,
                CallBack = OnChangeStatusForLogoffResponse
            };
            // Stamps the organization and user ids while the session still has them, before
            // ChangeStatus clears CurrentAccount.
            ZalriVioSession.SetOrganizationAndUser(request.Request);
            return request;
        }

        private void OnChangeStatusForLogoffResponse(OperationResponse response)
        {
            try
            {
                // On success ChangeStatus has already set the requested Offline mode; on failure
                // the engine is forced offline locally anyway. Any exception in this callback is
                // swallowed.
                if (!response.Success)
                {
                    LoginMode = OnlineStatus.Offline;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handle ApplicationLogInResponse, Occure when the Login Engine receives ApplicationLogInResponse
        /// </summary>
        /// <param name="response"></param>
        /// <param name="password"> the "new password " because password encrypted all the time</param>
        public void HandleApplicationLoginResponse(ApplicationLogInResponse response, string password)
        {
            // Set the current account.
            CurrentAccount = response.UserAccount;
            // Keep new version info
            NewVersion = response.NewVersion;
            //quavivia url
            QuaviviaURL = response.QuaviviaUrl;
            //First set the environment restriction
            EnvironmentRestriction = ScreenshotRestriction = response.EnvironmentScreenshotRestriction;
            //Change the status to online
            LoginMode = OnlineStatus.Online;
            // The server name from the login reply, exposed afterwards as LoginServerName.
            LoginServerName = response.ServerName;
            // Stores the plain password passed in, keyed by the account's user id, through the
            // session provider; LogIn passes the new password when one was set.
            _sessionProvider.StoreAccountPassword(response.UserAccount.UserId, password);
        }

        /// <summary>
        /// Retries once per operation type. The first InvalidTokenException for a type marks that
        /// type and runs the operation again. Until ResetTokenRetryErrors clears the marks, a
        /// second one for the same type throws a plain "Security token error." exception out of the
        /// caller's catch block to DoOperation.
        /// </summary>
        private OperationResponse RetryOperationForInvalidToken(OperationRequest opRequest, OperationResponse response)
        {
            // The operation is retried only once per operation type
            bool retryInvalidTokenOnce;
            if (_invalidTokenRetryErrors.TryGetValue(opRequest.Type, out retryInvalidTokenOnce) && retryInvalidTokenOnce)
                throw new Exception("Security token error.");

            _Logger.DebugFormat("At RetryOperationForInvalidToken for operation {0}.", opRequest.Type);
            _invalidTokenRetryErrors[opRequest.Type] = true;
            // OnOperationInner does nothing when response is non-null, so the response must be
            // cleared to let the retry run.
            response = null;
            // By this point ThrowIfResponseHasErrors has already passed the token error to the
            // session provider, so the rerun uses whatever state the provider set up.
            OnOperationInner(ref response, opRequest);
            return response;
        }

        private SessionTokenInfo GetSessionTokenInfo(ISessionEncryptor sessionEncryption)
        {
            string sessEncIdentifier = null;
            if (sessionEncryption != null)
                sessEncIdentifier = sessionEncryption.GetIdentifier();
            // A null encryptor and an empty identifier end in the same exception.
            if (string.IsNullOrEmpty(sessEncIdentifier))
                throw new Exception("Session encryption was not set");
            // The identifier is always assumed to be with the pattern X://Y
            int authorityPrefix = sessEncIdentifier.IndexOf("://");
            if(authorityPrefix < 0)
                throw new Exception("Invalid session encryption identifier");
            SessionTokenInfo sessTokenInfo = new SessionTokenInfo();
            try
            {
                sessTokenInfo.Authority = sessEncIdentifier.Substring(0, authorityPrefix);
                // Skips the three characters of "://"; a remainder that is not a Guid throws and
                // is rewrapped below.
                sessTokenInfo.TokenId = new Guid(sessEncIdentifier.Substring(authorityPrefix + 3));
            }
            catch (Exception ex)
            {
                throw new Exception("Session encryption identifier was not in the correct format", ex);
            }
            return sessTokenInfo;
        }

        #endregion

        #region Operations

        /// <summary>
        /// Called when initiating a login request (ApplicationLogInRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse LogIn(OperationRequest opRequest)
        {
            // Clear Environment and Screenshot restriction before LoginMode is being set.
            EnvironmentRestriction = ScreenshotRestriction = ScreenshotRestriction.Account;

            // The caller's request object is modified in place: the version, traffic source and
            // VMware flag are added, and the passwords are replaced by their encrypted forms.
            ApplicationLogInRequest request = opRequest.Request as ApplicationLogInRequest;
            request.AppVersion = AppVersion;
            request.sTraficSourceID = TraficSourceID;
            request.IsVMWareCustomer = ConsoleEdition.IsConsoleInCuForVMwareHorizonMode;

            ApplicationLogInResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.LogIn };
            Stopwatch lsWatch = null;
            // Keeps the plain new password before encryption overwrites request.NewPassword, so
            // the plain value can be stored after success.
            string password = request.NewPassword;
            try
            {
                //Start recording login time
                lsWatch = Stopwatch.StartNew();
                // If the provider returns no encryptor, the next line throws and the login is
                // reported as an error response.
                var encryptor = _sessionProvider.GetSessionEncryptor();
                // Encrypt password and new-password
                var dataPassword = request.Password;
                // The password's UTF-16 bytes are encrypted with the session encryptor and sent as
                // Base64; the plain text remains only in dataPassword.
                request.Password = Convert.ToBase64String(encryptor.Encrypt(Encoding.Unicode.GetBytes(dataPassword)));
                request.SessionTokenInfo = GetSessionTokenInfo(encryptor);
                // The environment and user identity fields are sent only when environment
                // information is already cached and non-empty.
                if (HasEnvironmentInfo())
                {
                    request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                    request.NTAccount = Utilities.GetUpnSafe();
                    request.UserDnsDomain = Utilities.GetUserDnsDomain();
                    request.SamAccountName = Utilities.GetUserSamAccountName();
                }
                // The pending MSP organization id is consumed: it is sent with this login and then
                // cleared, so a later login does not resend it.
                request.MspOrgId = Utilities.MspOrgId;
                Utilities.MspOrgId = null;
                if (!string.IsNullOrEmpty(request.NewPassword))
                {
                    password = request.NewPassword;
                    // Same encryption as the password, done only when a new password was supplied.
                    request.NewPassword = Convert.ToBase64String(encryptor.Encrypt(Encoding.Unicode.GetBytes(request.NewPassword)));
                }
                wsResponse = Client.ApplicationLogIn(request);
                // A token error becomes an InvalidTokenException and goes to the retry below; any
                // other server error becomes a FaultException that is recorded in the response.
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
                // Take the decrypted password.
                if (!string.IsNullOrEmpty(request.NewPassword))
                    dataPassword = password;
                // Stores the plain new password when one was sent, otherwise the plain original
                // password; for example, Password "p1" with NewPassword "p2" stores "p2".
                HandleApplicationLoginResponse(wsResponse, dataPassword);
            }
            catch (WebException)
            {
                // WebException is left to DoOperation, which may fix a proxy or certificate
                // problem and rerun the whole operation.
                throw;
            }
            catch (InvalidTokenException)
            {
                // Returns the retry's response directly, so the Response assignment below is
                // skipped on this path.
                return RetryOperationForInvalidToken(opRequest, response);
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            finally
            {
                // LoginTime is recorded even for a failed login; GetOrganizationConfiguration
                // sends it to the server.
                if (lsWatch != null)
                {
                    lsWatch.Stop();
                    LoginTime = lsWatch.Elapsed;
                }
            }

            // On failure wsResponse may be null, and the response then carries that null.
            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a create account request (AddAccountRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse CreateAccount(OperationRequest opRequest)
        {
            // Fills the environment, identity and version fields on the caller's request. Unlike
            // LogIn, it takes the environment from the getter without the emptiness check and does
            // not clear the MSP organization id.
            AddAccountRequest request = opRequest.Request as AddAccountRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            request.sTraficSourceID = TraficSourceID;
            request.AppVersion = AppVersion;
            request.IsVMWareCustomer = ConsoleEdition.IsConsoleInCuForVMwareHorizonMode;
            request.NtAccount = Utilities.GetUpnSafe();
            request.UserDnsDomain = Utilities.GetUserDnsDomain();
            request.SamAccountName = Utilities.GetUserSamAccountName();
            request.MspOrgId = Utilities.MspOrgId;
            
            NewAccountResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.CreateUser };
            try
            {
                wsResponse = Client.ApplicationCreateAccount(request);
                ThrowIfResponseHasErrors(wsResponse);

                // Copies the user name returned by the server into the caller's request, so later
                // steps use the name as the server stored it.
                request.UserAccount.UserName = wsResponse.UserAccount.UserName;
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a get list of organizations request (OrganizationRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse GetOrganizations(OperationRequest opRequest)
        {
            OrganizationRequest request = opRequest.Request as OrganizationRequest;
            // Uses the getter, which loads environment data when needed but does not refuse an
            // empty result.
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;

            OrganizationResponse wsResponse = null;
            OperationResponse response = new OperationResponse();
            response.OperationType = OperationType.GetOrganizations;
            try
            {
                wsResponse = Client.GetOrganizations(request);
                ThrowIfResponseHasErrors(wsResponse);

                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a check user/organization name availability request (NameAvailabilityRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse CheckName(OperationRequest opRequest)
        {
            IRequestOperations client = opRequest.Client;
            NameAvailabilityRequest request = opRequest.Request as NameAvailabilityRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;

            // Returns a NameAvailabilityResponse built here rather than the service reply;
            // Available keeps its initial value when the call fails.
            NameAvailabilityResponse nameResponse = new NameAvailabilityResponse();
            // Echoes whether the search was by e-mail, so the receiver can tell which field was
            // checked.
            nameResponse.IsMailRequest = request.SearchByEMail;

            OperationResponse response = new OperationResponse();
            response.OperationType = OperationType.CheckNames;

            try
            {
                IsAccountNameAvailableResponse wsNameResponse = Client.IsAccountNameAvailable(request);
                ThrowIfResponseHasErrors(wsNameResponse);

                nameResponse.Available = wsNameResponse.bIsAccountNameAvailable;
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = nameResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a create new organization request (AddOrganizationRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse AddNewOrganization(OperationRequest opRequest)
        {
            // These lines run outside the try, so a missing CurrentAccount throws to DoOperation,
            // which reports it as an error that is not a connection failure.
            AddOrganizationRequest request = opRequest.Request as AddOrganizationRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            request.gOrganizationOwner = CurrentAccount.UserId;

            request.Upn = Utilities.GetUpnSafe();
            request.Email = CurrentAccount.Email;
            // Stamps the organization and user ids after the owner, UPN and e-mail fields are set.
            ZalriVioSession.SetOrganizationAndUser(request);

            NewOrganizationResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.CreateOrganization };
            try
            {
                wsResponse = Client.AddNewOrganization(request);
                ThrowIfResponseHasErrors(wsResponse);

                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a accept license request (AcceptLicenseAgreementRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse AcceptEULA(OperationRequest opRequest)
        {
            // Translates the client request into the web-service request type before calling the
            // service.
            AcceptLicenseAgreementRequest request = opRequest.Request as AcceptLicenseAgreementRequest;

            string response = null;
            OperationResponse operResponse = new OperationResponse();
            operResponse.OperationType = OperationType.AcceptEULA;
            try
            {
                AcceptLicenseAgreementRequestWS wsRequest = new AcceptLicenseAgreementRequestWS
                {
                    EULAVersion = request.EULAVersion,
                    UserId = request.gUserId
                };

                // Copies the extra properties as strings; a null value throws during ToString, and
                // the operation then fails with an error response.
                if (request.AddtionalProperties != null)
                {
                    wsRequest.AddtionalProperties = new sxSerializedDictionary<string, string>();
                    foreach (DictionaryEntry item in request.AddtionalProperties)
                    {
                        wsRequest.AddtionalProperties.Add(item.Key.ToString(), item.Value.ToString());
                    }
                }

                AcceptLicenseAgreementResponse wsResponse = Client.AcceptLicenseAgreement(wsRequest);
                ThrowIfResponseHasErrors(wsResponse);

                operResponse.Success = true;

            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                operResponse.OnError(ex);
            }
            // Response is null on every path; callers learn the outcome only from Success and the
            // error fields.
            operResponse.Response = response;
            return operResponse;
        }

        /// <summary>
        /// Called when initiating a change status request (ChangeStatusRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse ChangeStatus(OperationRequest opRequest)
        {
            ChangeStatusRequest request = opRequest.Request as ChangeStatusRequest;

            ChangeStatusResponse wsResponse = null;
            OperationResponse response = new OperationResponse();
            response.OperationType = OperationType.ChangeStatus;

            // Encrypts the password stored in the current session's account context and attaches
            // the session token info, but only when the provider has an encryptor.
            var encryptor = _sessionProvider.GetSessionEncryptor();
            if (encryptor != null)
            {
                var password = CurrentSession.AccountContext.GetPassword();
                request.UserPassword = encryptor.Encrypt(Encoding.Unicode.GetBytes(password));
                request.SessionTokenInfo = GetSessionTokenInfo(encryptor);
            }

            // Clean the environment data before trying to connect to its login server
            if (request.Status == OnlineStatus.Offline)
            {
                // Going offline resets both restrictions to Account before the call, whatever the
                // call's outcome.
                EnvironmentRestriction = ScreenshotRestriction = ScreenshotRestriction.Account;

                // Forces the next Connect to resolve the service URLs again.
                _serviceUrls = null;
                // We don't need to invalidate the _environmentHashInfo since after going online, the operation will
                // validate it once again. Also, we can't reverse back to online mode if we don't have the environment hash.
            }

            try
            {
                // With an empty user id the server is not called, yet the operation still counts
                // as a success and the local state changes below.
                if (request.gUserId == Guid.Empty)
                {
                    _Logger.Warn("Enter ChangeApplicationStatus with empty user id");
                }
                else
                {
                    wsResponse = Client.ChangeApplicationStatus(request);
                    ThrowIfResponseHasErrors(wsResponse);
                }

                response.Success = true;
                // Any status change made while online drops the current account, whatever the
                // requested status is.
                if (LoginMode == OnlineStatus.Online && CurrentAccount != null)
                {
                    CurrentAccount = null;
                }
                // The local mode follows the requested status only after the server accepted it or
                // after the empty-user-id skip.
                LoginMode = request.Status;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a publish report request (PublishReportRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse SendReport(OperationRequest opRequest)
        {
            PublishReportRequest request = opRequest.Request as PublishReportRequest;

            OperationResponse response = new OperationResponse();
            // Unlike most operation methods, this one checks for a null request and returns a
            // failed response without calling the service.
            if (request == null)
            {
                response.Success = false;
                response.ErrorDescription = "Retrieved empty request for send report operation.";
                return response;
            }

            // Attaches the encrypted phrase from the Passphrase property, which is empty if
            // encryption failed.
            request.Passphrase = Passphrase;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;

            PublishReportResponse wsResponse = null;
            response.Request = request;
            response.OperationType = OperationType.SendReport;
            try
            {
                wsResponse = Client.PublishReport(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a send activation email request (ActivateUserRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse SendActivationLink(OperationRequest opRequest)
        {
            ActivateUserRequest request = opRequest.Request as ActivateUserRequest;

            // Sends the decrypted OTP token, or an empty string when no token is held or
            // decryption fails.
            request.Token = GetUnencryptedToken();
            SendActivationMailResponse wsResponse = null;

            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            OperationResponse response = new OperationResponse { OperationType = OperationType.SendActivationLink };
            try
            {
                wsResponse = Client.SendActivationMail(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when initiating a validate passphrase request (ValidatePasscodeRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse ValidatePasscode(OperationRequest opRequest)
        {
            ValidatePasscodeRequest request = opRequest.Request as ValidatePasscodeRequest;

            ValidatePasscodeResponse wsResponse = null;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            OperationResponse response = new OperationResponse { OperationType = OperationType.ValidatePasscode };
            try
            {
                // Unlike most operations, the reply is not passed through
                // ThrowIfResponseHasErrors, so Success means only that the call returned.
                wsResponse = Client.ValidatePasscode(request);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;

            // Runs after the try, so a failed call, which leaves the reply null, is only logged. A
            // returned token is DPAPI-protected into memory and then written to the login cache
            // file.
            if (wsResponse?.Token != null)
            {
                SaveTokenInMemory(wsResponse.Token);
                SaveOtpTokenWhenRequired();
            }
            else
            {
                _Logger.Error("OTP Token from backend is null");
            }

            return response;
        }

        private void SaveTokenInEncryptedMemory(byte[] bufferToEncrypt)
        {
            // The input is already DPAPI-protected; only Base64 encoding happens here.
            _otpToken = Convert.ToBase64String(bufferToEncrypt);
        }

        private void SaveTokenInMemory(byte[] token)
        {
            try
            {
                // Protects with CurrentUser scope to match the unprotect in GetUnencryptedToken; a
                // failure leaves the previous token unchanged.
                var encryptedToken = ProtectedData.Protect(token, null, DataProtectionScope.CurrentUser);
                SaveTokenInEncryptedMemory(encryptedToken);
            }
            catch (Exception exception)
            {
                _Logger.Error("An error occurred during saving the otp token.", exception);
            }
        }

        private void SaveOtpTokenWhenRequired()
        {
            // Nothing is written when protection failed and no earlier token exists.
            if (string.IsNullOrEmpty(_otpToken))
            {
                _Logger.Error("The console does not hold the OTP token in memory.");
                return;
            }

            SaveOtpTokenCookie();
        }

        /// <summary>
        /// Called when initiating a send reset password request (ResetPasswordRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse SendResetPasswordLink(OperationRequest opRequest)
        {
            ResetPasswordRequest request = opRequest.Request as ResetPasswordRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;

            SendResetPasswordMailResponse wsResponse = null;

            // The service reply is only checked for errors; callers receive a bare placeholder
            // object as Response.
            object response = new object();
            OperationResponse operResponse = new OperationResponse { OperationType = OperationType.SendResetPasswordLink };
            try
            {
                wsResponse = Client.SendResetPasswordMail(request);
                ThrowIfResponseHasErrors(wsResponse);
                operResponse.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                operResponse.OnError(ex);
            }
            operResponse.Response = response;
            return operResponse;
        }

        /// <summary>
        /// Called when initiating a send direct email request (ExpertActionAddedRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse SendDirectEMail(OperationRequest opRequest)
        {
            ExpertActionAddedRequest request = opRequest.Request as ExpertActionAddedRequest;

            // Same pattern as the reset-password link: the reply is checked for errors, and a
            // placeholder object is returned.
            object response = new object();
            var operResponse = new OperationResponse { OperationType = OperationType.SendDirectEMail };
            try
            {
                var wsResponse = Client.SendDirectEMail(request);
                ThrowIfResponseHasErrors(wsResponse);
                operResponse.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                operResponse.OnError(ex);
            }
            operResponse.Response = response;
            return operResponse;
        }

        /// <summary>
        /// Called when initiating a get organization configuration request (GetConfigurationRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse GetOrganizationConfiguration(OperationRequest opRequest)
        {
            GetConfigurationRequest request = opRequest.Request as GetConfigurationRequest;
            // The effective screenshot restriction is recomputed as the environment value OR the
            // selected organization's value before the call, so it changes even if the call then
            // fails.
            ScreenshotRestriction = EnvironmentRestriction | request.SelectedOrganization.ScreenshotRestriction;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            // Sends timing data: the login race lag from the client session factory and the
            // LoginTime measured by the last LogIn.
            request.LoginRaceLAGTicks = ClientSessionFactory.Current.loginRaceLAG.Ticks;
            request.LoginTimeTicks = LoginTime.Ticks;
            request.Upn = Utilities.GetUpnSafe();
            // The decrypted OTP token, or an empty string.
            request.OtpToken = GetUnencryptedToken();

            ZalriVioSession.SetOrganizationAndUser(request);

            // Same password and token-info attachment as in ChangeStatus.
            var encryptor = _sessionProvider.GetSessionEncryptor();
            if (encryptor != null)
            {
                var password = CurrentSession.AccountContext.GetPassword();
                request.UserPassword = encryptor.Encrypt(Encoding.Unicode.GetBytes(password));
                request.SessionTokenInfo = GetSessionTokenInfo(encryptor);
            }

            GetConfigurationResponse wsResponse = null;

            OperationResponse response = new OperationResponse { OperationType = OperationType.GetOrganizationConfiguration };
            try
            {
                wsResponse = Client.GetOrganizationConfiguration(request);

                ThrowIfResponseHasErrors(wsResponse);
                // The statistics and audit URLs are kept only on success, since a failure leaves
                // the try before these lines.
                RealTimeStatsUrl = wsResponse?.RealTimeStatsUrl;
                CentralizedAuditURL = wsResponse?.CentralizedAuditURL;
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (InvalidTokenException)
            {
                // Token errors get the once-per-type retry shared with LogIn and ServiceUserLogin.
                response = RetryOperationForInvalidToken(opRequest, response);
                return response;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }
        /// <summary>
        /// Called when initiating a update environment restriciton requests (EnvironmentScreenshotRestrictionRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse UpdateEnvironmentScreenshotPolicies(OperationRequest opRequest)
        {
            EnvironmentScreenshotRestrictionRequest request = opRequest.Request as EnvironmentScreenshotRestrictionRequest;
            EnvironmentScreenshotRestrictionResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.UpdateOrganization };

            // Requires CurrentAccount and CurrentOrganization; these lines are outside the try, so
            // a missing one throws to DoOperation.
            request.RequestingUserId = CurrentAccount.UserId.ToString();
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            request.EnvironmentId = CurrentOrganization.EnvironmentId;
            try
            {
                wsResponse = Client.UpdateEnvironmentScreenshotRestriction(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;

        }

        /// <summary>
        /// Called when initiating an update organization requests (UpdateOrganizationRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse UpdateOrganization(OperationRequest opRequest)
        {
            UpdateOrganizationRequest request = opRequest.Request as UpdateOrganizationRequest;
            // Also outside the try, and it requires CurrentAccount.
            request.RequestingUserId = CurrentAccount.UserId.ToString();
            UpdateOrganizationResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.UpdateOrganization };
            try
            {
                wsResponse = Client.UpdateOrganization(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Called when check for a new version of the Login Engine client.
        /// </summary>
        /// <param name="opRequest"></param>
        /// <returns></returns>
        private OperationResponse CheckForNewVersion(OperationRequest opRequest)
        {
            CheckForNewVersionResponse wsResponse = null;
            OperationResponse response = new OperationResponse();
            response.OperationType = OperationType.CheckForNewVersion;

            try
            {
                // The fetched version info replaces NewVersion, which DownloadNewVersion reads
                // later; a null result throws here and is reported as an error.
                wsResponse = _latestVersionInfoProvider.FetchLatestVersion();
                NewVersion = wsResponse.oNewVersionInfo;
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }
        /// <summary>
        /// Randomize the trafic source id for the request in the reliable check-in 
        /// </summary>
        /// <returns></returns>
        private string GetRamdomizedTrafficSourceID()
        {
            // Picks a random number and forces its parity by adding one when needed: even for
            // domain-joined machines, odd otherwise. For example, with source id T, a draw of 37
            // gives "T.38" when joined, and a draw of 40 gives "T.41" when not joined.
            int tid = SecureRandom.RandomNumber(1, 98);
            if (_is_Domain_Joint)
            {
                if (tid % 2 != 0)
                {
                    tid = tid + 1;
                }
            }
            else
            {
                if (!_is_Domain_Joint && tid % 2 == 0)
                {
                    tid = tid + 1;
                }
            }

            return string.Format("{0}.{1}", TraficSourceID, tid);
        }
        /// <summary>
        /// Called when initiating a reliable session check-in (ReliableCheckInUserRequest)
        /// </summary>
        /// <param name="opRequest">An instance of OperationRequest of the top-level</param>
        private OperationResponse CheckInReliable(OperationRequest opRequest)
        {
            ReliableCheckInUserRequest request = opRequest.Request as ReliableCheckInUserRequest;
            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.CheckInReliableSession;
            ReliableCheckInUserResponse wsResponse = null;
            try
            {
                // Inside the try, so missing environment data becomes an error response rather
                // than an exception to DoOperation.
                request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                // Executable mode uses the user check-in endpoint; any other running mode uses the
                // monitor endpoint.
                if (RunningMode == RunningStatus.ExecutableMode)
                {
                    wsResponse = Client.ReliableCheckInUser(request);
                }
                else
                {
                    wsResponse = Client.ReliableCheckInMonitorUser(request);
                }
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
                // A successful check-in clears the failure count.
                _invokeCount = 0;
            }
            catch (WebException)
            {
                // Every second consecutive WebException clears the user-management URL and the
                // client, so the next Connect resolves the login server again. For example, fail,
                // fail triggers a reset on the second failure, while fail, success, fail does not.
                // The exception is still rethrown to DoOperation.
                _invokeCount += 1;
                if (_invokeCount % 2 == 0)
                {
                    ResetAffectiveLoginServer();
                    _invokeCount = 0;
                }
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }
        /// <summary>
        /// CheckIn for notifications - was the notification displayed
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        private OperationResponse CheckInMessages(OperationRequest operation)
        {
            TorraBexMessagesRequest request = operation.Request as TorraBexMessagesRequest;
            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.CheckInReliableSession;
            TorraBexMessagesResponse wsResponse = null;
            try
            {
                // Requires valid environment data, and stamps the organization and user ids before
                // the call.
                request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                ZalriVioSession.SetOrganizationAndUser(request);
                wsResponse = Client.GetTorraBexMessages(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }

        private OperationResponse EnvironmentTrust(OperationRequest opRequest)
        {
            GetTrustingInfoRequest request = opRequest.Request as GetTrustingInfoRequest;
            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.GetTrustingInfo;
            GetTrustingInfoResponse wsResponse = null;
            try
            {
                wsResponse = Client.GetEnvironmentTrustInfo(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }
        private OperationResponse UpdateEnvironmentTrust(OperationRequest opRequest)
        {
            UpdateTrustRequest request = opRequest.Request as UpdateTrustRequest;
            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.UpdateTrustRelationship;
            UpdateTrustResponse wsResponse = null;
            try
            {
                wsResponse = Client.UpdateEnvironmentTrust(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            response.Response = wsResponse;
            return response;
        }
        /// <summary>
        /// This function activate a license for an organization
        /// according to the given license information.
        /// </summary>
        /// <param name="opRequest">This argument holds the account identity</param>
        /// <returns></returns>
        public OperationResponse ActivateLicense(OperationRequest opRequest)
        {
            ActivateLicenseRequest request = opRequest.Request as ActivateLicenseRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.ActivateLicense;

            ActivateLicenseResponse wsResponse = null;
            try
            {
                // Stamps the organization and user ids inside the try, so a failure there becomes
                // an error response.
                ZalriVioSession.SetOrganizationAndUser(request);
                wsResponse = Client.ActivateLicense(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// This function gouery a license for an organization
        /// according to the given license key.
        /// </summary>
        /// <param name="opRequest">This argument holds the account identity</param>
        /// <returns></returns>
        public OperationResponse QueryLicense(OperationRequest opRequest)
        {
            QueryLicenseRequest request = opRequest.Request as QueryLicenseRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.QueryLicense;

            QueryLicenseResponse wsResponse = null;
            try
            {
                ZalriVioSession.SetOrganizationAndUser(request);
                wsResponse = Client.QueryLicense(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private bool IsMspModeEnabled()
        {
            // Reads MSP mode from the advanced-settings component; a missing settings object or
            // map yields false. The component itself must be registered in the service director.
            var monitorSharedConfig = ServiceDirector.GetService<IAdvancedSettingsComponent>().Object;
            var agentAdvancedSettings = monitorSharedConfig?.Map();
            return agentAdvancedSettings?.IsMspMode ?? false;
        }

        /// <summary>
        /// This function gets the license history for an organization
        /// according to the given license key.
        /// </summary>
        /// <param name="opRequest">This argument holds the account identity</param>
        /// <returns></returns>
        public OperationResponse GetLicenseHistory(OperationRequest opRequest)
        {
            GetLicenseHistoryRequest request = opRequest.Request as GetLicenseHistoryRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.GetLicenseHistory;

            GetLicenseHistoryResponse wsResponse = null;
            try
            {
                wsResponse = Client.GetLicenseHistory(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        //Starts the AA trial period 
        public OperationResponse StartAATrialPeriodMode(OperationRequest opRequest)
        {
            StartAATrialPeriodRequest request = opRequest.Request as StartAATrialPeriodRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.StartTiralPeriodForAA;

            StartAATrialPeriodResponse wsResponse = null;

            try
            {
                wsResponse = Client.StartAATrialPeriod(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        //Starts the Solve trial period 
        public OperationResponse StartSolveTrialPeriodMode(OperationRequest opRequest)
        {
            StartSolveTrialPeriodRequest request = opRequest.Request as StartSolveTrialPeriodRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.StartTiralPeriodForSolve;

            StartSolveTrialPeriodResponse wsResponse = null;

            try
            {
                wsResponse = Client.StartSolveTrialPeriod(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        //Starts the Client Metrics trial period 
        public OperationResponse StartClientMetricsTrialPeriodMode(OperationRequest opRequest)
        {
            var request = opRequest.Request as StartClientMetricsTrialPeriodRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.StartTrialPeriodForClientMetrics;

            LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodResponse.StartClientMetricsTrialPeriodResponse wsResponse = null;

            try
            {
                wsResponse = Client.StartClientMetricsTrialPeriod(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Refreshes the login data without a password. It sends the version and user name, and on
        /// success replaces the account, the new-version info and both screenshot restrictions and
        /// switches to Online; the server name and the stored password are left as they were.
        /// </summary>
        private OperationResponse SimulateLogIn(OperationRequest opRequest)
        {
            OperationResponse response = new OperationResponse();
            SimulateLogInResponse wsResponse = null;
            try
            {
                SimulateLogInRequest request = opRequest.Request as SimulateLogInRequest;
                request.AppVersion = AppVersion;
                request.UserName = CurrentAccount.UserName;
                ZalriVioSession.SetOrganizationAndUser(request);
                // Must follow SetOrganizationAndUser, which fills gOrganizationID, the value
                // copied into OrganizationId.
                request.OrganizationId = request.gOrganizationID;
                response.OperationType = OperationType.SimulateLogIn;
                request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                wsResponse = Client.SimulateLogIn(request);
                ThrowIfResponseHasErrors(wsResponse);

                CurrentAccount = wsResponse.UserAccount;
                NewVersion = wsResponse.NewVersion;
                EnvironmentRestriction = ScreenshotRestriction = wsResponse.EnvironmentScreenshotRestriction;
                response.Success = true;
                LoginMode = OnlineStatus.Online;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }
            // On failure Response is left unset rather than set to a null reply.
            if (wsResponse != null)
                response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Monitor variant of SimulateLogIn. The request preparation runs before the try, so a
        /// missing CurrentAccount throws to DoOperation, and the response is typed as
        /// SimulateLogIn.
        /// </summary>
        private OperationResponse SimulateLogInMonitor(OperationRequest opRequest)
        {
            SimulateLogInMonitorRequest request = opRequest.Request as SimulateLogInMonitorRequest;
            request.AppVersion = AppVersion;
            request.UserName = CurrentAccount.UserName;

            ZalriVioSession.SetOrganizationAndUser(request);

            SimulateLogInResponse wsResponse = null;
            OperationResponse response = new OperationResponse { OperationType = OperationType.SimulateLogIn };
            try
            {
                request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                wsResponse = Client.SimulateLogInMonitor(request);
                ThrowIfResponseHasErrors(wsResponse);
                CurrentAccount = wsResponse.UserAccount;
                NewVersion = wsResponse.NewVersion;
                EnvironmentRestriction = ScreenshotRestriction = wsResponse.EnvironmentScreenshotRestriction;
                response.Success = true;
                LoginMode = OnlineStatus.Online;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse AddNoComputersReason(OperationRequest opRequest)
        {
            NoComputersReasonRequest request = opRequest.Request as NoComputersReasonRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.AddNoComputersReason;

            NoComputersReasonResponse wsResponse = null;
            try
            {
                wsResponse = Client.AddNoComputersReason(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse SetOrganizationConfiguration(OperationRequest opRequest)
        {
            SetOrgConfigRequest request = opRequest.Request as SetOrgConfigRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.AddNoComputersReason;

            SetOrgConfigResponse wsResponse = null;

            try
            {
                ZalriVioSession.SetOrganizationAndUser(request);
                wsResponse = Client.SetOrganizationConfiguration(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;

                // Once the configuration is saved, MSP mode is read again from the advanced
                // settings and written into the service monitor metadata; a missing metadata
                // provider skips the write.
                var md = ServiceMonitorInfo.Provider.GetMetadata();
                var metadataProvider = ServiceDirector.GetService<ISystem>()?.GetProvider<IMonitorMetadataProvider>();
                md.IsMspMode = IsMspModeEnabled();
                metadataProvider?.SetServiceMonitorInfo(md);

                _MspLogger.Debug($"SetOrganizationConfiguration()  isMspMode={md.IsMspMode}");
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        #region Service User operation

        private OperationResponse ServiceUserRegistration(OperationRequest opRequest)
        {
            // The request is modified in place with environment data and a fresh Mak proof.
            var request = opRequest.Request as ServiceUserRegistrationRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            SHA256 sha = SHA256.Create();
            try
            {
                // The salt is the current UTC tick count as decimal text in UTF-16, two bytes per
                // digit, so an 18-digit count gives a 36-byte salt; the salt is sent with the
                // request.
                request.MakSalt = Encoding.Unicode.GetBytes(DateTime.UtcNow.Ticks.ToString());
                // Hashes the unprotected registry value followed by the salt with SHA-256 and
                // sends the Base64 digest as Mak. If the registry read failed,
                // GetMonitorMacAddress returned null, Concat throws, and the error below is
                // raised.
                var macSalt = GetMonitorMacAddress().Concat(request.MakSalt).ToArray();

                request.Mak = Convert.ToBase64String(sha.ComputeHash(macSalt));
                _Logger.Debug("Mak acquired and prepped.");
            }
            catch (Exception ex)
            {
                _Logger.Error("An error occurred while trying to read the Mak key and prepping it for ServiceUserLogin");
                // Thrown outside the operation's own try, so it reaches DoOperation, which reports
                // it as an error that is not a connection failure, with this message.
                throw new Exception(
                    "The ZalriVio Monitor is not authorized to connect to ZalriVio. If the problem persists, reinstall the ZalriVio Monitor.", ex);
            }
            finally
            {
                // The hash object is disposed on every path.
                sha?.Dispose();
            }


            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.ServiceUserRegistration;

            ServiceUserRegistrationResponse wsResponse = null;
            try
            {
                wsResponse = Client.ServiceUserRegistration(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse GetJWTToken(OperationRequest opRequest)
        {
            GetJWTTokenRequest request = opRequest.Request as GetJWTTokenRequest;
            request.AppVersion = AppVersion;
            request.UserName = CurrentAccount.UserName;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;

            ZalriVioSession.SetOrganizationAndUser(request);

            var response = new OperationResponse { Request = request, OperationType = OperationType.GeAuthorizationJWT };

            GetJWTTokenResponse wsResponse = null;
            try
            {
                // Logs the identifying fields at debug level before the call.
                _Logger.Debug($"Get JWT with following payload members: \nAppVersion= {request.AppVersion}, \nUserName= {request.UserName}, \nMonitorId= {request.MonitorId}, \nAPIVersion= {request.APIVersion}, \nForestHash= {request.oEnvironmentHashInfo?.ForestHash}.");
                wsResponse = Client.GetJWTToken(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Opens the registry key, creating it if absent, reads the Base64 value and unprotects it
        /// with DPAPI LocalMachine scope, which is not tied to a user account; any failure is
        /// logged and yields null.
        /// </summary>
        private static byte[] GetMonitorMacAddress()
        {
            try
            {
                using (var key = Registry.Users.CreateSubKey(@"S-1-5-20\SOFTWARE\CalnoRix\ZalriVio\MonitorSvc"))
                {
                    // A missing value becomes an empty string, which decodes to an empty byte
                    // array before Unprotect.
                    var encryptedMac = Convert.FromBase64String(Convert.ToString(key?.GetValue("Mak", string.Empty)));
                    return ProtectedData.Unprotect(encryptedMac, null, DataProtectionScope.LocalMachine);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error(@"Error while querying registry value S-1-5-20\SOFTWARE\CalnoRix\ZalriVio\MonitorSvc/Mak" + "\r\n" +
                              sxDebug.GetRecursiveException(ex));
                return null;
            }
        }

        /// <summary>
        /// Builds the same Mak proof as ServiceUserRegistration, then logs in. On success it sets
        /// the service-user account, a derived user account, the current organization and Online
        /// mode.
        /// </summary>
        private OperationResponse ServiceUserLogin(OperationRequest opRequest)
        {
            var request = opRequest.Request as ServiceUserLoginRequest;
            request.oEnvironmentHashInfo = oEnvironmentHashInfo;
            SHA256 sha = SHA256.Create();
            try
            {
                request.MakSalt = Encoding.Unicode.GetBytes(DateTime.UtcNow.Ticks.ToString());
                var macSalt = GetMonitorMacAddress().Concat(request.MakSalt).ToArray();

                request.Mak = Convert.ToBase64String(sha.ComputeHash(macSalt));
                _Logger.Debug("Mak acquired and prepped.");
            }
            catch (Exception ex)
            {
                _Logger.Error("An error occurred while trying to read the Mak key and prepping it for ServiceUserLogin");
                throw new Exception(
                    "The ZalriVio Monitor is not authorized to connect to ZalriVio. If the problem persists, reinstall the ZalriVio Monitor.", ex);
            }
            finally
            {
                sha?.Dispose();
            }


            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.ServiceUserLogin;

            Verbose($"Service User Login - User Id: {request.CreatingUserId} , Org Id: {request.gOrganizationID.ToString()}\r\n");
            _MspLogger.Debug($"ServiceUserLogin() - request.IsMspMode={request.IsMspMode} request.IsAdvancedLoginMode={request.IsAdvancedLoginMode}");
            // Session token info is attached only when an encryptor exists.
            var encryptor = _sessionProvider.GetSessionEncryptor();
            if (encryptor != null)
            {
                request.SessionTokenInfo = GetSessionTokenInfo(encryptor);
            }

            ServiceUserLoginResponse wsResponse = null;
            try
            {
                // An empty organization id is refused before any call is made.
                if (request.gOrganizationID == Guid.Empty)
                {
                    throw new Exception(string.Format("ServiceUserLogin failed. Org_Id {0} .\n", request.gOrganizationID));
                }

                wsResponse = Client.ServiceUserLogin(request);
                ThrowIfResponseHasErrors(wsResponse);
                LoginServerName = wsResponse.ServerName;
                CurrentServiceUserAccount = wsResponse.ServiceUserAccount;

                // Builds a minimal UserAccount holding only the name and id, so code that reads
                // CurrentAccount also works for the service user.
                var userAccount = new UserAccount
                {
                    UserName = CurrentServiceUserAccount.UserName,
                    UserId = CurrentServiceUserAccount.UserId
                };
                
                CurrentAccount = userAccount;
                // Setting the organization also updates the shared screenshot object.
                CurrentOrganization = new OrganizationInfo
                {
                    OrganizationId = CurrentServiceUserAccount.OrganizationId,
                    OrganizationName = CurrentServiceUserAccount.OrgName,
                    EnvironmentId = Guid.Parse(wsResponse.EnvironmentGuid)
                };
                LoginMode = OnlineStatus.Online;
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (InvalidTokenException)
            {
                // Once-per-type token retry, as in LogIn.
                response = RetryOperationForInvalidToken(opRequest, response);
                return response;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        /// <summary>
        /// Get Org Members
        /// </summary>
        private OperationResponse GetOrgMembers(OperationRequest opRequest)
        {
            GetOrgMembersRequest request = opRequest.Request as GetOrgMembersRequest;

            ZalriVioSession.SetOrganizationAndUser(request);
            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.GetOrgMembers;

            GetOrgMembersResponse wsResponse = null;
            try
            {
                // Without a client the call is skipped, and the operation still succeeds with a
                // null reply.
                if (Client != null)
                {
                    wsResponse = Client.GetOrgMembers(request);
                    ThrowIfResponseHasErrors(wsResponse);
                }
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }
        #endregion Service User operation

        private OperationResponse InviteColleagues(OperationRequest opRequest)
        {
            InviteColleaguesRequest inviteColleaguesRequest = opRequest.Request as InviteColleaguesRequest;

            OperationResponse response = new OperationResponse();
            response.Request = inviteColleaguesRequest;
            response.OperationType = OperationType.InviteColleagues;

            InviteColleaguesResponse wsResponse = null;
            try
            {
                wsResponse = Client.InviteColleagues(inviteColleaguesRequest);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }


        private OperationResponse ExtendTrialByInvitingUsers(OperationRequest opRequest)
        {
            ExtendTrialByInvitingUsersRequest request = opRequest.Request as ExtendTrialByInvitingUsersRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.ExtendTrialByInvitingUsers;

            ExtendTrialByInvitingUsersResponse wsResponse = null;
            try
            {
                // Requires CurrentAccount and valid environment data; both are read inside the
                // try.
                request.UserId = CurrentAccount.UserId.ToString();
                request.oEnvironmentHashInfo = GetEnvInfoForOperation();
                wsResponse = Client.ExtendTrialByInvitingUsers(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse UpdateEmailNotificationsStatus(OperationRequest opRequest)
        {
            UpdateEmailNotificationsStatusRequest request = opRequest.Request as UpdateEmailNotificationsStatusRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.UpdateEmailNotificationsStatus;

            ZalriVioSession.SetOrganizationAndUser(request);

            UpdateEmailNotificationsStatusResponse wsResponse = null;
            try
            {
                wsResponse = Client.UpdateEmailNotificationsStatus(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse AddMobileDevice(OperationRequest opRequest)
        {
            AddMobileDeviceRequest request = opRequest.Request as AddMobileDeviceRequest;

            ZalriVioSession.SetOrganizationAndUser(request);

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.AddMobileDevice;

            AddMobileDeviceResponse wsResponse = null;
            try
            {
                wsResponse = Client.AddMobileDevice(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse RemoveMobileDevice(OperationRequest opRequest)
        {
            RemoveMobileDeviceRequest request = opRequest.Request as RemoveMobileDeviceRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.RemoveMobileDevice;

            RemoveMobileDeviceResponse wsResponse = null;
            try
            {
                wsResponse = Client.RemoveMobileDevice(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse RenameMobileDeviceFriendlyName(OperationRequest opRequest)
        {
            RenameMobileDeviceFriendlyNameRequest request = opRequest.Request as RenameMobileDeviceFriendlyNameRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;
            response.OperationType = OperationType.RenameMobileDeviceFriendlyName;

            RenameMobileDeviceFriendlyNameResponse wsResponse = null;
            try
            {
                wsResponse = Client.RenameMobileDeviceFriendlyName(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse ChangePassword(OperationRequest opRequest)
        {
            ChangePasswordRequest request = opRequest.Request as ChangePasswordRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;

            ZalriVioSession.SetOrganizationAndUser(request);
            // Outside the try, so missing environment data throws to DoOperation instead of
            // becoming an error response.
            request.oEnvironmentHashInfo = GetEnvInfoForOperation();
            response.OperationType = OperationType.ChangePassword;

            ChangePasswordResponse wsResponse = null;
            try
            {
                wsResponse = Client.ChangePassword(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
                // Change the password in the cache
                _sessionProvider.StoreAccountPassword(request.gUserId, request.NewPassword);
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse GetUserDevices(OperationRequest opRequest)
        {
            GetUserDevicesRequest request = opRequest.Request as GetUserDevicesRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;

            ZalriVioSession.SetOrganizationAndUser(request);
            response.OperationType = OperationType.GetUserDevices;

            GetUserDevicesResponse wsResponse = null;
            try
            {
                wsResponse = Client.GetUserDevices(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse SendTestPushNotification(OperationRequest opRequest)
        {
            SendTestPushNotificationRequest request = opRequest.Request as SendTestPushNotificationRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;

            ZalriVioSession.SetOrganizationAndUser(request);
            response.OperationType = OperationType.SendTestPushNotification;

            SendTestPushNotificationResponse wsResponse = null;
            try
            {
                wsResponse = Client.SendTestPushNotification(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse UpdateUserDetails(OperationRequest opRequest)
        {
            UpdateUserDetailsRequest request = opRequest.Request as UpdateUserDetailsRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;

            ZalriVioSession.SetOrganizationAndUser(request);
            response.OperationType = OperationType.UpdateUserDetails;

            UpdateUserDetailsResponse wsResponse = null;
            try
            {
                wsResponse = Client.UpdateUserDetails(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse InviteColleaguesForHR(OperationRequest opRequest)
        {
            InviteColleaguesForHRRequest request = opRequest.Request as InviteColleaguesForHRRequest;

            OperationResponse response = new OperationResponse();
            response.Request = request;

            // Reads the inviting user from the current session's account context, outside the try.
            request.InvitingUserId = CurrentSession.AccountContext.Account.UserId;
            ZalriVioSession.SetOrganizationAndUser(request);

            response.OperationType = OperationType.InviteColleaguesForHR;

            InviteColleaguesForHRResponse wsResponse = null;
            try
            {
                wsResponse = Client.InviteColleaguesForHR(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse UpdateHRPermissions(OperationRequest opRequest)
        {
            UpdateHRPermissionsRequest request = opRequest.Request as UpdateHRPermissionsRequest;

            OperationResponse response = new OperationResponse();

            response.Request = request;
            ZalriVioSession.SetOrganizationAndUser(request);
            response.OperationType = OperationType.UpdateHRPermissions;

            UpdateHRPermissionsResponse wsResponse = null;
            try
            {
                wsResponse = Client.UpdateHRPermissions(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse UpdateOrgPermissions(OperationRequest opRequest)
        {
            UpdateOrgPermissionsRequest request = opRequest.Request as UpdateOrgPermissionsRequest;
            var response = new OperationResponse();

            UpdateOrgPermissionsResponse wsResponse = null;
            try
            {
                response.Request = request;

                ZalriVioSession.SetOrganizationAndUser(request);
                response.OperationType = OperationType.UpdateOrgPermissions;

                wsResponse = Client.UpdateOrgPermissions(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException ex)
            {
                // WebExceptions are logged here before being rethrown to DoOperation.
                _Logger.Error("web error on UpdateOrgPermissions " + ex?.Message);
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse GetNtAccount(OperationRequest opRequest)
        {
            var request = opRequest.Request as GetNtAccountRequest;
            var response = new OperationResponse { Request = request, OperationType = OperationType.GetNtAccount };

            GetNtAccountResponse wsResponse = null;
            try
            {
                wsResponse = Client.GetNtAccount(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse ApplyOrganizationCertificate(OperationRequest opRequest)
        {
            var request = opRequest.Request as ApplyOrganizationCertificateRequest;
            var response = new OperationResponse { Request = request, OperationType = OperationType.ApplyOrganizationCertificate };

            ApplyOrganizationCertificateResponse wsResponse = null;
            try
            {
                wsResponse = Client.ApplyOrganizationCertificate(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }

        private OperationResponse CreateOrgFrom(OperationRequest opRequest)
        {
            var request = opRequest.Request as CreateOrgFromRequest;
            var response = new OperationResponse { Request = request, OperationType = OperationType.CreateOrgFrom };

            CreateOrgFromResponse wsResponse = null;
            try
            {
                wsResponse = Client.CreateOrgFrom(request);
                ThrowIfResponseHasErrors(wsResponse);
                response.Success = true;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception ex)
            {
                response.OnError(ex);
            }

            response.Response = wsResponse;
            return response;
        }
        /// <summary>
        /// Builds a fresh cache object from Configuration and fills it from the license and the
        /// organization configuration. IsSecuredOrg is set only when true, the restriction is saved
        /// as its integer value, and the OTP token is saved in its protected form.
        /// </summary>
        public void SaveLoginCookie(string path, LicenseInfo licenseInfo, OrgConfigInfo orgConfigInfo, string ConsoleSiteId = null)
        {
            var loginData = new CachedLoginData(Configuration);
            loginData.LicenseInfo = licenseInfo;
            loginData.ConfigurationServers = orgConfigInfo.ConfigurationServers;
            loginData.ConfigurationServerUrl = orgConfigInfo.ConfigurationServerUrl;
            loginData.DBFriendlyName = orgConfigInfo.SQLDBName;
            loginData.ClusterName = orgConfigInfo.ClusterName;
            loginData.HasSharedConfig = orgConfigInfo.HasSharedConfig;

            if (orgConfigInfo.IsSecuredOrg)
                loginData.IsSecuredOrg = true;

            loginData.UploadMode = orgConfigInfo.UploadMode.ToString();
            loginData.ScreenshotRestriction = (int)ScreenshotRestriction;
            // Saves the protected Base64 form held in _otpToken.
            loginData.OtpToken = _otpToken;
            loginData.LastConsoleSiteId = ConsoleSiteId;

            loginData.Save(path);
        }

        /// <summary>
        /// Writes, to the standard cache path, a cache object holding only the configuration and
        /// the protected token; its other fields stay at their defaults on that object.
        /// </summary>
        public void SaveOtpTokenCookie()
        {
            var cacheFilePath = $"{Utils.PersistentFolder}\\{LoginCacheName}";
            var loginData = new CachedLoginData(Configuration);

            loginData.OtpToken = _otpToken;
            loginData.Save(cacheFilePath);
        }

        #endregion

        #region IQueueOperations Members

        /// <summary>
        /// Creates the ProxyService when none exists. Service URLs are resolved only when the cache
        /// is empty, and the logon server from the cloud director is then put into the
        /// user-management URL. A WebException during these steps is absorbed by its empty catch
        /// without creating a client.
        /// </summary>
        public void Connect()
        {
            // We make sure the system proxy is null before trying to connect since it causes a lot of problems connecting to
            // (or not-connecting for that matter) ZalriVio cloud servers.
            System.Net.WebRequest.DefaultWebProxy = null;

            // Repeated calls while connected return at once; only after something sets _client
            // back to null does the next call build a new client.
            if (ConnectState == ConnectState.Connected)
            {
                return;
            }

            string origineUri = string.Empty;

            try
            {
                _Logger.DebugFormat("In Connect - GetLogonServer");
                var cloud = CloudDirector.Director;
                string servicesDirectorServer = cloud.GetServiceDirectorServer();
                _Logger.DebugFormat("In Connect - Completed GetLogonServer");

                // A null cache and an empty user-management URL both trigger resolution.
                if (string.IsNullOrEmpty(_serviceUrls?.UserManagementUrl))
                {
                    _Logger.DebugFormat("UM main URL is empty - getting main url");
                    origineUri = "https://" + servicesDirectorServer + "/" + ClientSessionFactory.Current.RedirectorRelativeUri;
                    _serviceUrls = GetServiceUrl(origineUri);
                    _Logger.Debug("UM main URL retrieved= " + (_serviceUrls.UserManagementUrl ?? String.Empty));
                }

                var URL = cloud.GetLogonServer();
                _client = new ProxyService { Url = string.Format(_serviceUrls.UserManagementUrl, URL) };
            }
            catch (ObseleteApplicationException)
            {
                // A new version is released, we don't want to notify the user that a connection problem has occured
                // since he will be notified of the other condition.
                throw;
            }
            catch (WebException)
            {
            }
            catch (MessageSecurityException)
            {
                // Bad certificate
                throw;
            }
            catch (Exception exp)
            {
                // For any other error, a certificate problem may be approved by the user, and then
                // Connect runs again; otherwise the partly built client is discarded and a wrapped
                // exception names the URL.
                var services = WebServicesController.Controller;
                if (services != null && services.IsCertificateError)
                {
                    // If the certificate error can be handled - try to connect again
                    if (services.ApproveCertificateError())
                    {
                        // Recursion after approval; when approval is declined, the exception below
                        // ends the loop.
                        Connect();
                    }
                    else
                    {
                        throw new Exception(string.Format("Address {0} is not trusted. Certificate error.", _serviceUrls.UserManagementUrl));
                    }
                }
                else
                {
                    // It is an unknown error
                    var url = _client?.Url;
                    _client = null;

                    // When no client existed yet, the message names the handshake address instead.
                    if (string.IsNullOrEmpty(url))
                    {
                        url = origineUri;
                    }

                    throw new Exception("Failed to open connection to web service at: " + url + ".", exp);
                }
            }
        }

        public void Disconnect()
        {
            try
            {
                // Disposes and drops the client. DoOperation calls this after each operation, so
                // every operation opens a fresh connection; exceptions during disposal are
                // ignored.
                if (ConnectState == ConnectState.Connected)
                {
                    _client.Dispose();
                    _client = null;
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Stops the login engine worker queue, enabling the engine to close without blocking until all its requests have completed.
        /// </summary>
        public void Dispose()
        {
            // Stops the worker thread; an operation picked up after the stop flag is set is not
            // invoked.
            _workerQueue.Stop();
        }

        #endregion
        #region Utilities
        /// <summary>
        /// Call for get the altrenative/test url if it define in registry
        /// </summary>
        /// <param name="defaultUrl"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string HandleAlternativeUrl(string defaultUrl, string keyName)
        {
            // A non-empty registry value replaces the default, and an empty or missing one keeps
            // it; for example, default D with no registry value returns D.
            var url = GetAlternativeUrl(keyName);
            if (string.IsNullOrEmpty(url))
            {
                return defaultUrl;
            }
            return url;
        }

        /// <summary>
        /// check if altrenative/test url define in registry
        /// </summary>
        private static string GetAlternativeUrl(string keyName)
        {
            // Reads from the local machine hive in read-only mode. A missing key, a missing value
            // or any error returns an empty string, and each successful read is logged at debug
            // level.
            try
            {
                const string alternativeKey = @"Software\CalnoRix\ZalriVio";
                using (var key = Registry.LocalMachine.OpenSubKey(alternativeKey, false))
                {
                    if (key == null)
                        return string.Empty;
                    string url = Convert.ToString(key.GetValue(keyName, string.Empty));

                    LogInEngine._Logger.Debug("function=GetAlternativeUrl message=\"Setting alternative URL for " + keyName + " to " + url + "\"");

                    return url;
                }
            }
            catch (Exception ex)
            {
                LogInEngine._Logger.Error("function=GetAlternativeUrl message=\"Error while getting the "+ keyName + " key from registry\"", ex);
            }

            return string.Empty;
        }

        private ServicesUrls GetServiceUrl(string servicesDirectorServer)
        {
            // Timing entry for the cloud logger, category 8, logged in the finally block whether
            // the lookup succeeds or fails.
            CloudEventEntry newEntry = new CloudEventEntry
            {
                CategoryId = 8,
                EventId = 0,
                StartTime = DateTime.Now
            };
            string serv = string.Empty;

            try
            {
                Stopwatch spCodeStopWatch = Stopwatch.StartNew();
                Verbose("Querying suitable user management service");
               
                // Returns either the private-cloud URL or the full URL set, depending on the cloud
                // metadata (see QueryServiceUrls).
                var serviceUrls = QueryServiceUrls(servicesDirectorServer); 

                spCodeStopWatch.Stop();
                Verbose($"GetServiceUrl completed {serv}. Elapsed time (milisec): {spCodeStopWatch.ElapsedMilliseconds}");

                return serviceUrls;
            }
            catch (WebException wex)
            {
                _Logger.Error("Error during GetServiceUrl - WebException.", wex);
                throw;
            }
            catch (MessageSecurityException sex)
            {
                _Logger.Error("Error during GetServiceUrl - MessageSecurityException.", sex);
                throw;
            }
            catch (FaultException<ErrorParameters> fex)
            {
                _Logger.Error("Error during GetServiceUrl - FaultException.", fex);
                // An obsolete-application fault raises ApplicationExpired and becomes
                // ObseleteApplicationException; Connect rethrows it, and DoOperation answers by
                // abandoning the operation.
                if (fex.Detail.ErrorCode == (int)UserManagementErrors.ApplicationObselete)
                {
                    ThrowApplicationObsolete(fex);
                }
                else
                {
                    throw fex;
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error during GetServiceUrl - Exception.", ex);
                // For a certificate error the user may approve it, and the lookup is then retried
                // recursively; a declined approval ends with an untrusted-address error.
                var controller = WebServicesController.Controller;
                if (controller != null)
                {
                    // If the certificate error can be handled - try to connect again
                    if (controller.IsCertificateError)
                    {
                        if (controller.ApproveCertificateError())
                        {
                            // Try connect again, it might succeed
                            return GetServiceUrl(servicesDirectorServer);
                        }
                        throw new Exception("Address " + servicesDirectorServer + " is not trusted. Certificate error.");
                    }
                }
                throw new Exception("An error occurred while getting the user management service URL from the handshake service.", ex);
            }
            finally
            {
                try
                {
                    newEntry.EndTime = DateTime.Now;
                    // Logging failures are swallowed so they cannot replace the lookup's own
                    // result or exception.
                    ServiceDirector.GetService<ICloudLogger>().Log(newEntry);
                }
                catch { }
            }

            return _serviceUrls;
        }

        private ServicesUrls QueryServiceUrls(string servicesDirectorServer)
        {
            var cloudClient = CloudDirector.Director;
            var webServicesController = ServiceDirector.TryGetService<IWebServicesController>();
            // A private cloud returns one user-management URL, with a possible registry override,
            // and leaves the login URLs empty.
            if (CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
            {
                var url = cloudClient.GetServiceUrl(servicesDirectorServer, AppVersion, webServicesController);
                url = HandleAlternativeUrl(url, NAME_OF_USER_MANAGEMENT_PATH_IN_REGISTRY);
                return new ServicesUrls
                {
                    UserManagementUrl = url,
                    CoreLoginUrl = string.Empty,
                    DexWebLoginUrl = string.Empty
                };
            }

            // Otherwise the full URL dictionary is fetched; a null reply is an error.
            var response = cloudClient.GetServiceUrls(servicesDirectorServer, AppVersion, webServicesController);
            if (response != null)
            {
                return ProcessUrls(response.Urls);
            }
            throw new Exception("Failed to get services urls");
        }

        private ServicesUrls ProcessUrls(Dictionary<string, string> responseUrls)
        {
            ServicesUrls urls = new ServicesUrls();
            string dexLoginBaseUrl = HandleAlternativeUrl(responseUrls["DexLoginBaseUrl"], NAME_OF_DEX_LOGIN_BASE_PATH_IN_REGISTRY);
            urls.UserManagementUrl = HandleAlternativeUrl(responseUrls[NAME_OF_USER_MANAGEMENT_PATH_IN_REGISTRY], NAME_OF_USER_MANAGEMENT_PATH_IN_REGISTRY);
            urls.CoreLoginUrl = HandleAlternativeUrl(responseUrls["CoreLoginUrl"], NAME_OF_CORE_WEB_LOGIN_PATH_IN_REGISTRY);
            urls.DexWebLoginUrl = dexLoginBaseUrl + responseUrls["DexWebLoginPath"];
            urls.DexChangeOrganizationUrl = dexLoginBaseUrl + responseUrls["DexWebLoginChangeOrganizationPath"];

            return urls;
        }

        /// <summary>
        /// Raises ApplicationExpired for an obsolete application and stops the current flow
        /// </summary>
        private void ThrowApplicationObsolete(FaultException<ErrorParameters> fex)
        {
            // Copies the new-version info from the fault into NewVersion before raising
            // ApplicationExpired, so handlers can read it, then throws to stop the current flow.
            ApplicationExpiredEventArgs args = new ApplicationExpiredEventArgs(fex.Detail);
            NewVersion = args.NewVersionInfo;
            RaiseApplicationExpired(args);
            throw new ObseleteApplicationException();
        }

        /// <summary>
        /// Returns true when the failure was fixed and the operation should be retried: either an
        /// approved certificate error or a proxy error the controller recognises. Without a
        /// controller nothing can be fixed.
        /// </summary>
        private bool CheckIfStandaloneUriError(WebException exp)
        {
            var controler = WebServicesController.Controller;
            if (controler == null)
                return false;

            if (controler.IsCertificateError)
            {
                if (controler.ApproveCertificateError())
                {
                    return true;
                }
                return false; // Avoiding the fix-loop
            }
            // Check if it is a proxy error
            return controler.CheckIfProxyError(exp);
        }

        /// <summary>
        /// Makes sure a response exists, then records the exception and whether it counts as a
        /// connection failure. When this runs before the operation, OnOperationInner then skips the
        /// operation because the response is already set.
        /// </summary>
        private void HandleKnownException(Exception exp, bool connectionFailure, OperationRequest opRequest, ref OperationResponse response)
        {
            if (response == null)
            {
                response = new OperationResponse();
            }

            response.OperationRequest = opRequest;
            response.OnError(exp);
            response.ConnectionFailure = connectionFailure;
        }

        /// <summary>
        /// True only for a failed response with a user-management error type, the case that
        /// DoOperation offers to KnownErrorOccured handlers first.
        /// </summary>
        private bool IsHandledResponse(OperationResponse response)
        {
            // If the operation succeeded, or if there was an active error.
            if (response.Success)
                return false;
            // Otherwise decipher the User Managment Error. All other error types are OK to return with no exception.
            if (response.ErrorType == UserManagementErrors.None)
                return false;

            return true;
        }

        #endregion
        #region Operation Queue

        /// <summary>
        /// OperationStarted fires on the caller's thread before queuing; the operation itself runs
        /// later on the worker thread.
        /// </summary>
        public void StartOperation(OperationRequest opRequest)
        {
            OnOperationStarted(opRequest);
            _Logger.DebugFormat("Start Operation {0} - Add to LoginEngine queue", opRequest.Type);
            _workerQueue.Enqueue2(new QueuedOperation { Method = DoOperation, State = opRequest });
        }

        /// <summary>
        /// Runs func on the login worker, blocks the caller until it finishes, then returns the
        /// reply or rethrows its exception. It must not be called from the worker thread itself,
        /// because the queued delegate would then never run and WaitOne would not return.
        /// </summary>
        public T PerformOperationSync<T>(Func<ProxyService, T> func, OperationType op) where T : BaseResponse
        {
            OperationType operationType = op;
            T response = null;
            Exception exception = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            SendOrPostCallback syncOperation = delegate(object state)
            {
                // Cloud logger entry with category 5 and the operation type as event id, the same
                // scheme that DoOperation uses.
                CloudEventEntry newEntry = new CloudEventEntry
                {
                    CategoryId = 5,
                    EventId = (int)operationType,
                    StartTime = DateTime.Now
                };

                try
                {
                    T operationResponse;
                    try
                    {
                        this.Connect();
                    }
                    catch (WebException wex)
                    {
                        // A connection WebException is tolerated when the controller has fixed a
                        // proxy or certificate problem; otherwise it fails the call.
                        if (!CheckIfStandaloneUriError(wex))
                            throw;
                    }

                    operationResponse = func(this._client);
                    // T is constrained to BaseResponse, so the token-aware overload is used, and
                    // token errors surface as InvalidTokenException without the once-per-type
                    // retry.
                    ThrowIfResponseHasErrors(operationResponse);
                    
                    try
                    {
                        Disconnect();
                    }
                    catch (WebException wex)
                    {
                        if (!CheckIfStandaloneUriError(wex))
                            throw;
                    }
                    response = operationResponse;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    bool succeeded = exception == null;
                    newEntry.EndTime = DateTime.Now;
                    // 1 for success, 0 for failure.
                    newEntry.NumAttribute1 = Convert.ToInt32(succeeded);
                    try
                    {
                        ServiceDirector.GetService<ICloudLogger>().Log(newEntry);
                    }
                    catch { }
                    // Sticky success flag, as in DoOperation.
                    EstablishedSuccessfulConnection = succeeded || EstablishedSuccessfulConnection;

                    // Set in the finally block, so the waiting caller is released on every path.
                    waitHandle.Set();
                }
            };

            _Logger.DebugFormat("Start Operation {0} - Add to LoginEngine queue", operationType);
            // State is null because the delegate captures func and the result variables itself.
            _workerQueue.Enqueue2(new QueuedOperation { Method = syncOperation, State = null });
            
            // Waits without a timeout.
            waitHandle.WaitOne();

            if (exception != null)
                throw exception;

            return response;
        }

        /// <summary>
        /// Called by the Login engine queue to handle a specific operation. The operation will vary according to the opRequest's state.
        /// </summary>
        private void DoOperation(object state)
        {
            // State that is not an OperationRequest is ignored without any callback.
            OperationRequest opRequest = state as OperationRequest;
            if (opRequest == null)
            {
                return;
            }
            // A LogOff request first runs the synchronous ChangeStatus-to-Offline inline, then
            // continues through the normal path for the LogOff type itself.
            if (opRequest.Type == OperationType.LogOff)
            {
                //Logoff the Same way as SyncLogOff
                SyncLogOff();
            }

            IWebServicesController switcher = WebServicesController.Controller;

            // Non-interactive requests turn off interactive proxy queries while they run; the
            // outer finally turns them back on.
            if (opRequest.IsNonInteractive)
                switcher.EnableInteractiveProxyQuery(false);

            try
            {
                OperationResponse response = null;
                try
                {
                    // Connection failures are recorded in the response rather than thrown, and
                    // OnOperationInner then skips the operation. An obsolete application returns
                    // at once, without delivering any response.
                    Connect();
                }
                catch (ObseleteApplicationException)
                {
                    //Cancel this Console
                    return;
                }
                catch (WebException wex)
                {
                    // If this wex means that the connection failed because of a faulty certificate or proxy
                    if (CheckIfStandaloneUriError(wex))
                    {
                        // After a proxy or certificate problem has been fixed, the whole operation
                        // runs again from the start; CheckIfStandaloneUriError returns false for a
                        // declined certificate, which ends the loop.
                        DoOperation(state);
                        return;
                    }
                    HandleKnownException(wex, true, opRequest, ref response);
                }
                catch (Exception exp)
                {
                    HandleKnownException(exp, true, opRequest, ref response);
                }

                try
                {
                    CloudEventEntry newEntry = new CloudEventEntry
                    {
                        CategoryId = 5,
                        EventId = (int)opRequest.Type,
                        StartTime = DateTime.Now
                    };
                    try
                    {
                        // Runs the operation, then drops the connection so the next operation
                        // reconnects.
                        OnOperationInner(ref response, opRequest);
                        Disconnect();
                    }
                    catch (WebException wex)
                    {
                        // ChangeStatus is excluded from the rerun, so a failed status change is
                        // reported once, as a connection failure.
                        if (opRequest.Type != OperationType.ChangeStatus && CheckIfStandaloneUriError(wex))
                        {
                            DoOperation(state);
                            return;
                        }
                        HandleKnownException(wex, true, opRequest, ref response);
                    }
                    catch (MessageSecurityException ex)
                    {
                        HandleKnownException(ex, true, opRequest, ref response);
                    }
                    catch (Exception ex)
                    {
                        // Other exceptions, including those thrown outside an operation method's
                        // own try, are reported as errors that are not connection failures.
                        HandleKnownException(ex, false, opRequest, ref response);
                    }
                    finally
                    {
                        newEntry.EndTime = DateTime.Now;
                        newEntry.NumAttribute1 = Convert.ToInt32(response.Success);
                        try
                        {
                            ServiceDirector.GetService<ICloudLogger>().Log(newEntry);
                        }
                        catch { }
                    }

                    if (response != null)
                    {
                        // Attaches the original request so callbacks such as the screenshot-policy
                        // handlers can read it.
                        response.OperationRequest = opRequest;
                        response.Request = opRequest.Request;
                    }
                    // Exactly one delivery path is used: Client first, then CallBack, then the
                    // engine's events.
                    if (opRequest.Client != null)
                    {
                        //this should be used on the UI context for update UI.
                        opRequest.Client.OnOpeationDone(response);
                    }
                    else if (opRequest.CallBack != null)
                    {
                        //used on the LogIn-Worker thread context
                        opRequest.CallBack(response);
                    }
                    else
                    {
                        // If this the fact that the operation failed is of no use, no response is provided and we don't need to
                        // raise the operation done event.
                        if (!IsHandledResponse(response) || !OnKnownErrorOccured(response))
                            OnOperationDone(response);
                    }
                    // OperationStarted has already fired for queued requests, so a connection
                    // failure leaves a started operation without a matching OperationFinished.
                    if (!response.ConnectionFailure)
                    {
                        OnOperationFinished(response);
                    }
                    // check for messages that should be shown to the user
                    CheckForNewVersionExist(response.Response);
                }
                finally
                {
                    // Always signal the request's wait handle
                    opRequest.Response = response;
                    // Signals any thread waiting on the request's handle once Response is stored;
                    // synchronous callers read the result this way.
                    bool syncWork = opRequest.WaitHandle.Set();
                    if (response != null)
                    {
                        EstablishedSuccessfulConnection = response.Success || EstablishedSuccessfulConnection;
                    }
                }
            }
            finally
            {
                if (opRequest.IsNonInteractive)
                    switcher.EnableInteractiveProxyQuery(true);
            }
        }

        private void OnOperationInner(ref OperationResponse response, OperationRequest opRequest)
        {
            // A response that is already present means the connection step failed, and nothing is
            // run.
            if (response != null)
            {
                return;
            }

            // Types without a case leave the response null.
            switch (opRequest.Type)
            {
                // CheckIn and DownloadNewVersion are accepted but do no work here; a download runs
                // through DownloadNewVersion on its own thread.
                case OperationType.CheckIn:
                    break;

                case OperationType.DownloadNewVersion:
                    break;

                case OperationType.LogIn:
                    Verbose("Starting Login");
                    response = LogIn(opRequest);
                    Verbose("Login Completed");
                    break;

                case OperationType.CreateUser:
                    Verbose("Creating Account");
                    response = CreateAccount(opRequest);
                    Verbose("Account Creation completed");
                    break;

                case OperationType.GetOrganizations:
                    response = GetOrganizations(opRequest);
                    break;

                case OperationType.CheckNames:
                    response = CheckName(opRequest);
                    break;

                case OperationType.CreateOrganization:
                    Verbose("Creating organziation");
                    response = AddNewOrganization(opRequest);
                    Verbose("Orgnization Creation Completed");
                    break;

                case OperationType.AcceptEULA:
                    response = AcceptEULA(opRequest);
                    break;

                case OperationType.ChangeStatus:
                    Verbose("Logging off");
                    response = ChangeStatus(opRequest);
                    Verbose("Logoff completed");
                    break;

                case OperationType.SendReport:
                    response = SendReport(opRequest);
                    break;

                case OperationType.SendActivationLink:
                    response = SendActivationLink(opRequest);
                    break;

                case OperationType.ValidatePasscode:
                    response = ValidatePasscode(opRequest);
                    break;

                case OperationType.SendResetPasswordLink:
                    response = SendResetPasswordLink(opRequest);
                    break;

                case OperationType.SendDirectEMail:
                    response = SendDirectEMail(opRequest);
                    break;

                case OperationType.GetOrganizationConfiguration:
                    Verbose("Getting organization configuration meta data.");
                    response = GetOrganizationConfiguration(opRequest);
                    Verbose("Organization configuration meta data was retrieved.");
                    break;

                case OperationType.UpdateEnvironmentScreenshotRestriction:
                    response = UpdateEnvironmentScreenshotPolicies(opRequest);
                    break;

                case OperationType.UpdateOrganization:
                    response = UpdateOrganization(opRequest);
                    break;
                case OperationType.CheckForNewVersion:
                    response = CheckForNewVersion(opRequest);
                    break;
                case OperationType.CheckInReliableSession:
                    response = CheckInReliable(opRequest);
                    break;
                case OperationType.GetTorraBexMessages:
                    response = CheckInMessages(opRequest);
                    break;
                case OperationType.GetTrustingInfo:
                    response = EnvironmentTrust(opRequest);
                    break;
                case OperationType.UpdateTrustRelationship:
                    response = UpdateEnvironmentTrust(opRequest);
                    break;
                case OperationType.ActivateLicense:
                    response = ActivateLicense(opRequest);
                    break;
                case OperationType.QueryLicense:
                    response = QueryLicense(opRequest);
                    break;
                case OperationType.GetLicenseHistory:
                    response = GetLicenseHistory(opRequest);
                    break;
                //Start the AA trial period 
                case OperationType.StartTiralPeriodForAA:
                    response = StartAATrialPeriodMode(opRequest);
                    break;
                case OperationType.SimulateLogIn:
                    Verbose("Refeshing login data.");
                    response = SimulateLogIn(opRequest);
                    Verbose("Login data was refreshed.");
                    break;

                case OperationType.AddNoComputersReason:
                    response = AddNoComputersReason(opRequest);
                    break;

                case OperationType.SetOrganizationConfiguration:
                    Verbose("Updating configuration meta data.");
                    response = SetOrganizationConfiguration(opRequest);
                    Verbose("Configuration meta data was updated.");
                    break;

                #region Service User Operations
                case OperationType.ServiceUserRegistration:
                    response = ServiceUserRegistration(opRequest);
                    break;
                case OperationType.ServiceUserLogin:
                    response = ServiceUserLogin(opRequest);
                    break;
                case OperationType.GeAuthorizationJWT:
                    response = GetJWTToken(opRequest);
                    break;
                case OperationType.GetOrgMembers:
                    response = GetOrgMembers(opRequest);
                    break;
                #endregion

                case OperationType.SimulateLogInMonitor:
                    response = SimulateLogInMonitor(opRequest);
                    break;

                case OperationType.InviteColleagues:
                    response = InviteColleagues(opRequest);
                    break;
                case OperationType.ExtendTrialByInvitingUsers:
                    response = ExtendTrialByInvitingUsers(opRequest);
                    break;
                case OperationType.UpdateEmailNotificationsStatus:
                    response = UpdateEmailNotificationsStatus(opRequest);
                    break;
                // Native push notifications
                case OperationType.AddMobileDevice:
                    response = AddMobileDevice(opRequest);
                    break;
                case OperationType.RemoveMobileDevice:
                    response = RemoveMobileDevice(opRequest);
                    break;

                case OperationType.RenameMobileDeviceFriendlyName:
                    response = RenameMobileDeviceFriendlyName(opRequest);
                    break;

                case OperationType.ChangePassword:
                    response = ChangePassword(opRequest);
                    break;

                case OperationType.GetUserDevices:
                    response = GetUserDevices(opRequest);
                    break;

                case OperationType.SendTestPushNotification:
                    response = SendTestPushNotification(opRequest);
                    break;

                case OperationType.UpdateUserDetails:
                    response = UpdateUserDetails(opRequest);
                    break;

                case OperationType.InviteColleaguesForHR:
                    response = InviteColleaguesForHR(opRequest);
                    break;

                case OperationType.UpdateHRPermissions:
                    response = UpdateHRPermissions(opRequest);
                    break;

                case OperationType.UpdateOrgPermissions:
                    response = UpdateOrgPermissions(opRequest);
                    break;

                case OperationType.GetNtAccount:
                    response = GetNtAccount(opRequest);
                    break;
                //Start the Solve trial period 
                case OperationType.StartTiralPeriodForSolve:
                    response = StartSolveTrialPeriodMode(opRequest);
                    break;
                case OperationType.StartTrialPeriodForClientMetrics:
                    response = StartClientMetricsTrialPeriodMode(opRequest);
                    break;
                case OperationType.ApplyOrganizationCertificate:
                    response = ApplyOrganizationCertificate(opRequest);
                    break;
                case OperationType.CreateOrgFrom:
                    response = CreateOrgFrom(opRequest);
                    break;
                // These three types are accepted here with no work, and the response stays null.
                case OperationType.InstallOrUpdateMonitor:
                    // Currently handled on operation specific code.
                    break;
                case OperationType.CreateInsightsLoginToken:
                    // Currently handled on operation specific code.
                    break;
                case OperationType.ReliableCheckInMonitorUser:
                    // Currently handled on operation specific code.
                    break;
            }
        }

        /// <summary>
        /// Overload for license replies: it only converts the error into a
        /// FaultException&lt;LicenseErrorParameters&gt;, with no token handling. The compile-time
        /// type of the reply decides which overload a call uses.
        /// </summary>
        private void ThrowIfResponseHasErrors(LicenseBaseResponse response)
        {
            if (response.oException != null)
            {
                throw new FaultException<LicenseErrorParameters>(response.oException, response.oException.Message);
            }
        }

        private void ThrowIfResponseHasErrors(BaseResponse response)
        {
            if (response.oException != null)
            {
                // An ErrorCode of int.MinValue means there is no token error.
                if (response.oException.TokenErrorInfo != null &&
                    response.oException.TokenErrorInfo.ErrorCode != int.MinValue)
                {
                    // Only when the reply carries a security token is the error reported to the
                    // session provider and thrown as InvalidTokenException with that token's id;
                    // otherwise it falls through to the ordinary fault.
                    var sessionToken = response.GetSecurityToken();
                    if (sessionToken != null)
                    {
                        var invalidTokenException = new InvalidTokenException(response.oException.TokenErrorInfo.ErrorCode,
                                                                                    sessionToken.TokenDescriptor.TokenId);
                        _sessionProvider.HandleSecurityError(invalidTokenException);
                        throw invalidTokenException;
                    }
                }
                // Errors without a token error, and token errors whose reply has no security
                // token, become a FaultException<ErrorParameters> carrying the server's message.
                throw new FaultException<ErrorParameters>(response.oException, response.oException.Message);
            }
        }

        #endregion
        
        #region Trace/Log

        /// <summary>
        /// Writes at log4net's Verbose level through the underlying logger, since ILog has no
        /// method for that level; any logging failure is ignored.
        /// </summary>
        public static void Verbose(string str)
        {
            try
            {
                _Logger.Logger.Log(null, Level.Verbose, str, null);
            }
            catch (Exception) { }
        }

        public static void LogError(string message, Exception exp)
        {
            _Logger.Error(message, exp);
        }
        #endregion

        #region Terminal Mode

        /// <summary>
        /// Switches to evluation mode with default user account
        /// to switch to terminal mode.
        /// </summary>
        public void GoToEvaluationMode()
        {
            // The mode is set before the organization, so the CurrentOrganization setter copies
            // Evaluation into the shared screenshot object.
            LoginMode = OnlineStatus.Evaluation;
            CurrentAccount = UserAccount.DefaultUser;
            CurrentOrganization = OrganizationInfo.StandAlone;
        }
        #endregion

        #region Special Factory, the client pulls out of the factory 
        public void SetLoginMode(OnlineStatus onlineStatus)
        {
            // The only public way to change LoginMode; unlike CurrentOrganization, it does not
            // update the shared screenshot object.
            LoginMode = onlineStatus;
        }
        #endregion

        /// <summary>
        /// Performs a synchronous operation.
        /// This function should be called in the application termination context
        /// because a thread switch may cause synchronization issues
        /// (WCF function are called while closing the app).
        /// </summary>
        /// <param name="opRequest"></param>
        public void SyncOperation(OperationRequest opRequest)
        {
            // Use a client that ignores the completion notification
            opRequest.Client = new NoOpRequestOperations();
            // Runs on the caller's thread. The no-op client takes the result, so the request's own
            // CallBack and the OperationDone event are not used, though OperationFinished can
            // still fire.
            DoOperation(opRequest);
        }

        /// <summary>
        /// Resets client related operations error count
        /// </summary>
        public void ResetTokenRetryErrors()
        {
            // Lets each operation type use its one invalid-token retry again.
            _invalidTokenRetryErrors.Clear();
        }


        public void ResetAffectiveLoginServer()
        {
            // Keeps the other cached URLs but blanks the user-management URL, so the next Connect
            // runs the whole URL lookup again and creates a new client.
            _serviceUrls.UserManagementUrl = string.Empty;
            _client = null;
        }
        /// <summary>
        /// Result sink for SyncOperation; it discards the response.
        /// </summary>
        private class NoOpRequestOperations : IRequestOperations
        {
            public void OnOpeationDone(OperationResponse e)
            {
            }
        }
        #region Helper Structs
        /// <summary>
        /// Pairs a callback with its argument for the worker queue.
        /// </summary>
        private class QueuedOperation
        {
            private SendOrPostCallback _Method;
            private object _State;

            #region Publics

            public SendOrPostCallback Method
            {
                get
                {
                    return _Method;
                }
                set
                {
                    _Method = value;
                }
            }

            public object State
            {
                get
                {
                    return _State;
                }
                set
                {
                    _State = value;
                }
            }

            /// <summary>
            /// Called on the worker thread.
            /// </summary>
            public void InvokeMethod()
            {
                Method(State);
            }

            #endregion
        }
        #endregion

        #region Async Queue
        /// <summary>
        /// This class wraps a blocking queue with a worker.
        ///  Once a new request arrives it is enqueued and the the thread is unblocked, it calls To The client's delegate which is stored in QueuedOperation. 
        /// </summary>
        private class OperationWorker
        {
            /// <summary>
            /// Set by StopWorker; the loop checks it before each dequeue and again before running
            /// an item it has picked up.
            /// </summary>
            private bool _ShouldStop;

            /// <summary>
            /// Sync'ed Queue, elements are picked up by the thread, when the queue is Empty the thread is blocked.
            /// Synchronization are handled by the queue itself
            /// </summary>
            private sxBlockingQueue<QueuedOperation> _BlockingQueue;

            /// <summary>
            /// Dedicated thread which is used for executing the enqueud operations
            /// </summary>
            private Thread _Worker;

            /// <summary>
            /// Signaled means idle. It starts signaled, is reset while an item runs and set again
            /// afterwards, and StopWorker waits on it.
            /// </summary>
            private ManualResetEvent _ShouldWork = new ManualResetEvent(true);

            #region Publics
            public OperationWorker()
            {
                _BlockingQueue = new sxBlockingQueue<QueuedOperation>();
                // A new Thread is a foreground thread by default, so the process does not exit
                // while this worker is running.
                _Worker = new Thread(WorkerMethod);
                _Worker.Name = "Login_Worker";
                _Worker.Priority = ThreadPriority.Normal;
                _Worker.Start();
            }

            /// <summary>
            /// Dequeue blocks while the queue is empty. Each item runs to completion before the
            /// next one is taken, so queued operations do not overlap one another.
            /// </summary>
            private void WorkerMethod()
            {
                while (!_ShouldStop)
                {
                    QueuedOperation pickup = null;
                    try
                    {
                        //wait until there are any requests to be processed
                        pickup = _BlockingQueue.Dequeue();
                        // A null item is skipped without any work.
                        if (pickup != null)
                        {
                            //stop any update when shutting down
                            if (!_ShouldStop)
                            {
                                //Set the worker to be busy
                                bool set = _ShouldWork.Reset();
                                //do the actual work
                                pickup.InvokeMethod();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // Exceptions from an operation are logged with its method name and
                            // swallowed, so the worker keeps serving the queue.
                            _Logger.Error("An unhandled exception occurred on one of the login engine functions. Operation is: " + (pickup == null ? "" : pickup.Method.Method.Name) + ".\r\nError: " + sxEventLog.GetExceptionDescription(e, true) + " ");
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        //worker is Idle
                        bool set = _ShouldWork.Set();
                    }
                }
                // Marks the worker idle on the way out, so a waiting StopWorker returns.
                _ShouldWork.Set();
            }

            /// <summary>
            /// Sets the stop flag, disposes the queue and waits up to 3000 ms for a running item to
            /// finish; after the wait it returns whether or not that item has finished.
            /// </summary>
            private void StopWorker()
            {
                _ShouldStop = true;
                _BlockingQueue.Dispose();
                ((IDisposable)_BlockingQueue).Dispose();
                _ShouldWork.WaitOne(3000, false);
            }

            public void Stop()
            {
                StopWorker();
            }
            #endregion
            /// <summary>
            /// Adds the item to the blocking queue, which releases the worker if it is waiting in
            /// Dequeue.
            /// </summary>
            public void Enqueue2(QueuedOperation request)
            {
                _BlockingQueue.Enqueue(request);
            }
        }
        #endregion
    }
}
