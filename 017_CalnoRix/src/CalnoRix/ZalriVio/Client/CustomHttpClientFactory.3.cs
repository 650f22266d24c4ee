/*
 * Adds an HTTP handler that sends each request down the inner handler chain and, on a 401 reply,
 * logs it and waits for a new login on the current session before handing the reply back.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CustomHttpClientFactory
    {
        private class CustomResponseHandler : DelegatingHandler
        {
            /// <summary>
            /// Both constructors fetch the same named logger, so behaviour does not depend on which
            /// one is used.
            /// </summary>
            private readonly ILog _logger;

            public CustomResponseHandler()
            {
                _logger = LogManager.GetLogger("CustomResponseHandler");
            }

            public CustomResponseHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
                _logger = LogManager.GetLogger("CustomResponseHandler");
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                var response = await base.SendAsync(request, cancellationToken);

                // The null-conditional check lets a null response pass through without logging or
                // a new login.
                if (response?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _logger.Info("Failed on Unauthorized code. refreshing Token and retrying...");

                    //Re Authenticating
                    await ZalriVioSession.Current.SimulateLoginAsync();
                }

                // The reply from the first send goes back to the caller whatever its status, after
                // any new login has finished.
                return response;
            }
        }
    }
}
