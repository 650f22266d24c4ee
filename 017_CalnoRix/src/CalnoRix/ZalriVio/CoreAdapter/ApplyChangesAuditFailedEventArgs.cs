/*
 * Carries one audit failure to event handlers and flags whether it came from the "audit-settings"
 * module (false when Failure is null).
 */
using CalnoRix.ZalriVio.CoreAdapter.Auditing;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ApplyChangesAuditFailedEventArgs : System.EventArgs
    {
        public CoreAuditFailure Failure { get; set; }
        public bool IsFailureOnAuditModule => Failure?.ModuleName == "audit-settings";
    }
}
