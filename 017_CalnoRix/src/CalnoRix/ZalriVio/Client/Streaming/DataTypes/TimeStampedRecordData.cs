/*
 * Holds the live state of one record: its entity and table names, event type, a dictionary of
 * updatable fields, and the time window (start, last update, disconnection duration) that the
 * accumulated field data covers. The nested SafeRecordDataUpdater is how callers change or read
 * this state. Each public method takes the record's private lock, asks its ITimeStampGenerator for
 * the current time, and then merges incoming fields, aligns existing fields to that time, or
 * builds a RecordDataSummary. AlignAndGetCurrentDataState reads a summary and then resets the
 * fields and the time window, so the next summary starts where the previous one ended.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.DataUpdaters;
using log4net;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class TimeStampedRecordData : ITimedData
    {
        public readonly string EntityName;
        /// <summary>
        /// Field state keyed by name; UpdateFields merges into existing entries and adds entries
        /// for new keys.
        /// </summary>
        public readonly IDictionary<string, IUpdateableFieldData> FieldByName = new Dictionary<string, IUpdateableFieldData>();
        public readonly string TableName;
        
        /// <summary>
        /// Public and mutable; the updater sets it only after the fields have been merged or
        /// aligned.
        /// </summary>
        public EventTypeEnum EventType;

        // This lock is here because the Record Data is being updated by it's entity
        // and it is being read by several other processes
        private readonly object _datalock = new object();

        public TimeStampedRecordData(string entityName, string tableName, EventTypeEnum state, DateTime updateTime,
            RecordIdentifier id, IEnumerable<KeyValuePair<string, IUpdateableFieldData>> updateableDataFields)
        {
            ID = RecordStorageKey.From(id);
            EntityName = entityName;
            TableName = tableName;
            EventType = state;
            StartTime = LastUpdateTime = updateTime;
            FieldByName.AddMany(updateableDataFields);
        }

        /// <summary>
        /// Leaves the names null, the times at their defaults, ID empty and FieldByName empty.
        /// </summary>
        public TimeStampedRecordData()
        {
        }

        public TimeSpan DisconnectionDuration { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public DateTime StartTime { get; set; }

        public string ID { get; set; } = string.Empty;

        public class SafeRecordDataUpdater : IRecordDataUpdater
        {
            private static readonly ILog Log = LogManager.GetLogger(
                "CalnoRix.ZalriVio.Client.Streaming.DataTypes." + nameof(TimeStampedRecordData) + "." + nameof(SafeRecordDataUpdater));

            private readonly ITimeStampGenerator _timeStampGenerator;

            public SafeRecordDataUpdater(ITimeStampGenerator timeStampGenerator = null)
            {
                // Falls back to a RoundedNewTimeStampGenerator when no generator is given.
                _timeStampGenerator = timeStampGenerator ?? new RoundedNewTimeStampGenerator();
            }

            /// <summary>
            /// Merges a newer snapshot into the current record. The time is read inside the lock,
            /// so the clamp, the field merge and the new LastUpdateTime all use one instant.
            /// </summary>
            public void Update(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData newTimeStampedRecordData, EventTypeEnum eventType)
            {
                lock (currTimeStampedRecordData._datalock)
                {
                    var currDateTime = _timeStampGenerator.GetTimeStamp();
                    MarkAsActiveNow(currTimeStampedRecordData, currDateTime);
                    AlignFields(currTimeStampedRecordData, newTimeStampedRecordData, eventType,
                        currDateTime);
                }
            }

            /// <summary>
            /// Fields are updated before EventType and LastUpdateTime change, so each field's
            /// Update still sees the record's previous event type and time.
            /// </summary>
            private static void AlignFields(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData newTimeStampedRecordData, EventTypeEnum eventType, DateTime currDateTime)
            {
                UpdateFields(currTimeStampedRecordData, newTimeStampedRecordData, currDateTime, eventType);
                currTimeStampedRecordData.EventType = eventType;
                currTimeStampedRecordData.LastUpdateTime = currDateTime;
            }

            /// <summary>
            /// Moves every existing field forward to now under the given event type without
            /// supplying new values.
            /// </summary>
            public void AlignData(TimeStampedRecordData currTimeStampedRecordData, EventTypeEnum eventType)
            {
                lock (currTimeStampedRecordData._datalock)
                {
                    var currDateTime = _timeStampGenerator.GetTimeStamp();
                    MarkAsActiveNow(currTimeStampedRecordData, currDateTime);
                    AlignRecordFieldsAndState(currTimeStampedRecordData, eventType, currDateTime);
                }
            }

            /// <summary>
            /// Acts only when the clock reads earlier than LastUpdateTime. It then pulls
            /// LastUpdateTime back to now, and StartTime too if needed, so the window never ends in
            /// the future. Example: start 10:00, last 10:05, now 10:03 gives last 10:03 and start
            /// unchanged; now 09:58 moves both to 09:58.
            /// </summary>
            private static void MarkAsActiveNow(TimeStampedRecordData currTimeStampedRecordData, DateTime currDateTime)
            {
                if (currDateTime >= currTimeStampedRecordData.LastUpdateTime) return;
                currTimeStampedRecordData.LastUpdateTime = currDateTime;
                if (currDateTime < currTimeStampedRecordData.StartTime)
                    currTimeStampedRecordData.StartTime = currDateTime;
            }

            private static void AlignRecordFieldsAndState(TimeStampedRecordData currTimeStampedRecordData,
                EventTypeEnum eventType, DateTime currDateTime)
            {
                // The same record is passed as both the target and the last state, so each field
                // is aligned against itself and every key looked up exists.
                AlignRecordFields(currTimeStampedRecordData, currTimeStampedRecordData, currDateTime, eventType);
                currTimeStampedRecordData.EventType = eventType;
                currTimeStampedRecordData.LastUpdateTime = currDateTime;
            }

            /// <summary>
            /// Because MarkAsActiveNow has just run, LastUpdateTime is not after now, and the gap
            /// added is never negative. Example: last update 10:00 and now 10:07 adds seven minutes
            /// of disconnection before the updated fields are merged with the updated record's
            /// event type.
            /// </summary>
            public void MarkAsConnected(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData updatedTimeStampedRecordData)
            {
                lock (currTimeStampedRecordData._datalock)
                {
                    var currDateTime = _timeStampGenerator.GetTimeStamp();
                    MarkAsActiveNow(currTimeStampedRecordData, currDateTime);
                    currTimeStampedRecordData.DisconnectionDuration +=
                        currDateTime - currTimeStampedRecordData.LastUpdateTime;
                    AlignFields(currTimeStampedRecordData, updatedTimeStampedRecordData,
                        updatedTimeStampedRecordData.EventType, currDateTime);
                }
            }

            /// <summary>
            /// Records not in Disconnect or Close are aligned to now first, so their summary runs
            /// up to the current time. Disconnected or closed records are reported as of their last
            /// update. The summary resets each field, and the window then restarts at
            /// LastUpdateTime with zero disconnection.
            /// </summary>
            public RecordDataSummary AlignAndGetCurrentDataState(TimeStampedRecordData currTimeStampedRecordData)
            {
                lock (currTimeStampedRecordData._datalock)
                {
                    if (ShouldMarkAsConnected(currTimeStampedRecordData))
                    {
                        var currDateTime = _timeStampGenerator.GetTimeStamp();
                        AlignRecordFieldsAndState(currTimeStampedRecordData, currTimeStampedRecordData.EventType,
                            currDateTime);
                    }

                    var dataEntityDataState = GetRecordDataSummary(currTimeStampedRecordData);
                    ResetTimeData(currTimeStampedRecordData, currTimeStampedRecordData.LastUpdateTime);
                    return dataEntityDataState;
                }
            }

            private bool ShouldMarkAsConnected(TimeStampedRecordData currTimeStampedRecordData)
            {
                return currTimeStampedRecordData.EventType != EventTypeEnum.Disconnect &&
                       currTimeStampedRecordData.EventType != EventTypeEnum.Close;
            }

            /// <summary>
            /// Each field reports its data as of LastUpdateTime and is then reset, so building a
            /// summary always clears the accumulated field state.
            /// </summary>
            private static RecordDataSummary GetRecordDataSummary(TimeStampedRecordData currTimeStampedRecordData)
            {
                var dataState = new RecordDataSummary(currTimeStampedRecordData.EntityName,
                    currTimeStampedRecordData.TableName, currTimeStampedRecordData.EventType,
                    currTimeStampedRecordData.StartTime, currTimeStampedRecordData.LastUpdateTime,
                    currTimeStampedRecordData.DisconnectionDuration);
                foreach (var updateableField in currTimeStampedRecordData.FieldByName.Values)
                {
                    // Keyed by the field's own Name rather than the dictionary key; when two
                    // fields share a name, the later one overwrites the earlier.
                    dataState.FieldsDataByName[updateableField.Name] =
                        updateableField.GetFieldData(currTimeStampedRecordData,
                            currTimeStampedRecordData.LastUpdateTime);
                    updateableField.Reset();
                }

                return dataState;
            }

            private static void ResetTimeData(TimeStampedRecordData currTimeStampedRecordData, DateTime newDataTime)
            {
                currTimeStampedRecordData.StartTime = newDataTime;
                currTimeStampedRecordData.LastUpdateTime = newDataTime;
                currTimeStampedRecordData.DisconnectionDuration = TimeSpan.Zero;
            }

            /// <summary>
            /// The time window is left alone here, but the fields are still reset by
            /// GetRecordDataSummary.
            /// </summary>
            public RecordDataSummary GetCurrentDataState(TimeStampedRecordData currTimeStampedRecordData)
            {
                lock (currTimeStampedRecordData._datalock)
                    return GetRecordDataSummary(currTimeStampedRecordData);
            }

            /// <summary>
            /// Restarts the window at the current time and clears disconnection, leaving fields and
            /// event type unchanged.
            /// </summary>
            public void UpdateTimeStamp(TimeStampedRecordData updatedTimeStampedRecordData)
            {
                lock (updatedTimeStampedRecordData._datalock)
                {
                    var currDateTime = _timeStampGenerator.GetTimeStamp();
                    ResetTimeData(updatedTimeStampedRecordData, currDateTime);
                }
            }

            /// <summary>
            /// A key already present is merged through that field's Update. A new key stores the
            /// incoming field object itself, shared with the new record. Fields missing from the
            /// new record are not touched.
            /// </summary>
            private static void UpdateFields(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData newTimeStampedRecordData, DateTime currDateTime, EventTypeEnum eventType)
            {
                foreach (var newFieldData in newTimeStampedRecordData.FieldByName)
                {
                    if (currTimeStampedRecordData.FieldByName.TryGetValue(newFieldData.Key,
                        out var currFieldTimeStampData))
                        currFieldTimeStampData.Update(currTimeStampedRecordData, newFieldData.Value, currDateTime,
                            eventType);
                    else
                        currTimeStampedRecordData.FieldByName[newFieldData.Key] = newFieldData.Value;
                }
            }

            private static void AlignRecordFields(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData lastTimeStampedState, DateTime currDateTime, EventTypeEnum eventType)
            {
                foreach (var lastFieldState in lastTimeStampedState.FieldByName)
                    currTimeStampedRecordData.FieldByName[lastFieldState.Key]
                        .Align(currTimeStampedRecordData, lastFieldState.Value, currDateTime, eventType);
            }

            
        }



        /// <summary>
        /// The operations SafeRecordDataUpdater provides for reading and changing a record's state.
        /// </summary>
        public interface IRecordDataUpdater
        {
            void Update(TimeStampedRecordData currTimeStampedRecordData,
                TimeStampedRecordData newTimeStampedRecordData, EventTypeEnum eventType);

            void AlignData(TimeStampedRecordData currTimeStampedRecordData, EventTypeEnum eventType);
            void MarkAsConnected(TimeStampedRecordData currTimeStampedRecordData, TimeStampedRecordData updatedTimeStampedRecordData);
            RecordDataSummary AlignAndGetCurrentDataState(TimeStampedRecordData currTimeStampedRecordData);
            RecordDataSummary GetCurrentDataState(TimeStampedRecordData currTimeStampedRecordData);
            void UpdateTimeStamp(TimeStampedRecordData updatedTimeStampedRecordData);
        }
    }
}
