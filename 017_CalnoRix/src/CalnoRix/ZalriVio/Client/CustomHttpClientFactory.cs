/*
 * Builds HttpClient instances as a small chain of wrappers. CreateCustomClient always starts with
 * a RetryClient and, when a proxy is given, wraps it in a ProxyClient. Calling Create on the outer
 * object lets the proxy layer set up the shared HttpClientHandler before the RetryClient builds
 * the HttpClient around it. Every ProxyClient call forwards inward, so all requests and headers
 * land on the single HttpClient the RetryClient holds. Create must run before any send or header
 * call, because until then that HttpClient field is null.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IWebProxy = System.Net.IWebProxy;
using System.Net;
using System.IO;
using System.Runtime.Caching;
using System.Net.Http.Headers;

namespace CalnoRix.ZalriVio.Client
{
    public partial class CustomHttpClientFactory
    {
        /// <summary>
        /// For example, (proxy, 3) yields a ProxyClient over a RetryClient with a RetryHandler of
        /// 3, while (null, 0) yields a bare RetryClient whose HttpClient goes through
        /// UnauthorizedRetryHandler.
        /// </summary>
        public static ICustomHttpClient CreateCustomClient(IWebProxy webProxy = null, int retryCount = 0)
        {
            ICustomHttpClient client = new RetryClient(retryCount);
            if (webProxy != null)
            {
                client = new ProxyClient(webProxy, client);
            }
            client.Create(new HttpClientHandler());
            return client;
        }
        
        public static HttpClient CreateClient(HttpClientHandler aHandler = null)
        {
            if (aHandler != null)
            {
                // The caller's handler becomes the innermost handler, with
                // UnauthorizedRetryHandler placed in front of it; without one, HttpClientFactory
                // supplies a default HttpClientHandler.
                return HttpClientFactory.Create(aHandler, new UnauthorizedRetryHandler());
            }
            return HttpClientFactory.Create(new UnauthorizedRetryHandler());
        }

        /// <summary>
        /// Delegating handler that, on a 401 reply, logs and awaits a fresh login on the current
        /// session.
        /// </summary>
        private class UnauthorizedRetryHandler : DelegatingHandler
        {
            private ILog logger = LogManager.GetLogger("CustomResponseHandler");
            public UnauthorizedRetryHandler()
            {
            }
            
            public UnauthorizedRetryHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
                // The property pattern is false for a null response, so only a real 401 triggers
                // the login.
                if (response is {StatusCode: HttpStatusCode.Unauthorized})
                {
                    logger.Info("Failed on Unauthorized code. refreshing Token and retrying...");
                    // The original 401 response is still returned below; this handler does not
                    // send the request again.
                    await ZalriVioSession.Current.SimulateLoginAsync();
                }
                return response;
            }
        }
    }

    public class RetryClient : ICustomHttpClient, IDisposable
    {
        private HttpClient client;
        private readonly RetryHandler retryHandler;

        public RetryClient(int retryCount)
        {
            // A count of zero or less leaves retryHandler null, which makes Create take the
            // UnauthorizedRetryHandler path.
            if (retryCount > 0)
            {
                retryHandler = new RetryHandler(retryCount);
            }
        }

        public void Create(HttpClientHandler requestHandler)
        {
            // Only one extra handler is used: RetryHandler when retries are set, otherwise
            // UnauthorizedRetryHandler.
            client = retryHandler != null
                ? HttpClientFactory.Create(requestHandler, retryHandler)
                : CustomHttpClientFactory.CreateClient(requestHandler);
        }

        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken token)
        {
            return await client.PostAsync(requestUri, content, token).ConfigureAwait(false);
        }

        public void SetDefaultHeaders(string name, string value)
        {
            // Adding the same name again appends another value rather than replacing the existing
            // one.
            client.DefaultRequestHeaders.Add(name, value);
        }

        public void SetAuthorizationHeader(AuthenticationHeaderValue authenticationHeaderValue)
        {
            // Replaces any previous Authorization value for every later request from this client.
            client.DefaultRequestHeaders.Authorization = authenticationHeaderValue;
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            return client.SendAsync(request, token);
        }

        /// <summary>
        /// The null check covers disposal before Create has built the client.
        /// </summary>
        public void Dispose()
            => client?.Dispose();
    }

    public class ProxyClient : ICustomHttpClient, IDisposable
    {
        private readonly IWebProxy webProxy;
        private readonly ICustomHttpClient retryClient;

        public ProxyClient(IWebProxy webProxy, ICustomHttpClient retryClient)
        {
            this.webProxy = webProxy;
            this.retryClient = retryClient;
        }

        public void Create(HttpClientHandler requestHandler)
        {
            // CreateCustomClient only builds this class with a proxy; with a null proxy the
            // handler passes through unchanged.
            if (webProxy != null)
            {
                requestHandler.UseCookies = true;
                requestHandler.AllowAutoRedirect = true;
                requestHandler.UseProxy = true;
                requestHandler.Proxy = webProxy;
            }
            // The proxy settings must be on the handler before this call, since the inner client
            // builds its HttpClient from it here.
            retryClient.Create(requestHandler);
        }

        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken token)
        {
            return await retryClient.PostAsync(requestUri, content, token);
        }

        public void SetDefaultHeaders(string name, string value)
        {
            retryClient.SetDefaultHeaders(name, value);
        }

        public void SetAuthorizationHeader(AuthenticationHeaderValue authenticationHeaderValue)
        {
            retryClient.SetAuthorizationHeader(authenticationHeaderValue);
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            return retryClient.SendAsync(request, token);
        }

        public void Dispose()
            => retryClient?.Dispose();
    }
}
