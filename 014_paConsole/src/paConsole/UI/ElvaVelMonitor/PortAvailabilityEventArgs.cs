/*
 * Carries the outcome of a port check: an availability flag, host name, port number and message.
 * All four properties have public setters, so a handler can change them after construction.
 */
using System;

namespace paConsole.UI.ElvaVelMonitor
{
    public class PortAvailabilityEventArgs: EventArgs
    {
        public PortAvailabilityEventArgs(bool availablie, string hostName, int port, string message)
        {
            Available = availablie;
            HostName = hostName;
            Port = port;
            Message = message;
        }

        public bool Available { get; set; }

        public string HostName { get; set; }

        public int Port { get; set; }

        public string Message { get; set; }
    }
}
