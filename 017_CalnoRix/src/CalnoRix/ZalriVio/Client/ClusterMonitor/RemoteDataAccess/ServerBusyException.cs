/*
 * Exception that carries a numeric error code alongside its message; the constructor sets the
 * code, and the public setter can change it later.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ServerBusyException : Exception
    {
        private int errorCode;

        public int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
            set
            {
                this.errorCode = value;
            }
        }

        public ServerBusyException(string message, int errorCode) : base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
}
