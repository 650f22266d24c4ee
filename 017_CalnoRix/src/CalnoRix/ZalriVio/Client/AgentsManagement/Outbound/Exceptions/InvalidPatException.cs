/*
 * Declares an exception with a message and, through the second constructor, the inner exception
 * that caused it.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    public class InvalidPatException : Exception
    {
        public InvalidPatException(string message) : base(message)
        {
            
        }

        public InvalidPatException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
