using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.Core.Auditing;

namespace A
{
    /// <summary>
    /// Audit entry collection that removes duplicate entries before they are handled.
    /// </summary>
    internal partial class DeduplicatingAuditEntryCollection : AuditEntryCollection
    {
        /// <summary>
        /// Duplicates are removed after the base snapshot is taken, so only distinct entries reach
        /// the handler.
        /// </summary>
        protected override async Task<IReadOnlyCollection<AuditEntry>> PrepareRawCollectionAsync()
        {
            var entries = await base.PrepareRawCollectionAsync();
            entries = RemoveDuplicates(entries);
            return entries;
        }
    }
}
