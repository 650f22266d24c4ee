/*
 * Talks to one HTTP server for callers, turning each read, paged query or write into requests that
 * carry an authorization header from the token provider, and returns typed response objects
 * instead of throwing. GetData, QueryData and SendData each hand a request factory to
 * SendMessageWithRetry. It resends on HTTP 429 or on an expired-session body, then passes the raw
 * ApiResponse back for conversion through the injected deserializer. All requests share one
 * cancellation source: Connect replaces it with one linked to the caller's token, and Disconnect
 * cancels it, which stops everything in flight. A separate performance logger records how long
 * each call takes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class AuthenticatedConnection : IConnection
    {
        private readonly HttpClient _apiRequestClient;
        protected readonly string _server;
        protected readonly ITokenProvider _tokenProvider;
        /// <summary>
        /// Starts as an unlinked source, so requests work before Connect. Connect disposes and
        /// replaces it, and Disconnect cancels whichever one is current.
        /// </summary>
        protected CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly IDeserializer _deserializer;

        public AuthenticatedConnection(string server,
            ITokenProvider tokenProvider,
            IHttpClientFactory clientFactory,
            IDeserializer deserializer,
            bool ignoreSslErrors = false, 
            int pageSize = 0)
        {
            _server = server;
            _tokenProvider = tokenProvider;
            _deserializer = deserializer;

            // Only values above 10 replace the default of 1000, which the field initializer sets
            // before this body runs. For example, 5 or 0 keeps 1000, while 50 gives 50.
            if (pageSize > 10)
            {
                _pageSize = pageSize;
            }

            _apiRequestClient = clientFactory.CreateHttpClient(ignoreSslErrors,server); 

            // Runs last, so the provider receives this connection with its fields and HTTP client
            // already set.
            _tokenProvider.Init(this);
        }
        /// <summary>
        /// Response header whose first value must equal "true" exactly for QueryData to request the
        /// next page.
        /// </summary>
        private const string HAS_MORE_RECORDS = "HAS_MORE_RECORDS";
        /// <summary>
        /// Counts retries after the first attempt, so a request is sent at most four times.
        /// </summary>
        private const int DefaultRetriesCount = 3;

        private readonly int _pageSize = 1000;

        private static readonly TimeSpan DefaultRetryDelay = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan MaxRetryDelay = TimeSpan.FromMinutes(1);

        private static readonly ILog _log = LogManager.GetLogger("ZalriVio.Horizon.API.DaevreMex.AuthenticatedConnection");
        private static readonly ILog _performance = LogManager.GetLogger("ZalriVio.Horizon.API.DaevreMex.Performance");

        public async Task<ConnectionResult> Connect(CancellationToken token)
        {
            // Disposes the previous source and links a new one to the caller's token, so either
            // that token or Disconnect cancels later requests and retry waits.
            _cts?.Dispose();
            _cts = CancellationTokenSource.CreateLinkedTokenSource(token);
            return new ConnectionResult(await _tokenProvider.Authenticate(_cts.Token, true), _server);
        }

        /// <summary>
        /// Virtual so a derived connection can change how response text becomes T; every read and
        /// write path below goes through it.
        /// </summary>
        protected virtual T ConvertData<T>(string data)
        {
            return _deserializer.DeserializeObject<T>(data);
        }

        public async Task<DataResponse<T>> GetData<T>(DataRequest request)
        {
            var sw = Stopwatch.StartNew();

            try
            {
                var result = await SendMessageWithRetry(() => {
                    var innerMessage = new HttpRequestMessage(HttpMethod.Get, new QueryBuilder(_server, request.Query).GetUrl());
                    AddApiKeyHeader(innerMessage);
                    return innerMessage;
                });

                if (result.IsSuccessful)
                {
                    var converted = ConvertData<T>(result.Content);
                    // A null conversion still counts as success: Data is default and ErrorCode is
                    // left unset.
                    if (converted == null)
                    {

                        return new DataResponse<T>
                        {
                            Data = default(T)
                        };

                    }

                    return new DataResponse<T>
                    {
                        Data = converted
                    };
                }
                else
                {
                    _log.Error($"Client {_server} GetData of type {typeof(T)} return error code {result.StatusCode} {result.ReasonPhrase}");

                    // HTTP failures, including a 429 still present after all retries, map to the
                    // response's status code and reason phrase.
                    return new DataResponse<T>() { ErrorCode = (int)result.StatusCode, Error = result.ReasonPhrase };

                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while sending or converting, including cancellation after
                // Disconnect, become a 500 response carrying the exception message.
                _log.Error($"Client {_server} GetData of type {typeof(T)} failed", ex);
                return new DataResponse<T> { ErrorCode = (int)HttpStatusCode.InternalServerError, Error = ex.Message };
            }
            finally
            {
                sw.Stop();
                // The finally block logs elapsed time on every exit, whether the call succeeds,
                // fails or throws.
                _performance.Debug($"Client {_server} Get {request.Query} of type {typeof(T)} took {sw.ElapsedMilliseconds} ms to complete");
            }


        }

        public async Task<QueryResponse<T>> QueryData<T>(DataRequest request, QueryOptions<T> options)
        {
            // Page size is 0 when paging is off and the configured size otherwise; the same
            // builder produces every page URL.
            var builder = new QueryBuilder(_server, request.Query, CalcPageSize(options));
            var sw = Stopwatch.StartNew();

            try
            {
                // Zero-based page index, raised by one per flagged page. Example: with paging on,
                // if pages 0 and 1 are flagged and page 2 is not, three requests run and their
                // items are merged in order.
                int pageCount = 0;
                List<T> items = new List<T>();

                while (true)
                {
                    // The closure reads pageCount when it is called, so every retry of a page
                    // rebuilds the same page URL.
                    var result = await SendMessageWithRetry(() => {
                        var innerMessage = new HttpRequestMessage(HttpMethod.Get, builder.GetPageUrl(pageCount));
                        AddApiKeyHeader(innerMessage);
                        return innerMessage;
                    });

                    if (result.IsSuccessful)
                    {
                        var data = ConvertData<Page<T>>(result.Content);
                        
                        // A null page ends the loop and returns the items collected so far as a
                        // success.
                        if (data == null)
                        {
                            break;
                        }
                        
                        // A page whose items list is null makes AddRange throw, and the catch
                        // below turns that into a 500.
                        items.AddRange(data.items);

                        // Only the first header value is checked, and only the exact lowercase
                        // "true" counts.
                        var hasMoreRecords = result.Headers.TryGetValues(HAS_MORE_RECORDS, out var values) &&
                                             values.FirstOrDefault() == "true";

                        // When paging is on, every page the server flags with more records is
                        // fetched and merged into one list; when paging is off, the one answer is
                        // returned, since its URL carries no page to move on to.
                        if (hasMoreRecords && options.Paging)
                        {
                            pageCount++;
                            continue;
                        }

                        break;
                    }

                    // A failed page discards the items gathered from earlier pages and returns
                    // just the error.
                    _log.Error($"Client {_server} QueryData of type {typeof(T)} return error code {result.StatusCode} {result.ReasonPhrase}");

                    return new QueryResponse<T> { ErrorCode = (int)result.StatusCode, Error = result.ReasonPhrase };
                }

                // The options' key selector and comparer are handed to the response along with the
                // merged array.
                return new QueryResponse<T>(items.ToArray(), options.KeySelector, options.Comparer);
            }
            catch (Exception ex)
            {
                _log.Error($"Client {_server} QueryData of type {typeof(T)} failed", ex);
                return new QueryResponse<T> { ErrorCode = (int)HttpStatusCode.InternalServerError, Error = ex.Message };
            }
            finally
            {
                sw.Stop();
                _performance.Debug($"Client {_server} Query {request.Query} of type {typeof(T)} pages took {sw.ElapsedMilliseconds} ms to complete");
            }
        }

        private int CalcPageSize<T>(QueryOptions<T> options)
        {
            if (!options.Paging)
            {
                return 0;
            }

            return _pageSize;
        }

        private void AddApiKeyHeader(HttpRequestMessage message)
        {

            // The token is read again for each request built, so a retry carries whatever token
            // the provider holds at that moment. An empty token sends the request without an
            // Authorization header.
            var key = _tokenProvider.GetToken();
            if(!string.IsNullOrEmpty(key))
            {
                message.Headers.Authorization = new AuthenticationHeaderValue(_tokenProvider.Type, key);
            }
            
        }

        public async Task<DataResponse<T>> SendData<T>(DataRequest request, object jsonObject)
        {
            var sw = Stopwatch.StartNew();

            try
            {
                var result = await SendMessageWithRetry(() =>
                {
                    // Update selects PUT, otherwise POST. The body is serialized here with
                    // Newtonsoft and sent as UTF-8 JSON, independent of the injected deserializer.
                    var innerMessage = new HttpRequestMessage(request.Update ? HttpMethod.Put : HttpMethod.Post, new QueryBuilder(_server, request.Query).GetUrl());
                    AddApiKeyHeader(innerMessage);
                    innerMessage.Content = new StringContent(JsonConvert.SerializeObject(jsonObject), encoding: System.Text.Encoding.UTF8, mediaType: "application/json");

                    return innerMessage;
                });

                if (result.IsSuccessful)
                {
                    var converted = ConvertData<T>(result.Content);
                    if (converted == null)
                    {
                        return new DataResponse<T>
                        {
                            Data = default(T)
                        };
                    }

                    return new DataResponse<T>
                    {
                        Data = converted
                    };
                }
                else
                {
                    _log.Error($"Client {_server} SendData of type {typeof(T)} return error code {result.StatusCode} {result.ReasonPhrase}");

                    return new DataResponse<T>() { ErrorCode = (int)result.StatusCode, Error = result.ReasonPhrase };

                }

            }
            catch (Exception ex)
            {
                _log.Error($"Client {_server} SendData of type {typeof(T)} failed", ex);
                // 500 here is the same value as the HttpStatusCode.InternalServerError used by the
                // other methods.
                return new DataResponse<T> { ErrorCode = 500, Error = ex.Message };
            }
            finally
            {
                sw.Stop();
                _performance.Debug($"Client {_server} Send {request.Query} of type {typeof(T)} pages took {sw.ElapsedMilliseconds} ms to complete");
            }

        }

        private static TimeSpan GetJitteredBackoff()
        {
            // Returns a random wait between 0 and 5 seconds, spreading out retries of expired
            // sessions.
            var jitter = new Random();
            return TimeSpan.FromMilliseconds(5000 * jitter.NextDouble());
        }

        private static TimeSpan GetRetryDelay(RetryConditionHeaderValue retryAfter)
        {
            // Uses the Retry-After delta if given, otherwise the time until its date, otherwise 5
            // seconds. Zero or a past date falls back to 5 seconds, and anything over a minute is
            // capped. Example: 120 seconds gives 60, and a date 10 seconds ahead gives about 10.
            var retryDelay = retryAfter?.Delta ?? (retryAfter?.Date - DateTimeOffset.UtcNow) ?? DefaultRetryDelay;

            if (retryDelay <= TimeSpan.Zero)
            {
                return DefaultRetryDelay;
            }

            return retryDelay >= MaxRetryDelay ? MaxRetryDelay : retryDelay;
        }

        private async Task<ApiResponse> SendMessageWithRetry(Func<HttpRequestMessage> messageFactory)
        {
            // The attempt counter starts at 1. Only HTTP 429 and a success body reporting an
            // expired session are retried; every other outcome returns at once. The factory is
            // called once per attempt because a sent HttpRequestMessage cannot be sent again, and
            // using disposes both request and response each time.
            for (var i = 1; ; i++)
            {
                using (var httpRequestMessage = messageFactory())
                using (var response = await _apiRequestClient
                    .SendAsync(httpRequestMessage, _cts.Token))
                {
                    TimeSpan? retryAfter = default;
                    ApiResponse message;

                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        message = ApiResponse.Success(response.StatusCode, content, response.Headers);

                        // A 2xx answer whose body starts with this text is retried even though it
                        // reports success. If attempts run out, it is returned as a success with
                        // that body.
                        if (content.StartsWith("This session has been expired"))
                        {
                            retryAfter = GetJitteredBackoff();
                            _log.Info($"HTTP request failed due to expired session (attempt {i} of {DefaultRetriesCount + 1}), will retry after delay {retryAfter}");
                        }

                        if (retryAfter is null)
                        {
                            return message;
                        }
                    }
                    else
                    {
                        message = ApiResponse.Failure(response.StatusCode, response.ReasonPhrase);

                        if (response.StatusCode == (HttpStatusCode)429)
                        {
                            retryAfter = GetRetryDelay(response.Headers.RetryAfter);
                            _log.Info($"HTTP request failed due to throttling (attempt {i} of {DefaultRetriesCount + 1}), will retry after delay {retryAfter}");
                        }

                        if (retryAfter is null)
                        {
                            return message;
                        }
                    }

                    // The fourth attempt returns its last response unchanged, whether successful
                    // or not.
                    if (i == DefaultRetriesCount + 1)
                    {
                        _log.Warn($"All {i} attempts have failed");
                        return message;
                    }

                    // The wait observes the shared token, so Disconnect during a delay throws, and
                    // the calling method's catch reports it.
                    await Task.Delay(retryAfter.Value, _cts.Token);
                }
            }

        }

        /// <summary>
        /// The private factories are the only way to build one. Success carries body and headers,
        /// Failure carries the reason phrase, and the other fields stay null, so callers read
        /// Headers and Content only after checking IsSuccessful.
        /// </summary>
        private class ApiResponse
        {
            private ApiResponse()
            {
            }

            public bool IsSuccessful { get; private set; }
            public HttpStatusCode StatusCode { get; private set; }
            public string Content { get; private set; }
            public HttpResponseHeaders Headers { get; private set; }
            public string ReasonPhrase { get; private set; }

            public static ApiResponse Success(HttpStatusCode statusCode, string content,
                HttpResponseHeaders responseHeaders)
            {
                return new ApiResponse
                {
                    IsSuccessful = true,
                    StatusCode = statusCode,
                    Content = content,
                    Headers = responseHeaders
                };
            }

            public static ApiResponse Failure(HttpStatusCode statusCode, string reasonPhrase)
            {
                return new ApiResponse
                {
                    IsSuccessful = false,
                    StatusCode = statusCode,
                    ReasonPhrase = reasonPhrase
                };
            }
        }

        /// <summary>
        /// Reports faulty when no token is available or the current cancellation source has been
        /// cancelled; a missing source also counts as faulty.
        /// </summary>
        public bool IsFaulty()
        {
            var token = _tokenProvider.GetToken();
            if(string.IsNullOrEmpty(token))
            {
                return true;
            }

            return _cts?.IsCancellationRequested ?? true;
        }

        public void Disconnect()
        {
            try
            {
                _log.Info($"Client {_server} authenticate disconnected received");
                // Cancels the current source, so in-flight requests and retry waits stop, and
                // later sends fail until Connect installs a new source.
                _cts.Cancel();
            }
            catch (Exception ex)
            {
                // Errors from Cancel, such as on a source that was already disposed, are logged
                // rather than thrown.
                _log.Error($"Client {_server} authenticate disconnected failed", ex);
            }
            
        }

        public override string ToString()
        {
            return _server;
        }

        public void Dispose()
        {
            // Disposes the HTTP client made by the factory and the current cancellation source.
            _apiRequestClient?.Dispose();
            _cts?.Dispose();
        }
    }
}
