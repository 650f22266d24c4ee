/*
 * Declares two exception types that hold no extra state; every constructor only forwards its
 * message, inner exception or serialized data to Exception, so callers can tell these failures
 * apart only by the type they catch.
 */
using System;
using System.Runtime.Serialization;

namespace paConsole.UI.ElvaVelMonitor
{
    [Serializable()]
    public class OrganizationValidationException : Exception
    {
        public OrganizationValidationException()
        {
        }

        public OrganizationValidationException(string message) : base(message)
        {
        }

        public OrganizationValidationException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Together with the Serializable attribute, this constructor lets a serialized instance be
        /// rebuilt, with the base class restoring the message and inner exception.
        /// </summary>
        protected OrganizationValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable()]
    public class DifferentPortException : Exception
    {
        public DifferentPortException()
        {
        }

        public DifferentPortException(string message) : base(message)
        {
        }

        public DifferentPortException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This is the same deserialization constructor as the other type, and it relies entirely
        /// on the base class.
        /// </summary>
        protected DifferentPortException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
