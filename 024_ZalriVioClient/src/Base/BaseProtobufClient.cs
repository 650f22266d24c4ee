/*
 * Sends request objects to an HTTP service and turns the replies into typed results. The protected
 * SendApiCallAsync overloads are the entry points for derived clients, and each one goes through
 * SendHttpPostMessageAsync. That method assigns a correlation id, builds either a GET (request
 * properties become the query string) or a POST (protobuf body, optionally gzipped), and sends it
 * on the single HttpClient the instance owns. Headers are built from the mutable properties (Jwt,
 * compression flags, organization and caller ids) when each message is created, so changing them
 * affects later calls. Replies pass EnsureSuccessAsync, where OnFailedResponse subscribers can
 * mark a failure as handled before an exception is raised, and 200 bodies are deserialized as
 * protobuf or JSON according to their content type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Internals;
using Flurl;
using Newtonsoft.Json;
using ProtoBuf;

namespace ZalriVio.Client.Base
{
    /// <summary>
    /// Base for protobuf client having small optimized set of features
    /// </summary>
    public class BaseProtobufClient : IDisposable
    {
        private const string AcceptEncodingHeaderName = "Accept-Encoding";

        private const string ContentEncodingHeaderName = "Content-Encoding";

        /// <summary>
        /// Header sent only when OrganizationId has a value, formatted as a hyphenated GUID.
        /// </summary>
        private const string PartnerOrgIdHeaderName = "X-Organization-Id";

        private const string CallerIdHeaderName = "X-Caller-Id";

        private const string CallerUserNameHeaderName = "X-Caller-UserName";

        private const string GzipHeaderValue = "gzip";

        /// <summary>
        /// Backing delegate for OnFailedResponse; HandleFailedResponse reads it to decide whether
        /// anyone can claim a failed response.
        /// </summary>
        private EventHandler<FailedResponseEventArgs> _onFailedResponse;

        private readonly HttpClient _httpClient;

        private string _jwt;

        private bool _compressRequests;

        private bool _compressResponses;

        private Guid? _organizationId;

        private string _callerId;

        private string _callerUserName;

        #region Constructors
        
        public BaseProtobufClient(string serviceUrl, IWebProxy proxy = null)
            : this(new Uri(serviceUrl), proxy)
        {}

        public BaseProtobufClient(Uri serviceUrl, IWebProxy proxy = null)
            : this(HttpHelpers.CreateClient(serviceUrl, proxy, true, true))
        {}

        public BaseProtobufClient(Uri serviceUrl, bool useProxy)
            : this(HttpHelpers.CreateClient(serviceUrl, null, useProxy, true))
        {}

        public BaseProtobufClient(HttpClient httpClient)
        {
            // BaseAddress is required because CreateUri resolves every apiMethod as a relative
            // reference against it.
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));

            if (httpClient.BaseAddress == null)
                throw new ArgumentException("Property `BaseAddress` cannot be null.", nameof(httpClient));

            HttpHelpers.ConfigureDefaultHeaders(_httpClient);
        }

        protected BaseProtobufClient(Uri serviceUrl)
            : this(HttpHelpers.CreateClient(serviceUrl, null, false, false))
        {}

        #endregion

        #region Properties

        public event EventHandler<FailedResponseEventArgs> OnFailedResponse
        {
            add => _onFailedResponse += value;
            remove => _onFailedResponse -= value;
        }

        /// <summary>
        /// Base against which each apiMethod is resolved; it is read from the wrapped HttpClient.
        /// </summary>
        public Uri ServiceUri => _httpClient.BaseAddress;

        public string Jwt
        {
            get => _jwt;
            set => _jwt = value;
        }

        public bool CompressRequests
        {
            get => _compressRequests;
            set => _compressRequests = value;
        }

        public bool CompressResponses
        {
            get => _compressResponses;
            set => _compressResponses = value;
        }

        /// <summary>
        /// Passes straight through to HttpClient.Timeout, which HttpClient refuses to change once
        /// it has started sending requests, so set it before the first call.
        /// </summary>
        public TimeSpan Timeout
        {
            get => _httpClient.Timeout;
            set => _httpClient.Timeout = value;
        }

        public Guid? OrganizationId
        {
            get => _organizationId;
            set => _organizationId = value;
        }

        public string CallerId
        {
            get => _callerId;
            set => _callerId = value;
        }

        public string CallerUserName
        {
            get => _callerUserName;
            set => _callerUserName = value;
        }

        #endregion Properties

        #region Protected methods

        /// <summary>
        /// A null method means POST here, because SendHttpPostMessageAsync builds a GET only when
        /// method equals HttpMethod.Get.
        /// </summary>
        protected async Task<ServiceResponse<TResp>> SendApiCallAsync<TReq, TResp>(
            TReq request,
            string apiMethod,
            HttpMethod method = null,
            Guid? correlationId = null,
            CancellationToken cancellationToken = default)
            where TResp : class
        {
            return await SendApiCallAsync<TReq, TResp>(
                request,
                apiMethod,
                method,
                correlationId,
                headers: null,
                cancellationToken).ConfigureAwait(false);
        }

        protected async Task<ServiceResponse<TResp>> SendApiCallAsync<TReq, TResp>(
            TReq request,
            string apiMethod,
            HttpMethod method,
            Guid? correlationId,
            IReadOnlyDictionary<string, string> headers,
            CancellationToken cancellationToken)
            where TResp : class
        {
            // The response message is disposed when this method returns, after
            // HandleHttpResponseAsync has finished reading it.
            using var response = await SendHttpPostMessageAsync(request, apiMethod, method, correlationId, headers, cancellationToken).ConfigureAwait(false);
            return await HandleHttpResponseAsync<TResp>(response).ConfigureAwait(false);
        }

        protected async Task<ServiceResponse> SendApiCallAsync<TReq>(
            TReq request,
            string apiMethod,
            HttpMethod method = null,
            Guid? correlationId = null,
            CancellationToken cancellationToken = default)
        {
            return await SendApiCallAsync(
                request,
                apiMethod,
                method,
                correlationId,
                headers: null,
                cancellationToken).ConfigureAwait(false);
        }

        protected async Task<ServiceResponse> SendApiCallAsync<TReq>(
            TReq request,
            string apiMethod,
            HttpMethod method,
            Guid? correlationId,
            IReadOnlyDictionary<string, string> headers,
            CancellationToken cancellationToken)
        {
            // Same pipeline as the typed overload, but the response body is never deserialized.
            using var response = await SendHttpPostMessageAsync(request, apiMethod, method, correlationId, headers, cancellationToken).ConfigureAwait(false);
            return await HandleHttpResponseAsync(response).ConfigureAwait(false);
        }

        protected async Task<ServiceResponse<TResp>> SendApiCallAsync<TResp>(
            string apiMethod,
            Guid? correlationId = null,
            CancellationToken cancellationToken = default)
            where TResp : class
        {
            return await SendApiCallAsync<TResp>(
                apiMethod,
                correlationId,
                headers: null,
                cancellationToken).ConfigureAwait(false);
        }

        protected async Task<ServiceResponse<TResp>> SendApiCallAsync<TResp>(
            string apiMethod,
            Guid? correlationId,
            IReadOnlyDictionary<string, string> headers,
            CancellationToken cancellationToken)
            where TResp : class
        {
            // The request is null, so CreateHttpGetRequest adds no query string and only the
            // apiMethod path is requested.
            using var response = await SendHttpPostMessageAsync<object>(
                null,
                apiMethod,
                HttpMethod.Get,
                correlationId,
                headers,
                cancellationToken).ConfigureAwait(false);
            return await HandleHttpResponseAsync<TResp>(response).ConfigureAwait(false);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true only when at least one subscriber set IsHandled on the shared args object;
        /// with no subscribers every failure counts as unhandled.
        /// </summary>
        private bool HandleFailedResponse(HttpResponseMessage response)
        {
            if (_onFailedResponse == null)
                return false;

            var args = new FailedResponseEventArgs(response);

            // Subscribers run synchronously on this thread and all of them receive the same args
            // instance, so IsHandled reflects the state after the last handler has run.
            _onFailedResponse(this, args);

            return args.IsHandled;
        }

        private async Task<ServiceResponse<TResp>> HandleHttpResponseAsync<TResp>(
            HttpResponseMessage response)
            where TResp : class
        {
            // This can return normally for a failed status when a subscriber handled it, in which
            // case the code falls through with content left null.
            await EnsureSuccessAsync(response).ConfigureAwait(false);

            TResp content = null;

            // Only 200 reads a body; other success codes such as 201 or 204, and handled failures,
            // produce a ServiceResponse with null content.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

                var contentType = response.Content.Headers?.ContentType?.MediaType;

                // Matching ignores case and any parameters, because only MediaType is compared;
                // for example "application/x-protobuf; charset=utf-8" is compared by its media
                // type alone.
                if (string.Equals(contentType, MediaTypes.ProtobufMediaType, StringComparison.OrdinalIgnoreCase))
                {
                    content = Serializer.Deserialize<TResp>(stream);
                }
                else if (string.Equals(contentType, MediaTypes.JsonMediaType, StringComparison.OrdinalIgnoreCase))
                {
                    using var sr = new StreamReader(stream);
                    using var jr = new JsonTextReader(sr);

                    content = new JsonSerializer().Deserialize<TResp>(jr);
                }
                else
                {
                    // A missing Content-Type header gives a null contentType, which also lands
                    // here.
                    throw new NotSupportedException($"Response content type is not supported: '{contentType}'");
                }
            }

            return new ServiceResponse<TResp>(response, content);
        }

        private async Task<ServiceResponse> HandleHttpResponseAsync(
            HttpResponseMessage response)
        {
            await EnsureSuccessAsync(response).ConfigureAwait(false);

            return new ServiceResponse(response);
        }

        private async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var failedResponseHandled = HandleFailedResponse(response);

                if (!failedResponseHandled)
                    throw await CreateExceptionAsync(response).ConfigureAwait(false);
            }
        }

        private static async Task<BaseProtobufClientException> CreateExceptionAsync(HttpResponseMessage response)
        {
            // The correlation id is read from the response headers, not taken from the id this
            // client sent.
            var correlationId = HttpHelpers.GetCorrelationId(response.Headers);

            var errorDetails = await ReadErrorDetailsAsync(response).ConfigureAwait(false);

            // When the body could not be read as ErrorDetails, the title falls back to a generic
            // message, while the status code and headers are still carried.
            return new BaseProtobufClientException(
                response.StatusCode,
                correlationId,
                errorDetails?.Title ?? "Response handling error",
                errorDetails,
                response.Headers);
        }

        private static async Task<ErrorDetails> ReadErrorDetailsAsync(HttpResponseMessage response)
        {
            // Any failure while reading or parsing the error body is swallowed, so the caller
            // still gets the status-based exception and not a deserialization error.
            try
            {
                using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

                return Serializer.Deserialize<ErrorDetails>(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<HttpResponseMessage> SendHttpPostMessageAsync<TReq>(
            TReq request,
            string apiMethod,
            HttpMethod method,
            Guid? correlationId,
            IReadOnlyDictionary<string, string> headers,
            CancellationToken cancellationToken)
        {
            // Null and Guid.Empty are both replaced by a fresh GUID, so every request carries a
            // non-empty X-Correlation-ID; for example, passing Guid.Empty results in a new random
            // id.
            correlationId = correlationId == null || correlationId == Guid.Empty
                ? Guid.NewGuid()
                : correlationId;

            // Additional headers
            var additionalHeaders = new Dictionary<string, string>(headers?.ToDictionary(_ => _.Key, _ => _.Value) ?? new Dictionary<string, string>()) { ["X-Correlation-ID"] = correlationId.Value.ToString("D") };

            // Caller headers are copied into a new dictionary before X-Correlation-ID is set,
            // which overrides any caller-supplied entry with that exact key. Any method other than
            // GET, including PUT or DELETE, is sent as a POST.
            using var requestMessage = method == HttpMethod.Get
                ? CreateHttpGetRequest(request, apiMethod, additionalHeaders)
                : CreateHttpPostRequest(request, apiMethod, additionalHeaders);

            try
            {
                // OperationCanceledException covers both the caller's token and HttpClient
                // timeouts; both it and transport errors are wrapped with the correlation id so
                // failures can be traced.
                return await _httpClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException ex)
            {
                throw new BaseProtobufClientException(correlationId.ToString(), ex.Message, ex);
            }
            catch (HttpRequestException ex)
            {
                throw new BaseProtobufClientException(correlationId.ToString(), "HTTP request error", ex);
            }
        }

        private HttpRequestMessage CreateHttpGetRequest<TReq>(
            TReq request,
            string apiMethod,
            IReadOnlyDictionary<string, string> headers)
        {
            var uri = CreateUri(apiMethod);

            if (request != null)
            {
                // Flurl turns the object's public properties into query parameters and drops those
                // whose value is null.
                uri = uri.OriginalString.SetQueryParams(request, Flurl.NullValueHandling.Remove).ToUri();
            }

            return CreateHttpRequestMessage(HttpMethod.Get, uri, headers);
        }

        private HttpRequestMessage CreateHttpPostRequest<TReq>(
            TReq request,
            string apiMethod,
            IReadOnlyDictionary<string, string> headers)
        {
            using var stream = new MemoryStream();

            // The body is always protobuf, whatever the server's response format is.
            Serializer.Serialize(stream, request);

            var data = stream.ToArray();

            // Compression happens after serialization, and the Content-Encoding header below is
            // set under the same flag so the server knows to inflate the body.
            if (CompressRequests)
                data = GZipCompress(data);

            var content = new ByteArrayContent(data);

            content.Headers.ContentType = new MediaTypeHeaderValue(MediaTypes.ProtobufMediaType);

            if (CompressRequests)
                content.Headers.Add(ContentEncodingHeaderName, GzipHeaderValue);

            var requestMessage = CreateHttpRequestMessage(HttpMethod.Post, CreateUri(apiMethod), headers);

            requestMessage.Content = content;

            return requestMessage;
        }

        private HttpRequestMessage CreateHttpRequestMessage(HttpMethod method, Uri requestUri, IReadOnlyDictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(method, requestUri);

            // The Bearer header is added only when Jwt is non-empty; the token is sent as-is, with
            // no validation.
            if (!string.IsNullOrEmpty(Jwt))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Jwt);

            // This only asks the server for gzip; whether the response is inflated depends on how
            // the HttpClient handler was built.
            if (CompressResponses)
                AddRequestMessageHeaderIfValueSet(request, AcceptEncodingHeaderName, GzipHeaderValue);

            AddRequestMessageHeaderIfValueSet(request, PartnerOrgIdHeaderName, OrganizationId?.ToString("D"));
            AddRequestMessageHeaderIfValueSet(request, CallerIdHeaderName, CallerId);
            AddRequestMessageHeaderIfValueSet(request, CallerUserNameHeaderName, CallerUserName);

            // Caller headers are added after the built-in ones through Headers.Add, which appends
            // values and does not replace headers that already exist.
            InjectHeaders(request, headers);

            return request;
        }

        private static void AddRequestMessageHeaderIfValueSet(
            HttpRequestMessage request,
            string name,
            string value)
        {
            // Entries with an empty name or value are skipped without raising an error, which is
            // how unset optional properties are left out.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                request.Headers.Add(name, value);
        }

        private static void InjectHeaders(HttpRequestMessage request, IReadOnlyDictionary<string, string> headers)
        {
            // headers is never null here, because SendHttpPostMessageAsync always passes a
            // dictionary that holds at least the correlation id.
            foreach (var item in headers)
            {
                AddRequestMessageHeaderIfValueSet(request, item.Key, item.Value);
            }
        }

        private static byte[] GZipCompress(byte[] data)
        {
            using var compressedStream = new MemoryStream();

            using var zipStream = new GZipStream(compressedStream, CompressionMode.Compress);

            zipStream.Write(data, 0, data.Length);

            // Closing the GZipStream flushes the final block and the gzip trailer; calling ToArray
            // before this would return a truncated stream. MemoryStream.ToArray still works after
            // the stream is closed.
            zipStream.Close();

            return compressedStream.ToArray();
        }

        private Uri CreateUri(string apiMethod)
        {
            return new Uri(ServiceUri, apiMethod);
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// The HttpClient is disposed even when it was supplied through the public constructor, so
        /// the client takes ownership of it and it must not be shared after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _httpClient?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
