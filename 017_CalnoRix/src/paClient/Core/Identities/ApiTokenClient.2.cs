/*
 * Validates an identity token by posting it as a JSON body to the client's base URL plus a
 * relative path, with caller-supplied headers. The raw HTTP response is returned without any
 * status check, so the caller decides what a reply means.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Core.Services;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;
using System.Net.Http.Headers;

namespace paClient.Core.Identities
{
    public class ApiTokenClient : WebClientBase, IIdentityApiTokeClient, ICloudServicesConsumer
    {
        public ApiTokenClient(string urlKey, IWebServicesController controller) : base(urlKey, controller)
        {
        }
        /// <summary>
        /// Sends with a default cancellation token, so the call cannot be cancelled from here. The
        /// token string becomes the request body unchanged.
        /// </summary>
        public async Task<HttpResponseMessage> ValidateToken(string relative, Tuple<string, string>[] headers, string token)
        { return await SendHttpRequest(CreateValidateRequest(relative, token, headers), default(CancellationToken)); }
        private HttpRequestMessage CreateValidateRequest(string relative, string content, Tuple<string, string>[] headers)
        {
            var request = CreateRequest(HttpMethod.Post, _url + relative, true);
            request.Content = new StringContent(content);
            // Replaces the content type that StringContent sets by default, so the server sees the
            // body as JSON.
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            // TryAddWithoutValidation skips header format checks, and a header that cannot be
            // added is silently dropped rather than failing the request.
            headers.ForEach(header => request.Headers.TryAddWithoutValidation(header.Item1, header.Item2));
            return request;
        }

    }
}
