using System.Diagnostics;

namespace paConsole.UI
{
    /// <summary>
    /// The event log entry types as the events view keys them (the values of EventLogEntryType).
    /// </summary>
    public static class paELEntryType
    {
        public const int Error = (int)EventLogEntryType.Error;
        public const int Warning = (int)EventLogEntryType.Warning;
        public const int Information = (int)EventLogEntryType.Information;
        public const int SuccessAudit = (int)EventLogEntryType.SuccessAudit;
        public const int FailureAudit = (int)EventLogEntryType.FailureAudit;
    }
}
