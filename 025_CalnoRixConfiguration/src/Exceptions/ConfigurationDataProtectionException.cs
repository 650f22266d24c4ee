/*
 * Serializable exception type with only the four standard Exception constructors and no fields of
 * its own, so all detail travels in the message and the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class ConfigurationDataProtectionException : Exception
    {
        public ConfigurationDataProtectionException()
            : base()
        { }

        public ConfigurationDataProtectionException(string message)
            : base(message)
        { }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public ConfigurationDataProtectionException(string message, Exception inner)
            : base(message, inner)
        { }

        protected ConfigurationDataProtectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
