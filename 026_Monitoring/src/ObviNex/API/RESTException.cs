/*
 * An exception carrying an HTTP status code, built from a message or from a response's reason
 * phrase and status, that can report whether the code means throttling.
 */
using ObviNex.API.Extensions;
using System;
using System.Net;
using System.Net.Http;

namespace ObviNex.API
{
   
    public class RESTException : Exception
    {
		/// <summary>
		/// Without a code argument, Code stays 0.
		/// </summary>
		public RESTException() { }

        public RESTException(string message) : base(message) { }

		public RESTException(string message, HttpStatusCode code) : this(message) { Code = code; }

        public RESTException(HttpResponseMessage response)
            : this(response.ReasonPhrase, response.StatusCode) { }

        public HttpStatusCode Code { get; private set; }
        public bool IsThrottlingErrorCode => Code.IsThrottlingStatusCode();
    }
}
