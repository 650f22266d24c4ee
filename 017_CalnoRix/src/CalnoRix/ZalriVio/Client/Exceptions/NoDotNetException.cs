using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Exceptions
{
    /// <summary>
    /// Thrown when a required .NET runtime cannot be used; it adds no data beyond the message.
    /// </summary>
    [Serializable]
    public class NoDotNetException : Exception
    {
        /// <summary>
        /// NoDotNetException constructor
        /// </summary>
        public NoDotNetException()
            : base()
        {
        }

        /// <summary>
        /// NoDotNetException constructor
        /// </summary>
        /// <param name="message"></param>
        public NoDotNetException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// NoDotNetException constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public NoDotNetException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// NoDotNetException constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NoDotNetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
