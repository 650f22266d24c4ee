using System;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// The level of an event log entry as the agents report it. Error through FailureAudit have the
    /// numbers of System.Diagnostics.EventLogEntryType, Critical and Verbose go on in powers of two
    /// (as the agents' message enum, which converts to it by number); Max - 1 is every level.
    /// </summary>
    [Serializable]
    public enum paEventLogEntryType
    {
        Na = 0,
        Error = 1,
        Warning = 2,
        Information = 4,
        SuccessAudit = 8,
        FailureAudit = 16,
        Critical = 32,
        Verbose = 64,
        Max = 128
    }
}
