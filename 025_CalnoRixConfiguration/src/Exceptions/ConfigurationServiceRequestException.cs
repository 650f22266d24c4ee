/*
 * Exception type with parameterless, message and message-plus-inner constructors; it declares no
 * Serializable attribute or deserialization constructor.
 */
using System;

namespace CalnoRix.Configuration.Exceptions
{
    public class ConfigurationServiceRequestException : Exception
    {
        public ConfigurationServiceRequestException(){}

        public ConfigurationServiceRequestException(string message) : base(message)
        {
        }

        public ConfigurationServiceRequestException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
