/*
 * Exception type that carries only a message.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class MissingQueryHeadersException : Exception
    {
        public MissingQueryHeadersException(string message) : base(message)
        {
        }
    }
}
