using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Extensions;
using Polly;

namespace AzureCloud.API.Http
{
    /// <summary>
    /// Sends each request through a Polly policy (retries, waits, timeouts), with the request's
    /// policy context so that a caller can pass values such as "HttpRequestTimeout" to the policy.
    /// </summary>
    public class PolicyMessageHandler : DelegatingHandler
    {
        private readonly IAsyncPolicy<HttpResponseMessage> _policy;

        public PolicyMessageHandler(IAsyncPolicy<HttpResponseMessage> policy)
        {
            _policy = policy;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return request.ExecuteWithPollyContext(context =>
                _policy.ExecuteAsync((ctx, token) => base.SendAsync(request, token), context, cancellationToken));
        }
    }
}
