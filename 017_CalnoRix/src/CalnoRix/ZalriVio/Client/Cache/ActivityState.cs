/*
 * Tracks per-record counter aggregations between reporting intervals and hands them off in
 * batches. UpdateRecordCounters, BuildCounterSet and CloseRecord fill RecordsCounters, mark
 * entries in DirtyRecords and defer removals to RemovedRecords, while Append queues update
 * contexts. IncrementInterval then swaps out the dirty set and samples the affected aggregations
 * into an IntervalSummary. It also applies pending removals, drains the queue and restarts the
 * interval stopwatch, whose Elapsed value stamps counter updates. The remaining methods compute
 * interval boundaries aligned to the clock. One lock object guards the shared collections, and
 * nested methods re-enter it.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;



namespace CalnoRix.ZalriVio.Client.Cache
{
    public class ActivityState : IActivityStateElapsed
    {
        
        private static readonly ILog _logger = LogManager.GetLogger("ActivityState");

        /// <summary>
        /// Read by IncrementInterval as minutes: it is multiplied by 60 before being compared with
        /// a count of seconds.
        /// </summary>
        public int Interval;

        /// <summary>
        /// Incremented once per IncrementInterval call; nothing in this class resets it.
        /// </summary>
        private uint _cycleCount;

        /// <summary>
        /// Counts milliseconds since the last Start or IncrementInterval; its reading is passed to
        /// counter aggregations as the time of each update and disconnect.
        /// </summary>
        private IStopwatch _stopwatch;

        /// <summary>
        /// DateTime.MinValue means no boundary has been computed yet; ValidateNextIntervalTime
        /// detects it with a year check.
        /// </summary>
        private DateTime _nextIntervalTimestamp = DateTime.MinValue;
        /// <summary>
        /// Monitor locks are re-entrant, so methods already holding this lock can call
        /// GetDirtyRecord or ValidateNextIntervalTime, which take it again, without deadlocking.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Replaced by a fresh dictionary on every IncrementInterval, so a reference kept from
        /// before that call points at the batch already handed to the summary.
        /// </summary>
        public System.Collections.Generic.Dictionary<Records.RecordIdentifier, HistoricalReporting.RecordDirtyState> DirtyRecords = new System.Collections.Generic.Dictionary<Records.RecordIdentifier, HistoricalReporting.RecordDirtyState>();
        /// <summary>
        /// Ids closed by CloseRecord; they keep their counters until the next IncrementInterval has
        /// sampled them, and are then dropped.
        /// </summary>
        public System.Collections.Generic.HashSet<Records.RecordIdentifier> RemovedRecords = new System.Collections.Generic.HashSet<Records.RecordIdentifier>();
        public Dictionary<Records.RecordIdentifier, CounterAggregationSet> RecordsCounters = new Dictionary<Records.RecordIdentifier, CounterAggregationSet>();        
        /// <summary>
        /// Contexts from Append, drained either by ClearQueue or into IntervalSummary.Updates.
        /// </summary>
        private Queue<HistoricalReporting.ActivityUpdateContext> _queue = new Queue<HistoricalReporting.ActivityUpdateContext>();


        /// <summary>
        /// A StopwatchWrapper is used when no stopwatch is supplied; nothing here starts it, Start
        /// does.
        /// </summary>
        public ActivityState(IStopwatch stopwatch = null)  
        {
            if (stopwatch == null)
            {
                _stopwatch = new StopwatchWrapper();
            }
            else
            {
                _stopwatch = stopwatch;
            }
            
        }
        
        public uint CycleCount { get => _cycleCount; set => _cycleCount = value; }

        public long Elapsed => _stopwatch.ElapsedMilliseconds;

        public void Start()
        {
            // Reset before Start so Elapsed counts from zero instead of adding to an earlier
            // reading.
            _stopwatch.Reset();
            _stopwatch.Start();    
        }

        /// <summary>
        /// Closes the current interval. Normally only records whose dirty state has
        /// HasDirtyCounters set and that still have a counter set are sampled; with allRecordsMode
        /// every record in RecordsCounters is sampled, dirty or not. The whole step runs under the
        /// lock so no update can land between the swap and the stopwatch restart.
        /// </summary>
        public IntervalSummary IncrementInterval(bool allRecordsMode)
        {
            var summary = new IntervalSummary();            

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            lock (_lock)
            {
                // Stopping first freezes Elapsed, so it returns one value while the aggregations
                // are sampled.
                _stopwatch.Stop();

                // The dictionary itself moves into the summary and a new one takes its place, so
                // no copy is made and records marked dirty afterwards form the next batch.
                summary.DirtyRecords = DirtyRecords;
                DirtyRecords = new Dictionary<Records.RecordIdentifier, HistoricalReporting.RecordDirtyState>();

                if (!allRecordsMode)
                {
                    foreach (var record in summary.DirtyRecords)
                    {
                        var state = record.Value;
                        var id = record.Key;

                        // Records marked dirty only for table references, not counter changes, are
                        // left out of the counter summary.
                        if (!state.HasDirtyCounters)
                        {
                            continue;
                        }

                        // Dirty ids with no counter set are skipped rather than failing.
                        if (RecordsCounters.TryGetValue(id, out var counters))
                        {
                            RecordSummaryBuilder(allRecordsMode, ref summary, id, counters);
                        }
                    }
                }
                else
                {
                    foreach (var rowCounters in RecordsCounters)
                    {

                        var counters = rowCounters.Value;
                        var id = rowCounters.Key;

                        RecordSummaryBuilder(allRecordsMode, ref summary, id, counters);
                    }
                }
                                             
                stopwatch.Stop();

                if (stopwatch.Elapsed.Seconds > (Interval * 60))
                {
                    _logger.Error($"Flush Interval is too short, increase the time to at least {stopwatch.Elapsed.Seconds} Seconds");
                }

                // Removals are applied only after sampling, so a record closed during this
                // interval can still be sampled, with the disconnected state set by CloseRecord,
                // before its counters are dropped.
                foreach (var rmr in RemovedRecords)
                {
                    if(RecordsCounters.ContainsKey(rmr))
                    {
                        RecordsCounters.Remove(rmr);
                    }

                    if(DirtyRecords.ContainsKey(rmr))
                    {
                        DirtyRecords.Remove(rmr);
                    }
                }

                RemovedRecords.Clear();

                CycleCount++;

                // Copying to a list and emptying the queue means each context reaches exactly one
                // summary or one ClearQueue result.
                summary.Updates = _queue.ToList();
                _queue.Clear();
                // Restarting from zero makes Elapsed relative to the latest interval boundary.
                _stopwatch.Reset();
                _stopwatch.Start();
            }

            
            return summary;
        }


        /// <summary>
        /// Drains queued contexts without closing the interval; anything returned here will not
        /// appear in the next IntervalSummary.Updates.
        /// </summary>
        public HistoricalReporting.ActivityUpdateContext[] ClearQueue()
        {
            
            lock (_lock)
            {
                var updates = _queue.ToArray();
                _queue.Clear();
                return updates;
            }
        }


        /// <summary>
        /// Takes one sample per aggregation in the set and stores the list under the id,
        /// overwriting any earlier entry for that id.
        /// </summary>
        private void RecordSummaryBuilder(bool allRecordsMode, ref IntervalSummary summary, Records.RecordIdentifier id, CounterAggregationSet counters)
        {
            var counterList = new List<CounterSample>();

            foreach (var counterAggregation in counters.Values)
            {
                counterList.Add(counterAggregation.GetSample(this, allRecordsMode));
            }

            var reportingSummary = new RecordSummary()
            {
                Counters = counterList
            };

            summary.RecordsSummeriesByIds[id] = reportingSummary;
        }

        /// <summary>
        /// Stops the state stopwatch and clears the cached state
        /// <para>returns a list of tracked record ids to be replicated either by a refresh method or a flush method </para>
        /// </summary>
        /// <returns>The cached record ids</returns>
        public List<Records.RecordIdentifier> Stop()
        {
            _stopwatch.Stop();

            // Keys are captured before RecordsCounters is cleared, so the returned list is the
            // only remaining trace of which ids were tracked.
            var recordIds = new List<Records.RecordIdentifier>();
            lock (_lock)
            {
                DirtyRecords.Clear();
                recordIds.AddRange(RecordsCounters.Keys);
                RecordsCounters.Clear();
                RemovedRecords.Clear();
                _queue.Clear();
            }

            return recordIds;
        }

        /// <summary>
        /// Unlike Stop, keeps the counter sets and the queue and leaves the stopwatch running; only
        /// dirty and pending-removal marks are discarded, and the tracked ids are returned.
        /// </summary>
        public List<Records.RecordIdentifier> Reset()
        {
            
            var ids = new List<Records.RecordIdentifier>();
            lock (_lock)
            {
                ids.AddRange(RecordsCounters.Keys);
                DirtyRecords.Clear();
                RemovedRecords.Clear();
            }

            return ids;
        }

        /// <summary>
        /// Get-or-create: a missing entry is built by the context from the record's entity name and
        /// stored, so later calls in the same interval return the same state object.
        /// </summary>
        private HistoricalReporting.RecordDirtyState GetDirtyRecord(Records.RecordIdentifier id, HistoricalReporting.ActivityUpdateContext context)
        {
            HistoricalReporting.RecordDirtyState recordStatus;
            lock (_lock)
            {
                if (!DirtyRecords.TryGetValue(id, out recordStatus))
                {
                    recordStatus = context.CreateDirtyState(id.Record.EntityName);
                    DirtyRecords[id] = recordStatus;
                }
            }

            return recordStatus;
        }
        
        /// <summary>
        /// Returns an existing set with created false; otherwise BuildCounterSet creates, stores
        /// and marks it dirty, and created is true. The lock is held across the check and the
        /// build, so two callers of this method cannot both create a set for one id.
        /// </summary>
        internal CounterAggregationSet GetOrCreateCounterSet(Records.RecordIdentifier id,
                                                     HistoricalReporting.Configuration.TableActivitySettings settings,
                                                     HistoricalReporting.ActivityUpdateContext context,
                                                     out bool created)
        {
            lock (_lock)
            {
                if (!RecordsCounters.TryGetValue(id, out var set))
                {
                    created = true;
                    return BuildCounterSet(id, settings, context);
                }

                created = false;
                return set;
            }
        }

        /// <summary>
        /// For an id already tracked, the existing aggregations are updated in place from the
        /// record's current counter values, stamped with Elapsed and the context's UTC timestamp;
        /// for a new id, one CounterAggregation is created per field and the set is stored. Either
        /// way a non-empty set marks the record's dirty state as having dirty counters.
        /// </summary>
        public CounterAggregationSet BuildCounterSet(Records.RecordIdentifier id,
                                                     HistoricalReporting.Configuration.TableActivitySettings tableSettings,
                                                     HistoricalReporting.ActivityUpdateContext context)
        {

            var counterSet = new CounterAggregationSet();

            PerfCounter counter;

            if (RecordsCounters.ContainsKey(id))
            {
                var record = id.Record;
                counterSet = RecordsCounters[id];
                
                foreach (var counterSetting in tableSettings.Fields.Values)
                {
                    // Only fields that are enabled and whose schema field is a counter take part;
                    // all others are skipped.
                    if (counterSetting.Enabled == false)
                    {
                        continue;
                    }
                    if (!counterSetting.Field.IsCounter)
                    {
                        continue;
                    }

                    // A value that is not a PerfCounter becomes null through the as cast and is
                    // passed on as null.
                    counter = record.GetValue(counterSetting.FieldName) as PerfCounter;

                    counterSet.Update(counterSetting, this, counter, this.Elapsed, context.TimestampUtc);
                 }
            }
            else
            {
                var record = id.Record;
                
                foreach (var counterSetting in tableSettings.Fields.Values)
                {
                    if (counterSetting.Enabled == false)
                    {
                        continue;
                    }
                    if (!counterSetting.Field.IsCounter)
                    {
                        continue;
                    }

                    counter = record.GetValue(counterSetting.FieldName) as PerfCounter;

                    var aggregation = new CounterAggregation(counterSetting, this, counter);
                    counterSet[counterSetting.FieldName] = aggregation;
                }
                lock (_lock)
                {
                    RecordsCounters[id] = counterSet;
                }
            }

            // A table with no enabled counter fields yields an empty set, which is still stored
            // but does not make the record counter-dirty.
            if (counterSet.Count > 0)
            {
                GetDirtyRecord(id, context).HasDirtyCounters = true;
            }

            return counterSet;
        }


        /// <summary>
        /// Removes nothing immediately: it stamps the counters as disconnected at the current
        /// Elapsed and the given timestamp and queues the id in RemovedRecords, which
        /// IncrementInterval processes after sampling. Closing the same id twice adds it once. The
        /// returned RecordSummary is empty.
        /// </summary>
        internal RecordSummary CloseRecord(Records.RecordIdentifier id, DateTime timestamp, int connectionState)
        {
            lock (_lock)
            {
                if (RecordsCounters.TryGetValue(id, out var counters))
                {
                    counters.MarkDisconnected(Elapsed, timestamp);
                }

                if (!RemovedRecords.Contains(id))
                {
                    RemovedRecords.Add(id);
                }
            }

            return new RecordSummary();
        }


        /// <summary>
        /// hasCounters becomes true when the set was just created or when any Append returns true;
        /// properties whose name matches no aggregation are ignored. The record is always marked
        /// dirty with the given table fields, even for an empty property list, and a passed state
        /// has its dirty tables removed from the record's state.
        /// </summary>
        internal void UpdateRecordCounters(Records.RecordIdentifier id, 
                             HistoricalReporting.ActivityUpdateContext context,
                             HistoricalReporting.Configuration.TableActivitySettings settings,
                             List<string> fields,
                             List<RecordProperty> record,
                             HistoricalReporting.RecordDirtyState state = null)
        {
           
            bool hasCounters = false;
            HistoricalReporting.RecordDirtyState recordStatus;

            lock (_lock)
            {
                if (record.Count > 0)
                {
                    var counterSet = GetOrCreateCounterSet(id, settings, context, out var created);

                    hasCounters |= created;
                    
                    foreach (var property in record)
                    {
                        
                        var metadata = property.MetaData;
                        var propertyCounter = property.Value as PerfCounter;

                        if (counterSet.TryGetValue(metadata.Name, out var aggregation))
                        {
                            hasCounters |= aggregation.Append(propertyCounter, this, metadata);
                        }
                    }
                }

                recordStatus = SetDirtyCounters(id, context, fields, hasCounters);

                if (state != null)
                {
                    recordStatus.RemoveDirtyTablesOf(state);
                }

            }
        }

        public HistoricalReporting.RecordDirtyState SetDirtyCounters(Records.RecordIdentifier recordId, HistoricalReporting.ActivityUpdateContext context, List<string> fields, bool hasCounters)
        {
            var state = GetDirtyRecord(recordId, context);
            
            // The flag is only OR-ed in, so a record stays counter-dirty until IncrementInterval
            // swaps the dictionary out.
            state.HasDirtyCounters |= hasCounters;
            context.AppendTablesRefferences(state, fields);

            return state;
        }
        

        /// <summary>
        /// Used to calculate the VERY FIRST time we call flush when initializing the server or the client
        /// <para>we store the time differential and replicates with right time interval</para>
        /// <para>after the initalization we use the cacltulated value</para>
        /// </summary>
        public TimeSpan TimeNextInterval(DateTime timestamp, int interval)
        {
            // At 10:07:20 with 300 seconds the stored boundary is 10:10:00 and 160 seconds is
            // returned; at exactly 10:10:00 the wait is zero.
            _nextIntervalTimestamp = ResolveNextIntervalDateTime(timestamp, interval);
            return _nextIntervalTimestamp.Subtract(timestamp);
        }


        /// <summary>
        /// Used to calculate when to load the data from the underlying performance source
        /// <para> we first check that the data fell beetween our interval, any disparity we resolve it</para>
        /// <para> we also make sure that the timestamp are in synce/parallel order</para>
        /// </summary>
        private DateTime ResolveNextIntervalDateTime(DateTime theoreticalDateTime, int intervalSeconds)
        {
            //if less than 60 seconds we just need to determine how many seconds left to be a minute
            TimeSpan timeSpanNextInterval;
            // A time already on second 0 moves a full minute ahead, e.g. 10:07:00 gives 10:08:00;
            // sub-second parts of the input are kept in the result.
            if (intervalSeconds / 60 == 0)
            {
                timeSpanNextInterval = TimeSpan.FromSeconds(60 - theoreticalDateTime.Second);
            }
            else
            {
                // Whole minutes only, so 90 seconds counts as 1 minute; boundaries are multiples
                // of intervalMinute counted from minute 0 of each hour.
                var intervalMinute = intervalSeconds / 60;
                var remainingMinutes = theoreticalDateTime.Minute % intervalMinute;

                if(remainingMinutes == 0)
                {
                    // An input exactly on a boundary is returned unchanged.
                    if (theoreticalDateTime.Second == 0)
                    {
                        return theoreticalDateTime;
                    }

                    // Past second 0 of a boundary minute, the next boundary is a full interval on:
                    // 10:10:20 with 5 minutes gives 4*60 + 40 = 280 seconds, i.e. 10:15:00.
                    timeSpanNextInterval = TimeSpan.FromSeconds(((intervalMinute - 1) * 60) + (60 - theoreticalDateTime.Second));
                }
                else
                {
                    // 10:07:20 with 5 minutes: remaining 2, (5-2)*60 - 20 = 160 seconds, giving
                    // 10:10:00. Intervals that do not divide 60 restart at the hour: 7 minutes at
                    // 10:57:00 gives 57 % 7 = 1 and 11:03:00.
                    timeSpanNextInterval = TimeSpan.FromSeconds(((intervalMinute - remainingMinutes) * 60) - theoreticalDateTime.Second);
                }
            }
            return theoreticalDateTime.Add(timeSpanNextInterval);
        }
        
        /// <summary>
        /// A stored boundary within one interval of the timestamp, before or after it, is kept.
        /// Otherwise, if the next aligned time is under interval/120 seconds ahead (2.5 s for 300)
        /// it is used, else the boundary one interval earlier: 10:07:20 with 300 gives 10:05:00,
        /// while 10:09:58 gives 10:10:00.
        /// </summary>
        public DateTime ValidateNextIntervalTime(DateTime timestamp, int _intervalInSeconds)
        {
            lock (_lock)
            {
                TimeSpan diff;
                if (_nextIntervalTimestamp.Year >= 1990)//Not the first time of the loop
                {
                    diff = TimeSpan.FromTicks(Math.Abs(_nextIntervalTimestamp.Ticks - timestamp.Ticks));

                    if (diff.TotalSeconds < _intervalInSeconds)
                    {
                        //the timestamps are within one interval, keep the current value
                        return _nextIntervalTimestamp;
                    }
                }

                
                
                var nextTimestamp = ResolveNextIntervalDateTime(timestamp, _intervalInSeconds);
                diff = nextTimestamp.Subtract(timestamp);


                if (diff.TotalSeconds < _intervalInSeconds / 120d)
                {
                    _nextIntervalTimestamp = nextTimestamp;
                }
                else//the timestamps are incoherent 
                {
                    // For sub-minute intervals this is simply one interval before the next minute:
                    // 30 seconds at 10:07:25 gives 10:08:00 minus 30, i.e. 10:07:30.
                    _nextIntervalTimestamp = nextTimestamp.Subtract(TimeSpan.FromSeconds(_intervalInSeconds));
                }

                return _nextIntervalTimestamp;
            }
        }
        /// <summary>
        /// Returns the boundary for this timestamp and moves the stored one a full interval ahead;
        /// e.g. stored 10:05:00, a call at 10:05:01 with 300 returns 10:05:00 and stores 10:10:00.
        /// </summary>
        public DateTime GetNextIntervalAndIncrement(DateTime timestamp, int _intervalInSeconds) 
        {
            lock (_lock)
            {
                var nextTimestamp = ValidateNextIntervalTime(timestamp, _intervalInSeconds);                
                _nextIntervalTimestamp = _nextIntervalTimestamp.AddSeconds(_intervalInSeconds);                
                return nextTimestamp;
            }
        }

        public void Append(HistoricalReporting.ActivityUpdateContext context)
        {
            lock (_lock)
            {
                // Contexts are kept in arrival order until ClearQueue or IncrementInterval takes
                // them.
                _queue.Enqueue(context);
            }
        }
    }
}
