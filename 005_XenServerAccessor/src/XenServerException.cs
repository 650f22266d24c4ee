/*
 * Defines a data-collection exception that carries an error category. Its ExternalException error
 * code is the category's numeric value.
 */
using System;
using System.Runtime.InteropServices;

namespace XenServerAccessor
{
    public enum XenServerErrorType
    {
        Url = 1,
        Login = 2,
        QueryView = 3,
        QueryPerfMetrics = 4
    }

    /// <summary>
    /// Represents errors that occur during application execution.
    /// </summary>
    public class XenServerDataCollectionException : ExternalException
    {
        /// <summary>
        /// Passes no inner exception to the full constructor.
        /// </summary>
        public XenServerDataCollectionException(string message, XenServerErrorType type)
            : this(message, null, type)
        { }

        public XenServerDataCollectionException(string message, Exception inner, XenServerErrorType type)
            : base(message, inner)
        {
            ErrorType = type;
        }

        public XenServerErrorType ErrorType { get; private set; }

        /// <summary>
        /// The code follows the enum values, so Login gives 2.
        /// </summary>
        public override int ErrorCode => (int)ErrorType;
    }
}
