/*
 * Builds HttpClient instances for the client, sets their default Accept and Connection headers,
 * and reads the correlation id from responses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Flurl;
namespace ZalriVio.Client.Internals
{
    internal static class HttpHelpers
    {
        internal const string CorrelationIdHeader = "X-Correlation-ID";
        public static System.Net.Http.HttpClient CreateClient(System.Uri baseAddress, System.Net.IWebProxy proxy, bool useProxy, bool reserved)
        {
            // Passing true makes the client own and dispose the handler. Redirects are not
            // followed, so 3xx responses reach the caller as they are, and gzip or deflate bodies
            // are unpacked transparently.
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler
            {
                AutomaticDecompression = (System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip),
                Proxy = proxy,
                UseProxy = useProxy,
                AllowAutoRedirect = false,
                CheckCertificateRevocationList = false
            }, true);
            client.BaseAddress = baseAddress;
            return client;
        }
        public static void ConfigureDefaultHeaders(this System.Net.Http.HttpClient client)
        {
            // Sends Connection: close, so each request asks the server not to keep the connection
            // open.
            client.DefaultRequestHeaders.ConnectionClose = true;
            // Protobuf is listed before JSON, and neither has a quality value. Calling this method
            // twice on one client adds each type again.
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(MediaTypes.ProtobufMediaType));

            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(MediaTypes.JsonMediaType));
        }
        public static string GetCorrelationId(this System.Net.Http.Headers.HttpResponseHeaders headers)
        {
            System.Collections.Generic.IEnumerable<string> values;
            if (!headers.TryGetValues(CorrelationIdHeader, out values))
            {
                return null;
            }
            // If the header appears more than once, the last value is used; null means the header
            // was absent.
            return System.Linq.Enumerable.LastOrDefault<string>(values);
        }
    }
    internal static class MediaTypes
    {
        public static string ProtobufMediaType
        {
            get
            {
                return "application/x-protobuf";
            }
        }
        public static string JsonMediaType
        {
            get
            {
                return "application/json";
            }
        }
    }
}
