/*
 * Serializable exception type that adds nothing to Exception beyond its standard constructors, so
 * callers can catch this case apart from other failures.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class ConfigurationDBNotFoundException : Exception
    {
        public ConfigurationDBNotFoundException()
            : base()
        { }

        public ConfigurationDBNotFoundException(string message)
            : base(message)
        { }

        public ConfigurationDBNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Deserialization constructor, used when the exception is rebuilt from serialized data.
        /// </summary>
        protected ConfigurationDBNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
