#nullable enable

using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App;
using AzureCloud.API.Http;
using AzureCloud.API.Interfaces;
using Polly;
using log4net;

namespace AzureCloud.API.Extensions
{
    /// <summary>
    /// Provides extension methods for instances of <see cref="HttpClientFactoryBuilder"/> and
    /// <see cref="HttpClientConfigurationBuilder"/> related to <see cref="HttpClient"/>.
    /// </summary>
    public static partial class HttpClientExtensions
    {
        /// <summary>
        /// The name of the content header the defines how long to wait until retry.
        /// </summary>
        const string RetryAfter = "retry-after";

        /// <summary>
        /// The logger.
        /// </summary>
        static readonly ILog logger = LogManager.GetLogger(typeof(HttpClientExtensions));

        /// <summary>
        /// The lower bound for the backoff window.
        /// </summary>
        static readonly int backoffPowerBase = 2000;

        /// <summary>
        /// The upper bound for the backoff window.
        /// </summary>
        static readonly int backoffRandomization = 10000;

        /// <summary>
        /// Use only this instance of <see cref="Random"/> for jitter to prevent collisions from different instances.
        /// </summary>
        static readonly Random jitterer = new Random(Environment.TickCount);

        /// <summary>
        /// The maximum number of retries.
        /// </summary>
        static readonly int maxRetries = 3;

        /// <summary>
        /// User-defined policy keys will go here.
        /// </summary>
        static readonly string PolicyExecutionContext = "PolicyExecutionContext";

        /// <summary>
        /// These elements are the status codes of the responses that may indicate the server being unhealty.
        /// </summary>
        static readonly HttpStatusCode[] serverErrorStatusCodes = new[]
        {
            default(HttpStatusCode),
            HttpStatusCode.RequestTimeout,
            HttpStatusCode.InternalServerError,
            HttpStatusCode.BadGateway,
            HttpStatusCode.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout,
        };

        /// <summary>
        /// These elements are the status codes of the responses that may indicate we are making too many requests.
        /// </summary>
        static readonly HttpStatusCode[] tooManyRequestsStatusCodes = new[] { (HttpStatusCode)429 };

