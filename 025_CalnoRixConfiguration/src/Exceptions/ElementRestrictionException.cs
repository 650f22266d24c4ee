/*
 * Serializable exception that can carry two extra facts: the path of an element that already
 * exists, and whether this error follows from an earlier one. Each constructor sets at most one of
 * them, and the other keeps its default of null or false.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Exceptions
{
    [Serializable]
    public class ElementRestrictionException : Exception
    {
        public ElementRestrictionException()
            : base()
        { }

        public ElementRestrictionException(string message)
            : base(message)
        { }
        
        /// <summary>
        /// The first string is the existing element's path and the second is the message; the
        /// argument order differs from the message-plus-inner constructor.
        /// </summary>
        public ElementRestrictionException(string exsitingElPath, string message) : base(message)
        {
            ExistingElement = exsitingElPath;
        }


        /// <summary>
        /// Chains to the message constructor, then records the follow-up flag.
        /// </summary>
        public ElementRestrictionException(string message, bool isFollowup) : this(message)
        {
            IsFollowUpError = isFollowup;
        }


        public ElementRestrictionException(string message, Exception inner)
            : base(message, inner)
        { }

        protected ElementRestrictionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public bool IsFollowUpError { get; private set; }
        public string ExistingElement { get; private set; }
    }
}
