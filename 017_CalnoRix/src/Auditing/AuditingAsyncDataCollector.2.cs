using System.Threading.Tasks;
using Auditing.Interfaces;

namespace Auditing
{
    public partial class AuditingAsyncDataCollector : AuditingBaseDataCollector
    {
        #region Public Methods

        /// <inheritdoc />
        public new async Task<bool> CommitAuditEntryNoContext(global::CalnoRix.Core.Auditing.AuditEntry entry)
        {
            if (entry == null)
                return true;

            // Providers receive a shallow copy, so later changes to the caller's top-level fields
            // do not reach queued entries.
            entry = entry.ShallowCopy();

            // Iterates a snapshot list, so providers added or removed during the awaits below do
            // not disturb the loop.
            var pr = new System.Collections.Generic.List<IAuditingDataStorageProvider>(this.DataStorageProviders);

            foreach (var prov in pr)
            {
                // Creates the per-provider-type collection on first use, so the dictionary lookup
                // on the next line finds an entry.
                EnsureCollection(prov.TypeName);
                await _synchronizedAuditEntryCollections[prov.TypeName].AddEntry(entry);
            }

            return true;
        }

        #endregion
    }
}
