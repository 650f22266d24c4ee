using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Exceptions
{
    /// <summary>
    /// Marks an open of the client that was stopped before it finished; no extra state, so callers
    /// tell it apart by its type.
    /// </summary>
    [Serializable]
    public class ClientOpenAbortedException : Exception
    {
        /// <summary>
        /// ClientOpenAbortedException constructor
        /// </summary>
        public ClientOpenAbortedException()
            : base()
        {
        }

        /// <summary>
        /// ClientOpenAbortedException constructor
        /// </summary>
        /// <param name="message"></param>
        public ClientOpenAbortedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// ClientOpenAbortedException constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public ClientOpenAbortedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// ClientOpenAbortedException constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ClientOpenAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
