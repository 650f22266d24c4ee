using System;

namespace CalnoRix.DS.Cache
{
    /// <summary>
    /// Used to signal that an Active Directory connection is missing and an object refresh cannot be performed.
    /// </summary>
    public class ADConnectionMissingException : Exception 
    {
        /// <summary>
        /// Thrown when an object refresh finds no Active Directory connection to read from.
        /// </summary>
        public ADConnectionMissingException(string message)
            : base(message)
        {
        }
    }
}
