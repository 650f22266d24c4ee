/*
 * Obtains and refreshes authentication tokens over an IConnection. It posts the stored username,
 * password and domain to "/rest/login", or posts a refresh token to "/rest/refresh", and logs each
 * outcome with the current user. A failed call is returned as a TokenResponse that carries only
 * ErrorCode and Error, so callers check ErrorCode. Credentials can be replaced later through
 * UpdateCredentials, and later calls then use the new values.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.ResponseObjects;
using log4net;

namespace ZalriVio.Horizon.API.Rest
{
    public class TokenService : ITokenService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TokenService));

        private ConnectionCredentials _credentials;

        public TokenService(ConnectionCredentials credentials)
        {
            _credentials = credentials;
        }

        public async Task<TokenResponse> GetToken(IConnection client)
        {
            var result = await client.SendData<TokenResponse>(new DataRequest("/rest/login"),
                new {_credentials.Username, _credentials.Password, _credentials.Domain});
            Log.Info(
                $"GetToken ended user {_credentials.Domain}/{_credentials.Username} result {result.ErrorCode} {result.Error}");
            // A nonzero code replaces Data with an error-only response. A zero code returns Data
            // exactly as received, with no null check here.
            if (result.ErrorCode != 0)
            {
                result.Data = new TokenResponse {ErrorCode = result.ErrorCode, Error = result.Error}; 
            }
            return result.Data;
        }

        public async Task<TokenResponse> RefreshToken(IConnection client, string refresh_token)
        {
            var result = await client.SendData<TokenResponse>(new DataRequest("/rest/refresh"),
                new {refresh_token});
            Log.Info(
                $"refresh token ended user {_credentials.Domain}/{_credentials.Username} result {result.ErrorCode} {result.Error}");
            // Unlike login, a successful code that comes with no data also yields an error-only
            // response, so the result is never null.
            if (result.ErrorCode != 0 || result.Data == null)
            {
                result.Data = new TokenResponse {ErrorCode = result.ErrorCode, Error = result.Error}; 
            }
            return result.Data;
        }

        /// <summary>
        /// Replaces the credentials only when Equals reports a difference. The returned flag tells
        /// the caller whether anything changed.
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
