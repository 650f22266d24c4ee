/*
 * Gets and refreshes tokens through a gateway whose endpoint is looked up from IUrlProvider under
 * the UagTokenResponse type. That URL is a format template, completed with "login" or
 * "refreshToken". Login sends the username and password plus a fixed quickMode of 3. The domain is
 * not sent and appears only in the log. Login reads a UagTokenResponse but returns it through the
 * TokenResponse type, while refresh reads a plain TokenResponse. Errors become responses that
 * carry only ErrorCode and Error.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.ResponseObjects;
using log4net;

namespace ZalriVio.Horizon.API.Rest
{
    public class UagTokenService : ITokenService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UagTokenService));

        private readonly IUrlProvider _urlProvider;
        private ConnectionCredentials _credentials;

        public UagTokenService(ConnectionCredentials credentials, IUrlProvider urlProvider)
        {
            _urlProvider = urlProvider;
            _credentials = credentials;
        }

        public async Task<TokenResponse> GetToken(IConnection client)
        {
            // The provider's URL fills its format placeholder with the operation name. For
            // example, a template ending in "/{0}" becomes ".../login".
            var url = string.Format(_urlProvider.GetUrlInfo(typeof(UagTokenResponse)).Url, "login");
            var result = await client.SendData<UagTokenResponse>(new DataRequest(url),
                new {_credentials.Username, _credentials.Password, quickMode = 3});
            Log.Info(
                $"GetToken ended user {_credentials.Domain}/{_credentials.Username} result {result.ErrorCode} {result.Error}");
            // A zero code returns Data unchanged, even when it is null.
            if (result.ErrorCode != 0)
            {
                result.Data = new UagTokenResponse { ErrorCode = result.ErrorCode, Error = result.Error };
            }
            return result.Data;
        }

        public async Task<TokenResponse> RefreshToken(IConnection client, string refreshToken)
        {
            // This uses the same UagTokenResponse-keyed template as login, filled with
            // "refreshToken" instead.
            var url = string.Format(_urlProvider.GetUrlInfo(typeof(UagTokenResponse)).Url, "refreshToken");
            var result = await client.SendData<TokenResponse>(new DataRequest(url),
                new { refreshToken});
            Log.Info(
                $"refresh token ended user {_credentials.Domain}/{_credentials.Username} result {result.ErrorCode} {result.Error}");
            // Either an error code or missing data yields an error-only TokenResponse, so refresh
            // never returns null.
            if (result.ErrorCode != 0 || result.Data == null)
            {
                result.Data = new TokenResponse {ErrorCode = result.ErrorCode, Error = result.Error};
            }

            return result.Data;
        }

        /// <summary>
        /// Returns false and keeps the current credentials when Equals matches. Otherwise it stores
        /// the new ones and returns true.
        /// </summary>
        public Task<bool> UpdateCredentials(ConnectionCredentials credentials)
        {
            if (credentials.Equals(_credentials))
            {
                return Task.FromResult(false);
            }

            _credentials = credentials;
            return Task.FromResult(true);
        }
    }
}
