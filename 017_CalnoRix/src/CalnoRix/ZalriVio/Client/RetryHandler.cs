using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Sends a request again, up to the given number of times, while it fails with a network error
    /// or a server error (5xx). The last answer or error is the one the caller gets.
    /// </summary>
    public class RetryHandler : DelegatingHandler
    {
        private readonly int _maxRetries;

        public RetryHandler(int maxRetries)
        {
            _maxRetries = maxRetries;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            for (int attempt = 0; ; attempt++)
            {
                HttpResponseMessage response;
                try
                {
                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
                catch (HttpRequestException) when (attempt < _maxRetries && !cancellationToken.IsCancellationRequested)
                {
                    continue;
                }
                if ((int)response.StatusCode < 500 || attempt >= _maxRetries)
                {
                    return response;
                }
                response.Dispose();
            }
        }
    }
}
