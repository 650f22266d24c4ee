/*
 * An exception for a failed REST call that carries the HTTP status. Code stays 0 when the
 * exception is built from a message alone.
 */
using System;
using System.Net;
using System.Net.Http;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class RestException : Exception
    {
        public HttpStatusCode Code { get; }
        
        /// <summary>
        /// This is true only for status 429.
        /// </summary>
        public bool IsThrottlingErrorCode => ThrottlingUtils.IsThrottlingStatusCode(Code);

        public RestException()
        {
        }

        public RestException(string message) : base(message)
        {
        }

        public RestException(string message, HttpStatusCode code) : this(message)
        {
            Code = code;
        }

        public RestException(HttpResponseMessage response) : this(response.ReasonPhrase, response.StatusCode)
        {
        }

        /// <summary>
        /// The message is the reason phrase, followed by ": " and the detail when the detail is not
        /// blank.
        /// </summary>
        public RestException(HttpResponseMessage response, string detailMessage) : this(
            string.IsNullOrWhiteSpace(detailMessage) ? response.ReasonPhrase : response.ReasonPhrase + ": " + detailMessage, 
            response.StatusCode)
        {
        }
    }
}
