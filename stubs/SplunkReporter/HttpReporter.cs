// Stands in for the SplunkReporter library's HttpReporter: posts a batch of events to an HTTP
// event collector with the collector's token. A failed post puts the reporter in penalty (it
// drops what it is given until its owner lifts the penalty).
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace SplunkReporter
{
    public class HttpReporter
    {
        private readonly HttpClient _client;
        private string _token;

        public HttpReporter(string token, IWebProxy proxy)
        {
            _token = token;
            _client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null });
        }

        public bool IsInPenelty { get; set; }

        public void UpdateReporter(string token)
        {
            _token = token;
        }

        public void Report(string url, string data, Action onSuccess, Action onBufferCleared, Action onError)
        {
            if (IsInPenelty)
            {
                onBufferCleared?.Invoke();
                return;
            }

            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, url)
                    {
                        Content = new StringContent(data, Encoding.UTF8, "application/json")
                    };
                    request.Headers.Authorization = new AuthenticationHeaderValue("Splunk", _token);
                    using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            onSuccess?.Invoke();
                            return;
                        }
                    }
                }
                catch (HttpRequestException)
                {
                }
                catch (InvalidOperationException)
                {
                }

                IsInPenelty = true;
                onError?.Invoke();
            });
        }
    }
}
