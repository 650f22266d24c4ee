using System;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// A security token the server refused (ErrorCode is the server's code) or that could not
    /// be used.
    /// </summary>
    public class InvalidTokenException : Exception
    {
        public InvalidTokenException(string message)
            : base(message)
        {
        }

        public InvalidTokenException(int errorCode)
            : this(errorCode, Guid.Empty)
        {
        }

        public InvalidTokenException(int errorCode, Guid invalidTokenId)
            : base(string.Format("The security token {0} is not valid (error code {1}).", invalidTokenId, errorCode))
        {
            ErrorCode = errorCode;
            InvalidTokenId = invalidTokenId;
        }

        public int ErrorCode { get; private set; }

        public Guid InvalidTokenId { get; private set; }
    }
}
