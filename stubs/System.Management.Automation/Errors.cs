// Stands in for the error types of System.Management.Automation: the error record a cmdlet
// writes or throws, and the exceptions the host raises.
using System;

namespace System.Management.Automation
{
    public enum ErrorCategory
    {
        NotSpecified = 0,
        OpenError = 1,
        CloseError = 2,
        DeviceError = 3,
        DeadlockDetected = 4,
        InvalidArgument = 5,
        InvalidData = 6,
        InvalidOperation = 7,
        InvalidResult = 8,
        InvalidType = 9,
        MetadataError = 10,
        NotImplemented = 11,
        NotInstalled = 12,
        ObjectNotFound = 13,
        OperationStopped = 14,
        OperationTimeout = 15,
        SyntaxError = 16,
        ParserError = 17,
        PermissionDenied = 18,
        ResourceBusy = 19,
        ResourceExists = 20,
        ResourceUnavailable = 21,
        ReadError = 22,
        WriteError = 23,
        FromStdErr = 24,
        SecurityError = 25,
        ProtocolError = 26,
        ConnectionError = 27,
        AuthenticationError = 28,
        LimitsExceeded = 29,
        QuotaExceeded = 30,
        NotEnabled = 31,
    }

    public class ErrorCategoryInfo
    {
        internal ErrorCategoryInfo(ErrorCategory category)
        {
            Category = category;
        }

        public ErrorCategory Category { get; }

        public override string ToString() => Category.ToString();
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            CategoryInfo = new ErrorCategoryInfo(errorCategory);
        }

        public Exception Exception { get; }

        /// <summary>
        /// The error id, followed by the cmdlet's type name once a cmdlet has reported it.
        /// </summary>
        public string FullyQualifiedErrorId { get; internal set; }

        public ErrorCategoryInfo CategoryInfo { get; }

        /// <summary>
        /// Where in a script the error rose; none here, where no script is parsed.
        /// </summary>
        public InvocationInfo InvocationInfo { get; }

        public override string ToString() => Exception?.Message ?? FullyQualifiedErrorId;
    }

    public class RuntimeException : SystemException
    {
        private ErrorRecord _errorRecord;

        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public RuntimeException(string message, Exception innerException, ErrorRecord errorRecord) : base(message, innerException)
        {
            _errorRecord = errorRecord;
        }

        public virtual ErrorRecord ErrorRecord =>
            _errorRecord ?? (_errorRecord = new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null));
    }

    /// <summary>
    /// Raised by the host when a parameter is unknown, missing, of the wrong type or refused by
    /// its checks.
    /// </summary>
    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException()
        {
        }

        public ParameterBindingException(string message) : base(message)
        {
        }

        public ParameterBindingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class PSArgumentNullException : ArgumentNullException
    {
        public PSArgumentNullException()
        {
        }

        public PSArgumentNullException(string paramName) : base(paramName)
        {
        }

        public PSArgumentNullException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public PSArgumentNullException(string paramName, string message) : base(paramName, message)
        {
        }
    }

    /// <summary>
    /// An argument the engine refuses, such as the name of a snap-in that is not registered.
    /// </summary>
    public class PSArgumentException : ArgumentException
    {
        public PSArgumentException(string message, string paramName) : base(message, paramName)
        {
        }
    }

    /// <summary>
    /// An item, such as a rule asked for by its id, that is not there; the event log rule cmdlets
    /// report a missing rule with it.
    /// </summary>
    public class ItemNotFoundException : RuntimeException
    {
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }

    public class CmdletProviderInvocationException : RuntimeException
    {
    }
}
