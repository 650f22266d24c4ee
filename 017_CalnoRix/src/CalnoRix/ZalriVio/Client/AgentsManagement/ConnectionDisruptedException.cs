using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// represent an exception that was trigerred due to disuption of conenction with the remote side of the engine
    /// </summary>

    public class ConnectionDisruptedException : Exception
    {
        private int _errorCode;

        /// <summary>
        /// the constructor
        /// </summary>
        public ConnectionDisruptedException(string message, int error)
            : base(message)
        {
            // Kept apart from the message so callers can branch on the code without parsing text.
            ErrorCode = error;
        }

        /// <summary>
        /// provides the error code that was retrieved from the remote side
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
            private set { _errorCode = value; }
        }
    }
}
