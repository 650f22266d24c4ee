/*
 * Serializable exception type whose parameterless form supplies a fixed message, so code that
 * throws it without arguments still reports why the instance could not be used.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]  
    public class ConfigurationInstanceUnavailableException : Exception
    {
        /// <summary>
        /// Chains to the string constructor, so the fixed text becomes Message.
        /// </summary>
        public ConfigurationInstanceUnavailableException()
			: this("The configuration is being re-published by another user.")
        {
			
        }

        public ConfigurationInstanceUnavailableException(string message)
            : base(message)
        {
        }

        public ConfigurationInstanceUnavailableException(string message, Exception inner)
            : base(message, inner)
        { }

        protected ConfigurationInstanceUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
