/*
 * Obtains bearer tokens for one server through an ITokenService and keeps them current.
 * Authenticate fetches a first token and, by default, starts a background loop. The loop sleeps
 * until shortly before expiry and then calls RefreshToken, which uses the refresh token while the
 * validator accepts it and otherwise requests a fresh token. Every result, including failures
 * turned into error responses, passes through SetToken into the shared _token field that GetToken
 * reads. Init supplies the connection handed to every token-service call, so it belongs before
 * Authenticate or RefreshToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.ResponseObjects;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class TokenProvider : ITokenProvider
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(TokenProvider));
        private readonly ITokenService _tokenService;
        private readonly string _server;
        private readonly ITokenValidator _tokenValidator;
        private IConnection _connection;
        private TokenResponse _token;
        /// <summary>
        /// Wait used by the refresh loop when the current token has no readable expiry or expires
        /// within a minute; it defaults to 60 seconds.
        /// </summary>
        private readonly TimeSpan _faultyPeriod;
        private readonly string _name = "Bearer";

        public TokenProvider(ITokenService tokenService, ITokenValidator tokenValidator,
            string server, TimeSpan? faultyPeriod = null)
        {
            _tokenService = tokenService;
            _tokenValidator = tokenValidator;
            _server = server;
            _faultyPeriod = faultyPeriod ?? TimeSpan.FromSeconds(60);
        }

        #region ITokenProvider

        public string Type => _name;

        public void Init(IConnection client)
        {
            _connection = client;
        }

        public string GetToken()
        {
            return _token?.access_token;
        }

        private void SetToken(TokenResponse token)
        {
            // A token whose expiry the validator cannot read is still stored, but marked as
            // failed. An error code already set by the service is kept, and only a zero code
            // becomes 500.
            if (!_tokenValidator.TryGetExpiration(token, out _))
            {
                _logger.Info($"Client {_server} invalid token receive");

                if (token.ErrorCode == 0)
                {
                    token.ErrorCode = 500;
                    token.Error = "Invalid token received";
                }
            }
            // Interlocked.Exchange publishes the new token with a full memory barrier, so GetToken
            // and the refresh loop on other threads see it.
            var oldToken = Interlocked.Exchange(ref _token, token);
        }

        public async Task<TokenResponse> RefreshToken()
        {
            try
            {
                // The validator picks the path: a refresh token that is still valid is exchanged
                // for a new access token, and otherwise a full GetToken authenticates again.
                if (!_tokenValidator.IsRefreshTokenExpired(_token))
                {
                    // Refresh token is still valid, refreshing the access token
                    _logger.Info($"Client {_server} token expired .");
                    var token = await _tokenService.RefreshToken(_connection, _token.refresh_token).ConfigureAwait(false);
                    SetToken(token);
                }
                else
                {
                    _logger.Warn($"Client {_server} refresh token was invalid or expired.");
                    var token = await _tokenService.GetToken(_connection).ConfigureAwait(false);
                    SetToken(token);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; they become an error response with code 500 that
                // holds the message, and the method returns that response.
                SetToken(new TokenResponse() { ErrorCode = 500, Error = ex.Message });
                _logger.Error($"Exception occurs during ReAuthenticate to server {_server}", ex);
            }

            return _token;
        }

        public async Task<TokenResponse> Authenticate(CancellationToken cancellationToken, bool autoRefresh = true)
        {
            // Get token. 
            try
            {
                var token = await _tokenService.GetToken(_connection).ConfigureAwait(false);
                SetToken(token);
            }
            catch (Exception ex)
            {
                _logger.Error($"Exception occurs during Authenticate to server {_server}", ex);
                SetToken(new TokenResponse() { ErrorCode = 500, Error = ex.Message });
            }

            // The loop is started without being awaited, so Authenticate returns the first token
            // at once while refreshing continues until the cancellation token fires.
            if (autoRefresh)
            {
                // Start new task for periodically refreshing the token
                var _ = RefreshLoop(cancellationToken);
            }
            
            return _token;
        }

        private async Task RefreshLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Get timeout
                    if (_tokenValidator.TryGetExpiration(_token, out TimeSpan timeout) && timeout.TotalMinutes > 1d)
                    {
                        _logger.Info($"Client {_server} authenticate token will be expired in {timeout.TotalMinutes} minutes ");
                        await Task.Delay(timeout.Subtract(TimeSpan.FromSeconds(30)), cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        _logger.Warn($"Client {_server} authenticate token is not valid or expired. Retry in {_faultyPeriod.TotalSeconds} seconds ");
                        await Task.Delay(_faultyPeriod, cancellationToken).ConfigureAwait(false);
                    }
                    
                    // Refresh token.
                    var token = await RefreshToken().ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    // Task.Delay throws this on cancellation; after logging, the while condition
                    // sees the cancellation and the loop ends.
                    _logger.Info($"Client {_server} authenticate disconnected");
                }
                catch (Exception ex)
                {
                    // Any other failure is logged, and the loop carries on with the next wait and
                    // refresh.
                    _logger.Error($"Exception occurs during token refresh {_server}", ex);
                }
            }
        }

        #endregion
    }
}
