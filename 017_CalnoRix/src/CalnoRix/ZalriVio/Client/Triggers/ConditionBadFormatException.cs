/*
 * Serializable exception with the usual message and inner-exception constructors, plus the
 * protected one that rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Triggers
{
    [Serializable]
    public class ConditionBadFormatException : Exception
    {
        public ConditionBadFormatException() { }
        public ConditionBadFormatException(string message) : base(message) { }
        public ConditionBadFormatException(string message, Exception inner) : base(message, inner) { }
        protected ConditionBadFormatException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
