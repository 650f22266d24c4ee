/*
 * Contract for adding audit entries asynchronously and handing each entry to an async handler that
 * returns a bool, with settable limits and a raw-entry threshold event.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.Core.Auditing;

namespace Auditing
{
    public interface IAuditEntryCollection
    {
        int FaultEntriesLimit { get; set; }

        int RawEntriesThreshold { get; set; }

        event EventHandler RawEntriesThresholdReached;

        Task AddEntry(AuditEntry entry);

        Task HandleEntries(Func<AuditEntry, Task<bool>> handler);
    }
}
