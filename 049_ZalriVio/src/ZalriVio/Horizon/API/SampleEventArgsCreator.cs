/*
 * Turns each new snapshot of records into a diff against the snapshot cached from the previous
 * call. A snapshot is fetched through the records fetcher for a ViewData and compared by key:
 * records that vanished go to ToRemove, records seen before go to ToUpdate, and unseen ones go to
 * ToAdd. The cache is then brought in line with the snapshot. One lock guards the cache, so Reset
 * and concurrent diffs never interleave. After Reset, the next call reports every record as added.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API
{
    public class SampleEventArgsCreator : ISampleCreator
    {
        private readonly IRecordsFetcher _recordsFetcher;
        private readonly object _dictionaryLock = new object();
        /// <summary>
        /// Cached records from the last diff, keyed by record Id; removal and lookup both rely on
        /// each key equalling its record's Id.
        /// </summary>
        private Dictionary<string, Record> _records;

        public SampleEventArgsCreator(IRecordsFetcher recordsFetcher)
        {
            _recordsFetcher = recordsFetcher ?? throw new ArgumentNullException(nameof(recordsFetcher));
            _records = new Dictionary<string, Record>();
        }
        public void Reset()
        {
            lock (_dictionaryLock)
            {
                _records.Clear();
            }
        }
        public SampleEventArgs GetSampleEventArgs(ViewData data)
        {
            if(data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            // Example: cache {A, B}, snapshot {B, C} gives ToRemove [A], ToUpdate [B], ToAdd [C],
            // and the cache becomes {B, C}.
            var newRecords = _recordsFetcher.GetAllRecords(data);
            return GetSampleEventArgsFromDictionary(newRecords);
        }

        private SampleEventArgs GetSampleEventArgsFromDictionary(Dictionary<string, Record> newRecords)
        {
            if (newRecords == null)
            {
                throw new ArgumentNullException(nameof(newRecords));
            }

            var sampleEventArgs = new SampleEventArgs();

            lock (_dictionaryLock)
            {
                // Removals are collected first and applied in a separate pass, because removing
                // from _records while enumerating its Keys would throw InvalidOperationException.
                AddRecordsToRemove();

                RemoveRecords();

                FillUpdateAndAddLists();

                void AddRecordsToRemove()
                {
                    foreach (var key in _records.Keys)
                    {
                        if (!newRecords.ContainsKey(key))
                        {
                            sampleEventArgs.ToRemove.Add(_records[key]);
                        }
                    }
                }

                void RemoveRecords()
                {
                    foreach (var record in sampleEventArgs.ToRemove)
                    {
                        _records.Remove(record.Id);
                    }
                }

                void FillUpdateAndAddLists()
                {
                    foreach (var newRecord in newRecords.Values)
                    {
                        if (_records.TryGetValue(newRecord.Id, out var existingRecord))
                        {
                            // The cached object is kept and updated from the new one, so ToUpdate
                            // holds the same instances earlier callers got in ToAdd, not the fresh
                            // snapshot objects.
                            existingRecord.UpdateRecord(newRecord);
                            sampleEventArgs.ToUpdate.Add(existingRecord);
                        }
                        else
                        {
                            sampleEventArgs.ToAdd.Add(newRecord);
                            // New records are cached as the snapshot's own instances, which later
                            // calls will update in place.
                            _records[newRecord.Id] = newRecord;
                        }
                    }
                }
            }

            return sampleEventArgs;
        }
    }
}
