using System;

namespace ClusterGateway.Exceptions;

/// <summary>
/// A failure that stops the whole query instead of leaving one partition out.
/// </summary>
public class UnrecoverableQueryErrorException : Exception
{
    public UnrecoverableQueryErrorException(string message) : base(message) { }

    public UnrecoverableQueryErrorException(string message, Exception innerException) : base(message, innerException) { }
}
