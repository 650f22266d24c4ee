/*
 * Exception type for an item that already exists, offering the standard exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    [Serializable]
    public class ItemAlreadyExistsException : Exception
    {
        public ItemAlreadyExistsException() { }
        public ItemAlreadyExistsException(string message) : base(message) { }
        public ItemAlreadyExistsException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor that goes with the Serializable attribute and restores state
        /// from SerializationInfo.
        /// </summary>
        protected ItemAlreadyExistsException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
