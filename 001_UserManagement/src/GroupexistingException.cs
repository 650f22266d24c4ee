/*
 * Declares GroupexistingException, a serializable exception with the usual constructors, so
 * callers can catch it apart from other exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement
{
    [Serializable]
    public class GroupexistingException : Exception
    {
        public GroupexistingException() { }
        public GroupexistingException(string message) : base(message) { }
        public GroupexistingException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data through the base constructor, which
        /// [Serializable] deserialization needs.
        /// </summary>
        protected GroupexistingException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }
    }
}
