using ZalriVio.Horizon.API.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <summary>
    /// Every call is delegated to the token service, and Type is always "Basic".
    /// </summary>
    public class BasicTokenProvider : ITokenProvider
    {
        /// <summary>
        /// Token service service to get and refresh token.
        /// </summary>
        private readonly ITokenService _TokenService;

        /// <summary>
        /// Implementors client.
        /// </summary>
        private IConnection _Connection;

        /// <summary>
        /// Server address.
        /// </summary>
        private string _Server;

        /// <summary>
        /// Authentication type.
        /// </summary>
        private readonly string _Type = "Basic";

        /// <summary>
        /// Create new basic token provider service.
        /// </summary>
        /// <param name="tokenService"></param>
        /// <param name="server"></param>
        public BasicTokenProvider(ITokenService tokenService, string server)
        {
            // A null token service is rejected here. The server address is stored without any
            // check.
            _TokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _Server = server;
        }

        /// <summary>
        /// Authentication Type.
        /// </summary>
        public string Type => _Type;

        /// <summary>
        /// Init token owner.
        /// </summary>
        /// <param name="client"></param>
        public void Init(IConnection client)
        {
            // Until this is called, the connection passed to the token service is null.
            _Connection = client;
        }

        /// <summary>
        /// Authenticate user asynchronously.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="autoRefresh"></param>
        /// <returns></returns>
        public Task<ResponseObjects.TokenResponse> Authenticate(CancellationToken cancellationToken, bool autoRefresh = true)
        {
            // The cancellation token and autoRefresh are not used. The token service's task is
            // returned as it is.
            return _TokenService.GetToken(_Connection);
        }

        /// <summary>
        /// Get current token synchronously.
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            // This blocks the calling thread until the token service's task completes.
            var token = _TokenService.GetToken(_Connection).GetAwaiter().GetResult();
            if (token == null)
            {
                // A null response gives a null token instead of an exception.
                return null;
            }
            return token.access_token;
        }

        /// <summary>
        /// Refresh token.
        /// </summary>
        /// <returns></returns>
        public Task<ResponseObjects.TokenResponse> RefreshToken()
        {
            // An empty string is passed as the refresh token.
            return _TokenService.RefreshToken(_Connection, "");
        }
    }
}
