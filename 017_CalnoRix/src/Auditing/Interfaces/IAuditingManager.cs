using System;
using System.Threading.Tasks;
using CalnoRix.Core.Auditing;

namespace Auditing.Interfaces
{
    /// <summary>
    /// Writes the audit log: single entries, and the entries of a piece of work run under audit.
    /// Each call answers whether the entries were written.
    /// </summary>
    public interface IAuditingManager
    {
        Task<bool> InsertLogEntry(AuditEntry entry);

        Task<bool> RunAudit(Func<Task> action);

        void Stop();
    }
}
