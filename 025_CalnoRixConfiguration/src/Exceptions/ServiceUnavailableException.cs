using System;
using System.Net;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    /// <summary>
    /// The configuration service could not be reached or could not answer; Reason says why.
    /// </summary>
    [Serializable]
    public class ServiceUnavailableException : Exception
    {
        public ServiceUnavailableException()
            : base("Configuration service is unavailable.")
        { }

        public ServiceUnavailableException(string message)
            : base(message)
        { }

        public ServiceUnavailableException(string message, Exception inner)
            : base(message, inner)
        { }

        public ServiceUnavailableException(string message, Exception inner, ServiceUnavailableReason reason)
            : base(message, inner)
        {
            Reason = reason;
        }

        protected ServiceUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public ServiceUnavailableReason Reason { get; private set; }

        /// <summary>
        /// What the failed call was: its service address, operation, timeout and how long it ran.
        /// </summary>
        public string Url { get; set; }

        public string MethodName { get; set; }

        public int Timeout { get; set; }

        public TimeSpan ExecutionTime { get; set; }

        /// <summary>
        /// Wraps a failed web service call with its timing and address; a timeout or a proxy
        /// that asks for authentication gives its own reason, any other failure WebException.
        /// </summary>
        public static ServiceUnavailableException CreateServiceUnavailableException(WebException ex, TimeSpan executionTime, string methodName, int timeout, string url)
        {
            var reason = ServiceUnavailableReason.WebException;
            if (ex.Status == WebExceptionStatus.Timeout)
                reason = ServiceUnavailableReason.TimeOut;
            else if ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                reason = ServiceUnavailableReason.ProxyRequired;

            return new ServiceUnavailableException(ex.Message, ex, reason)
            {
                ExecutionTime = executionTime, Timeout = timeout, Url = url, MethodName = methodName
            };
        }
    }
}
