/*
 * Keeps per-record counter aggregations for one activity, plus a queue of pending update contexts,
 * and turns them into interval summaries. Callers add counters with AppendRecordProperties, queue
 * updates with Append and mark records gone with TouchRecord. They periodically call
 * IncrementInterval, which summarises every tracked record, drops removed ones, drains the queue
 * and restarts the interval timer. One lock object guards the dictionary, set and queue; Monitor
 * locks are reentrant, so methods holding it can call each other. Separate methods compute
 * interval boundaries aligned to whole wall-clock minutes.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using log4net;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class FullActivityState : IActivityStateElapsed
	{
		public string entityName;

		private uint _CycleCount;

		/// <summary>
		/// Measures time since the interval started. Elapsed reads it in milliseconds, and
		/// summaries and counter updates use that value.
		/// </summary>
		private IStopwatch _intervalsTimer;

		/// <summary>
		/// Starts at MinValue (year 1), which ValidateNextIntervalTime's before-1990 check treats
		/// as unset.
		/// </summary>
		private DateTime nextIntervalTime = DateTime.MinValue;

		private object _UtilizationLock = new object();

		/// <summary>
		/// Records touched as disconnected. They stay in RecordsCounters until the next
		/// IncrementInterval, so they still get a final summary.
		/// </summary>
		public HashSet<RecordIdentifier> RemovedRecords = new HashSet<RecordIdentifier>();

		public Dictionary<RecordIdentifier, CounterAggregationSet> RecordsCounters = new Dictionary<RecordIdentifier, CounterAggregationSet>();

		private Queue<ActivityUpdateContext> UploadQueue = new Queue<ActivityUpdateContext>();

		public int Interval;

		private static readonly ILog _log = LogManager.GetLogger("EntityActivityState");

		public uint CycleCount
		{
			get
			{
				return _CycleCount;
			}
			set
			{
				_CycleCount = value;
			}
		}

		public long Elapsed => _intervalsTimer.ElapsedMilliseconds;

		/// <summary>
		/// A null argument selects the Stopwatch-backed wrapper; any other IStopwatch can be passed
		/// in instead.
		/// </summary>
		public FullActivityState(IStopwatch stopwatch = null)
		{
			if (stopwatch == null)
			{
				_intervalsTimer = new StopwatchWrapper();
			}
			else
			{
				_intervalsTimer = stopwatch;
			}
		}

		public void Start()
		{
			_intervalsTimer.Reset();
			_intervalsTimer.Start();
		}

		public IntervalSummary IncrementInterval()
		{
			IntervalSummary intervalSummary = new IntervalSummary();
			lock (_UtilizationLock)
			{
				// Stopping first freezes Elapsed, so every record's summary uses the same
				// duration.
				_intervalsTimer.Stop();
				Stopwatch stopwatch = Stopwatch.StartNew();
				intervalSummary.RecordsSummeriesByIds = BuildAndResetSummaries(RecordsCounters, increment: true);
				stopwatch.Stop();
				// Interval is compared as minutes here. With Interval 1, summary building that
				// takes over 60 seconds is logged as an error.
				if (stopwatch.Elapsed.TotalSeconds > (double)(Interval * 60))
				{
					_log.Error(string.Format("Flush Interval is too short, increase the time to at least {0} Seconds", stopwatch.Elapsed.TotalSeconds));
				}
				// Removal runs after summaries are built, so a record touched during this interval
				// is reported once more before it is dropped.
				foreach (RecordIdentifier removedRecord in RemovedRecords)
				{
					_ = RecordsCounters.Remove(removedRecord);
				}
				RemovedRecords.Clear();
				CycleCount++;
				intervalSummary.Updates = UploadQueue.ToList();
				UploadQueue.Clear();
				_intervalsTimer.Reset();
				_intervalsTimer.Start();
				return intervalSummary;
			}
		}

		public ActivityUpdateContext[] ClearQueue()
		{
			lock (_UtilizationLock)
			{
				ActivityUpdateContext[] result = UploadQueue.ToArray();
				UploadQueue.Clear();
				return result;
			}
		}

		private Dictionary<RecordIdentifier, RecordSummary> BuildAndResetSummaries(Dictionary<RecordIdentifier, CounterAggregationSet> recordsCounters, bool increment)
		{
			Dictionary<RecordIdentifier, RecordSummary> dictionary = new Dictionary<RecordIdentifier, RecordSummary>();
			foreach (KeyValuePair<RecordIdentifier, CounterAggregationSet> recordsCounter in recordsCounters)
			{
				RecordIdentifier key = recordsCounter.Key;
				CounterAggregationSet value = recordsCounter.Value;
				List<CounterSample> list = new List<CounterSample>();
				// Elapsed / 1000 is integer division, so partial seconds are lost (59999 ms gives
				// 59 s). Time the record spent disconnected is then subtracted.
				TimeSpan timeSpan = TimeSpan.FromSeconds(Elapsed / 1000) - value.DisconnectDuration;
				foreach (CounterAggregation value2 in value.Values)
				{
					list.Add(value2.GetSample(this, increment));
				}
				dictionary[key] = new RecordSummary
				{
					Counters = list,
					DurationInSeconds = (long)timeSpan.TotalSeconds
				};
			}
			return dictionary;
		}

		/// <summary>
		/// Stops timing, clears tracked records, pending removals and queued updates, and returns
		/// the ids that were tracked.
		/// </summary>
		public List<RecordIdentifier> Stop()
		{
			_intervalsTimer.Stop();
			List<RecordIdentifier> list = new List<RecordIdentifier>();
			lock (_UtilizationLock)
			{
				list.AddRange(RecordsCounters.Keys);
				RecordsCounters.Clear();
				RemovedRecords.Clear();
				UploadQueue.Clear();
			}
			return list;
		}

		/// <summary>
		/// Unlike Stop, this clears only pending removals. Counters and queued updates stay, and
		/// the timer keeps running.
		/// </summary>
		public List<RecordIdentifier> Reset()
		{
			List<RecordIdentifier> list = new List<RecordIdentifier>();
			lock (_UtilizationLock)
			{
				list.AddRange(RecordsCounters.Keys);
				RemovedRecords.Clear();
			}
			return list;
		}

		/// <summary>
		/// IsChanged is true only when the record was untracked and a new counter set was built and
		/// stored.
		/// </summary>
		internal CounterAggregationSet GetOrCreateCounterSet(RecordIdentifier recordId, TableActivitySettings activitySettings, ActivityUpdateContext context, out bool IsChanged)
		{
			lock (_UtilizationLock)
			{
				if (!RecordsCounters.TryGetValue(recordId, out var value))
				{
					IsChanged = true;
					return BuildCounterSet(recordId, activitySettings, context);
				}
				IsChanged = false;
				return value;
			}
		}

		public CounterAggregationSet BuildCounterSet(RecordIdentifier recordId, TableActivitySettings tableSettings, ActivityUpdateContext context)
		{
			CounterAggregationSet counterAggregationSet = new CounterAggregationSet();
			// For an existing set, each enabled counter field is updated with the current Elapsed
			// and the context's UTC timestamp.
			if (RecordsCounters.ContainsKey(recordId))
			{
				paRecord record = recordId.Record;
				counterAggregationSet = RecordsCounters[recordId];
				foreach (FieldActivitySettings value in tableSettings.Fields.Values)
				{
					if (value.Enabled && value.Field.IsCounter)
					{
						// The as cast yields null when the field is not a PerfCounter, and that
						// null is passed on.
						PerfCounter counter = record.GetField(value.FieldName) as PerfCounter;
						counterAggregationSet.Update(value, this, counter, Elapsed, context.TimestampUtc);
					}
				}
			}
			else
			{
				paRecord record2 = recordId.Record;
				// For a new set, one aggregation is created per enabled counter field, keyed by
				// field name. Disabled or non-counter fields get no entry.
				foreach (FieldActivitySettings value2 in tableSettings.Fields.Values)
				{
					if (value2.Enabled && value2.Field.IsCounter)
					{
						PerfCounter counter2 = record2.GetField(value2.FieldName) as PerfCounter;
						CounterAggregation value3 = new CounterAggregation(value2, this, counter2);
						counterAggregationSet[value2.FieldName] = value3;
					}
				}
				lock (_UtilizationLock)
				{
					RecordsCounters[recordId] = counterAggregationSet;
				}
			}
			return counterAggregationSet;
		}

		/// <summary>
		/// Marks the record's counters as disconnected at the current Elapsed and queues the record
		/// for removal at the next IncrementInterval. The returned summary is always a fresh, empty
		/// one.
		/// </summary>
		internal RecordSummary TouchRecord(RecordIdentifier recordId, DateTime changeTimeStamp, int DisconnectedSessionIdentifier)
		{
			lock (_UtilizationLock)
			{
				if (RecordsCounters.TryGetValue(recordId, out var value))
				{
					value.MarkDisconnected(Elapsed, changeTimeStamp);
				}
				if (!RemovedRecords.Contains(recordId))
				{
					RemovedRecords.Add(recordId);
				}
			}
			return new RecordSummary();
		}

		internal void AppendRecordProperties(RecordIdentifier recordId, ActivityUpdateContext context, TableActivitySettings activitySettings, List<string> blackListed, List<RecordProperty> updateProperties)
		{
			bool IsChanged = false;
			lock (_UtilizationLock)
			{
				// With no properties nothing happens, and no counter set is created.
				if (updateProperties.Count > 0)
				{
					CounterAggregation value;
					bool IsChanged2;
					CounterAggregationSet counters = GetOrCreateCounterSet(recordId, activitySettings, context, out IsChanged2);
					IsChanged |= IsChanged2;
					foreach (RecordProperty item in updateProperties)
					{
						ZalriVioFieldDescriptor metaData = item.MetaData;
						PerfCounter counter = item.Value as PerfCounter;
						// Properties whose field has no aggregation in the set, such as disabled
						// or non-counter fields, are ignored.
						if (counters.TryGetValue(metaData.Name, out value))
						{
							IsChanged |= value.Append(counter, this, metaData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the next aligned boundary and returns the time remaining until it.
		/// </summary>
		public TimeSpan TimeNextInterval(DateTime timestamp, int interval)
		{
			nextIntervalTime = GetNextInterval(timestamp, interval);
			return nextIntervalTime.Subtract(timestamp);
		}

		/// <summary>
		/// Intervals under 60 s align to the next whole minute, so 10:07:20 gives 10:08:00. Longer
		/// intervals use num, the interval in whole minutes, and boundaries fall on minutes
		/// divisible by it. For 300 s at 10:07:20, num2 is 2 and the wait is 3*60-20 = 160 s,
		/// giving 10:10:00.
		/// </summary>
		private DateTime GetNextInterval(DateTime currentTime, int _intervalInSeconds)
		{
			TimeSpan timeSpan;
			if (_intervalInSeconds / 60 == 0)
			{
				timeSpan = TimeSpan.FromSeconds(60 - currentTime.Second);
			}
			else
			{
				int num = _intervalInSeconds / 60;
				int num2 = currentTime.Minute % num;
				if (num2 == 0)
				{
					// On a boundary minute, 10:05:20 waits 4*60+60-20 = 280 s to reach 10:10:00,
					// while exactly 10:05:00 is returned unchanged.
					timeSpan = (currentTime.Second != 0) ? TimeSpan.FromSeconds((num - 1) * 60 + 60 - currentTime.Second) : TimeSpan.FromSeconds(0.0);
				}
				else
				{
					timeSpan = TimeSpan.FromSeconds((num - num2) * 60 - currentTime.Second);
				}
			}
			return currentTime.Add(timeSpan);
		}

		public DateTime ValidateNextIntervalTime(DateTime timestamp, int _intervalInSeconds)
		{
			lock (_UtilizationLock)
			{
				// Recomputes when the stored boundary is unset or at least one interval away from
				// timestamp. Otherwise the stored boundary is kept.
				if (nextIntervalTime.Year < 1990 || TimeSpan.FromTicks(Math.Abs(nextIntervalTime.Ticks - timestamp.Ticks)).TotalSeconds >= (double)_intervalInSeconds)
				{
					DateTime nextInterval = GetNextInterval(timestamp, _intervalInSeconds);
					// A boundary under interval/120 s away (2.5 s for 300 s) is used as is;
					// otherwise the previous boundary is taken. So for 300 s, 10:09:58 gives
					// 10:10:00 but 10:07:20 gives 10:05:00.
					if (nextInterval.Subtract(timestamp).TotalSeconds < (double)_intervalInSeconds / 120.0)
					{
						nextIntervalTime = nextInterval;
					}
					else
					{
						nextIntervalTime = nextInterval.Subtract(TimeSpan.FromSeconds(_intervalInSeconds));
					}
				}
				return nextIntervalTime;
			}
		}

		/// <summary>
		/// Returns the validated boundary and advances the stored one by a full interval, so a
		/// later call within range gets the following boundary.
		/// </summary>
		public DateTime GetNextIntervalAndIncrement(DateTime timestamp, int _intervalInSeconds)
		{
			lock (_UtilizationLock)
			{
				DateTime result = ValidateNextIntervalTime(timestamp, _intervalInSeconds);
				nextIntervalTime = nextIntervalTime.AddSeconds(_intervalInSeconds);
				return result;
			}
		}

		/// <summary>
		/// Queued contexts are handed out and cleared by IncrementInterval or ClearQueue.
		/// </summary>
		public void Append(ActivityUpdateContext context)
		{
			lock (_UtilizationLock)
			{
				UploadQueue.Enqueue(context);
			}
		}
	}
}
