/*
 * A WebSocketException subtype whose two constructors pass an empty first argument plus either an
 * error code or an inner exception.
 */
using ZalriVio.WebSocket;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class MonitorSolveException : WebSocketException
    {
        public MonitorSolveException(string msg, int errorCode) : base(string.Empty, msg, errorCode) { }
        public MonitorSolveException(string msg, Exception ex) : base(string.Empty, msg, ex) { }
    }
}
