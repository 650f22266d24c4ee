/*
 * Reports the outcome of applying changes: the transaction id, any audit failures, and whether a
 * timeout exception occurred.
 */
using CalnoRix.ZalriVio.CoreAdapter.Auditing;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ApplyChangesCompletedEventArgs : System.EventArgs
    {
        public int TransactionId { get; set; }
        public System.Collections.Generic.IEnumerable<CoreAuditFailure> AuditFailures { get; set; }
        public bool IsTimeoutException { get; set; }
    }
}
