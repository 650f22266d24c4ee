using AzureCloud.API.Http;
using AzureCloud.API.Interfaces;
using System;
using System.Net;

namespace AzureCloud.API.Extensions
{
    public static partial class HttpClientExtensions
    {
        /// <summary>
        /// Registers an HTTP client with the necessary configurations to facilitate interactions with Azure commercial endpoints.
        /// Specifically the `https://login.microsoftonline.com` endpoint
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public static HttpClientFactoryBuilder AddCoreHttpClients(this HttpClientFactoryBuilder builder,
            IIncreasable increasable = null,
            IWebProxy proxy = null)
        {
            // Configure the auth provider
            builder.AddNamedClient(AzureConstants.AuthClientName, cfg =>
            {
                cfg.WithBaseAddress(new Uri(AzureConstants.AuthBaseUrl));
                cfg.WithRetryHandling().WithDefaultInterval();
                // This client is used to get an auth token, if the request fails, we need a fresh request so we don't want the HTTP client to cache the response
                cfg.InsertDelegatingHandler(0, () => new DelegatedMessageHandler()); // The authhelpers use basic clients.
                if (proxy != null)
                {
                    cfg.WithProxy(proxy);
                }
            });

            // Configure the core api provider
            builder.AddNamedClient(AzureConstants.AzureApiClientName, cfg =>
            {
                // The API client gets correlation ids, compression, Polly handling and a set
                // timeout. The auth client above gets only retries and a fresh-response handler.
                cfg.WithBaseAddress(new Uri(AzureConstants.AzureApiBaseUrl));
                cfg.WithRetryHandling().WithDefaultInterval();
                cfg.WithCorrelationIds();
                cfg.WithGzipCompression().WithStandardDecompression();
                // The increasable may be null when the caller passes none.
                cfg.WithPollyHandling(increasable);
                cfg.WithTimeout(TimeSpan.FromMinutes(AzureConstants.AzureApiHttpClientTimeOutMinutes));

                // The proxy is set on both clients, so token and API requests take the same route.
                if (proxy != null)
                {
                    cfg.WithProxy(proxy);
                }

            });

            // The same builder is returned so callers can change a named client afterwards, as
            // AzureCloudAccessorFactory does.
            return builder;
        }
    }
}
