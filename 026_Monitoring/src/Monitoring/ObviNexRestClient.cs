using ObviNex.API;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.MonitorData;

namespace Monitoring
{
    internal class ObviNexRestClient : IDisposable
    {
        #region Data members

        private static readonly ILog log = LogManager.GetLogger("RestClient");
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly IMonitorReporter _dataCollectorEventsLogger;
        private readonly IHttpCallLogger _dataCollectorErrorsLogger;

        const string HttpHeaderUserAgent = "ZalriVio";

        protected TokenMessageHandler tokenHandler;
        protected HttpClient httpClient;

        #endregion

        #region Construction

        public ObviNexRestClient(IMonitorReporter dataCollectorEventsLogger, IHttpCallLogger dataCollectorErrorsLogger,
            ITokenProvider tokenProvider, string productVersion = null, 
            string cwsAuthHeader = null)
        {
            // Both loggers are required. The token provider and the CWS auth header are passed to
            // the handler without any check here.
            _dataCollectorEventsLogger = dataCollectorEventsLogger ?? throw new ArgumentNullException(nameof(dataCollectorEventsLogger));
            _dataCollectorErrorsLogger = dataCollectorErrorsLogger ?? throw new ArgumentNullException(nameof(dataCollectorErrorsLogger));

            // Initialize the Http message handler
            tokenHandler = new TokenMessageHandler(tokenProvider, cwsAuthHeader);

            // Initialize the Http client                        
            httpClient = new HttpClient(tokenHandler);

            // Set the user agent in the headers: "ZalriVio {product version number}"         
            SetDefaultHttpHeaders(productVersion);
        }

        void SetDefaultHttpHeaders(string productVersion)
        {
            // With a null or empty version, neither the User-Agent nor the Accept-Encoding header
            // is set.
            if (string.IsNullOrEmpty(productVersion))
                return;
            string userAgentHeader = $"{HttpHeaderUserAgent} {productVersion}";
            // The value becomes "ZalriVio {version}", e.g. "ZalriVio 1.2". ParseAdd throws a
            // FormatException if the version cannot be parsed as a product token.
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentHeader);
            // The GZip and Deflate compressions were added for Citrix Director OData only.
            // Usage of Content-Encoding: gzip or Content-Encoding: deflate is not listed as options for Monitor OData
            // "Monitor OData supports common HTTP methods for submitting query parameters: ..."
            // http://docs.citrix.com/en-us/xendesktop/7-12/monitor/monitor-odata-api/about-this-release/use-odata-services.html#how-to-submit-odata-queries
            httpClient.DefaultRequestHeaders.AcceptEncoding.ParseAdd("gzip, deflate");
        }
        #endregion

        #region Properties

        public bool CwsAuthSchemaEnabled
        {
            get => tokenHandler.IsCwsAuthSchema;
            set => tokenHandler.IsCwsAuthSchema = value;
        }

        public string CustomerId => tokenHandler.CustomerID;

        protected CancellationToken RequestCancellationToken => _cancellationTokenSource.Token;
        #endregion

        public void Dispose()
        {
            // The token is cancelled before the client is disposed. Nulling the client makes a
            // second Dispose call a no-op.
            _cancellationTokenSource.Cancel();
            httpClient?.Dispose();
            httpClient = null;
        }

        protected static IEnumerable<T> EmptyResults<T>()
        {
            // Returns a new zero-length array rather than null, so callers can enumerate it
            // without a null check.
            return new T[0];
        }

        protected async Task<T> GetEntityAsync<T>(IHttpCallDecorator callDecorator, EntityType entityType, string requestUri)
        {
            return (T)await GetEntityAsync(callDecorator, entityType, requestUri, typeof(T));
        }

        protected async Task<object> GetEntityAsync(IHttpCallDecorator callDecorator, EntityType entityType, string requestUri, Type responseObjectType)
        {
            // Making the REST call and deserializing it into a type of responseObjectType
            string responseJsonString = await GetEntityJsonAsync(callDecorator, entityType, requestUri);

            // The result will later be logged by the configured log tracing
            log.Debug("Response from " + requestUri + ": " + responseJsonString);

            // Deserialize the response to an object of responseObjectType type
            return JToken.Parse(responseJsonString).ToObject(responseObjectType);
        }
        public Task<string> GetEntityJsonAsync(IHttpCallDecorator callDecorator, EntityType entityType, string requestUri) => GetEntityJsonAsync(callDecorator, entityType, requestUri, null);
        public async Task<string> GetEntityJsonAsync(IHttpCallDecorator callDecorator, EntityType entityType, string requestUri, int? maxPageSize)
        {
            string responseContent = string.Empty;
            // The response is disposed in the finally block on every path, so the body must be
            // read and the exception built from it before leaving the try block.
            HttpResponseMessage response = await callDecorator.Decorate(() => SendAsync(requestUri, maxPageSize), entityType, requestUri);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                // A 429 is reported through ReportEntityRemoved only. Its body is not parsed and
                // the call is not recorded by the errors logger, but it still throws like any
                // other failure.
                if (response.StatusCode == (HttpStatusCode) 429)
                {
                    _dataCollectorEventsLogger.ReportEntityRemoved(entityType, requestUri);
                }
                else
                {
                    _dataCollectorEventsLogger.ReportHttpError(entityType, requestUri, response.StatusCode);

                    // The body is read here, before the finally block disposes the response. The
                    // recorded message is either the service's error message or "Unknown error",
                    // never the raw body.
                    responseContent = await ParseResponseContent(response);

                    _dataCollectorErrorsLogger.RecordCall(entityType, requestUri, (int)response.StatusCode, responseContent);
                }

                // Every non-success status ends here, so callers only get a string back for 2xx
                // responses.
                throw new RESTException(response);
            }
            finally
            {
                response?.Dispose();
            }
        }

        static async Task<string> ParseResponseContent(HttpResponseMessage response)
        {
            // Attempt to format the payload as json
            // but if error occured return the response content as string
            try
            {
                // Any JSON that fails to parse, or that lacks error.message, ends up as "Unknown
                // error". That includes HTML error pages and empty bodies.
                string errorMessage = JsonConvert.DeserializeObject<ErrorResponse>(await response.Content.ReadAsStringAsync())?.Error?.Message;
                return string.IsNullOrEmpty(errorMessage) ? "Unknown error" : errorMessage;
            }
            catch
            {
                return "Unknown error";
            }
        }

        async Task<HttpResponseMessage> SendAsync(string requestUri, int? maxPageSize)
        {
            // The await stays inside the using so the request message is not disposed while the
            // send is still in flight.
            using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                if (maxPageSize != null)
                {
                    // To help control server execution time, the server can be configured to truncate large responses on a configured page boundary.
                    // In the response headers, the server returns the URI to get to the next page.
                    // https://support.citrix.com/article/CTX255495
                    requestMessage.Headers.TryAddWithoutValidation("Prefer", $"odata.maxpagesize={maxPageSize.Value}");
                }

                return await httpClient.SendAsync(requestMessage);
            }
        }

        public static string FormatJson(string json)
        {
            // The input must be valid JSON; otherwise Newtonsoft throws a JsonReaderException.
            return JToken.Parse(json).ToString(Newtonsoft.Json.Formatting.Indented);
        }


        // This class encapsulates a Monitor service error.
        class ErrorResponse
        {
            public ErrorDetail Error { get; set; }
        }

        class ErrorDetail
        {
            public string Message { get; set; }
        }
    }
}
