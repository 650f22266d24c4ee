/*
 * Picks the audit logger for an update. An empty or missing set of audit details gets a stub that
 * writes nothing. Otherwise it gets a CoreAuditLogger that shares this factory's auditing manager
 * and is bound to the given details.
 */
using System.Collections.Generic;
using System.Linq;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    /// <summary>
    /// Core audit logger factory
    /// </summary>
    public class CoreAuditLoggerFactory : ICoreAuditLoggerFactory
    {
        private readonly IAuditingManager _auditingManager;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="auditingManager">The auditing manager</param>
        public CoreAuditLoggerFactory(IAuditingManager auditingManager)
        {
            _auditingManager = auditingManager;
        }

        public ICoreAuditLogger GetAuditLogger(IReadOnlyCollection<UpdateAuditDetails> auditDetails)
        {
            // Null and empty collections are both handled here. Callers can then call every
            // logging method on the result without checking for nulls or counts first.
            if (auditDetails == null || !auditDetails.Any())
            {
                return new StubAuditLogger();
            }

            return new CoreAuditLogger(_auditingManager, auditDetails);
        }
    }
}
