/*
 * Exception that can carry a numeric error code, extra error data and a stack-trace text supplied
 * by the caller; it is marked serializable and has the standard set of constructors.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    [Serializable]
    public class IncidentDispatcherResponseException : Exception
    {
        public IncidentDispatcherResponseException() { }
        public IncidentDispatcherResponseException(string message) : base(message) { }
        public IncidentDispatcherResponseException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// ErrorCode, ErrorData and the reported stack trace are set only by this constructor.
        /// </summary>
        public IncidentDispatcherResponseException(string message, int errorCode, string stackTrace, string errorData) : base(message)
        {
            this.ErrorCode = errorCode;
            this._stackTrace = stackTrace;
            this.ErrorData = errorData;
        }
        protected IncidentDispatcherResponseException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        public int ErrorCode { get; private set; }
        public string ErrorData { get; private set; }
        private string _stackTrace;
        /// <summary>
        /// Returns the text given to the four-argument constructor instead of the runtime trace;
        /// with any other constructor it is null.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                return _stackTrace;
            }
        }

    }
}
