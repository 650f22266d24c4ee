using System;
using CalnoRix.ZalriVio;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    /// <summary>
    /// One row of the outbound data sources dialog: a machine that connects out to the monitor,
    /// whether the monitor lists it as disconnected, and when it last connected.
    /// </summary>
    public class OutboundDataSource
    {
        public OutboundDataSource(string machineName, eClientState statusValue, DateTime? lastOutboundConnectionDate)
        {
            MachineName = machineName;
            StatusValue = statusValue;
            LastOutboundConnectionDate = lastOutboundConnectionDate;
        }

        public string MachineName { get; }

        public eClientState StatusValue { get; }

        public DateTime? LastOutboundConnectionDate { get; }
    }
}
