/*
 * Takes a read-only collection of audit entries and returns a filtered read-only collection.
 */
using System.Collections.Generic;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal interface IAuditEntryFilter
    {
        IReadOnlyCollection<AuditEntry> FilterEntries(IReadOnlyCollection<AuditEntry> entries);
    }
}
