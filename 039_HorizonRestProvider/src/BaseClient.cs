using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;

namespace HorizonRestProvider
{
    /// <summary>
    /// Sends the REST requests of a client over one HttpClient and turns each answer into a
    /// Result: a failed status or an exception gives IsSuccess false with the reason, and nothing
    /// is thrown to the caller.
    /// </summary>
    public class BaseClient
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected HttpClient _httpClient;

        public BaseClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        protected Task<Result<List<T>>> GetDataList<T>(string url, string token)
        {
            return GetData<List<T>>(url, token);
        }

        /// <summary>
        /// The token goes in a Bearer authorization header; without one the request is sent
        /// unauthenticated and the server's refusal comes back as a failed result.
        /// </summary>
        protected async Task<Result<T>> GetData<T>(string url, string token)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                return await SendAsync<T>(request);
            }
        }

        protected async Task<Result<T>> PostAsync<T>(string url, HttpContent content)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content })
            {
                return await SendAsync<T>(request);
            }
        }

        private async Task<Result<T>> SendAsync<T>(HttpRequestMessage request)
        {
            try
            {
                using (var response = await _httpClient.SendAsync(request))
                {
                    var body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"{request.Method} {request.RequestUri} answered {(int)response.StatusCode} {response.ReasonPhrase}");
                        return new Result<T> { IsSuccess = false, ErrorMessage = $"{(int)response.StatusCode} {response.ReasonPhrase}" };
                    }
                    return new Result<T> { IsSuccess = true, Data = JsonConvert.DeserializeObject<T>(body) };
                }
            }
            catch (Exception ex)
            {
                Log.Error($"{request.Method} {request.RequestUri} failed", ex);
                return new Result<T> { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }
    }
}
