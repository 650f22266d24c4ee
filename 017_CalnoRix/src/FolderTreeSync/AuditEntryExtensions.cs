/*
 * Formats audit entries as key="value" attribute strings for log lines; the full form adds date
 * and detail sizes to the base fields, plus status and pairing flag for action entries.
 */
using System.Dynamic;
using Auditing;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    static class AuditEntryExtensions
    {
        public static string ToBaseAttributes(this AuditEntry model)
        {
            return $"activity=\"{model.Activity}\" action_id=\"{model.ActionId}\" group_id=\"{model.GroupId}\"";
        }

        public static string ToFullAttributes(this AuditEntry auditLog)
        {
            // A null Details or DisplayDetailsMessage prints N/A instead of a count or length.
            var result = $"{auditLog.ToBaseAttributes()} date=\"{auditLog.Date}\" details_count=\"{auditLog.Details?.Count.ToString() ?? "N/A"}\" details_message_length=\"{auditLog.DisplayDetailsMessage?.Length.ToString() ?? "N/A"}\"";

            if (auditLog is ActionAuditLogEntry actionAuditLogEntry)
            {
                // The ?? applies to false.ToString(), so an unset IsPairedOnClient prints False,
                // matching the string form the matcher writes.
                result +=
                    $" status=\"{actionAuditLogEntry.Status}\" is_paired=\"{actionAuditLogEntry.IsPairedOnClient ?? false.ToString()}\"";
            }

            return result;
        }
    }
}
