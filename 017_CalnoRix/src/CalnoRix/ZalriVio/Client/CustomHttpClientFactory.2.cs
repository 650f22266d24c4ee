/*
 * Defines a private nested HTTP message handler that passes each request down the pipeline. When
 * the reply is 401 Unauthorized, it has the current ZalriVio session run its login again, then
 * returns that same response.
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
        #region WorkaroundHandler
        private class WorkaroundHandler : DelegatingHandler
        {
            #region Fields

            private readonly ILog _logger;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// When no inner handler is given, InnerHandler must be assigned before the first send,
            /// as DelegatingHandler requires.
            /// </summary>
            public WorkaroundHandler()
                : base()
            {
                _logger = LogManager.GetLogger("CustomResponseHandler");
            }
            public WorkaroundHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
                _logger = LogManager.GetLogger("CustomResponseHandler");
            }

            #endregion Constructors

            #region Overrides

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var result = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                // A null result skips the login step and is returned as it is.
                if (result != null && result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _logger.Info($"Failed on Unauthorized code. refreshing Token and retrying...");
                    // The login is awaited before the response is handed back, so a caller that
                    // resends after a 401 uses the refreshed session, because the request is not
                    // resent here.
                    await ZalriVioSession.Current.SimulateLoginAsync().ConfigureAwait(false);
                }
                return result;
            }
            #endregion Overrides
        }

        #endregion WorkaroundHandler
    }
}
