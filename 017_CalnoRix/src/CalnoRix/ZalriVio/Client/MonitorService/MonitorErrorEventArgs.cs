using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    /// <summary>
    /// Carries an error that was added to the monitor's errors buffer.
    /// </summary>
    public class MonitorErrorEventArgs : EventArgs
    {
        public MonitorErrorEventArgs(ErrorInfo error)
        {
            Error = error;
        }

        public ErrorInfo Error { get; private set; }
    }
}
