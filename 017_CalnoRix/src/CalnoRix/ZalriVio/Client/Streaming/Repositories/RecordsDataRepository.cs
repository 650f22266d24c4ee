using CalnoRix.ZalriVio.Client.Records;
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using log4net;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.Repositories
{
    /// <summary>
    /// Holds live incident records keyed by storage key, plus a queue of summaries from removed
    /// records and standalone events; both are drained by SummarizeCurrentDataState on each
    /// interval.
    /// </summary>
    public class RecordsDataRepository : IRecordsDataRepository
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Repositories.RecordsDataRepository");
        private readonly TimeStampedRecordData.IRecordDataUpdater _recordDataUpdater;
        /// <summary>
        /// Guards both collections. Several public members take no lock themselves, so callers are
        /// expected to hold the upgradeable read lock from BeginRead while using them.
        /// </summary>
        private readonly ReaderWriterLockSlim _recordsLock = new ReaderWriterLockSlim();

        private readonly Dictionary<string, TimeStampedRecordData>
            _liveRecordDataHashtable = new Dictionary<string, TimeStampedRecordData>();

        /// <summary>
        /// Summaries already cut from removed records or built from standalone events, waiting to
        /// be returned by the next SummarizeCurrentDataState call.
        /// </summary>
        private readonly Queue<RecordDataSummary> _dirtyRecords = new Queue<RecordDataSummary>();

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="recordDataUpdater"></param>
        public RecordsDataRepository(TimeStampedRecordData.IRecordDataUpdater recordDataUpdater)
        {
            _recordDataUpdater = recordDataUpdater;
        }

        /// <summary>
        /// Counts queued summaries as well as live records, so it can be above LiveCount until the
        /// next summary drains the queue.
        /// </summary>
        public int Count => _liveRecordDataHashtable.Count + _dirtyRecords.Count;
        public int LiveCount => _liveRecordDataHashtable.Count;

        public bool Contains(RecordIdentifier recordIdentifier)
        {
            _recordsLock.EnterReadLock();
            try
            {
                return _liveRecordDataHashtable.ContainsKey(RecordStorageKey.From(recordIdentifier));
            }
            finally
            {
                _recordsLock.ExitReadLock();
            }
        }
        
        /// <summary>
        /// Takes no lock of its own; this relies on the caller holding the lock from BeginRead. An
        /// unknown identifier yields EventTypeEnum.None.
        /// </summary>
        public EventTypeEnum GetCurrentState(RecordIdentifier recordIdentifier)
        {
            if (_liveRecordDataHashtable.TryGetValue(RecordStorageKey.From(recordIdentifier), out TimeStampedRecordData liveRecord))
            {
                return liveRecord.EventType;
            }

            return EventTypeEnum.None;
        }

        /// <summary>
        /// Updates the RecordDataRepository with the updated data for the <paramref name="identifier"/>
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="updatedTimeStampedRecordData">updated record to merge on data,
        /// lastUpdateTimeInUTC used to align record properly,</param>
        public bool TryUpdate(RecordIdentifier identifier, TimeStampedRecordData updatedTimeStampedRecordData)
        {
            try
            {
                // A missing record returns false and is not added; use TryMarkAsConnected or Add
                // to create one.
                if (_liveRecordDataHashtable.TryGetValue(RecordStorageKey.From(identifier), out TimeStampedRecordData liveRecord))
                {
                    InnerUpdateData(liveRecord, updatedTimeStampedRecordData);
                    return true;
                }
            }
            catch (Exception x)
            {
                // Failures are logged and reported as false rather than thrown, so one bad update
                // does not stop the caller's stream.
                Log.Error($"TryUpdate on record {identifier}-{identifier.Record.IncidentSubject} failed", x);
            }

            return false;
        }

        /// <summary>
        /// Inner(private) update record on repository without grap readLock
        /// </summary>
        /// <param name="liveRecord"></param>
        /// <param name="newRecord"></param>
        private void InnerUpdateData(TimeStampedRecordData liveRecord, TimeStampedRecordData newRecord)
        {
            _recordDataUpdater.Update(liveRecord, newRecord, newRecord.EventType);
        }

        public void Add(RecordIdentifier identifier, TimeStampedRecordData updatedTimeStampedRecordData)
        {
            // A write lock is needed because the dictionary is mutated. InnerAdd throws if the key
            // is already present.
            _recordsLock.EnterWriteLock();
            try
            {
                InnerAdd(identifier, updatedTimeStampedRecordData);
            }
            finally
            {
                _recordsLock.ExitWriteLock();
            }
        }

        public bool TryRemove(RecordIdentifier identifier, TimeStampedRecordData updateData)
        {
            return InnerRemove(identifier, updateData);
        }

        /// <summary>
        /// Remove record from repository
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="updateData"></param>
        /// <returns>True if success</returns>
        private bool InnerRemove(RecordIdentifier identifier, TimeStampedRecordData updateData)
        {
            TimeStampedRecordData existingRecord = null;
            _recordsLock.EnterWriteLock();
            try
            {
                // The record is updated before it is summarized, so its final state ends up in the
                // dirty summary.
                if (_liveRecordDataHashtable.TryGetValue(RecordStorageKey.From(identifier), out existingRecord))
                {
                    // update the last time/pa state before removing
                    InnerUpdateData(existingRecord, updateData);

                    // Incident may be updated with last sample & duration, so now add it as dirty, to be aggregated
                    var d = _recordDataUpdater.AlignAndGetCurrentDataState(existingRecord);
                    _dirtyRecords.Enqueue(d);
                    
                    // remove record
                    return _liveRecordDataHashtable.Remove(existingRecord.ID);
                }
            }
            catch (Exception x)
            {
                Log.Error($"Remove on EntityName={existingRecord?.EntityName} with id={identifier}-{identifier.Record.IncidentSubject} failed", x);
            }
            finally
            {
                _recordsLock.ExitWriteLock();
            }

            return false;
        }

        public bool MarkAsDisconnected(RecordIdentifier identifier, TimeStampedRecordData updateData)
        {
            TimeStampedRecordData existingRecord = null;
            _recordsLock.EnterWriteLock();
            try
            {
                // An unknown identifier returns false, and nothing is added.
                if (_liveRecordDataHashtable.TryGetValue(RecordStorageKey.From(identifier), out existingRecord))
                {
                    InnerUpdateData(existingRecord, updateData);

                    // Incident may be updated, now fill the range with the disconnect sample, from its latest update time
                    _recordDataUpdater.AlignData(existingRecord, EventTypeEnum.Disconnect);
                    return true;
                }
            }
            catch (Exception x)
            {
                Log.Error($"MarkAsDisconnected on EntityName={existingRecord?.EntityName} with id={identifier}-{identifier.Record.IncidentSubject} failed", x);
            }
            finally
            {
                _recordsLock.ExitWriteLock();
            }

            return false;
        }

        public bool TryMarkAsConnected(RecordIdentifier identifier,
            TimeStampedRecordData updatedTimeStampedRecordData)
        {
            try
            {
                // The lookup runs without a lock, while Add below enters the write lock. This path
                // relies on the caller holding the upgradeable lock from BeginRead, since the
                // write lock can only be taken from an upgradeable read lock.
                if (_liveRecordDataHashtable.TryGetValue(RecordStorageKey.From(identifier), out TimeStampedRecordData timeStampedRecordData))
                {
                    _recordDataUpdater.MarkAsConnected(timeStampedRecordData, updatedTimeStampedRecordData);
                }
                else
                {
                    Add(identifier, updatedTimeStampedRecordData);
                }

                return true;
            }
            catch (Exception x)
            {
                Log.Error($"TryMarkAsConnected on record {identifier}-{identifier.Record.IncidentSubject} failed", x);
            }

            return false;
        }

        private void InnerAdd(RecordIdentifier identifier, TimeStampedRecordData updatedTimeStampedRecordData)
        {
            // The timestamp is set before storage, and ID is set to the storage key so that later
            // Remove calls by ID hit the same entry.
            _recordDataUpdater.UpdateTimeStamp(updatedTimeStampedRecordData);
            string key = RecordStorageKey.From(identifier);
            updatedTimeStampedRecordData.ID = key;
            _liveRecordDataHashtable.Add(key, updatedTimeStampedRecordData);
        }

        /// <summary>
        /// Takes no lock, so it must not run concurrently with other members.
        /// </summary>
        public void Clear() 
        {
            _liveRecordDataHashtable.Clear();
            _dirtyRecords.Clear();
        }


        /// <summary>
        /// Creates history for the specified interval time and return it.
        /// All record changes from the previous call to this method is accumulated
        /// and can be updated into the database
        /// </summary>
        /// <param name="intervalEndTime">time to use as interval end time.
        /// The method creates a snap of every record and each record is been 'cut'
        /// on the specified time, after the method call there is a new interval for
        /// each records and new data could be pushed into it</param>
        /// <returns>A list with the accumulated data between the last call to this function
        /// and this call</returns>
        public IEnumerable<RecordDataSummary> SummarizeCurrentDataState(DateTime intervalEndTime)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Normalizes to UTC so the StartTime comparison below works on one clock. An
            // Unspecified kind is taken as UTC already and is not converted.
            intervalEndTime = EnsureUtc(ref intervalEndTime);
            var progressiveRecordDataHashtableForSave = new LinkedList<RecordDataSummary>();
            try
            {
                // Both collections are snapshotted under a single write lock. Updates arriving
                // after this point fall into the next interval.
                var liveRecords = GetAndClearDirtyProgressiveRecordDataHashtable(
                            out RecordDataSummary[] currentDirtyRecords,
                            intervalEndTime);

                Log.Info($"SummarizeCurrentDataState started on {intervalEndTime} Count={liveRecords.Length + currentDirtyRecords.Length}");
                foreach (TimeStampedRecordData liveRecord in liveRecords)
                {
                    // Records that start at or after the interval end are skipped and kept live
                    // for a later interval. For example, with the end at 10:05:00, a record
                    // starting at exactly 10:05:00 is excluded.
                    if (IsIncidentStartTimeIsInInterval(liveRecord.StartTime, intervalEndTime))
                    {
                        // Build a summary from current values of record, but only if it started before this interval
                        // This is a new record (in last interval) or a record that exists from previous intervals.
                        var progressiveRecordData = _recordDataUpdater.AlignAndGetCurrentDataState(liveRecord);

                        // add to summaries
                        var current = progressiveRecordDataHashtableForSave.AddLast(progressiveRecordData);
                        // Runs after the summary is taken, so a disconnected record with no newer
                        // update is dropped only once its last state has been summarized.
                        RemoveRecordFromLiveRecordsIfTheSameAsSummary(liveRecord, progressiveRecordData);
                    }
                    else 
                    {
                        if (Log.IsDebugEnabled) 
                            Log.Debug($"liveRecord {liveRecord.ID} did not started before intervalEndTime and will be excluded from this interval ({intervalEndTime})");
                    }
                }

                // insert in the summaries records that marked as dirty (removed and has events
                foreach (var item in currentDirtyRecords)
                {
                    var current2 = progressiveRecordDataHashtableForSave.AddLast(item);
                }

                Log.Info($"SummarizeCurrentDataState finished aggregating {progressiveRecordDataHashtableForSave.Count} records, it took {watch.Elapsed}");
            }
            catch (Exception x)
            {
                Log.Error($"SummarizeCurrentDataState failed aggregating {progressiveRecordDataHashtableForSave.Count} records", x);
                // The error is rethrown after logging. The dirty queue has already been cleared,
                // so the summaries snapshotted in this call are lost.
                throw;
            }

            return progressiveRecordDataHashtableForSave;
        }

        public void BeginRead()
        {
            // The upgradeable lock lets the lock-free lookups in TryUpdate and TryMarkAsConnected
            // run and still enter the write lock for Add. Only one thread can hold it at a time.
            _recordsLock.EnterUpgradeableReadLock();
        }

        public void EndRead()
        {
            _recordsLock.ExitUpgradeableReadLock();
        }


        /// <summary>
        /// Check if current record has no updates from the last summary.
        /// This could happen when records received with Disconnect event in the end of 
        /// the record in the exact same time of the update,
        /// we don't need to keep them in live repository since they already saved 
        /// in the dababase
        /// </summary>
        /// <param name="liveRecord"></param>
        /// <param name="recordInterval"></param>
        private void RemoveRecordFromLiveRecordsIfTheSameAsSummary(TimeStampedRecordData liveRecord,
            RecordDataSummary recordInterval)
        {
            if (IsPossiblyToRemoveLiveRecord(liveRecord, recordInterval))
            {
                _recordsLock.EnterWriteLock();
                try
                {
                    // The condition is checked again under the write lock, because an update may
                    // have changed the record between the first check and acquiring the lock.
                    if (IsPossiblyToRemoveLiveRecord(liveRecord, recordInterval))
                    {
                        var r = _liveRecordDataHashtable.Remove(liveRecord.ID);
                    }
                }
                finally
                {
                    _recordsLock.ExitWriteLock();
                }
            }
        }

        private static bool IsPossiblyToRemoveLiveRecord(TimeStampedRecordData liveRecord, RecordDataSummary recordInterval)
        {
            // Both conditions must hold: the record is Disconnect and has had no update since this
            // summary, so removing it loses no data.
            return liveRecord.LastUpdateTime == recordInterval.LastUpdateTime && liveRecord.EventType == EventTypeEnum.Disconnect;
        }

        private TimeStampedRecordData[] GetAndClearDirtyProgressiveRecordDataHashtable(
            out RecordDataSummary[] currentDirtyRecords,
            DateTime lastSummaryEndTime)
        {
            _recordsLock.EnterWriteLock();
            try
            {
                currentDirtyRecords = _dirtyRecords.ToArray();
                _dirtyRecords.Clear();

                var activeRecords = _liveRecordDataHashtable.Values.ToArray();

                return activeRecords;
            }
            finally
            {
                _recordsLock.ExitWriteLock();
            }
        }

        private static bool IsIncidentStartTimeIsInInterval(DateTime startTime, DateTime lastSummaryEndTime)
        {
            return startTime < lastSummaryEndTime;
        }

        /// <summary>
        /// At First we added the UtcNow immediately ( a few lines later ) where we set to new records the
        /// LastUpdateTimeInUTC which we got from the Record.UpdateTime. As we don't want to load the UpdateTimeString again here - we added LastUpdateTimeInUTC
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private DateTime EnsureUtc(ref DateTime dateTime)
        {
            // Local and Utc kinds are converted; Unspecified is relabelled as UTC without shifting
            // the value.
            dateTime = dateTime.Kind != DateTimeKind.Unspecified
                ? dateTime.ToUniversalTime()
                : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            return dateTime;
        }

        public void AddEvent(RecordIdentifier recordId, TimeStampedRecordData updateData)
        {
            _recordsLock.EnterWriteLock();
            try
            {
                // The event is turned straight into a summary and queued. No live record is
                // created or changed.
                var r = _recordDataUpdater.GetCurrentDataState(updateData);
                _dirtyRecords.Enqueue(r);
            }
            catch (Exception x)
            {
                Log.Error($"AddEvent on {recordId}-{recordId.Record.IncidentSubject} failed", x);
            }
            finally
            {
                _recordsLock.ExitWriteLock();
            }
        }
    }

}
