/*
 * An HTTP client behind a disposable interface. Create takes an HttpClientHandler, and the two
 * header setters adjust default and authorization headers. PostAsync and SendAsync send requests,
 * each with a cancellation token.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ICustomHttpClient : IDisposable
    {
        void Create(HttpClientHandler requestHandler);

        Task<HttpResponseMessage> PostAsync(
            string requestUri,
            HttpContent content,
            CancellationToken token);

        void SetDefaultHeaders(string name, string value);

        void SetAuthorizationHeader(AuthenticationHeaderValue authenticationHeaderValue);

        Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request, 
            CancellationToken token);
    }
}
