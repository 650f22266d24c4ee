using System;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;

namespace CalnoRix.Core.WebServices
{
    /// <summary>
    /// A SOAP client that tries a call again when the connection fails for a passing reason
    /// (the server could not be reached, the connection dropped or timed out). Other failures,
    /// and the last failed try, go to the caller.
    /// </summary>
    public class StubbornWebClient : SoapHttpClientProtocol
    {
        public StubbornWebClient()
        {
            RetryCount = 3;
            RetryDelay = TimeSpan.FromSeconds(2);
        }

        /// <summary>
        /// How many times a failed call is tried again.
        /// </summary>
        public int RetryCount { get; set; }

        public TimeSpan RetryDelay { get; set; }

        protected new object[] Invoke(string methodName, object[] parameters)
        {
            return InvokeWSMethod(methodName, parameters);
        }

        protected virtual object[] InvokeWSMethod(string methodName, object[] parameters)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return base.Invoke(methodName, parameters);
                }
                catch (WebException ex)
                {
                    if (attempt >= RetryCount || !IsTransient(ex.Status))
                        throw;
                }
                Thread.Sleep(RetryDelay);
            }
        }

        private static bool IsTransient(WebExceptionStatus status)
        {
            switch (status)
            {
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.KeepAliveFailure:
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ReceiveFailure:
                case WebExceptionStatus.SendFailure:
                case WebExceptionStatus.PipelineFailure:
                case WebExceptionStatus.Timeout:
                    return true;
                default:
                    return false;
            }
        }
    }
}
