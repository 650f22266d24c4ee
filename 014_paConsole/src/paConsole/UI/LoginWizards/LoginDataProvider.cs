/*
 * Runs a browser-based login against a backend through ILoginClient. It asks the backend for
 * start-login parameters, which include a JWT, then opens the user's browser either at a URL built
 * here or through a local WebSocket provider, and waits on StartLogin for the outcome. Init must
 * run first, because it stores the login and change-organization URLs and initializes the client.
 * Two cancellation sources are shared across calls: the progress token goes to every backend
 * request, and the WebSocket token goes to the provider. Failures from backend calls come back as
 * failed responses rather than thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.WCFConnector.Engines;
using log4net;
using paConsole.UI.LoginWizards.WebLogin;
using CalnoRix.ZalriVio;

namespace paConsole.UI.LoginWizards
{
    public class LoginDataProvider : ILoginDataProvider
    {
        private readonly IWebLoginProgress _progress;
        private readonly IProcessManager _processManager;
        private readonly ILoginClient _loginClient;
        private string _dexWebLoginUrl;
        private string _dexChangeOrganizationUrl;
        /// <summary>
        /// Created only in the constructor and never replaced, so once CancelLogin cancels it, any
        /// later backend call from this instance is handed a token that is already cancelled.
        /// </summary>
        private CancellationTokenSource _progressToken;

        /// <summary>
        /// StartWebSocket replaces this for every WebSocket run, so the constructor's instance
        /// matters only if a cancel comes before any WebSocket start.
        /// </summary>
        private CancellationTokenSource _websocketToken;
        private IWebLoginWebSocketProvider _webLoginWebSocketProvider;
        private bool _isWebSocketFlowDisabled;

        public const string LoginCacheName = "LastLogin.xml";
        protected static ILog logger = LogManager.GetLogger(typeof(LoginDataProvider).FullName);
        /// <summary>
        /// The initializer is only a default; the constructor always overwrites it with the method
        /// read from LoginConfigProvider.
        /// </summary>
        private LoginMethodEnum _loginMethod = LoginMethodEnum.BrowserWithWebSocket; 
        private WebLoginWebSocketParams _websocketParams;
        /// <summary>
        /// Shared payload for CancelLogin. GetLoginResponse and WebLogin keep its Token current,
        /// and CancelLogin fills in LoginMethod just before sending it.
        /// </summary>
        private CancelLoginRequest _request = new CancelLoginRequest() { LoginError = new LoginError()};
         
        private bool _isInitialized;

        public LoginDataProvider(IWebLoginProgress progress, IProcessManager processManager, ILoginClient loginClient, IWebLoginWebSocketProvider wsProvider)
        {
            _progress = progress;
            _processManager = processManager;
            _loginClient = loginClient;
            _progressToken = new CancellationTokenSource();
            _websocketToken = new CancellationTokenSource();
            _webLoginWebSocketProvider = wsProvider;

            ILoginConfigProvider loginConfigProvider = new LoginConfigProvider();
            // A single config read yields both whether the WebSocket flow is off and which login
            // method to report to the backend.
            var (isWsFlowDisabled, method) = loginConfigProvider.IsWebSocketFlowDisabled();

            _isWebSocketFlowDisabled = isWsFlowDisabled;
            _loginMethod = method;
        }

        public async Task<BaseApplicationLoginResponse> GetLoginResponse(WebLoginParameters parameters)
        {
            // Only an exact empty string takes this path; a null OrgId goes straight to
            // CreateLoginParameters.
            if (parameters.OrgId == string.Empty)
            {
                logger.Info("ZalriVio Web Login: getting org id from LastLogin.xml cache file");
                UpdateDataFromLastLogin(parameters);
                InfraGuidResponse infraGuidResponse = await GetInfraGuidFromOrgId(parameters);
                // OrgId now holds the infra guid, so the guid, not the cached org id, is what
                // CreateLoginParameters sends.
                parameters.OrgId = infraGuidResponse.InfraGuid;
            }

            CreateLoginParametersResponse createLoginParametersResponse = await CreateLoginParameters(parameters.StartLoginTimeout_minutes, null, parameters.OrgId, parameters.UserEmail);
            // This is set before the failure check, so a later cancel still carries a token value,
            // "NA" when the backend returned none.
            _request.Token = createLoginParametersResponse.JwtToken ?? "NA";
            if (createLoginParametersResponse.Failed is true) return new ApplicationLoginResponse { Failed = true, ErrorData = createLoginParametersResponse.ErrorData };

            if (_isWebSocketFlowDisabled)
            {
                OpenBrowser(GetWebLoginUrl(_dexWebLoginUrl, createLoginParametersResponse.JwtToken));
            }
            else
            {
                // StartWebSocket opens the browser itself, at the provider's URL rather than the
                // one GetWebLoginUrl builds.
                var result = StartWebSocket(_dexWebLoginUrl, createLoginParametersResponse.JwtToken, WebLoginWebSocketParams.RequestType.Login);

                if (!result.Success) return ConvertFromWebSocketResult(result);
            }

            parameters.Jwt = createLoginParametersResponse.JwtToken;
            // The browser launch runs in the background, so this backend wait begins while the
            // browser is still opening.
            BaseApplicationLoginResponse response = await WebLogin(parameters);

            // The WebSocket is torn down only after the backend answers, whether that answer is a
            // success or a failure.
            _websocketToken.Cancel();
            if (!_isWebSocketFlowDisabled) await _webLoginWebSocketProvider.Stop();

            return response;
        }

        /// <summary>
        /// The order matters: the provider must be initialized with the params before CreateUrl and
        /// Start, and the browser is opened only after Start. Any exception is reported to the
        /// backend as an event and returned as a failed result carrying the port from the current
        /// params.
        /// </summary>
        private WebSocketResult StartWebSocket(string url, string jwtToken, WebLoginWebSocketParams.RequestType type, string ott = null, string errorCode = null)
        {
            try
            {
                _websocketToken = new CancellationTokenSource();

                _websocketParams = new WebLoginWebSocketParams(url, jwtToken, ott, errorCode, type);
                _webLoginWebSocketProvider.InitProvider(_websocketParams);
                var urlWithPort = _webLoginWebSocketProvider.CreateUrl();

                _webLoginWebSocketProvider.Start(_websocketToken.Token);

                OpenBrowser(urlWithPort);

                return new WebSocketResult { Success = true };
            }
            catch (Exception ex)
            {
                ReportEventRequest request = new ReportEventRequest();
                request.Token = jwtToken;
                request.Events.Add("exception_type", ex.GetType().Name);
                request.Events.Add("inner_message", ex.Message);
                request.Events.Add("login_method", _loginMethod.ToString());
                _loginClient.ReportEvent(request);
                return new WebSocketResult { Success = false, ErrorMessage = ex.Message, Port = _websocketParams.Port, ExceptionData = ex };
            }
        }

        /// <summary>
        /// Reads the cached file under Utils.PersistentFolder. If no data loads, the parameters
        /// stay unchanged. Exceptions are only logged, so the caller carries on with whatever OrgId
        /// it already had.
        /// </summary>
        public void UpdateDataFromLastLogin(WebLoginParameters parameters)
        {
            try
            {
                logger.Debug("ZalriVio Web Login: trying to get org id and user email from LastLogin.xml");
                CachedLoginData.TryLoadData(Utils.PersistentFolder + $"\\{LoginCacheName}", out CachedLoginData? info);
                if (info is not null)
                {
                    parameters.OrgId = info?.OrgId;
                    parameters.UserEmail = info?.UserName;
                    logger.Debug($"ZalriVio Web Login: received org id {parameters.OrgId} and email {parameters.UserEmail}");
                }
            }
            catch (Exception ex)
            {
                logger.Error($"ZalriVio Web Login: error occurred during the process of opening LastLogin.xml {ex}");
            }
        }

        /// <summary>
        /// Passes a null JWT for a fresh login, or the existing JWT when changing organization.
        /// Exceptions, including cancellation through the progress token, become a failed response
        /// via CreateErrorBase.
        /// </summary>
        private async Task<CreateLoginParametersResponse> CreateLoginParameters(int timeout, [AllowNull] string jwtToken = null, string orgId = "", string email = "")
        {
            try
            {
                CreateLoginParamsRequest createLoginParamsRequest = new CreateLoginParamsRequest
                {
                    UserName = Environment.UserName,
                    HostName = Environment.MachineName,
                    JwtToken = jwtToken,
                    Email = email,
                    OrgId = orgId,
                    LoginMethod = _loginMethod
                };

                return await _loginClient.CreateStartLoginParams(createLoginParamsRequest, timeout, _progressToken.Token);
            }
            catch (Exception ex)
            {
                ErrorBase errorData = CreateErrorBase(ex);
                return new CreateLoginParametersResponse { Failed = errorData.Failed, ErrorData = errorData.ErrorData };
            }
        }
        
        private void OpenBrowser(string weblUrl)
        {
            // Only the part before '?' is logged, so the query string that carries the JWT is not
            // written to the log.
            logger.Debug($"ZalriVio Web Login: Launching browser with url {weblUrl?.Split('?')[0]}");
            // Fire-and-forget: the caller does not wait for the splash text or the browser launch.
            _ = Task.Run(() =>
            {
                _progress.SetSplashText(weblUrl);
                _processManager.OpenBrowser(weblUrl, null);
            });
        }

        /// <summary>
        /// Also sets the cancel request's Token to this JWT, so a cancel during the long StartLogin
        /// wait refers to this login.
        /// </summary>
        private async Task<BaseApplicationLoginResponse> WebLogin(WebLoginParameters parameters)
        {
            try
            {
                _request.Token = parameters.Jwt;
                ApplicationLoginRequest applicationLoginRequest = new ApplicationLoginRequest
                {
                    JwtToken = parameters.Jwt,
                    AppVersion = parameters.AppVersion
                };

                return await _loginClient.StartLogin(applicationLoginRequest, parameters.StartLoginTimeout_minutes, _progressToken.Token);
            }
            catch (Exception ex)
            {
                ErrorBase errorData = CreateErrorBase(ex);
                return new BaseApplicationLoginResponse { Failed = errorData.Failed, ErrorData = errorData.ErrorData };
            }
        }
        
        /// <summary>
        /// With an empty OrgId no backend call is made, and the result is the default response with
        /// an empty InfraGuid and no failure set.
        /// </summary>
        public async Task<InfraGuidResponse> GetInfraGuidFromOrgId(WebLoginParameters parameters)
        {
            InfraGuidResponse response = new() { InfraGuid = string.Empty };

            InfraGuidFromOrgIdRequest request = new()
            {
                OrgId = parameters.OrgId          
            };

            if (request.OrgId != string.Empty)
            {
                request.Hostname = Environment.MachineName;
                request.UserName = Environment.UserName;

                try
                {
                    response = await _loginClient.GetInfraGuidFromOrgId(request, parameters.StartLoginTimeout_minutes, _progressToken.Token);
                    logger.Info($"ZalriVio Web Login: response recived from backend, infra id {response.InfraGuid} for org id {request.OrgId}");
                }
                catch (Exception ex)
                {
                    ErrorBase errorData = CreateErrorBase(ex);
                    return new InfraGuidResponse { Failed = errorData.Failed, ErrorData = errorData.ErrorData };
                }
            }            

            return response;
        }

        /// <summary>
        /// A null token is sent as an empty string.
        /// </summary>
        public void ReportEvent(Dictionary<string, string> events, [AllowNull] string? token = null)
        {
            ReportEventRequest request = new ReportEventRequest
            {
                Token = token ?? string.Empty,
                Events = events
            };

            _loginClient.ReportEvent(request);
        }

        /// <summary>
        /// Cancels the WebSocket, then the pending backend requests, then blocks until the backend
        /// cancel call finishes. Task.Run runs that call on the thread pool, so the blocking wait
        /// does not depend on the caller's synchronization context. Any exception is only logged.
        /// </summary>
        public void CancelLogin()
        {
            try
            { 
                _request.LoginError.LoginMethod = _loginMethod;
                _websocketToken.Cancel();
                _progressToken.Cancel();

                //need to wait for backend response 
                Task.Run(CancelLoginAsync).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            { 
                logger.Error($"ZalriVio Web Login: Error during cancel login: {ex.Message} full exception={ex}");
            }
        }

        private async Task CancelLoginAsync()
        {
            await _loginClient.CancelLogin(_request);
        }

        /// <summary>
        /// The request uses the caller's timeout and the shared progress token, so CancelLogin can
        /// abort it; cancellation maps to ErrorAbortingLogin.
        /// </summary>
        public async Task<BaseApplicationLoginResponse> HandleCertificate(CertificateParameters parameters)
        {
            try
            {
                return await _loginClient.HandleCertificate(parameters.AdvancedAuthenticationResponse, parameters.Timeout, _progressToken.Token);
            }
            catch (Exception ex)
            {
                ErrorBase errorData = CreateErrorBase(ex);
                return new BaseApplicationLoginResponse { Failed = errorData.Failed, ErrorData = errorData.ErrorData };
            }
        }

        /// <summary>
        /// Follows the same steps as GetLoginResponse, but with the short timeout, the caller's
        /// existing JWT, and the OTT and error code passed to the browser. ErrorCodes.Ok is sent as
        /// an empty string; any other code is sent as its integer value, so a code whose value is 5
        /// becomes "5".
        /// </summary>
        public async Task<BaseApplicationLoginResponse> ChangeOrganization(ChangeOrganizationParameters parameters)
        {
            try
            {
                var createLoginParametersResponse = await CreateLoginParameters(parameters.ShortRequestsLoginTimeout_minutes, parameters.JwtToken, parameters.OrgId, parameters.UserEmail);

                if (createLoginParametersResponse.Failed is true) return new ApplicationLoginResponse { Failed = true, ErrorData = createLoginParametersResponse.ErrorData };

                if (_isWebSocketFlowDisabled)
                {
                    OpenBrowser(GetWebLoginUrl(_dexChangeOrganizationUrl, createLoginParametersResponse.JwtToken, createLoginParametersResponse.OTT, parameters.ErrorCode == ErrorCodes.Ok ? string.Empty : ((int)parameters.ErrorCode).ToString()));
                }
                else
                {
                    var result = StartWebSocket(_dexChangeOrganizationUrl, createLoginParametersResponse.JwtToken, WebLoginWebSocketParams.RequestType.ChangeOrganization, createLoginParametersResponse.OTT, parameters.ErrorCode == ErrorCodes.Ok ? string.Empty : ((int)parameters.ErrorCode).ToString());

                    if (!result.Success) return ConvertFromWebSocketResult(result);
                }

                parameters.Jwt = createLoginParametersResponse.JwtToken;
                BaseApplicationLoginResponse response = await WebLogin(parameters);

                _websocketToken.Cancel();
                if (!_isWebSocketFlowDisabled) await _webLoginWebSocketProvider.Stop();

                return response;
            }
            catch (Exception ex)
            { 
                ErrorBase errorData = CreateErrorBase(ex);
                return new BaseApplicationLoginResponse { Failed = errorData.Failed, ErrorData = errorData.ErrorData };
            }
        }

        /// <summary>
        /// Every WebSocket start failure is reported as ErrorOpenBrowser, keeping the port and
        /// exception so the caller can show them.
        /// </summary>
        private BaseApplicationLoginResponse ConvertFromWebSocketResult(WebSocketResult result)
        {
            return new BaseApplicationLoginResponse
            {
                Failed = true,
                ErrorData = new ErrorData(ErrorCodes.ErrorOpenBrowser, result.ErrorMessage)
                {
                    Port = result.Port,
                    ExceptionData = result.ExceptionData
                }
            };
        }

        /// <summary>
        /// Only the scheme and host of baseUrl are kept; its path and port are dropped. An empty or
        /// null OTT picks the plain web-login path with just login_id. Otherwise the
        /// change-organization path is used, with login_id, ott and error appended.
        /// </summary>
        private string GetWebLoginUrl(string baseUrl, string jwtToken, string? ott = null, string? errorCode = null)
        {
            Uri uri = new Uri(baseUrl);
            string loginUrl = String.Empty;
            logger.Debug("ZalriVio Web Login: web socket flow is disabled");

            if (string.IsNullOrEmpty(ott))
            {
                loginUrl = $"{uri.Scheme}://{uri.Host}/web-login/?dex_referred_from=rtdx";
                return loginUrl + $"&login_id={jwtToken}";
            }
            
            loginUrl = $"{uri.Scheme}://{uri.Host}/web-login-change-organization?dex_referred_from=rtdx";
            return loginUrl + $"&login_id={jwtToken}&ott={ott}&error={errorCode}";
        }

        /// <summary>
        /// Init sets this to true; the public setter lets callers clear it.
        /// </summary>
        public bool IsInitialized { get => _isInitialized; set => _isInitialized = value; }

        /// <summary>
        /// The change-organization URL is stored alongside the login URL because ChangeOrganization
        /// needs it on both paths.
        /// </summary>
        public void Init(ServicesUrls loginUrls, [AllowNull] IWebProxy webProxy = null)
        {
            _dexWebLoginUrl = loginUrls.DexWebLoginUrl;
            _dexChangeOrganizationUrl = loginUrls.DexChangeOrganizationUrl;
            // The core login URL and optional proxy go only to the client; this class never uses
            // them directly.
            _loginClient.Init(loginUrls.CoreLoginUrl, webProxy);
            IsInitialized = true;
        }

        /// <summary>
        /// A TaskCanceledException, such as one raised after CancelLogin cancels the progress
        /// token, maps to ErrorAbortingLogin. Every other exception maps to ErrorCaughtException
        /// with the exception message.
        /// </summary>
        private ErrorBase CreateErrorBase(Exception ex)
        {
            if (ex is TaskCanceledException) return new ErrorBase
            {
                Failed = true,
                ErrorData = new ErrorData(ErrorCodes.ErrorAbortingLogin, ex.Message)
            };

            return new ErrorBase
            {
                Failed = true,
                ErrorData = new ErrorData("ZalriVio Web Login: Error occurred during login", ErrorCodes.ErrorCaughtException, ex.Message)
            };
        }
    }
}
