/*
 * An exception for a failed client call that can carry the HTTP status, a correlation id,
 * structured error details and the response headers. Constructors chain through one another so
 * that each value is set in only a few places. The copy constructor carries over the message and
 * all four values but not the source's inner exception.
 */
using System;
using System.Net;
using System.Net.Http.Headers;

namespace ZalriVio.Client.Base
{
    public class BaseProtobufClientException : Exception
    {
        /// <summary>
        /// Null when the exception comes from a constructor that takes no status code, such as the
        /// message-only or correlation-id-with-inner-exception forms.
        /// </summary>
        private readonly HttpStatusCode? _statusCode;
        private readonly string _correlationId;
        private readonly ErrorDetails _errorDetails;
        private readonly HttpResponseHeaders _httpResponseHeaders;

        public BaseProtobufClientException() { }
        public BaseProtobufClientException(string message)
            : base(message) { }
        public BaseProtobufClientException(string message, Exception e)
            : base(message, e) { }
        public BaseProtobufClientException(string correlationId, string message, Exception e)
            : base(message, e) => _correlationId = correlationId;
        /// <summary>
        /// No message is passed to the base class, so Message falls back to the default text that
        /// Exception supplies.
        /// </summary>
        public BaseProtobufClientException(HttpStatusCode statusCode, string correlationId)
        {
            _statusCode = statusCode;
            _correlationId = correlationId;
        }
        public BaseProtobufClientException(HttpStatusCode statusCode, string correlationId, string message)
            : base(message)
        {
            _statusCode = statusCode;
            _correlationId = correlationId;
        }
        public BaseProtobufClientException(HttpStatusCode statusCode, string correlationId, string message, Exception e)
            : base(message, e)
        {
            _statusCode = statusCode;
            _correlationId = correlationId;
        }
        public BaseProtobufClientException(HttpStatusCode statusCode, string correlationId, string message,
            ErrorDetails errorDetails) : this(statusCode, correlationId, message) => _errorDetails = errorDetails;
        /// <summary>
        /// This is the only constructor that stores response headers directly. Outside this
        /// assembly, headers can come only through the copy constructor.
        /// </summary>
        internal BaseProtobufClientException(HttpStatusCode statusCode, string correlationId, string message,
            ErrorDetails errorDetails, HttpResponseHeaders httpResponseHeaders)
            : this(statusCode, correlationId, message, errorDetails) => _httpResponseHeaders = httpResponseHeaders;
        /// <summary>
        /// Goes through the message-only constructor, so the new exception's InnerException is null
        /// even when the source had one.
        /// </summary>
        public BaseProtobufClientException(BaseProtobufClientException e)
            : this(e.Message)
        {
            _statusCode = e.StatusCode;
            _correlationId = e.CorrelationId;
            _errorDetails = e.ErrorDetails;
            _httpResponseHeaders = e.ResponseHeaders;
        }
        public HttpStatusCode? StatusCode => _statusCode;
        public string CorrelationId => _correlationId;
        public ErrorDetails ErrorDetails => _errorDetails;
        public HttpResponseHeaders ResponseHeaders => _httpResponseHeaders;
    }
}
