/*
 * Serializable exception that can wrap an IResponseObject: the response's Message becomes the
 * exception message, and the whole object stays reachable through ErrorDetails.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class ConfigurationResponseErrorException : Exception
    {
        public ConfigurationResponseErrorException()
        {
        }

        /// <summary>
        /// resposne.Message is read in the base call before the body runs, so a null argument
        /// throws there and ErrorDetails is never assigned.
        /// </summary>
        public ConfigurationResponseErrorException(IResponseObject resposne)
            : base(resposne.Message)
        {
            ErrorDetails = resposne;
        }

        public ConfigurationResponseErrorException(string message)
            : base(message)
        {
        }

        public ConfigurationResponseErrorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ConfigurationResponseErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Set only by the IResponseObject constructor; every other constructor leaves it null.
        /// </summary>
        public IResponseObject ErrorDetails { get; private set; }
    }
}
