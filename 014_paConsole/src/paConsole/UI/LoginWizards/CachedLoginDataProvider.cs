/*
 * Wraps another login data provider with a cache of the last successful login response.
 * GetLoginResponse returns the cached response while its Ttl is in the future. Once it has
 * expired, the cached organization and email are copied into the parameters before the inner
 * provider is asked. Each successful ApplicationLoginResponse from GetLoginResponse,
 * HandleCertificate or ChangeOrganization is written back to the cache, and later calls read from
 * it. Cancelling, initialization, the IsInitialized check and event reporting go straight to the
 * inner provider.
 */
using System;
using System.Threading.Tasks;
using log4net;
using ZalriVio.ConfigurationModels;
using ZalriVio.WCFConnector.Engines;

namespace paConsole.UI.LoginWizards
{
    public class CachedLoginDataProvider : ILoginDataProvider
    {
        protected static ILog logger = LogManager.GetLogger(typeof(CachedLoginDataProvider));

        private readonly ILoginDataProvider _loginDataProvider;
        private readonly ILoginResponseProvider _loginResponseProvider;

        public CachedLoginDataProvider(ILoginDataProvider loginDataProvider, ILoginResponseProvider loginResponseProvider)
        {
            _loginDataProvider = loginDataProvider;
            _loginResponseProvider = loginResponseProvider;
        }

        public async Task<BaseApplicationLoginResponse> GetLoginResponse(WebLoginParameters parameters)
        {
            var response = TryGetLoginResponseFromCache();
            // A null response makes the lifted comparison false, so a cache miss falls through.
            // Example: with a Ttl of 10:00 UTC and a current time of 09:59 UTC, the cached
            // response is returned without calling the inner provider.
            if (response?.Ttl > DateTime.UtcNow)
            {
                logger.Info("Login with WebLoginToken file");
                return response;
            }

            // An expired entry still seeds OrgId and UserEmail, so the new login is made for the
            // same organization and user.
            if (response != null)
            {
                parameters.OrgId = response.OrgId;
                parameters.UserEmail = response.Email;
                logger.Info($"WebLoginToken is expired. Login with current InfraGuid: {parameters.OrgId}");
            }

            var loginResponse = await _loginDataProvider.GetLoginResponse(parameters);
            SaveResponse(loginResponse);

            return loginResponse;
        }

        /// <summary>
        /// Returns null on a miss, when the cached response is marked failed, or when the lookup
        /// throws; the exception is logged and not rethrown.
        /// </summary>
        private ApplicationLoginResponse TryGetLoginResponseFromCache()
        {
            ApplicationLoginResponse response = null;
            try
            {
                if (_loginResponseProvider.TryGet(out response))
                {
                    logger.Info("Login response found in cache");

                    // A Failed value left null counts as success here.
                    if (response != null && !response.Failed.GetValueOrDefault(false))
                    {
                        return response;
                    }

                    logger.Info($"Refresh login rejected {response?.ErrorData.Message} ");
                }
            }
            catch (Exception e)
            {
                logger.Error("RefreshLogin failed", e);
            }

            return null;
        }

        public void CancelLogin()
        {
            _loginDataProvider.CancelLogin();
        }

        public async Task<BaseApplicationLoginResponse> HandleCertificate(CertificateParameters parameters)
        {
            var result = await _loginDataProvider.HandleCertificate(parameters);
            SaveResponse(result);

            return result;
        }

        public async Task<BaseApplicationLoginResponse> ChangeOrganization(ChangeOrganizationParameters webLoginParameters)
        {
            var response = TryGetLoginResponseFromCache();
            if (response != null)
            {
                // For a cached SAML login (matched case-insensitively) an empty token is sent
                // instead of the cached Jwt; if LoginMethod is null, the Jwt is sent.
                webLoginParameters.JwtToken = response.LoginMethod?.Equals("saml", StringComparison.OrdinalIgnoreCase) == true ? "" : response.Jwt;
                webLoginParameters.OrgId = response.OrgId;
                webLoginParameters.UserEmail = response.Email;
            }

            var result = await _loginDataProvider.ChangeOrganization(webLoginParameters);
            SaveResponse(result);

            return result;
        }

        /// <summary>
        /// Only non-failed ApplicationLoginResponse results are cached. A null result, a failed
        /// result or an AdvancedAuthenticationResponse leaves the cache as it was.
        /// </summary>
        private void SaveResponse(BaseApplicationLoginResponse result)
        {
            if (result != null && !result.Failed.GetValueOrDefault(false))
            {
                if (result is ApplicationLoginResponse logOnResult)
                {
                    logger.Info("ZalriVio Web Login: saving token in cache");
                    _loginResponseProvider.Save(logOnResult);
                    logger.Debug("ZalriVio Web Login: token saved successfully.");
                }
            }
        }

        public bool IsInitialized => _loginDataProvider.IsInitialized;

        public void Init(ServicesUrls loginUrls, System.Net.IWebProxy webProxy = null)
        {
            _loginDataProvider.Init(loginUrls, webProxy);
        }
        
        public void ReportEvent(System.Collections.Generic.Dictionary<string, string> events, string token = null)
        {
            _loginDataProvider.ReportEvent(events, token);
        }
    }
}
