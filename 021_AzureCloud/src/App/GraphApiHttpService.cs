using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API;
using AzureCloud.API.Http;
using Newtonsoft.Json.Linq;

namespace App
{
    /// <summary>
    /// The directory (Microsoft Graph) look-up of a user's e-mail address by the user's principal
    /// name, through the API named client; a user without a mail address gives an empty string.
    /// </summary>
    internal sealed class GraphApiHttpService : ITokenClient
    {
        private const string GraphApiBaseUrl = "https://graph.microsoft.com/v1.0";

        private readonly IHttpClientFactory _httpClientFactory;

        public GraphApiHttpService(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
        }

        public async Task<string> RequestAccessToken(AuthenticationHeaderValue authenticationHeaderValue, string userPrincipalName, CancellationToken cancellationToken)
        {
            var client = _httpClientFactory.Create(AzureConstants.AzureApiClientName);
            using (var request = new HttpRequestMessage(HttpMethod.Get, $"{GraphApiBaseUrl}/users/{Uri.EscapeDataString(userPrincipalName)}?$select=mail"))
            {
                request.Headers.Authorization = authenticationHeaderValue;
                using (var response = await client.SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    var user = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    return (string)user["mail"] ?? string.Empty;
                }
            }
        }
    }
}