        /// <summary>
        /// Adds the Azure Cloud API clients for the "core" scenarios to the hosting environment.
        /// </summary>
        /// <param name="httpClientFactoryBuilder">The instance of <see cref="HttpClientFactoryBuilder"/> used to configure the <see cref="HttpClient"/> factory.</param>
        /// <param name="errorBucket">The shared instance of an object that hold on the number of errors.</param>
        /// <param name="proxy">An optional proxy instance.</param>
        /// <returns>The builder instance used to configure the <see cref="HttpClient"/> factory.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static HttpClientFactoryBuilder AddCoreHttpClients(this HttpClientFactoryBuilder httpClientFactoryBuilder,
            IIncreasable errorBucket, IWebProxy? proxy = null)
        {
            if (httpClientFactoryBuilder == null) throw new ArgumentNullException(nameof(httpClientFactoryBuilder));
            if (errorBucket == null) throw new ArgumentNullException(nameof(errorBucket));

            // Per-attempt limit. A caller can put a TimeSpan under "HttpRequestTimeout" in the
            // Polly context; any other type stored there makes the cast throw, and without the key
            // the default applies.
            var timeoutPolicy = Policy.TimeoutAsync<HttpResponseMessage>(context =>
                context.TryGetValue("HttpRequestTimeout", out object? timeout)
                ? (TimeSpan)timeout!
                : TimeoutDefaults.HttpRequestDefaultTimeout);

            // Responses with status 429 are retried with no practical count limit, so only the
            // wait delegate paces them. Every wait also raises the shared error bucket.
            var waitAndRetryForbidden = Policy
                .HandleResult<HttpResponseMessage>(c => tooManyRequestsStatusCodes.Contains(c.StatusCode))
                .WaitAndRetryAsync(int.MaxValue,
                backoffAfterHttpResponseMessage(errorBucket),
                (result, timeSpan, retryCount, context) =>
                {
                    // The logged retry_after is the wait actually used after jitter, not the raw
                    // header value.
                    logger.WarnWithMethodName(string.Format("{0}=429_status_code retry_attempt={1} retry_after={2}ms", "event", retryCount, timeSpan.TotalMilliseconds));
                    // onRetryAsync must return a Task; nothing is awaited here, so a completed one
                    // is returned.
                    return Task.FromResult(0);
                });

            // Up to three retries, so four attempts in all. TimeoutRejectedException is thrown by
            // the inner timeout policy, and the status list also catches responses whose status is
            // 0.
            var waitAndRetryServerError = Policy
                .Handle<HttpRequestException>()
                .Or<Polly.Timeout.TimeoutRejectedException>()
                .OrResult<HttpResponseMessage>(c => serverErrorStatusCodes.Contains(c.StatusCode))
                .WaitAndRetryAsync(maxRetries,
                    retryAttempt => GetSaveRetryTimeSpan(retryAttempt));

            // Outermost to innermost: server-error retry, 429 retry, timeout. The timeout
            // therefore limits each single attempt, and a whole 429 retry loop runs inside each
            // server-error attempt.
            var policyWrap = waitAndRetryServerError.WrapAsync(waitAndRetryForbidden).WrapAsync(timeoutPolicy);

            httpClientFactoryBuilder
                .AddNamedClient(AzureConstants.AzureApiClientName)
                .ConfigurePrimaryMessageHandler(() => new HttpClientHandler { Proxy = proxy! })
                .ConfigureHttpClient(httpClient =>
                {
                    // HttpClient's own timeout (100 seconds by default) spans the whole handler
                    // pipeline, retries and waits included. It is raised to an hour so the
                    // per-attempt timeout and backoff decide instead.
                    httpClient.Timeout = TimeSpan.FromHours(1);
                    httpClient.DefaultRequestHeaders.Add("x-ms-client-scenario-id", "cx-example-scenario-id");
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("cx-example-scenario-id", "1.0"));
                    // Requests don't ask the server to close the connection, so it can be reused
                    // for later requests and retries.
                    httpClient.DefaultRequestHeaders.ConnectionClose = false;
                })
                .AddPolicyHandler(policyWrap);

            // The auth client shares the same policy instance but sends no scenario headers.
            httpClientFactoryBuilder
                .AddNamedClient(AzureConstants.AuthClientName)
                .ConfigureHttpClient(httpClient =>
                {
                    httpClient.Timeout = TimeSpan.FromHours(1);
                })
                .ConfigurePrimaryMessageHandler(() => new HttpClientHandler { Proxy = proxy! })
                .AddPolicyHandler(policyWrap);

