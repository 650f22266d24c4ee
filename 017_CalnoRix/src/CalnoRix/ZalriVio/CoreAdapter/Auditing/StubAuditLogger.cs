/*
 * Implements the audit logger contract without recording anything. LogInitialMessage reports
 * success, so callers carry on as if auditing had worked.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    /// <summary>
    /// Auditing stub
    /// </summary>
    public class StubAuditLogger : ICoreAuditLogger
    {
        public Task<bool> LogInitialMessage(bool isInitiatedBySystem, string triggeredBy)
        {
            return Task.FromResult(true);
        }

        public Task LogCompletedMessage()
        {
            // Task.FromResult(0) gives an already completed task. Awaiting it returns at once.
            return Task.FromResult(0);
        }

        public Task LogErrorMessage()
        {
            return Task.FromResult(0);
        }
    }
}
