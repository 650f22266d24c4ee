/*
 * Serializable exception type with the standard constructor set and no extra state, so catching it
 * by type is what sets it apart from other failures.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class OfflineRecoveryNotAllowedException : Exception
    {
        public OfflineRecoveryNotAllowedException()
            : base()
        { }

        public OfflineRecoveryNotAllowedException(string message)
            : base(message)
        { }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public OfflineRecoveryNotAllowedException(string message, Exception inner)
            : base(message, inner)
        { }

        protected OfflineRecoveryNotAllowedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
