/*
 * Buffers audit entries that may be added concurrently and passes them in batches to an async
 * handler supplied by the caller, putting back the entries the handler reports as failed. AddEntry
 * appends under the list semaphore and raises RawEntriesThresholdReached once the buffer grows
 * past RawEntriesThreshold plus the number of retained failed entries. A flag then stops the event
 * from firing again until the next drain. HandleEntries runs one drain at a time: GetRawEntries
 * takes and clears the buffer, every entry is handled concurrently, and failures are re-added,
 * trimmed by Date to FaultEntriesLimit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Auditing;
using log4net;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal class AuditEntryCollection : IAuditEntryCollection
    {
        /// <summary>
        /// Number of failed entries put back by the last drain. It raises the trigger point so
        /// retried entries alone do not fire the event: with a threshold of 900 and 50 retained
        /// failures, the event fires on the 951st entry.
        /// </summary>
        private int _faultEntriesCount;
        /// <summary>
        /// Set when the event is raised and cleared only by GetRawEntries, so the event is raised
        /// once per drain cycle however many entries arrive after it.
        /// </summary>
        private bool _isRawEntriesThresholdReached;
        private event EventHandler _RawEntriesThresholdReached;
        protected ILog Log = LogManager.GetLogger($"AuditEntryCollection");

        /// <summary>
        /// Guards the buffer and the two fields above; AddEntry and GetRawEntries both hold it.
        /// </summary>
        private readonly SemaphoreSlim _listsSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Serializes HandleEntries so two drains never interleave their snapshot and re-add steps.
        /// </summary>
        private readonly SemaphoreSlim _handleSemaphore = new SemaphoreSlim(1, 1);
        private readonly ConcurrentBag<AuditEntry> _entries = new ConcurrentBag<AuditEntry>();

        private int _faultEntriesLimit = 1000;
        private int _rawEntriesThreshold = 900;

        public int FaultEntriesLimit
        {
            get => _faultEntriesLimit;
            set => _faultEntriesLimit = value;
        }

        public int RawEntriesThreshold
        {
            get => _rawEntriesThreshold;
            set => _rawEntriesThreshold = value;
        }

        public event EventHandler RawEntriesThresholdReached
        {
            add => _RawEntriesThresholdReached += value;
            remove => _RawEntriesThresholdReached -= value;
        }

        public async Task AddEntry(AuditEntry entry)
        {
            await _listsSemaphore.WaitAsync();
            try
            {
                Log.Info($"event_name=EntryPreAdd main_collection_size={_entries.Count} {AuditEntryExtensions.ToBaseAttributes(entry)}");
                _entries.Add(entry);
                Log.Info($"event_name=EntryPostAdd main_collection_size={_entries.Count} {AuditEntryExtensions.ToBaseAttributes(entry)}");

                // Returning here still runs the finally block, so the semaphore is released and
                // the event is skipped.
                if (_entries.Count <= RawEntriesThreshold + _faultEntriesCount || _isRawEntriesThresholdReached)
                    return;

                _isRawEntriesThresholdReached = true;
            }
            catch (Exception error)
            {
                Log.Error($"event_name=EntryAddFault main_collection_size={_entries.Count} {AuditEntryExtensions.ToBaseAttributes(entry)}",
                    error);
            }
            finally
            {
                _listsSemaphore.Release();
            }

            try
            {
                Log.Info($"event_name=RawEntriesThresholdPreHandle " +
                    $"main_collection_size={_entries.Count} " +
                    $"fault_collection_size={_faultEntriesCount} " +
                    $"raw_collection_threshold={RawEntriesThreshold}");
                // Raised after the list semaphore is released, so subscribers run without holding
                // it. Their exceptions are logged here and do not reach the caller of AddEntry.
                _RawEntriesThresholdReached?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception error)
            {
                Log.Error("event_name=RawEntriesThresholdHandleFault", error);
            }
        }

        public async Task HandleEntries(Func<AuditEntry, Task<bool>> handler)
        {
            await _handleSemaphore.WaitAsync();
            try
            {
                Log.Info($"event_name=EntriesPreHandle main_collection_size={_entries.Count}");
                // With an empty buffer the handler is never called and no fault state is touched.
                if (_entries.IsEmpty)
                {
                    Log.Info($"event_name=EntriesPostHandle main_collection_size={_entries.Count}");

                    return;
                }

                var rawEntries = await GetRawEntries();
                var faultEntries = await HandleEntryCollection(rawEntries, handler);

                // Failed entries go back into the same buffer as entries added during handling, so
                // they are retried on the next drain.
                HandleFaultEntryCollection(faultEntries);

                Log.Info($"event_name=EntriesPostHandle main_collection_size={_entries.Count}");
            }
            catch (Exception error) 
            {
                Log.Error($"event_name=EntriesHandleFault main_collection_size={_entries.Count}",
                    error);
            }
            finally
            {
                _handleSemaphore.Release();
            }
        }

        /// <summary>
        /// Because AddEntry holds the same semaphore, no entry can be added between ToList and
        /// Clear. Resetting the flag and the fault count restarts threshold counting from an empty
        /// buffer. If an exception is caught, the list captured so far is returned, which may be
        /// empty.
        /// </summary>
        protected virtual async Task<IReadOnlyCollection<AuditEntry>> GetRawEntries()
        {
            await _listsSemaphore.WaitAsync();
            var rawEntries = new List<AuditEntry>();
            try
            {
                Log.Debug($"event_name=RawCollectionPrePrepare main_collection_size={_entries.Count}");
                rawEntries = _entries.ToList();
                _entries.Clear();
                _isRawEntriesThresholdReached = false;
                _faultEntriesCount = 0;
                Log.Debug($"event_name=RawCollectionPostPrepare main_collection_size={_entries.Count} raw_collection_size={rawEntries.Count}");
            }
            catch (Exception error)
            {
                Log.Warn($"event_name=RawCollectionPrepareFault main_collection_size={_entries.Count} raw_collection_size={rawEntries.Count}", error);
            }
            finally
            {
                _listsSemaphore.Release();
            }

            return rawEntries;
        }

        /// <summary>
        /// Every handler call is started at once through Select and awaited together with
        /// Task.WhenAll, with no limit on concurrency. If a handler throws, WhenAll faults and the
        /// exception reaches the catch in HandleEntries before any failed entry is put back.
        /// </summary>
        private async Task<IReadOnlyCollection<AuditEntry>> HandleEntryCollection(
            IReadOnlyCollection<AuditEntry> entries,
            Func<AuditEntry, Task<bool>> handler)
        {
            Log.Debug($"event_name=RawCollectionPreHandle raw_collection_size={entries.Count}");
            var faultEntries = new ConcurrentBag<AuditEntry>();
            await Task.WhenAll(entries.Select(async entry =>
            {
                Log.Debug($"event_name=RawEntryPreHandle {AuditEntryExtensions.ToBaseAttributes(entry)}");
                var isSuccessful = await handler(entry);
                if (!isSuccessful)
                    faultEntries.Add(entry);
                Log.Debug($"event_name=RawEntryPostHandle is_successful={isSuccessful} {AuditEntryExtensions.ToBaseAttributes(entry)}");
            }));
            Log.Debug($"event_name=RawCollectionPostHandle raw_collection_size={entries.Count} fault_collection_size={faultEntries.Count}");

            return faultEntries.ToList();
        }

        private void HandleFaultEntryCollection(IReadOnlyCollection<AuditEntry> entries)
        {
            Log.Debug($"event_name=FaultCollectionPreHandle " +
                $"main_collection_size={_entries.Count} " +
                $"fault_collection_size={entries.Count}");

            // Trimming sorts by Date with the newest first and keeps FaultEntriesLimit entries.
            // For example, with a limit of 1000 and 1200 failures, the 200 oldest are dropped and
            // each is logged in ascending Date order.
            if (entries.Count > FaultEntriesLimit)
            {
                Log.Debug($"event_name=FaultEntriesLimitPreHandle " +
                    $"fault_collection_size={entries.Count} " +
                    $"fault_collection_limit={FaultEntriesLimit}");

                // Remove first entries to match the limit
                var actualEntries = entries.OrderByDescending(entry => entry.Date).Take(FaultEntriesLimit).ToList();
                var removedEntries = entries.Except(actualEntries).OrderBy(entry => entry.Date).ToList();
                foreach (var removedEntry in removedEntries)
                {
                    Log.Warn($"event_name=FaultEntryRemoving {AuditEntryExtensions.ToBaseAttributes(removedEntry)} " +
                        $"date=\"{removedEntry.Date}\"");
                }
                entries = actualEntries;

                Log.Debug($"event_name=FaultEntriesLimitPostHandle " +
                    $"fault_collection_size={entries.Count} " +
                    $"fault_collection_limit={FaultEntriesLimit}");
            }
            // Uses the count after trimming, so the next AddEntry threshold check never counts
            // more than FaultEntriesLimit retained entries.
            _faultEntriesCount = entries.Count;
            entries.ForEach(_entries.Add);

            Log.Debug($"event_name=FaultCollectionPostHandle " +
                $"main_collection_size={_entries.Count}");
        }
    }
}