            return httpClientFactoryBuilder;
        }

        /// <summary>
        /// Add a <see cref="DelegatingHandler"/> to the  <see cref="HttpMessageHandler"/> responsible for the HTTP request.
        /// </summary>
        /// <param name="httpClientConfigurationBuilder">The instance of <see cref="HttpClientConfigurationBuilder"/> used to configure the <see cref="HttpClient"/> instance.</param>
        /// <param name="policy">The policy to apply on HTTP requests and responses.</param>
        /// <returns>The builder instance used to configure the <see cref="HttpClient"/> instance.</returns>
        public static HttpClientConfigurationBuilder AddPolicyHandler(this HttpClientConfigurationBuilder httpClientConfigurationBuilder, IAsyncPolicy<HttpResponseMessage> policy)
        {
            // The factory may call this delegate many times; every handler it builds wraps the
            // same policy object.
            return httpClientConfigurationBuilder
                .AddDelegatingHandler(() => new PolicyMessageHandler(policy));
        }

        /// <summary>
        /// Executes a request with custom Polly context magic going on under the hood to make the retry handler re-usable for different requests.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="requestExecutor"></param>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> ExecuteWithPollyContext(this HttpRequestMessage request, Func<Context, Task<HttpResponseMessage>> requestExecutor)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            // A context the caller already attached is reused and left in place.
            var context = request.GetPolicyExecutionContext();

            var initializedContext = false;

            if (context == null)
            {
                context = new Context();
                request.SetPolicyExecutionContext(context);
                // Only a context created here is detached afterwards.
                initializedContext = true;
            }

            try
            {
                return await requestExecutor(context);
            }
            finally
            {
                if (initializedContext)
                {
                    // Stores null rather than removing the key; GetPolicyExecutionContext treats
                    // that the same as a missing key, so a resent request starts fresh.
                    request.SetPolicyExecutionContext(null);
                }
            }
        }

        /// <summary>
        /// Calculates a jittered time span for the specified iteration.
        /// </summary>
        /// <param name="retries"></param>
        /// <param name="suggestedTimeSpan"></param>
        /// <returns></returns>
        static TimeSpan GetSaveRetryTimeSpan(int retries, TimeSpan? suggestedTimeSpan = default)
        {
            int delta;
            // Random is not thread-safe, and this one instance is shared by all clients, so every
            // draw is locked.
            lock (jitterer)
            {
                // The window grows linearly with the attempt. Attempt 1 gives 2000–9999 ms, and
                // attempt 3 gives 6000–29999 ms. An attempt of 0 gives 0.
                delta = jitterer.Next(backoffPowerBase * retries, backoffRandomization * retries);
            }

            // A longer server-suggested wait wins. For example, Retry-After 30 on attempt 1 gives
            // 30000 ms, since that jitter stays below 10000.
            return TimeSpan.FromMilliseconds(Math.Max(suggestedTimeSpan?.TotalMilliseconds ?? 0, delta));
        }

        /// <summary>
        /// Gets the polly policy context from the specified <see cref="HttpRequestMessage"/>.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static Context? GetPolicyExecutionContext(this HttpRequestMessage request)
        {
            request.Properties.TryGetValue(PolicyExecutionContext, out object? context);
            // Null when the key is absent, holds null, or holds something other than a Context.
            return context as Context;
        }

        /// <summary>
        /// Sets the policy context to the specified <see cref="HttpRequestMessage"/>.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        static void SetPolicyExecutionContext(this HttpRequestMessage request, Context? context)
        {
            request.Properties[PolicyExecutionContext] = context;
        }

        /// <summary>
        /// Builds a delegate that calculates the time span to wait after utilizing an <see cref="HttpResponseMessage"/>.
        /// </summary>
        /// <param name="errorBucket"></param>
        /// <returns>A delegate that calculates the time to wait.</returns>
        static Func<int, DelegateResult<HttpResponseMessage>, Context, TimeSpan> backoffAfterHttpResponseMessage(IIncreasable errorBucket)
        {
            return (retryAttempt, result, context) =>
            {
                TimeSpan waitTimeSpan;

                // Counted once per 429 retry, before the wait is worked out, whether or not a
                // header is present.
                errorBucket.Increase();

                // Header names are matched ignoring case and by substring. Result is null only for
                // handled exceptions, which this policy has none of; in that case jitter alone
                // applies.
                var retryAfterHeaderProvidedAnswer = result
                    .Result
                    ?.Headers
                    ?.Any(h => h.Key.ToLower().Contains(RetryAfter))
                    ?? false;
                
                if (retryAfterHeaderProvidedAnswer)
                {
                    int waitInSeconds = 0;

                    // First cannot throw here, since Any just found a match.
                    var errorThresholdResponseHeader = result
                        .Result
                        ?.Headers
                        ?.First(h => h.Key.ToLower().Contains(RetryAfter));
                    
                    // Only whole seconds parse. An HTTP-date or empty value leaves waitInSeconds
                    // at 0, so the jittered wait is used.
                    var tryAnswer = int.TryParse(errorThresholdResponseHeader?.Value.FirstOrDefault(), out waitInSeconds);
                    
                    waitTimeSpan = GetSaveRetryTimeSpan(retryAttempt, TimeSpan.FromSeconds(waitInSeconds));
                }
                else
                {
                    waitTimeSpan = GetSaveRetryTimeSpan(retryAttempt);
                }

                return waitTimeSpan;
            };
        }
    }
}
