/*
 * Public handler with the same behaviour as the nested workaround handler: a 401 reply triggers a
 * session login, and the original response is still returned to the caller.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client
{
    public class CustomResponseHandler : DelegatingHandler
    {
        #region Fields

        private readonly ILog _logger;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Only a parameterless constructor exists, so the inner handler must be set by whoever
        /// builds the pipeline before the first send.
        /// </summary>
        public CustomResponseHandler() : base()
        {
            _logger = LogManager.GetLogger("CustomResponseHandler");
        }

        #endregion Constructor

        #region Overrides

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var result = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (result != null && result.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Entries go to the logger named CustomResponseHandler, the same name the nested
                // workaround handler uses.
                _logger.Info($"Failed on Unauthorized code. refreshing Token and retrying...");
                await ZalriVioSession.Current.SimulateLoginAsync().ConfigureAwait(false);
            }
            return result;
        }

        #endregion Overrides
    }
}
