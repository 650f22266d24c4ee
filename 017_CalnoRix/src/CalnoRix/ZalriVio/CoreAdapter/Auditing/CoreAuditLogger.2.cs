/*
 * Writes one action audit entry for each UpdateAuditDetails item, using the system-or-user flag
 * and the current initiator, and awaits each insert in turn.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Auditing;
using log4net;
using CalnoRix.Core.CalnoRix.Crypto.Security;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using IErrorProvider = CalnoRix.ZalriVio.Client.IErrorProvider;


namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    public partial class CoreAuditLogger : ICoreAuditLogger
    {
        /// <summary>
        /// The result is the AND of all inserts: an empty sequence gives true, and a failed insert
        /// does not stop the loop. For example, results true, false, true give false.
        /// </summary>
        private async Task<bool> LogEvents(IEnumerable<UpdateAuditDetails> auditDetails, bool isInitiatedBySystem)
        {
            bool retVal = true;
            foreach (var updateAuditDetails in auditDetails)
            {
                // Called once per item, so each entry records the initiator at the time it was
                // built.
                var initiatedBy = GetInitiatedBy();
                string guid = Guid.NewGuid().ToString();
                var actionAudit = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(guid, updateAuditDetails.Activity);
                actionAudit.GroupId = _groupdId;
                actionAudit.ObjectGuid = updateAuditDetails.ObjectGuid;
                actionAudit.ObjectType = updateAuditDetails.ObjectType;
                actionAudit.ObjectFolderPath = updateAuditDetails.ObjectFolderPath;
                actionAudit.ObjectName = updateAuditDetails.ObjectName;
                actionAudit.IsInitiatedBySystem = isInitiatedBySystem;
                actionAudit.TriggeredBy = initiatedBy;
                // The cast throws InvalidCastException when Details is not a Dictionary<string,
                // object>, which ends the loop and skips the remaining items.
                actionAudit.Details = new Core.Auditing.AuditObjectDetails((Dictionary<string, object>)updateAuditDetails.Details);
                retVal &= await _auditingManager.InsertLogEntry(actionAudit).ConfigureAwait(false);
            }

            return retVal;
        }
    }
}
