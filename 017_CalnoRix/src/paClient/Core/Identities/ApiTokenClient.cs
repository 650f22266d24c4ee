/*
 * Web client that checks a token by POSTing it to a service endpoint. ValidateToken builds the
 * request and returns the raw HttpResponseMessage from the base SendHttpRequest, leaving status
 * handling to the caller.
 */
using ZalriVio.ConfigurationModels.DataObjects;
using CalnoRix.ZalriVio.Client.WebClients;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using ZalriVio.Common.Enums;
using FolderTreeSync;

namespace paClient.Core.Identities
{
    public class ApiTokenClient : WebClientBase, ICloudTokenValidator, ICloudServicesConsumer
    {
        public ApiTokenClient(string urlKey, IWebServicesController controller) : base(urlKey, controller)
        {
        }

        public async Task<HttpResponseMessage> ValidateToken(string relative, Tuple<string, string>[] headers, string token)
        {
            HttpRequestMessage request = CreateValidateTokenRequest(relative, token, headers);
            return await SendHttpRequest(request);
        }

        private HttpRequestMessage CreateValidateTokenRequest(string relative, string token, Tuple<string, string>[] headers)
        {
            // The URL is a plain concatenation of the base URL and relative, so relative must
            // carry any separating slash.
            HttpRequestMessage request = CreateRequest(HttpMethod.Post, _url + relative, true);

            // The token string is sent as it is, so it must already be JSON text to match the
            // content type.
            request.Content = new StringContent(token);
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

            headers.ForEach(h => request.Headers.TryAddWithoutValidation(h.Item1, h.Item2));
            return request;
        }
    }
}
