using System;

namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    /// <summary>
    /// Core audit errors handling
    /// Cancelling the originated operation
    /// </summary>
    public class CoreAuditException : Exception
    {
        private const string DEFAULT_MESSAGE = "The operation has been canceled due to a failure in auditing the changes.";

        /// <summary>
        /// Indicates whether the audit failure has been handled 
        /// </summary>
        private bool _auditFailureHandled;

        /// <summary>
        /// The parameterless form always carries the default cancellation message.
        /// </summary>
        public CoreAuditException()
            : base(DEFAULT_MESSAGE)
        {
        }

        public CoreAuditException(string message) : base(message)
        {
        }

        public CoreAuditException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Indicates whether the audit failure has been handled 
        /// </summary>
        public bool HasFailureHandled
        {
            get => _auditFailureHandled;
            set => _auditFailureHandled = value;
        }
    }
}
