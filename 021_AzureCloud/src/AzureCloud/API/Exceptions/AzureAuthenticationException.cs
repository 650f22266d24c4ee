/*
 * Sealed authentication failure exception that may carry an AzureAuthenticationError. Each of its
 * three constructors takes that error as an optional last argument defaulting to null, so
 * ErrorInfo can be null and must be checked before its members are read.
 */
using System;

namespace AzureCloud.API.Exceptions
{
    public sealed class AzureAuthenticationException : AzureException
    {
        private readonly AzureAuthenticationError _errorInfo;

        public AzureAuthenticationException(AzureAuthenticationError errorInfo = null)
        {
            _errorInfo = errorInfo;
        }

        public AzureAuthenticationException(string message, AzureAuthenticationError errorInfo = null) : base(message)
        {
            _errorInfo = errorInfo;
        }

        public AzureAuthenticationException(string message, Exception innerException,AzureAuthenticationError errorInfo = null) :
            base(message, innerException)
        {
            _errorInfo = errorInfo;
        }

        public AzureAuthenticationError ErrorInfo => _errorInfo;
    }
}
