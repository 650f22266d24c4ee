/*
 * Web socket exception that passes an empty first base argument, plus either an error code or an
 * inner exception.
 */
using System;
using ZalriVio.WebSocket;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class MonitorSolveException : WebSocketException
    {
        public MonitorSolveException(string msg, int errorCode) : base(String.Empty, msg, errorCode)
        {
        }

        public MonitorSolveException(string msg, Exception ex) : base(String.Empty, msg,  ex)
        {
        }
    }
}
