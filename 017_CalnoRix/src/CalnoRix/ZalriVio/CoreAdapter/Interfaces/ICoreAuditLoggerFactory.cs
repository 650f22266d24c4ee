/*
 * Creates an ICoreAuditLogger from a read-only collection of UpdateAuditDetails.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICoreAuditLoggerFactory
    {
        ICoreAuditLogger GetAuditLogger(IReadOnlyCollection<UpdateAuditDetails> auditDetails);
    }
}
