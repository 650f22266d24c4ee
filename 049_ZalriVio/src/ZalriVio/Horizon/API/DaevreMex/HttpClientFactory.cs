/*
 * Builds HTTP clients whose certificate check accepts any valid certificate. When asked to ignore
 * SSL errors, it also accepts a failing certificate if the request host matches the configured
 * server's host.
 */
using ZalriVio.Horizon.API.Interfaces;
using System;
using System.Net.Http;
using System.Net.Security;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public HttpClientFactory()
        { }

        public HttpClient CreateHttpClient(bool ignoreSslErrors, string server)
        {
            return new HttpClient(new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, chain, policyErrors) =>
                {
                    // A certificate with no policy errors passes whatever the flag says.
                    if (policyErrors == SslPolicyErrors.None)
                    {
                        return true;
                    }

                    // Ignore SSL errors only if required
                    if (!ignoreSslErrors || httpRequestMessage?.RequestUri == null || string.IsNullOrEmpty(server))
                    {
                        return false;
                    }

                    // Get host part before ':' (if port exists)
                    var indexColon = server.IndexOf(':');
                    // The server may carry a port: "myhost:8443" gives "myhost". Without a colon,
                    // the whole string is the host.
                    var hostPart = indexColon >= 0 ? server.Substring(0, indexColon) : server;

                    // The request URI's host carries no port and is compared case-insensitively.
                    return string.Equals(httpRequestMessage.RequestUri.Host, hostPart, StringComparison.OrdinalIgnoreCase);
                }
            });
        }

    }
}
