/*
 * Extends AuditEntryCollection so that raw entries fetched by the base class pass through an
 * injected IAuditEntryFilter before they are returned. The entry count is logged before and after
 * filtering.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal class GrayLogEntryCollection : AuditEntryCollection
    {
        private readonly IAuditEntryFilter _entryMatcher;

        public GrayLogEntryCollection(IAuditEntryFilter matcher)
        {
            // A null matcher is rejected here, so Pair can call it without a check.
            _entryMatcher = matcher ?? throw new System.ArgumentNullException(nameof(matcher));
            // This assigns the inherited Log so the events below carry this collection's logger
            // name.
            Log = LogManager.GetLogger("GrayLogEntryCollection");
        }

        protected override async Task<IReadOnlyCollection<AuditEntry>> GetRawEntries()
        {
            var rawCollection = await base.GetRawEntries();
            return Pair(rawCollection);
        }

        private IReadOnlyCollection<AuditEntry> Pair(IReadOnlyCollection<AuditEntry> rawCollection)
        {
            Log.Debug(
                $"event_name=RawCollectionPairingPreHandle raw_collection_size={rawCollection.Count}");
            // The result can be shorter than the input; the Graylog matcher removes confirm
            // messages once their expected pairs are used up.
            rawCollection = _entryMatcher.FilterEntries(rawCollection);
            Log.Debug(
                $"event_name=RawCollectionPairingPostHandle raw_collection_size={rawCollection.Count}");
            return rawCollection;
        }
    }
}
