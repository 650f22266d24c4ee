/*
 * Buffers audit entries in a shared main collection and drains them in batches through a
 * caller-supplied handler. AddEntry appends under _mainCollectionSyncLocker and, once the count
 * passes the threshold and no drain is flagged, sets _rawCollectionProcessInProgress and raises
 * RawEntriesThresholdReached outside the lock. HandleEntries is serialized by its own lock. It
 * takes and clears a snapshot through PrepareRawCollectionAsync, runs the handler on all entries
 * concurrently, and requeues those reported as failed. PrepareRawCollectionAsync is virtual so a
 * subclass can filter the snapshot.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.Core.Auditing;

namespace A
{
    /// <summary>
    /// Buffers audit entries and hands them over to a handler in bulk.
    /// </summary>
    internal partial class AuditEntryCollection : Auditing.IAuditEntryCollection
    {
        /// <summary>
        /// Adds an entry into the main collection.
        /// Raises the raw-entries threshold event once the collection grows beyond the threshold.
        /// </summary>
        public async Task AddEntry(AuditEntry entry)
        {
            await _mainCollectionSyncLocker.WaitAsync();
            try
            {
                _logger.Info($"event_name=EntryPreAdd main_collection_size={_mainCollection.Count} {UH.J(entry)}");
                _mainCollection.Add(entry);
                _logger.Info($"event_name=EntryPostAdd main_collection_size={_mainCollection.Count} {UH.J(entry)}");

                // Returns while Count is at most RawEntriesThreshold plus _rawEntryFaultCount, or
                // while a drain is already flagged; with a threshold of 100 and 5 recorded faults,
                // the add that brings Count to 106 is the first to go on.
                if (_mainCollection.Count <= RawEntriesThreshold + _rawEntryFaultCount || _rawCollectionProcessInProgress)
                {
                    // Returning here still releases the lock in the finally block.
                    return;
                }

                // The flag is set under the lock, so only one caller per drain cycle raises the
                // event; PrepareRawCollectionAsync clears it.
                _rawCollectionProcessInProgress = true;
            }
            catch (Exception error)
            {
                _logger.Error($"event_name=EntryAddFault main_collection_size={_mainCollection.Count} {UH.J(entry)}", error);
            }
            finally
            {
                _mainCollectionSyncLocker.Release();
            }

            // The event is raised after the lock is released, since PrepareRawCollectionAsync
            // takes the same lock and a subscriber may start a drain.
            try
            {
                _logger.Info($"event_name=RawEntriesThresholdPreHandle main_collection_size={_mainCollection.Count} fault_collection_size={_rawEntryFaultCount} raw_collection_threshold={RawEntriesThreshold}");
                this.RawEntriesThresholdReached?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception error)
            {
                _logger.Error("event_name=RawEntriesThresholdHandleFault", error);
            }
        }

        /// <summary>
        /// Takes the entries of the main collection, passes each one to the handler
        /// and hands the failed ones back to the collection.
        /// </summary>
        public async Task HandleEntries(Func<AuditEntry, Task<bool>> entryHandler)
        {
            // Serializes whole drains; it is separate from the main lock, so AddEntry keeps
            // accepting entries while the handler runs.
            await _handleEntriesSyncLocker.WaitAsync();
            try
            {
                _logger.Info($"event_name=EntriesPreHandle main_collection_size={_mainCollection.Count}");
                if (_mainCollection.IsEmpty)
                {
                    _logger.Info($"event_name=EntriesPostHandle main_collection_size={_mainCollection.Count}");
                    return;
                }

                // Snapshot and clear come first, so entries added during processing land in the
                // emptied collection; failures are requeued only after every handler call has
                // finished.
                var rawEntries = await PrepareRawCollectionAsync();
                var faultEntries = await ProcessRawCollectionAsync(rawEntries, entryHandler);
                RequeueFaultEntries(faultEntries);
                _logger.Info($"event_name=EntriesPostHandle main_collection_size={_mainCollection.Count}");
            }
            catch (Exception error)
            {
                _logger.Error($"event_name=EntriesHandleFault main_collection_size={_mainCollection.Count}", error);
            }
            finally
            {
                _handleEntriesSyncLocker.Release();
            }
        }

        /// <summary>
        /// Passes every raw entry to the handler and returns the entries it failed on.
        /// </summary>
        private async Task<IReadOnlyCollection<AuditEntry>> ProcessRawCollectionAsync(IReadOnlyCollection<AuditEntry> rawEntries, Func<AuditEntry, Task<bool>> entryHandler)
        {
            _logger.Debug($"event_name=RawCollectionPreHandle raw_collection_size={rawEntries.Count}");
            // A concurrent bag because handler continuations can finish on different threads at
            // once.
            var faultEntries = new ConcurrentBag<AuditEntry>();

            // Every entry is started at once with no limit on concurrency; if any handler call
            // throws, the awaited WhenAll rethrows into the catch of HandleEntries.
            await Task.WhenAll(rawEntries.Select(async entry =>
            {
                _logger.Debug($"event_name=RawEntryPreHandle {UH.J(entry)}");
                bool isSuccessful = await entryHandler(entry);
                if (!isSuccessful)
                {
                    faultEntries.Add(entry);
                }

                _logger.Debug($"event_name=RawEntryPostHandle is_successful={isSuccessful} {UH.J(entry)}");
            }));

            _logger.Debug($"event_name=RawCollectionPostHandle raw_collection_size={rawEntries.Count} fault_collection_size={faultEntries.Count}");
            return faultEntries.ToList();
        }

        /// <summary>
        /// Prepares main collection for processing: clears entries, resets spill state,
        /// and returns snapshot of processed entries.
        /// </summary>
        protected virtual async Task<IReadOnlyCollection<AuditEntry>> PrepareRawCollectionAsync()
        {
            await _mainCollectionSyncLocker.WaitAsync();
            // Created before the try so the return yields an empty list if copying fails.
            var rawEntries = new List<AuditEntry>();
            try
            {
                _logger.Debug($"event_name=RawCollectionPrePrepare main_collection_size={_mainCollection.Count}");
                rawEntries = _mainCollection.ToList();
                _mainCollection.Clear();
                // Resetting the fault count and flag here lets the next AddEntry past the
                // threshold raise the event again.
                _rawEntryFaultCount = 0;
                _rawCollectionProcessInProgress = false;
                _logger.Debug($"event_name=RawCollectionPostPrepare main_collection_size={_mainCollection.Count} raw_collection_size={rawEntries.Count}");
            }
            catch (Exception error)
            {
                _logger.Warn($"event_name=RawCollectionPrepareFault main_collection_size={_mainCollection.Count} raw_collection_size={rawEntries.Count}", error);
            }
            finally
            {
                _mainCollectionSyncLocker.Release();
            }

            return rawEntries;
        }
    }
}
