/*
 * Gets a token from a JWT service. The convenience overloads build a CreateJwtRequest from an
 * organization id, optional string properties and a lifetime. That request is posted as JSON, with
 * a consumer header, to api/jwt/create resolved against the base address, and the token field of
 * the JSON reply is returned. One HttpClient is created in the constructor and reused for every
 * call until Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ZalriVio.Client.Base
{
    public sealed class CreateJwtClient : IDisposable
    {
        private readonly string _consumerName;
        private readonly HttpClient _client;

        /// <summary>
        /// Only the URL is checked for null. A null consumerName is stored as given and passed to
        /// the header on each request.
        /// </summary>
        public CreateJwtClient(Uri jwtServiceUrl, string consumerName)
        {
            _consumerName = consumerName;
            _client = new HttpClient
            {
                BaseAddress = jwtServiceUrl ?? throw new ArgumentNullException(nameof(jwtServiceUrl)),
            };
        }

#pragma warning disable 618
        [Obsolete("Use CreateJwt(string, TimeSpan) instead.")]
        public Task<string> CreateJwt(string organizationId, int lifetimeInSec)
        {
            return CreateJwt(organizationId, TimeSpan.FromSeconds(lifetimeInSec));
        }
#pragma warning restore 618

        public Task<string> CreateJwt(string organizationId, TimeSpan lifeTime)
        {
            return CreateJwt(organizationId, Enumerable.Empty<KeyValuePair<string, string>>(), lifeTime);
        }

        public Task<string> CreateJwt(string organizationId, string purpose, TimeSpan lifeTime)
        {
            return CreateJwt(organizationId, new[] { new KeyValuePair<string, string>("purpose", purpose) }, lifeTime);
        }

        public async Task<string> CreateJwt(string organizationId, IEnumerable<KeyValuePair<string, string>> properties, TimeSpan lifeTime)
        {
            // Throws if properties repeat a key, and the next Add also throws if a property is
            // already named "orgId".
            var data = properties.ToDictionary(x => x.Key, x => (object)x.Value);
            data.Add("orgId", organizationId);
            // The cast truncates fractional seconds, so a lifetime of 90.7 seconds is sent as 90.
            var request = new CreateJwtRequest { LifetimeInSec = (int)lifeTime.TotalSeconds, Data = data };
            return await CreateJwt(request);
        }

        public async Task<string> CreateJwt(CreateJwtRequest data)
        {
            // Standard Uri resolution applies: when the base address path lacks a trailing slash,
            // its last segment is replaced rather than extended.
            using (var message = new HttpRequestMessage(HttpMethod.Post, new Uri(_client.BaseAddress, "api/jwt/create")))
            {
                message.Headers.Add("consumer", _consumerName);
                var serialize = JsonConvert.SerializeObject(data);
                message.Content = new StringContent(serialize, Encoding.UTF8, "application/json");
                using (var response = await _client.SendAsync(message))
                {
                    // A non-success status throws HttpRequestException before the body is read, so
                    // the service's error text is not returned.
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<CreateJwtResponse>(await response.Content.ReadAsStringAsync()).Token;
                }
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
        }
    }

    /// <summary>
    /// Newtonsoft.Json honours DataMember names, so the JSON keys are lifetimeInSec and data.
    /// </summary>
    [DataContract]
    public class CreateJwtRequest
    {
        [DataMember(Name = "lifetimeInSec")]
        public int LifetimeInSec { get; set; }

        [DataMember(Name = "data")]
        public IDictionary<string, object> Data { get; set; }
    }

    [DataContract]
    public class CreateJwtResponse
    {
        [DataMember(Name = "token")]
        public string Token { get; set; }
    }
}
