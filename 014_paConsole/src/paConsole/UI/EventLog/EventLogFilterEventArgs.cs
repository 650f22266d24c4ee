using System;
using CalnoRix.ZalriVio.Common;

namespace paConsole.UI.EventLog
{
    /// <summary>
    /// The event log filter rule that a frequent-events list added.
    /// </summary>
    public class EventLogFilterEventArgs : EventArgs
    {
        public paEventLogEntryFilter FilterRule { get; set; }
    }
}
