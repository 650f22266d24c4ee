using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents the Action properties Error
    /// </summary>
    [Serializable]
    public class ActionPropertiesException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalnoRix.ZalriVio.Instructions.ActionPropertiesException"/> class.
        /// </summary>
        public ActionPropertiesException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalnoRix.ZalriVio.Instructions.ActionPropertiesException"/> class.
        /// </summary>
        /// <param name="message">The <see cref="T:System.String"/> that describes the error.</param>
        public ActionPropertiesException(String message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalnoRix.ZalriVio.Instructions.ActionPropertiesException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public ActionPropertiesException(String message,
            Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalnoRix.ZalriVio.Instructions.ActionPropertiesException"/> class.
        /// </summary>
        /// <param name="info"><see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context"><see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0). </exception>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null. </exception>
        protected ActionPropertiesException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        { }
    }
}
