/*
 * Routes an audit entry either to a background instruction-complete event or to the base
 * collector's provider-by-provider commit.
 */
using Auditing.Interfaces;
using System;
using System.Threading.Tasks;

namespace Auditing
{
    /// <summary>
    /// AuditingDataCollector - manager main class
    /// </summary>
    public partial class AuditingDataCollector : AuditingBaseDataCollector
    {
        #region Public Methods

        /// <inheritdoc />
        public override async Task<bool> CommitAuditEntry(global::CalnoRix.Core.Auditing.AuditEntry entry)
        {
            if (entry == null)
                return true;
            var actionEntry = entry as ActionAuditLogEntry;
            // Finished action entries, meaning Completed or Error, are not committed here. The
            // event is sent on a thread-pool task that is not awaited, so the caller gets true at
            // once and never sees that task's failures.
            if (actionEntry != null && (actionEntry.Status == ActionStatus.Completed || actionEntry.Status == ActionStatus.Error))
            {
                // Send instruction complete event
                _ = Task.Run(async () =>
                {
                    await SendInstructionCompleteEvent(entry);
                });
                return true;
            }

            // All other entries go to an array copied from the current providers. A null entry was
            // already reported as success above.
            return await base.CommitAuditEntry(entry, DataStorageProviders.ToArray()).ConfigureAwait(false);
        }

        #endregion
    }
}
