using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    /// <summary>
    /// Core audit logger
    /// </summary>
    public partial class CoreAuditLogger : ICoreAuditLogger
    {
        private readonly IAuditingManager _auditingManager;
        private readonly IReadOnlyCollection<UpdateAuditDetails> _auditDetailsCollection;
        private readonly string _groupdId;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="auditingManager">The auditing manager</param>
        /// <param name="auditDetailsCollection">Audit details collection</param>
        public CoreAuditLogger(IAuditingManager auditingManager, IReadOnlyCollection<UpdateAuditDetails> auditDetailsCollection)
        {
            _auditingManager = auditingManager;
            _auditDetailsCollection = auditDetailsCollection;
            // One group id per logger instance ties every start, completion and error entry of
            // this operation together.
            _groupdId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Log "Started" Core audit message
        /// </summary>
        /// <param name="isInitiatedBySystem">Reflecting whether the audit details item was initiated by the system or by the user</param>
        /// <param name="triggeredBy">Reflecting the user that triggered/instigated the update action</param>
        /// <returns></returns>
        public async Task<bool> LogInitialMessage(bool isInitiatedBySystem, string triggeredBy)
        {
            bool auditLogAttemptResult = true;

            // With an empty collection no entries are written and the method returns true.
            foreach (UpdateAuditDetails item in _auditDetailsCollection)
            {
                // Each entry gets its own new id while sharing the group id.
                ActionAuditLogEntry auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(
                    Guid.NewGuid().ToString(),
                    item.Activity
                );

                auditEntry.GroupId = _groupdId;
                auditEntry.ObjectGuid = item.ObjectGuid;
                auditEntry.ObjectType = item.ObjectType;
                auditEntry.ObjectFolderPath = item.ObjectFolderPath;
                auditEntry.ObjectName = item.ObjectName;
                auditEntry.IsInitiatedBySystem = isInitiatedBySystem;
                auditEntry.TriggeredBy = triggeredBy;
                // The cast throws InvalidCastException when Details is not a Dictionary<string,
                // object> at runtime.
                auditEntry.Details = new AuditObjectDetails((Dictionary<string, object>)item.Details);

                // The &= keeps looping after a failed insert, so every item is still attempted and
                // the result is false if any insert failed, e.g. true, false, true gives false.
                auditLogAttemptResult &= await _auditingManager.InsertLogEntry(auditEntry).ConfigureAwait(false);
            }

            return auditLogAttemptResult;
        }

        /// <summary>
        /// Log "Completed" Core audit message 
        /// </summary>
        /// <returns></returns> 
        public async Task LogCompletedMessage()
        {
            // The completion entry records how many item entries belong to the group, e.g. 3
            // details give AuditsCount 3.
            ActionAuditLogEntry auditEntry = GetActionAuditLogEntry(ActionStatus.Completed, _auditDetailsCollection.Count);

            await _auditingManager.InsertLogEntry(auditEntry).ConfigureAwait(false);
        }

        /// <summary>
        /// Log "Error" Core audit message
        /// </summary>
        /// <returns></returns>
        public async Task LogErrorMessage()
        {
            ActionAuditLogEntry auditEntry = GetActionAuditLogEntry(ActionStatus.Error, _auditDetailsCollection.Count);
            auditEntry.ErrorMessage = "Public configuration changes error";
            
            await _auditingManager.InsertLogEntry(auditEntry).ConfigureAwait(false);
        }

        /// <summary>
        /// Build core action audit log entry
        /// </summary>
        /// <param name="status">The operation status</param>
        /// <param name="auditsCount">The total number of core audits received by the action audit's logger</param>
        /// <returns></returns>
        private ActionAuditLogEntry GetActionAuditLogEntry(ActionStatus status, int auditsCount)
        {
            // Completion and error entries share this builder so both carry the same group id and
            // count; only the status and, for errors, the message differ.
            ActionAuditLogEntry auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(
                Guid.NewGuid().ToString(), 
                "Public configuration"
            );
            
            auditEntry.ActionId = string.Empty;
            auditEntry.GroupId = _groupdId;
            auditEntry.Status = status;
            auditEntry.AuditsCount = auditsCount;

            return auditEntry;
        }
    }
}
