/*
 * Serializable exception type that only forwards to the standard Exception constructors and adds
 * no fields, so its meaning comes from its type and message.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class InvalidConfigurationElementException : Exception
    {
        public InvalidConfigurationElementException()
            : base()
        { }

        public InvalidConfigurationElementException(string message)
            : base(message)
        { }

        public InvalidConfigurationElementException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data through the base constructor.
        /// </summary>
        protected InvalidConfigurationElementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
