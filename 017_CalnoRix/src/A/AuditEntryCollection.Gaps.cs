using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using CalnoRix.Core.Auditing;

namespace A
{
    /// <summary>
    /// State of the audit entry collection: the main collection, its locks, the fault allowance
    /// and the threshold event.
    /// </summary>
    internal partial class AuditEntryCollection
    {
        private readonly ILog _logger = LogManager.GetLogger("AuditEntryCollection");

        private readonly SemaphoreSlim _mainCollectionSyncLocker = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _handleEntriesSyncLocker = new SemaphoreSlim(1, 1);
        private readonly ConcurrentBag<AuditEntry> _mainCollection = new ConcurrentBag<AuditEntry>();

        private int _rawEntryFaultCount;
        private bool _rawCollectionProcessInProgress;

        public int FaultEntriesLimit { get; set; } = 1000;

        public int RawEntriesThreshold { get; set; } = 900;

        public event EventHandler RawEntriesThresholdReached;

        /// <summary>
        /// Puts the failed entries back into the main collection, keeping only the newest
        /// FaultEntriesLimit of them, and counts them into the threshold allowance.
        /// </summary>
        private void RequeueFaultEntries(IReadOnlyCollection<AuditEntry> faultEntries)
        {
            _logger.Debug($"event_name=FaultCollectionPreHandle main_collection_size={_mainCollection.Count} fault_collection_size={faultEntries.Count}");
            if (faultEntries.Count > FaultEntriesLimit)
            {
                var keptEntries = faultEntries.OrderByDescending(entry => entry.Date).Take(FaultEntriesLimit).ToList();
                foreach (var removedEntry in faultEntries.Except(keptEntries).OrderBy(entry => entry.Date))
                {
                    _logger.Warn($"event_name=FaultEntryRemoving date=\"{removedEntry.Date}\"");
                }

                faultEntries = keptEntries;
            }

            _rawEntryFaultCount = faultEntries.Count;
            foreach (var entry in faultEntries)
            {
                _mainCollection.Add(entry);
            }

            _logger.Debug($"event_name=FaultCollectionPostHandle main_collection_size={_mainCollection.Count}");
        }
    }
}
