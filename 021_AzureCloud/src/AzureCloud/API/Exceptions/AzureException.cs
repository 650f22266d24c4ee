/*
 * Base exception for Azure errors, offering the three usual Exception constructors: none, a
 * message, or a message with an inner exception.
 */
using System;

namespace AzureCloud.API.Exceptions
{
    public class AzureException : Exception
    {
        public AzureException()
        {
        }

        public AzureException(string message) : base(message)
        {
        }

        public AzureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
