using System;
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
    }
}
