/*
 * Serializable exception type with the standard constructor set, including the protected
 * serialization constructor needed to rebuild instances from `SerializationInfo`.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    [Serializable]
    public class DBNameIsNullException : Exception
    {
        public DBNameIsNullException() { }
        public DBNameIsNullException(string message) : base(message) { }
        public DBNameIsNullException(string message, Exception inner) : base(message, inner) { }
        protected DBNameIsNullException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
