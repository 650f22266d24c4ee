using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ObviNex.Authentication;

namespace ObviNex.API
{
    /// <summary>
    /// Signs every request with the provider's token and the customer id, and with the site id when
    /// one is given. A request refused with 401 is sent once more with a renewed token. When the
    /// provider asks for logging, each call is handed to it as an APILogEntry.
    /// </summary>
    public class TokenMessageHandler : DelegatingHandler
    {
        private readonly ITokenProvider tokenProvider;
        private readonly string siteId;

        public TokenMessageHandler(ITokenProvider tokenProvider, string siteId)
            : base(tokenProvider.CreateWebRequestHandler())
        {
            this.tokenProvider = tokenProvider;
            this.siteId = siteId;
        }

        /// <summary>
        /// With the CWS scheme the token goes as "CwsAuth Bearer=token", otherwise as "Bearer token".
        /// </summary>
        public bool IsCwsAuthSchema { get; set; }

        public string CustomerID => tokenProvider.CustomerID;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            Token token = await tokenProvider.GetToken().ConfigureAwait(false);
            var response = await SendSignedAsync(request, token, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                response.Dispose();
                token = await tokenProvider.InvalidedToken(token).ConfigureAwait(false);
                response = await SendSignedAsync(request, token, cancellationToken).ConfigureAwait(false);
            }

            stopwatch.Stop();
            if (tokenProvider.ExpectingLogging)
            {
                tokenProvider.AppendAPIInvokationResult(new APILogEntry
                {
                    Time = DateTime.Now,
                    Uri = request.RequestUri?.ToString(),
                    DurationInMS = stopwatch.ElapsedMilliseconds,
                    ResponseSize = response.Content?.Headers.ContentLength ?? 0,
                    Success = response.IsSuccessStatusCode,
                    ErrorMessage = response.IsSuccessStatusCode ? null : response.ReasonPhrase,
                    HttpStatusCode = (int)response.StatusCode,
                    IsThrottlingError = (int)response.StatusCode == 429
                });
            }

            return response;
        }

        private Task<HttpResponseMessage> SendSignedAsync(HttpRequestMessage request, Token token, CancellationToken cancellationToken)
        {
            request.Headers.Remove("Authorization");
            request.Headers.TryAddWithoutValidation("Authorization", IsCwsAuthSchema ? "CwsAuth Bearer=" + token.token : "Bearer " + token.token);
            request.Headers.Remove("Citrix-CustomerId");
            request.Headers.TryAddWithoutValidation("Citrix-CustomerId", CustomerID);
            if (!string.IsNullOrEmpty(siteId))
            {
                request.Headers.Remove("Citrix-InstanceId");
                request.Headers.TryAddWithoutValidation("Citrix-InstanceId", siteId);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
